/*
 * Draws a tinted border image under a set of drifting inner textures and text. It composites them
 * through two screen-sized render targets and a blend effect. Update bounces inner objects off the
 * screen edges and moves every object by its scaled velocity. Every eleventh running update it
 * calls UpdateColor, which steps BorderCurrentColor one unit per channel toward a random target.
 * Draw reads that color and the border object's texture each frame, so changes made between frames
 * show on the next draw. ResetState switches off the refresh flags of each SafeAreaObject it
 * receives.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using TorvoDor.GameLibrary;


namespace TorvoDor.AstroSmash
{
    /// <summary>
    /// Safe area manager.
    /// </summary>
    public sealed class SafeAreaManager : GameObjectManager2D
    {
        #region Declarations
        private Effect alphaBlendEffect;
        /// <summary>
        /// Reassigned from the border object during each Draw and used by that same call's border
        /// pass.
        /// </summary>
        private Texture2D borderTexture;

        private RenderTarget2D innerObjectRenderTarget;
        private RenderTarget2D borderRenderTarget;

        /// <summary>
        /// Public and changed channel by channel in UpdateColor, which never touches alpha, so
        /// alpha keeps the 255 it starts with.
        /// </summary>
        public Color BorderCurrentColor;
        private Color borderCurrentColorTarget;
        /// <summary>
        /// The three possible fade targets; UpdateColor picks a new one only after the current
        /// color equals its target exactly.
        /// </summary>
        private static Color TargetColor1 = new Color(115, 0, 0, 255);
        private static Color TargetColor2 = new Color(0, 115, 0, 255);
        private static Color TargetColor3 = new Color(0, 0, 115, 255);

        /// <summary>
        /// The counter runs 0..10 with the default of 10, and UpdateColor fires when it reaches
        /// framesPerColorUpdate, so the color steps once every 11 running updates.
        /// </summary>
        private int currentColorUpdateFrame;
        private int framesPerColorUpdate=10;
        #endregion

        #region Constructors 
        /// <summary>
        /// Initializes a new instance of the <see cref="TorvoDor.AstroSmash.SafeAreaManager"/> class.
        /// </summary>
        /// <param name="game">Game.</param>
        /// <param name="screenCoordinates">Screen coordinates.</param>
        public SafeAreaManager(TorvoDorGame game, ScreenCoordinates screenCoordinates)
            : base(game, screenCoordinates, typeof(SafeAreaObject))
        {
            alphaBlendEffect = this.game.Content.Load<Effect>("Effects/AlphaBlend");
            PresentationParameters pp = this.game.GraphicsDevice.PresentationParameters;

            // Both targets match the back buffer size and display format, so drawing each one at
            // (0,0) with scale 1 covers the screen exactly.
            innerObjectRenderTarget = new RenderTarget2D(this.game.GraphicsDevice, pp.BackBufferWidth, pp.BackBufferHeight, false, this.game.GraphicsDevice.DisplayMode.Format, DepthFormat.None);
            borderRenderTarget = new RenderTarget2D(this.game.GraphicsDevice, pp.BackBufferWidth, pp.BackBufferHeight, false, this.game.GraphicsDevice.DisplayMode.Format, DepthFormat.None);

            // Starting at (0,0,75) toward (0,115,0), G climbs and B falls by one per step. B
            // reaches 0 after 75 steps, G reaches 115 after 115 steps, and then the colors match.
            BorderCurrentColor=new Color(0,0,75,255); 
            borderCurrentColorTarget=TargetColor2;
         }
        #endregion

        #region GameObjectManager2D overrided methods
        /// <summary>
        /// Draw the specified gameTime.
        /// </summary>
        /// <param name="gameTime">Game time.</param>
        public override void Draw(GameTime gameTime)
        {
           
            // Three passes: inner objects go into one target, the border into another, then both
            // go onto the back buffer, with the inner layer drawn through the blend effect.
            if (this.status == ManagerStatus.Running)
            {
                //Render InnerObject Texture
                this.game.GraphicsDevice.SetRenderTarget(innerObjectRenderTarget);
                // Clearing to Transparent gives undrawn pixels zero alpha, so only drawn shapes
                // show when this target is composited.
                this.game.GraphicsDevice.Clear(Color.Transparent);
                this.game.SpriteBatch.Begin();
                
                foreach (GameObject2D gameObject in gameObjects)
                {
                    SafeAreaObject safeAreaObject = gameObject as SafeAreaObject;

                    if (safeAreaObject != null)
                    {
                        // Border objects are not drawn in this pass; their texture is kept for the
                        // border pass, and if there are several border objects the last one in the
                        // list wins.
                        if (safeAreaObject.Type == SafeAreaObjectType.BorderObject)
                            borderTexture = safeAreaObject.Texture;
                        else
                        {
                            if (safeAreaObject.Type == SafeAreaObjectType.InnerTextureObject)
                                this.game.SpriteBatch.Draw(gameObject.Texture, gameObject.Position, null, Color.White, gameObject.Rotation, Vector2.Zero, gameObject.ObjectScale, SpriteEffects.None, 1.0f);
                            if (safeAreaObject.Type == SafeAreaObjectType.InnerFontObject)
                                this.game.SpriteBatch.DrawString(safeAreaObject.Font, safeAreaObject.Text, safeAreaObject.Position, Color.White, gameObject.Rotation, Vector2.Zero, gameObject.ObjectScale, SpriteEffects.None, 1.0f);
                        }
                    }
                }
                this.game.SpriteBatch.End();


                //Render Border Texture
                this.game.GraphicsDevice.SetRenderTarget(borderRenderTarget);
                this.game.GraphicsDevice.Clear(Color.Transparent);
                this.game.SpriteBatch.Begin();
                // The border is tinted by BorderCurrentColor and scaled by the whole game scale
                // vector rather than by an object's ObjectScale.
                this.game.SpriteBatch.Draw(borderTexture, new Vector2(0, 0), null, BorderCurrentColor, 0, Vector2.Zero, this.game.GameScaleVector2, SpriteEffects.None, 1.0f);
                this.game.SpriteBatch.End();

                //Combine RenderTarget To Output InnerTargets to Background
                this.game.GraphicsDevice.SetRenderTarget(null);

                // SetRenderTarget(null) above returns drawing to the back buffer. The border layer
                // goes down first, so the inner layer lands on top of it.
                this.game.SpriteBatch.Begin();
                this.game.SpriteBatch.Draw(borderRenderTarget, new Vector2(0, 0), null, Color.White, 0, Vector2.Zero, 1.0f, SpriteEffects.None, 1.0f);
                this.game.SpriteBatch.End();

                alphaBlendEffect.CurrentTechnique = alphaBlendEffect.Techniques[0];  
                alphaBlendEffect.Parameters["BackGround"].SetValue(borderRenderTarget);

                Vector4 alphaIntensity=new Vector4(1,1,1,0);
                // Intensity works out to (0.025, 0.025, 0.025, 0).
                alphaIntensity*=0.025f;

                alphaBlendEffect.Parameters["Intensity"].SetValue(alphaIntensity);

                alphaBlendEffect.CurrentTechnique.Passes[0].Apply();

                // Immediate mode with the effect passed in applies the shader to the inner-target
                // draw that follows, and alpha blending lets the border show through its
                // transparent areas.
                this.game.SpriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend, SamplerState.AnisotropicClamp, DepthStencilState.Default, RasterizerState.CullNone, alphaBlendEffect);
                this.game.SpriteBatch.Draw(innerObjectRenderTarget, new Vector2(0, 0), null, Color.White, 0, Vector2.Zero, 1.0f, SpriteEffects.None, 1.0f);
                this.game.SpriteBatch.End();
            }
        }
        /// <summary>
        /// Border objects skip the bounce test, but every object, border included, is moved each
        /// running update.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            
            if (this.status == ManagerStatus.Running)
            {
                for (int i = gameObjects.Count - 1; i >= 0; i--)
                {
                    SafeAreaObject safeAreaObject = gameObjects[i] as SafeAreaObject;

                    if (safeAreaObject != null && safeAreaObject.Type != SafeAreaObjectType.BorderObject)
                    {                
                        // Size comes from the texture for texture objects and otherwise from the
                        // measured text, both scaled to game units. A width of 100 at scale 1
                        // means an object at X -101 is fully past the left edge.
                        int itemWidth = safeAreaObject.Type==SafeAreaObjectType.InnerTextureObject? (int)(safeAreaObject.Texture.Width * game.GameScaleVector2.X): (int)(safeAreaObject.Font.MeasureString(safeAreaObject.Text).X * game.GameScaleVector2.X);
                        int itemHeight = safeAreaObject.Type == SafeAreaObjectType.InnerTextureObject ? (int)(safeAreaObject.Texture.Height * game.GameScaleVector2.Y) : (int)(safeAreaObject.Font.MeasureString(safeAreaObject.Text).Y * game.GameScaleVector2.Y);
               
                        // An object turns only once it is wholly past an edge. The X test takes
                        // precedence, so when both axes are out in one update only X flips, and Y
                        // is checked on a later update.
                        if (safeAreaObject.Position.X > this.game.ScreenCoordinates2D.Width || safeAreaObject.Position.X + itemWidth < 0)
                            safeAreaObject.Direction.X *= -1;
                        else if (safeAreaObject.Position.Y > this.game.ScreenCoordinates2D.Height || safeAreaObject.Position.Y + itemHeight < 0)
                            safeAreaObject.Direction.Y *= -1;
                    }                   
                  
                    // The three vectors multiply component-wise: Velocity (2,3), Direction (-1,1)
                    // and scale (1,1) shift the object by (-2,3).
                    safeAreaObject.Position=safeAreaObject.Position+ (safeAreaObject.Velocity * safeAreaObject.Direction * game.GameScaleVector2);
                }

                if (currentColorUpdateFrame == framesPerColorUpdate) {
                    UpdateColor();
                    currentColorUpdateFrame = 0;
                } else {
                    currentColorUpdateFrame++;
                }
            }
        }
        #endregion

        #region SafeAreaManager S. Methods 
        /// <summary>
        /// On arrival, a target is chosen from the random number, and a number outside 1..3 leaves
        /// the target unchanged, so the next call draws again. Otherwise each channel moves one
        /// unit toward the target, and falling channels stop at zero.
        /// </summary>
        private void UpdateColor() {
            if (BorderCurrentColor.Equals(borderCurrentColorTarget)) {
                int randomTarget = RandomizationHelper.GetRandomNumber(1,4);
                switch (randomTarget) {
                    case 1:
                        borderCurrentColorTarget = SafeAreaManager.TargetColor1;
                        break;
                    case 2:
                        borderCurrentColorTarget = SafeAreaManager.TargetColor2;
                        break;
                    case 3:
                        borderCurrentColorTarget = SafeAreaManager.TargetColor3;
                        break;
                    default:
                        break;
                }
            } else {
                // The target only ever holds one of the three statics, so at most one branch runs
                // per call.
                if (borderCurrentColorTarget == SafeAreaManager.TargetColor1) {
                    // Only the target's lit channel rises, and it stops once all channels match,
                    // because the equality check above then takes over.
                    BorderCurrentColor.R += 1;
                    if (BorderCurrentColor.G > 0) {
                        BorderCurrentColor.G -= 1;
                    }
                    if (BorderCurrentColor.B > 0) {
                        BorderCurrentColor.B -= 1;
                    }
                } else if (borderCurrentColorTarget == SafeAreaManager.TargetColor2) {
                    if (BorderCurrentColor.R > 0) {
                        BorderCurrentColor.R -= 1;
                    }
                    BorderCurrentColor.G += 1;
                    if (BorderCurrentColor.B > 0) {
                        BorderCurrentColor.B -= 1;
                    }
                } else if (borderCurrentColorTarget == SafeAreaManager.TargetColor3) {
                    if (BorderCurrentColor.R > 0) {
                        BorderCurrentColor.R -= 1;
                    }
                    if (BorderCurrentColor.G > 0) {
                        BorderCurrentColor.G -= 1;
                    }
                    BorderCurrentColor.B += 1;
                }
            }
        }
        #endregion

        #region GameObjectManager2D overrided
        /// <summary>
        /// Resets the state.
        /// </summary>
        /// <returns>The state.</returns>
        /// <param name="gameObject">Game object.</param>
        protected override GameObject ResetState(GameObject gameObject)
        {
            SafeAreaObject safeAreaObject = gameObject as SafeAreaObject;

            // These three flags are turned off on every object that passes through here.
            safeAreaObject.EnableRefreshBoundingBoxes = false;
            safeAreaObject.EnableRefreshDiameter = false;
            safeAreaObject.EnableRefreshState = false;

            return safeAreaObject;
        }
        /// <summary>
        /// An overload that takes only SafeAreaObject and silently drops the object when CanAddItem
        /// is false.
        /// </summary>
        public  void Add(SafeAreaObject safeAreaObject)
        {
            if (CanAddItem)
                base.Add(safeAreaObject);
        }
        #endregion
        #region Accessors
        /// <summary>
        /// Gets or sets the border texture.
        /// </summary>
        /// <value>The border texture.</value>
        public Texture2D BorderTexture
        {
            // Returns the texture of the first border object, or null if there is none. The
            // foreach casts every item to SafeAreaObject, so any other type in the list throws
            // InvalidCastException.
            get {
                foreach (SafeAreaObject safeAreaObject in gameObjects)
                {
                    if (safeAreaObject.Type == SafeAreaObjectType.BorderObject)
                        return safeAreaObject.Texture;
                }
                return null;
            }
            // Sets the texture on every border object, and Draw picks it up through borderTexture
            // on its next call; with no border object the value is discarded.
            set {
                foreach (SafeAreaObject safeAreaObject in gameObjects)
                {
                    if (safeAreaObject.Type == SafeAreaObjectType.BorderObject)
                        safeAreaObject.Texture = value;
                }
            }
        }
        #endregion
    }
}
