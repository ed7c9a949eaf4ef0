/*
 * Holds the boxed old and new values that MenuItem passes to LevelIndicatorChanged handlers.
 */
using System;

namespace TorvoDor.GameLibrary
{
    public class ValueChangedEventArgs
    {
        public ValueChangedEventArgs(Object oldValue, Object newValue)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        public Object OldValue { get; private set; }
        public Object NewValue { get; private set; }
    }
}
