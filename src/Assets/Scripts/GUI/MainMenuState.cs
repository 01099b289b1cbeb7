/*
 * The main menu's screens; MainMenuV2.State holds the current one.
 */
namespace Assets.Scripts.GUI
{
    public enum MainMenuState
    {
        MainScreen,
        LevelSelection,
        Options,
        Extras,
        ModeSelection
    }
}
