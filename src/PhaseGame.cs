/// <summary>
/// Phases of play that GameManager.ChangeState moves between.
/// </summary>
public enum PhaseGame
{
    MainMenu,
    Pregame,
    Ingame,
    GameOver,
    ExitGame,
    Purchase
}
