/*
 * Manages a single laser scope sprite whose texture is generated at runtime rather than loaded
 * from content. InitializeLaserScope builds a 17-row gradient strip as long as the unscaled screen
 * diagonal, adds the object and marks the manager initialized. Draw then renders each held object
 * rotated about its left-edge midpoint. ResetState hands objects back unchanged, so a cached scope
 * keeps its generated texture.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using TorvoDor.GameLibrary;

namespace TorvoDor.AstroSmash
{
   public sealed class LaserScopeManager : GameObjectManager2D
   {
      #region Constructors (1) 

      public LaserScopeManager(TorvoDorGame game, ScreenCoordinates screenCoordinates) : base(game, screenCoordinates, typeof(LaserScopeObject))
      {
         MaxGameObjects = 1;
         UseGameObjectCaching = true;
      }

      #endregion Constructors 

      #region Properties (1) 

      public bool IsInitialized { get; private set; }

      #endregion Properties 

      #region Methods (3) 

      // Public Methods (3) 

      public override void Draw(GameTime gameTime)
      {
         if (status == ManagerStatus.Running)
         {
            game.SpriteBatch.Begin();

            foreach (GameObject2D gameObject in gameObjects)
            {
               // The origin at the texture's left edge and vertical center makes Rotation swing
               // the beam around its starting point.
               game.SpriteBatch.Draw(gameObject.Texture, gameObject.Position, null, Color.White, gameObject.Rotation, new Vector2(0, gameObject.Texture.Bounds.Center.Y), gameObject.ObjectScale, SpriteEffects.None, 1);
            }
            game.SpriteBatch.End();
         }
      }

      public void InitializeLaserScope(LaserScopeObject laserScope)
      {
         // Does nothing for null or when CanAddItem is false, and IsInitialized then stays false.
         if (laserScope != null && CanAddItem)
         {
            int index = 0;
            int thickness = 17;
            // Screen diagonal in unscaled units, truncated; for example 1920x1080 at scale 1 gives
            // sqrt(1080² + 1920²) ≈ 2202 pixels.
            int length = (int)Math.Sqrt(Math.Pow(ScreenCoordinates.Height / game.GameScaleVector3.Y, 2) + Math.Pow(ScreenCoordinates.Width / game.GameScaleVector3.X, 2));
            Color coreColor = new Color(15, 0, 0, 0);
            // One red value per row, so the table's length must match thickness (17) or the loop
            // below reads past its end.
            byte[] colorTable = { 10, 20, 30, 40, 50, 60, 70, 80, 255, 80, 70, 60, 50, 40, 30, 20, 10 };

            laserScope.Texture = new Texture2D(game.GraphicsDevice, length, thickness, false, SurfaceFormat.Color);
            // Row-major layout: index walks x across a row before y moves to the next, matching
            // the order SetData fills the texture.
            Color[] colors = new Color[thickness * length];

            for (int y = 0; y < thickness; y++)
            {
               coreColor.R = colorTable[y];
               for (int x = 0; x < length; x++)
               {
                  colors[index++] = coreColor;
               }
            }
            laserScope.Texture.SetData<Color>(colors);

            Add(laserScope);

            IsInitialized = true;
         }
      }

      protected override GameObject ResetState(GameObject gameObject)
      {
         return gameObject;
      }

      #endregion Methods 
   }
}
