using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;

namespace TorvoDor.GameLibrary
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public class TorvoDorGame : Game
    {
        /// <summary>
        /// Represents the Gamer Services component.
        /// </summary>
        public GamerServicesComponent GamerServicesComponent;

        private PlayerIndex playerIndex;

        /// <summary>
        /// Represents a signed-in gamer.
        /// </summary>
        public SignedInGamer SignedInGamer;

        /// <summary>
        /// Represents an antialised display surface size.
        /// </summary>
        public Rectangle NativeScreenResolution { get; protected set; }

        /// <summary>
        /// Represents the screen coordinates in the game implementation.
        /// </summary>
        public ScreenCoordinates ScreenCoordinates2D { get; private set; }

        /// <summary>
        /// Represents the screen coordinates in the game implementation.
        /// </summary>
        public ScreenCoordinates ScreenCoordinates3D { get; private set; }

        /// <summary>
        /// Represents the SpriteBatch object.
        /// </summary>
        public SpriteBatch SpriteBatch { get; private set; }

        /// <summary>
        /// Represents the GraphicsDeviceManager object.
        /// </summary>
        public GraphicsDeviceManager Graphics { get; private set; }

        /// <summary>
        /// Represents game scaling Vector3 to help with different resolutions.
        /// </summary>
        public Vector3 GameScaleVector3 { get; private set; }

        /// <summary>
        /// Represents game scaling Vector2 to help with different resolutions.
        /// </summary>
        public Vector2 GameScaleVector2 { get; private set; }

        /// <summary>
        /// Represents game scaling Matrix to help with different resolutions.
        /// </summary>
        public Matrix GameScaleMatrix { get; private set; }

        /// <summary>
        /// Both matrices start as all-zero structs; a subclass must set them before
        /// GetWorldCoordinatesFromScreenCoordinates is called.
        /// </summary>
        public Matrix CameraProjection { get; protected set; }
        public Matrix CameraView { get; protected set; }

        public ScreenManager ScreenManager { get; private set; }

        public Boolean IsPlayerIndexSet { get; set; }
        public PlayerIndex PlayerIndex 
        { 
            get { return this.playerIndex; } 
            set 
            {
                this.playerIndex = value;
                // Marks the index as chosen, since the default PlayerIndex.One can't otherwise be
                // told apart from a real choice.
                this.IsPlayerIndexSet = true;
            } 
        }

        #region Game Setting

        /// <summary>
        /// Levels start at zero and no range is enforced.
        /// </summary>
        private Int32 soundLevel = 0;
        private Int32 musicLevel = 0;

        public Int32 SoundLevel
        {
            get { return this.soundLevel; }
            set { this.soundLevel = value; }
        }

        public Int32 MusicLevel
        {
            get { return this.musicLevel; }
            set { this.musicLevel = value; }
        }

        #endregion

        public TorvoDorGame()
        {
            this.Graphics = new GraphicsDeviceManager(this);

            this.GamerServicesComponent = new GamerServicesComponent(this);
            // Added in the constructor so it is already in Components when base.Initialize
            // initializes them.
            base.Components.Add(this.GamerServicesComponent);
        }

        #region XNA Overrides

        protected override void Initialize()
        {
            this.ScreenCoordinates2D = new ScreenCoordinates(
                0, 0, 
                Graphics.PreferredBackBufferHeight, Graphics.PreferredBackBufferWidth, false);

            this.ScreenCoordinates3D = this.ScreenCoordinates2D.GetScreenCoordinatesFor3DObjects(
                this.ScreenCoordinates2D.Width, this.ScreenCoordinates2D.Height);

            // A subclass must set NativeScreenResolution before this runs; a zero size gives an
            // infinite or NaN scale. Example: back buffer 800x480 over native 1280x768 gives 0.625
            // on both axes.
            var scaleToFitX = (float)Graphics.PreferredBackBufferWidth / (float)NativeScreenResolution.Width;
            var scaleToFitY = (float)Graphics.PreferredBackBufferHeight / (float)NativeScreenResolution.Height;
            // Depth reuses the Y factor.
            this.GameScaleVector3 = new Vector3(scaleToFitX, scaleToFitY, scaleToFitY);
            this.GameScaleVector2 = new Vector2(scaleToFitX, scaleToFitY);
            this.GameScaleMatrix = Matrix.CreateScale(GameScaleVector3);

            InputHelper.Game = this;

            // Built before base.Initialize, which runs LoadContent, so SpriteBatch is still null
            // while ScreenManager is constructed.
            this.ScreenManager = new ScreenManager(this);
            
            base.Initialize();
        }

        protected override void LoadContent()
        {
            this.SpriteBatch = new SpriteBatch(base.GraphicsDevice);
        }

        protected override void Update(GameTime gameTime)
        {
            // Input is polled before screens update, so they act on this frame's state.
            InputHelper.Update();
            this.ScreenManager.Update(gameTime);

            base.Update(gameTime);
        }

        protected override void Draw(GameTime gameTime)
        {
            // Screens draw before base.Draw, so drawable components render over them.
            this.ScreenManager.Draw(gameTime);
            base.Draw(gameTime);
        }

        #endregion

        #region Helper Methods

        /// <summary>
        /// Gets the game scaling Vector3 multiplied by the modifier.
        /// </summary>
        /// <param name="modifier"></param>
        /// <returns></returns>
        public Vector3 GetModifiedGameScaleVector(float modifier)
        {
            return GameScaleVector3 * modifier;
        }

        /// <summary>
        /// Gets a scale matrix of the game scaling Vector3 multiplied by the modifier.
        /// </summary>
        /// <param name="modifier"></param>
        /// <returns></returns>
        public Matrix GetModifiedGameScaleMatrix(float modifier)
        {
            // The modifier scales all axes uniformly: a 0.625 scale with modifier 2 gives 1.25.
            return Matrix.CreateScale(GameScaleVector3 * modifier);
        }

        /// <summary>
        /// Gets 3D world coordinates for current screen coordinates.
        /// </summary>
        /// <param name="screenCoordinates">Screen coordinates Vector2 based on touch input.</param>
        /// <returns>Vector3 of world 3D coordinates.</returns>
        public Vector3 GetWorldCoordinatesFromScreenCoordinates(Vector2 screenCoordinates)
        {
            Vector3 nearSource = new Vector3(screenCoordinates, 0f);
            Vector3 nearPoint = this.GraphicsDevice.Viewport.Unproject(nearSource, this.CameraProjection, this.CameraView, Matrix.Identity);
            // Z is dropped rather than intersecting a ray with z = 0, so X and Y are the
            // near-plane values.
            nearPoint.Z = 0;
            return nearPoint;
        }

        #endregion
    }
}
