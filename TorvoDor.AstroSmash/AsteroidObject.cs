/*
 * Extends a 3D game object with a blast radius, a uniform scale and an unstable (shaking) state
 * that is counted in frames. The frame counters and offsets are public fields, and nothing here
 * advances them. Setting IsUnstable to true resets the frame count and restores the initial offset
 * with its direction flipped. Clearing it zeroes the offset.
 */
using TorvoDor.GameLibrary;
using Microsoft.Xna.Framework;

namespace TorvoDor.AstroSmash
{
    public class AsteroidObject : GameObject3D
    {
        bool isUnstable = false;
        float unifiedScale;

        // Destabilization 
        public int unstableDuration = 180; // Frame count
        public int unstableFrameCount = 0; // Frame count

        public int unstableInterval = 1; // Frame count
        public int unstableIntervalFrame = 0; // Frame count

        public Vector2 UnstableOffsetInitial;
        public bool IsFrozen = false;
        public Vector2 UnstableOffsetDirection = Vector2.One;
        Vector2 unstableOffset = Vector2.Zero;

        public AsteroidObject( TorvoDorGame game, ScreenCoordinates screenCoordinates )
            : base( game, screenCoordinates )
        {
            // The shake amplitude is 4 units on each axis, times that axis's game scale; for
            // example, an X scale of 0.5 gives an X offset of 2.
            UnstableOffsetInitial = new Vector2( 4f * base.Game.GameScaleVector3.X
                , 4f * base.Game.GameScaleVector3.Y );
        }
        protected override void RefreshState( )
        {
            base.RefreshState( );
            // This runs after the base refresh, so it uses whatever Radius holds at that point; a
            // Radius of 3 gives a BlastRadius of 30.
            BlastRadius = 10 * Radius;
        }
        public float BlastRadius { get; protected set; }
        public float UnifiedScale
        {
            get
            {
                return unifiedScale;
            }
            set
            {
                unifiedScale = value;
                // Setting the scale also rebuilds ObjectScale from the game's modified scale
                // matrix, so the two stay in step. Writing ObjectScale directly does not update
                // unifiedScale.
                this.ObjectScale = base.Game.GetModifiedGameScaleMatrix( unifiedScale );
            }
        }
        public Vector2 UnstableOffset
        {
            get
            {
                // The stored offset is multiplied component by component by the direction; with a
                // direction of (-1,-1), a stored (4,4) reads as (-4,-4).
                return unstableOffset * UnstableOffsetDirection;
            }
            set
            {
                unstableOffset = value;
            }
        }

        public bool IsUnstable
        {
            get
            {
                return isUnstable;
            }
            set
            {
                isUnstable = value;
                if ( isUnstable )
                {
                    unstableFrameCount = 0;
                    // Each switch to unstable flips the direction, so successive shakes alternate
                    // sides; setting true twice in a row flips it twice.
                    UnstableOffsetDirection = UnstableOffsetDirection * -1;
                    UnstableOffset = UnstableOffsetInitial;
                }
                else
                    UnstableOffset = Vector2.Zero;
            }
        }
    }
}
