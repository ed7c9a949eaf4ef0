/*
 * Carries the screen state from before and after a change; both values are fixed when the object
 * is constructed.
 */
namespace TorvoDor.GameLibrary
{
    public class ScreenStateChangedEventArgs
    {
        public ScreenStateChangedEventArgs(ScreenState oldState, ScreenState newState)
        {
            OldScreenState = oldState;
            NewScreenState = newState;
        }

        public ScreenState OldScreenState
        {
            get;
            private set;
        }
        public ScreenState NewScreenState
        {
            get;
            private set;
        }
    }
}
