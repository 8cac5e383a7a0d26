/// <summary>
/// Gameflow to be used to determine if we need to pause the game.
/// </summary>
public enum GameFlow
{
    /// <summary>
    /// isPlaying is zero, so it is the default state.
    /// </summary>
    isPlaying,
    OnMenu
}
