public static class Constants
{
    public enum Scenes { MainMenu, Game }

    // Default leaves the stored menu state alone.
    public enum MenuState { Default, Main, LevelSelect }
}
