/*
 * Draws one menu button in its normal, selected or disabled look, and optionally a bar-graph level
 * indicator beside it. While the item is selected, it turns input into Click and
 * LevelIndicatorChanged events. The constructor only records texture paths. LoadContent loads them
 * and SetPositions computes where to draw, but SetPositions does nothing until the button texture
 * exists, so the owning menu can assign Position first. Selection is set from outside through the
 * internal IsSelected setter, and the level value is stepped within 0 and levelIndicatorMax, shown
 * as text at 0 and as rising bars above it.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

namespace TorvoDor.GameLibrary.Controls
{
    /// <summary>
    /// Represents a menu item for a menu.
    /// </summary>
    public class MenuItem : IDisposable
    {
        #region Constants

        private const Int32 TEXT_LEFT_MARGIN_DEFAULT = 10;
        private const Int32 BUTTON_RIGHT_MARGIN_DEFAULT = 5;

        #endregion

        #region Variables

        // Texts and fonts
        private SpriteFont font;
        /// <summary>
        /// Used only for the zero-level text: fontColor when not selected, selectedFontColor when
        /// selected.
        /// </summary>
        private Color fontColor = new Color(6, 127, 240);
        private Color selectedFontColor = new Color(210, 151, 9);

        private TorvoDorGame game;

        //Texture
        private Vector2 texturePosition;
        private Texture2D texture;

        private Texture2D selectedTexture;
        private Texture2D disabledTexture;
        private String texturePath = String.Empty;
        private String selectedTexturePath = String.Empty;
        private String disabledTexturePath = String.Empty;

        private Texture2D selectedLevelIndicatorTexture;
        private Texture2D levelIndicatorTexture;
        /// <summary>
        /// Top-left of the first indicator bar, set by SetPositions just right of the scaled button
        /// and centred vertically on it.
        /// </summary>
        private Vector2 levelIndicatorFirstPosition;
        private String selectedLevelIndicatorTexturePath = String.Empty;
        private String levelIndicatorTexturePath = String.Empty;
        /// <summary>
        /// Update only steps this by one, staying within 0 and levelIndicatorMax.
        /// </summary>
        private Int32 levelIndicatorCurrentValue = 0;
        private Int32 levelIndicatorMax = 10;
        private String levelIndicatorZeroText = "Off";
        /// <summary>
        /// True only when both indicator texture paths are non-empty; it gates loading and drawing
        /// of the indicator.
        /// </summary>
        private Boolean isLevelIndicatorEnabled = false;

        /// <summary>
        /// Used for making MenuItem button look like clicked.
        /// </summary>
        private Boolean isSelected = false;

        private Vector2 position;
        /// <summary>
        /// Pool of level-sound playback instances reused by PlayMenuLevelIndicatorSound and
        /// released in Dispose.
        /// </summary>
        private List<SoundEffectInstance> menuLevelIndicatorSoundEffectInstances = new List<SoundEffectInstance>();

        /// <summary>
        /// Allows the item to be clicked with the gamepad Start button.
        /// </summary>
        public Boolean EnableSelectWithStartButton;

        #endregion

        #region Properties

        /// <summary>
        /// Sound object for playing when level indicator changes.
        /// </summary>
        /// <value>The level indicator sound.</value>
        public SoundEffect MenuLevelIndicatorSound { get; set; }

        /// <summary>
        /// Allows to active or disable the menu item
        /// </summary>
        public Boolean IsEnabled { get; set; }

        /// <summary>
        /// Gets or sets Text of the MenuItem.
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// Set by the owning menu; each assignment recomputes the drawing positions, which has no
        /// effect until LoadContent has loaded the button texture.
        /// </summary>
        internal Vector2 Position
        {
            get { return position; }
            set
            {
                position = value;
                SetPositions();
            }
        }

        /// <summary>
        /// Makes MenuItem looks like clicked.
        /// </summary>
        public Boolean IsSelected
        {
            get { return isSelected; }
            // Internal, so only code in this assembly, such as Menu, changes the selection; Menu
            // clears the flag on the other items itself.
            internal set { isSelected = value; }
        }

        /// <summary>
        /// Gets Height.
        /// </summary>
        public Int32 Height
        {
            get
            {
                // Unscaled texture height in pixels, 0 before LoadContent; Menu uses it when
                // stacking items.
                if (texture != null)
                {
                    return texture.Height;
                }

                return 0;
            }
        }

        #endregion

        /// <summary>
        /// Occurs when a user clicks on Item.
        /// </summary>
        public event EventHandler Click;

        /// <summary>
        /// Occurs on level indicator value change
        /// </summary>
        public event ValueChangedEventHandler LevelIndicatorChanged;

        #region Constructor

        public MenuItem(TorvoDorGame game, String selectedTexturePath, String texturePath, String disabledTexturePath,
            String selectedLevelIndicatorTexturePath, String levelIndicatorTexturePath, Int32 levelIndicatorValue, String levelIndicatorZeroText)
        {
            Initialize(game, selectedTexturePath, texturePath, disabledTexturePath, selectedLevelIndicatorTexturePath, levelIndicatorTexturePath,
                levelIndicatorValue, levelIndicatorZeroText);
        }

        public MenuItem(TorvoDorGame game, String selectedTexturePath, String texturePath, String disabledTexturePath)
        {
            // Null indicator paths turn the level indicator off.
            Initialize(game, selectedTexturePath, texturePath, disabledTexturePath, null, null, 0, null);
        }

        private void Initialize(TorvoDorGame game, String selectedTexturePath, String texturePath, String disabledTexturePath, 
            String selectedLevelIndicatorTexturePath, String levelIndicatorTexturePath, Int32 levelIndicatorValue, String levelIndicatorZeroText) 
        {
            // The exception carries no parameter name; the disabled path is not required here.
            if (game == null || String.IsNullOrEmpty(selectedTexturePath) || String.IsNullOrEmpty(texturePath))
            {
                throw new ArgumentNullException();
            }

            if (String.IsNullOrEmpty(selectedLevelIndicatorTexturePath) || String.IsNullOrEmpty(levelIndicatorTexturePath))
            {
                this.isLevelIndicatorEnabled = false;
            }
            else
            {
                this.isLevelIndicatorEnabled = true;
            }

            this.game = game;

            this.selectedTexturePath = selectedTexturePath;
            this.texturePath = texturePath;
            this.selectedLevelIndicatorTexturePath = selectedLevelIndicatorTexturePath;
            // An empty disabled path reuses the normal texture, so a disabled item looks like an
            // unselected one.
            this.disabledTexturePath = (String.IsNullOrEmpty(disabledTexturePath) ? this.texturePath : disabledTexturePath);
            this.levelIndicatorTexturePath = levelIndicatorTexturePath;

            this.levelIndicatorCurrentValue = levelIndicatorValue;
            // A null or empty zero text keeps the default "Off".
            if (!String.IsNullOrEmpty(levelIndicatorZeroText))
            {
                this.levelIndicatorZeroText = levelIndicatorZeroText;
            }
            
            // New items start enabled, so Menu navigation can land on them.
            this.IsEnabled = true;
        }
        #endregion

        #region Methods

        public void LoadContent()
        {
            // All assets come through the game's ContentManager; Menu.Add calls this right after
            // placing the item.
            this.texture = game.Content.Load<Texture2D>(texturePath);
            this.selectedTexture = game.Content.Load<Texture2D>(selectedTexturePath);
            this.disabledTexture = game.Content.Load<Texture2D>(disabledTexturePath);

            if (this.isLevelIndicatorEnabled)
            {
                this.selectedLevelIndicatorTexture = game.Content.Load<Texture2D>(selectedLevelIndicatorTexturePath);
                this.levelIndicatorTexture = game.Content.Load<Texture2D>(levelIndicatorTexturePath);
            }

            // Every item loads the same fixed font asset.
            this.font = game.Content.Load<SpriteFont>("Fonts/MainMenuFont");

            // Layout runs here because SetPositions needs the size of the texture that was just
            // loaded.
            SetPositions();
        }

        public void Update(GameTime gameTime)
        {
            // Only the selected item reacts, so one press reaches a single item.
            if (this.isSelected)
            {
                if (InputHelper.IsMenuItemPressed)
                {
                    OnClick();
                }

                // The two click inputs are checked independently, so if both are reported in one
                // frame Click is raised twice.
                if (this.EnableSelectWithStartButton && InputHelper.IsGamePadStartPressed)
                {
                    OnClick();
                }

                // The value moves one step per reported press and stays within 0 and
                // levelIndicatorMax (10), so an increase at 10 or a decrease at 0 is ignored.
                if (InputHelper.IsMenuItemLevelIndicatorIncreasePressed && levelIndicatorCurrentValue < levelIndicatorMax)
                {
                    OnLevelIndicatorChanged(levelIndicatorCurrentValue + 1);
                }

                if (InputHelper.IsMenuItemLevelIndicatorDecreasePressed && levelIndicatorCurrentValue > 0)
                {
                    OnLevelIndicatorChanged(levelIndicatorCurrentValue - 1);
                }
            }
        }

        public void Draw(GameTime gameTime)
        {
            // Each item opens and closes its own default SpriteBatch pass, so Draw must not be
            // called inside another Begin/End pair.
            game.SpriteBatch.Begin();

            // Draw button
            if(!this.IsEnabled)
            {
                // Disabled is checked first, so a disabled item never shows the selected texture
                // even while flagged as selected.
                game.SpriteBatch.Draw(
                    disabledTexture,
                    texturePosition,
                    null,
                    Color.White,
                    0.0f,
                    Vector2.Zero,
                    new Vector2(game.GameScaleVector3.X, game.GameScaleVector3.Y),
                    SpriteEffects.None,
                    1.0f);
            }
            else if (this.IsSelected)
            {
                game.SpriteBatch.Draw(
                    selectedTexture,
                    texturePosition,
                    null,
                    Color.White,
                    0.0f,
                    Vector2.Zero,
                    new Vector2(game.GameScaleVector3.X, game.GameScaleVector3.Y),
                    SpriteEffects.None,
                    1.0f);
            }
            else
            {
                game.SpriteBatch.Draw(
                    texture,
                    texturePosition,
                    null,
                    Color.White,
                    0.0f,
                    Vector2.Zero,
                    new Vector2(game.GameScaleVector3.X, game.GameScaleVector3.Y),
                    SpriteEffects.None,
                    1.0f);
            }

            // Draw level indicator
            if (this.isLevelIndicatorEnabled)
            {
                Vector2 levelIndicatorPosition = levelIndicatorFirstPosition;
                
                // A level of 0 is shown as the zero text instead of bars.
                if (levelIndicatorCurrentValue == 0)
                {
                    if (this.isSelected)
                    {
                        game.SpriteBatch.DrawString(font, levelIndicatorZeroText, levelIndicatorPosition, selectedFontColor);
                    }
                    else
                    {
                        game.SpriteBatch.DrawString(font, levelIndicatorZeroText, levelIndicatorPosition, fontColor);
                    }
                }
                else
                {
                    // i is a float, so i / levelIndicatorMax is a real division; with integers it
                    // would be 0 for every bar below the maximum.
                    for (float i = 1; i <= levelIndicatorCurrentValue; i++)
                    {
                        // Bar scale grows linearly up to twice the screen scale, for example with
                        // max 10 and scale 1, bar 5 gets 1.0 and bar 10 gets 2.0.
                        float barLevelScaleFactor = (i / levelIndicatorMax) * 2 * game.GameScaleVector2.Y;
                        // The offset keeps every bar's bottom edge on one line, the first position
                        // plus the selected texture's height times scale: with height 20 and scale
                        // 1, bar 1 (factor 0.2) starts 16 down and is 4 tall, and bar 10 starts 20
                        // above and is 40 tall.
                        levelIndicatorPosition.Y = 
                            levelIndicatorFirstPosition.Y + 
                            ((selectedLevelIndicatorTexture.Height * game.GameScaleVector2.Y) - (barLevelScaleFactor * selectedLevelIndicatorTexture.Height));

                        if (this.isSelected)
                        {
                            game.SpriteBatch.Draw(
                                selectedLevelIndicatorTexture,
                                levelIndicatorPosition,
                                null,
                                Color.White,
                                0.0f,
                                Vector2.Zero,
                                new Vector2(game.GameScaleVector2.X, barLevelScaleFactor),
                                SpriteEffects.None,
                                1.0f);
                        }
                        else
                        {
                            game.SpriteBatch.Draw(
                                levelIndicatorTexture,
                                levelIndicatorPosition,
                                null,
                                Color.White,
                                0.0f,
                                Vector2.Zero,
                                new Vector2(game.GameScaleVector2.X, barLevelScaleFactor),
                                SpriteEffects.None,
                                1.0f);
                        }
                        // Bars are spaced 25 scaled pixels apart horizontally.
                        levelIndicatorPosition.X += 25 * this.game.GameScaleVector2.X;
                    }
                }
            }

            game.SpriteBatch.End();
        }
        #endregion

        #region Event Handlers

        /// <summary>
        /// Called when Item is clicked.
        /// </summary>
        private void OnClick()
        {
            if (Click != null)
            {
                // Handlers receive this item as sender and empty arguments.
                Click(this, new EventArgs());
            }
        }

        /// <summary>
        /// Called when level indicator value changed
        /// </summary>
        /// <param name="newValue"></param>
        private void OnLevelIndicatorChanged(Int32 newValue)
        {
            Int32 oldValue = levelIndicatorCurrentValue;

            // The field is updated before handlers run, so a handler that reads the item sees the
            // new value; both values are passed boxed as Int32.
            levelIndicatorCurrentValue = newValue;

            if (LevelIndicatorChanged != null)
            {
                LevelIndicatorChanged(this, new ValueChangedEventArgs(oldValue, newValue));
            }
        }
        #endregion

        #region Private Helper Methods
        /// <summary>
        /// Calls when the size has been changed
        /// to update the texture size.
        /// </summary>
        private void SetPositions()
        {
            // Before LoadContent there is no texture to measure, so layout is skipped; LoadContent
            // calls this again.
            if (this.texture == null)
            {
                return;
            }

            // X centres the scaled button on Position.X, while Y is Position.Y times the screen
            // scale; for example Position (640, 300), width 200 and scale 1.5 give (490, 450).
            this.texturePosition = new Vector2(Position.X - this.texture.Bounds.Center.X * game.GameScaleVector2.X, Position.Y * game.GameScaleVector2.Y);

            if (this.levelIndicatorTexture != null)
            {
                // The indicator starts at the button's right edge, and the integer division
                // centres it vertically: heights 60 and 21 give (60 - 21) / 2 = 19 before scaling.
                levelIndicatorFirstPosition = new Vector2(
                texturePosition.X + this.texture.Width * game.GameScaleVector2.X,
                texturePosition.Y + (((this.texture.Height - this.levelIndicatorTexture.Height) / 2) * game.GameScaleVector2.Y));
            }
        }
        #endregion

        /// <summary>
        /// Plays menu level indicator sound
        /// </summary>
        public void PlayMenuLevelIndicatorSound(Int32 volume)
        {
            // Without a sound set, or with a disposed one, nothing plays.
            if (MenuLevelIndicatorSound == null || MenuLevelIndicatorSound.IsDisposed)
            {
                return;
            }

            SoundEffectInstance instance = null;

            // Select sound effect instance for playback
            foreach (SoundEffectInstance instanceItem in this.menuLevelIndicatorSoundEffectInstances)
            {
                if (instanceItem.State == SoundState.Stopped)
                {
                    instance = instanceItem;
                    break;
                }
            }

            // A stopped instance is reused; otherwise a new one is created and added to the pool.
            if (instance == null)
            {
                instance = MenuLevelIndicatorSound.CreateInstance();
                this.menuLevelIndicatorSoundEffectInstances.Add(instance);
            }

            // Play sound
            instance.Volume = (0.1f * volume);
            // The caller's volume is scaled by a tenth, for example 7 plays at 0.7.
            instance.Play();
        }

        /// <summary>
        /// Only sound instances are released here; textures and the font belong to the game's
        /// ContentManager.
        /// </summary>
        public void Dispose()
        {
            // Dispose sound effect instances
            foreach (SoundEffectInstance instance in this.menuLevelIndicatorSoundEffectInstances)
            {
                if (!instance.IsDisposed)
                {
                    instance.Dispose();
                }
            }
            // After clearing, a later PlayMenuLevelIndicatorSound creates new instances.
            this.menuLevelIndicatorSoundEffectInstances.Clear();
        }
    }
}
