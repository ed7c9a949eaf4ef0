using System;
using Microsoft.Xna.Framework;

namespace TorvoDor.GameLibrary
{
    /// <summary>
    /// Per-axis bounds all start at zero, so an unset object gets a zero range. Nothing here checks
    /// that each Min stays at or below its Max.
    /// </summary>
    public class GameObjectBehavior
    {
        /// <summary>
        /// Represents an acceleration reserved for future use.
        /// </summary>
        public Int32 Acceleration;

        /// <summary>
        /// Represents a minimun velocity for each axis.
        /// </summary>
        public Vector3 MinVelocity = Vector3.Zero;

        /// <summary>
        /// Represents a maximun velocity for each axis.
        /// </summary>
        public Vector3 MaxVelocity = Vector3.Zero;

        /// <summary>
        /// Represents a minimun rotation velocity for each axis.
        /// </summary>
        public Vector3 MinRotationVelocity = Vector3.Zero;

        /// <summary>
        /// Represents a maximun rotation velocity for each axis.
        /// </summary>
        public Vector3 MaxRotationVelocity = Vector3.Zero;
    }
}
