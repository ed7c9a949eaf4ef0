/*
 * Names three run states for a manager: running, stopped or paused.
 */
namespace TorvoDor.GameLibrary
{
    public enum ManagerStatus
    {
        Running,
        Stopped,
        Paused
    }
}
