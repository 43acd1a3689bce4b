/// <summary>
/// None before start, Menu on the menu, BeginToPlay during a run, Play on the lose screen.
/// </summary>
public enum GameMode
{
    None,
    Menu,
    BeginToPlay,
    Play
}
