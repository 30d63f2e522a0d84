/// <summary>
/// The game's state that outlives a scene. Level 1 is the first level, 33 the endless mode.
/// </summary>
public static class MApplication
{
    public static int CurrentLevel;
    public static Constants.MenuState MenuState;
}
