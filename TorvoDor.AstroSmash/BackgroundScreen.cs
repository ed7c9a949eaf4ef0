/*
 * Shows a background image with a slowly drifting field of asteroids, built on the shared Screen
 * base. InitializeAndLoadContent sets up an asteroid behavior, starts an AsteroidManager and
 * builds a grid of spawn points. Each Update first tops the field up to maxNumberToCreate
 * asteroids at random grid points, then removes asteroids that have left the bottom of the screen,
 * then advances the manager. The first Update spawns from the full 200-point grid and then shrinks
 * the grid to 50 points, so every later respawn comes from the first 50 points only.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace TorvoDor.AstroSmash
{
    public class BackgroundScreen : TorvoDor.GameLibrary.Screen
    {
        #region Declaration ...
        AsteroidManager asteroidManager;
        /// <summary>
        /// Candidate spawn positions, filled row by row by InitializeAsteroidPositions;
        /// InitializeAsteroids picks from it at random.
        /// </summary>
        List<Vector3> asteroidPositions = new List<Vector3>();
        /// <summary>
        /// Target number of live asteroids; each Update creates only the shortfall against this
        /// count.
        /// </summary>
        int maxNumberToCreate = 50;
        /// <summary>
        /// Grid size used by InitializeAsteroidPositions; Update lowers it once, from 200 to 50.
        /// </summary>
        int maxPositions = 200;
        #endregion

        #region Constructor ...
        public BackgroundScreen(TorvoDor.GameLibrary.TorvoDorGame game)
            : base(game)
        {
        }
        #endregion

        #region LoadContent/Initialize ...
        public override void InitializeAndLoadContent()
        {
            backgroundTexture = game.Content.Load<Texture2D>(@"Images/MainScreen");

            AsteroidObjectBehavior behavior = new AsteroidObjectBehavior();
            behavior.DamageRequiredToDestroy = 1;
            behavior.MaxVelocity = new Vector3(.9f, .8f, 0);
            behavior.MinVelocity = new Vector3(.5f, .4f, 0);
            behavior.MinRotationVelocity = new Vector3(.01f, .01f, 0);
            behavior.MaxRotationVelocity = new Vector3(.01f, .03f, 0);

            // The manager works in the game's 3D screen coordinates, which is why the grid is
            // built from ScreenCoordinates3D.
            asteroidManager = new AsteroidManager(game, game.ScreenCoordinates3D);
            asteroidManager.Behavior = behavior;
            asteroidManager.Start();
            asteroidManager.EnableUnstableAsteroids = false;

            InitializeAsteroidPositions();

            base.InitializeAndLoadContent();
        }
        #endregion

        #region Initialize...
        void InitializeAsteroids()
        {
            // If the manager already holds maxNumberToCreate or more objects, this is zero or
            // negative and the loop creates nothing.
            int notYetCreated = maxNumberToCreate - asteroidManager.GameObjects.Count;
            for (int i = notYetCreated; i > 0; i--)
            {
                AsteroidObject asteroid = asteroidManager.CreateGameObject() as AsteroidObject;
                // Several asteroids can get the same grid point, because positions are drawn at
                // random and never removed from the list.
                int pos = GameLibrary.RandomizationHelper.GetRandomNumber(0, asteroidPositions.Count);
                asteroid.Position = asteroidPositions[pos];
                asteroidManager.Add(asteroid);
            }
        }

        void InitializeAsteroidPositions()
        {
            // A new list replaces the old one, so calling this again rebuilds the grid instead of
            // appending to it.
            asteroidPositions = new List<Vector3>();

            float padX = 100 * game.GameScaleVector2.X;
            float padY = 100 * game.GameScaleVector2.Y;
            float left = game.ScreenCoordinates3D.Left;

            // The grid starts one horizontal pad in from the right edge and at Top plus one
            // vertical pad, and is filled right to left. For example, with Left -400, Right 400
            // and padX 100, a row holds X = 300, 200, … -400, which is 8 points. A 200-point grid
            // then has 25 rows.
            Vector3 startPosition = new Vector3(game.ScreenCoordinates3D.Right - padX, game.ScreenCoordinates3D.Top + padY, 0);
            Vector3 position = startPosition;
            int i;

            for (i = 0; i < maxPositions; i++)
            {
                asteroidPositions.Add(position);
                position.X -= padX;
                // A row wraps only when X drops below left, so the last point of a row can sit
                // exactly on the left edge.
                if (position.X < left)
                {
                    position.X = startPosition.X;
                    position.Y -= padY;
                }
            }
        }
        #endregion

        #region Update ...
        public override void Update(GameTime gameTime)
        {
            if (CanUpdate)
            {
                InitializeAsteroids();

                // This runs only on the first Update, after InitializeAsteroids has already used
                // the 200-point grid. Later respawns are limited to the first 50 points.
                if (maxPositions > 50)
                {
                    maxPositions = 50;
                    InitializeAsteroidPositions();
                }

                foreach (AsteroidObject asteroid in asteroidManager.GameObjects)
                {
                    // In 2D coordinates, center Y minus the radius beyond Bottom means the whole
                    // asteroid has passed the bottom edge.
                    if (asteroid.Position2D.Y - asteroid.Radius > game.ScreenCoordinates2D.Bottom)
                    {
                        asteroidManager.Remove(asteroid);
                    }
                }
                asteroidManager.Update(gameTime);
                base.Update(gameTime);
            }
        }
        #endregion

        #region Draw ...
        public override void Draw(GameTime gameTime)
        {
            if (CanDraw)
            {
                // The manager draws the asteroids before the sprite batch that draws the
                // background texture begins.
                asteroidManager.Draw(gameTime);

                game.SpriteBatch.Begin();
                    this.DrawBackgroundTexture();
                game.SpriteBatch.End();

                base.Draw(gameTime);
            }
        }
        #endregion
    }
}
