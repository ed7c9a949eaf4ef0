/*
 * Declares the handler signature for events that report a changed value.
 */
namespace TorvoDor.GameLibrary
{
    public delegate void ValueChangedEventHandler(object sender, ValueChangedEventArgs e);
}
