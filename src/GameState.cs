/// <summary>
/// The game's phase; XpManager counts survival time only during InGame.
/// </summary>
public enum GameState
{
    MainMenu,
    InGame,
    GameOver
}
