/*
 * Lists the states a screen can take and declares the handler signature for screen-state change
 * events.
 */
namespace TorvoDor.GameLibrary
{
    public delegate void ScreenStateChangedEventHandler(object sender, ScreenStateChangedEventArgs e);

    public enum ScreenState
    {
        Active,
        Inactive,
        DrawOnly,
        UpdateOnly,
        Closed,
        Hidden,
        InputDisabled,
        TransitionOn,
        TransitionOff,
        Paused,
        MessageBoxActive
    }
}
