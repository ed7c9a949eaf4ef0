/*
 * Delegate signature for handlers of a start-game request that carries
 * StartGameRequestedEventArgs.
 */
namespace TorvoDor.AstroSmash
{
  public delegate void StartGameRequestedEventHandler(object sender, StartGameRequestedEventArgs e);
}
