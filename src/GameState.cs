/// <summary>
/// Names the modes of play, from free movement to cinematics.
/// </summary>
public enum GameState
{
    FreeMove,
    Interacting,
    Paused,
    Dead,
    Cinematic
}
