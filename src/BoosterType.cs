/// <summary>
/// The three boosters a snake can use: double growth, ghost, magnet.
/// </summary>
public enum BoosterType
{
    grow2x,
    ghost,
    magnet
}
