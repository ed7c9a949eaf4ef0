/*
 * Names a sign whose integer values, 1 and -1, can serve as multipliers.
 */
namespace TorvoDor.GameLibrary
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Input;

    public enum SignType
    {
        Positive = 1,
        Negative = -1
    }
}
