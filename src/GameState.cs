/// <summary>
/// Phases of game flow, from launch through play, game over and meta screens.
/// </summary>
public enum GameState
{
    Undefined,
    LaunchScreen,
    Playing,
    GameOver,
    GameOver_WrapUp,
    Meta,
    PregamePowerupSelect,
    ERROR,
    Gameplay = Playing,
    Topics = Meta,
    Puzzle = Meta,
}
