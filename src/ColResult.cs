/// <summary>
/// What CollisionSystem.RayCastForPlayers hit: the player's ID (-1 for none) and the steps taken.
/// </summary>
public class ColResult
{
    public int playerID;
    public int distance;
}
