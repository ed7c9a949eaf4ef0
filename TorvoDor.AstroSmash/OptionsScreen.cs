/*
 * Options menu screen with sound level, music level and controller-layout entries.
 * InitializeAndLoadContent builds the menu and wires the level handlers, which write new levels
 * back to the game. It also loads the title, go-back and fade textures. Each Update lets the menu
 * handle input and swaps the go-back hint depending on the selected item. Once the fade-out
 * started by the controller-layout click completes, Update raises ControllerLayoutRequested.
 * Pressing go back requests an exit through OnExitRequested.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Media;
using TorvoDor.GameLibrary;
using TorvoDor.GameLibrary.Controls;

namespace TorvoDor.AstroSmash
{
    public class OptionsScreen : Screen
    {
        #region Constructors (1) 

        public OptionsScreen(TorvoDorGame game)
            : base(game)
        {
        }

        #endregion Constructors 

        #region Fields (8) 

        private Vector2 titleTexturePosition = new Vector2();
        private Texture2D titleTexture;
        private Vector2 goBackTexturePosition = new Vector2();
        private Texture2D goBackTexture;
        private MenuItem controllerLayoutMenuItem;
        private MenuItem soundLevelMenuItem;
        private MenuItem musicLevelMenuItem;

        /// <summary>
        /// Set by the controller-layout click and checked in Update, so the event waits for the
        /// fade-out started alongside it.
        /// </summary>
        private bool isControllerLayoutRequested;

        #endregion Fields 

        #region Methods (7) 

        // Public Methods (3) 

        public override void InitializeAndLoadContent()
        {
            menu = new Menu(game);
            menu.MenuMoveSound = game.Content.Load<SoundEffect>("Sound/MenuMove");
            // Centered horizontally; the Y of 600 is not multiplied by the game scale, unlike the
            // other positions on this screen.
            menu.Position = new Vector2(game.ScreenCoordinates2D.Center.X, 600);

            soundLevelMenuItem = new MenuItem(game,
                "Images/MenuItemSoundLevelSelected",
                "Images/MenuItemSoundLevel",
                null,
                "Images/MenuItemSelectedLevelIndicator",
                "Images/MenuItemLevelIndicator",
                game.SoundLevel,
                "Muted");
            // Both level items start from the levels currently stored on the game, and their
            // handlers store changes back there.
            soundLevelMenuItem.LevelIndicatorChanged += new ValueChangedEventHandler(soundLevelMenuItem_LevelIndicatorChanged);
            soundLevelMenuItem.MenuLevelIndicatorSound = game.Content.Load<SoundEffect>("Sound/MenuLevelIndicator");

            musicLevelMenuItem = new MenuItem(game,
                "Images/MenuItemMusicLevelSelected",
                "Images/MenuItemMusicLevel",
                null,
                "Images/MenuItemSelectedLevelIndicator",
                "Images/MenuItemLevelIndicator",
                game.MusicLevel,
                "Muted");
            musicLevelMenuItem.LevelIndicatorChanged += new ValueChangedEventHandler(musicLevelMenuItem_LevelIndicatorChanged);
            musicLevelMenuItem.MenuLevelIndicatorSound = game.Content.Load<SoundEffect>("Sound/MenuLevelIndicator");

            controllerLayoutMenuItem = new MenuItem(game,
                "Images/MenuItemControllerLayoutSelected",
                "Images/MenuItemControllerLayout",
                null);
            controllerLayoutMenuItem.Click += new EventHandler(controllerLayoutMenuItem_Click);

            menu.Add(soundLevelMenuItem);
            menu.Add(musicLevelMenuItem);
            menu.Add(controllerLayoutMenuItem);

            titleTexture = game.Content.Load<Texture2D>("Images/OptionsScreenTitle");
            // Centers the scaled title by subtracting half its scaled width from the screen
            // center; e.g. a 400-pixel title at scale 0.5 starts 100 pixels left of center.
            titleTexturePosition = new Vector2(game.ScreenCoordinates2D.Center.X - ((titleTexture.Width / 2) * game.GameScaleVector3.X), 250 * game.GameScaleVector3.Y);

            goBackTexture = game.Content.Load<Texture2D>("Images/GoBack");
            goBackTexturePosition = new Vector2(1468 * game.GameScaleVector2.X, 875 * game.GameScaleVector2.Y);

            base.InitializeAndLoadContent();

            FadeTexture = game.Content.Load<Texture2D>("Images/MainScreenFadeTexture");
            FadeTexturePosition = new Vector2(209 * game.GameScaleVector2.X, 122 * game.GameScaleVector2.Y);
        }

        void musicLevelMenuItem_LevelIndicatorChanged(object sender, ValueChangedEventArgs e)
        {
            this.game.MusicLevel = (int)e.NewValue;
            // MediaPlayer.Volume takes 0 to 1, so the level is scaled by a tenth; level 7 gives
            // volume 0.7.
            MediaPlayer.Volume = game.MusicLevel * 0.1f;
            musicLevelMenuItem.PlayMenuLevelIndicatorSound(this.game.MusicLevel);
        }

        void soundLevelMenuItem_LevelIndicatorChanged(object sender, ValueChangedEventArgs e)
        {
            this.game.SoundLevel = (int)e.NewValue;
            // Unlike music, no global volume is set here; the sound level is stored and previewed
            // only.
            soundLevelMenuItem.PlayMenuLevelIndicatorSound(this.game.SoundLevel);
        }

        public override void Update(GameTime gameTime)
        {
            if (CanUpdate)
            {
                // The exit request does not end this Update, so the menu still processes input
                // this frame.
                if (InputHelper.IsGoBackPressed)
                {
                    OnExitRequested(true);
                }

                menu.Update(gameTime);

                // The hint is reloaded every frame, but ContentManager returns the cached asset
                // after the first load; on the controller-layout item it moves to X 1290 instead
                // of 1468, both scaled.
                if (menu.SelectedItem == controllerLayoutMenuItem)
                {
                    goBackTexture = game.Content.Load<Texture2D>("Images/SelectGoBack");
                    goBackTexturePosition = new Vector2(1290 * game.GameScaleVector2.X, 875 * game.GameScaleVector2.Y);
                }
                else
                {
                    goBackTexture = game.Content.Load<Texture2D>("Images/GoBack");
                    goBackTexturePosition = new Vector2(1468 * game.GameScaleVector2.X, 875 * game.GameScaleVector2.Y);
                }

                base.Update(gameTime);

                // Both checks are needed: the flag alone would switch screens before the fade-out
                // finished.
                if (IsFadeOperationComplete && isControllerLayoutRequested)
                {
                    OnControllerLayoutRequested();
                }
            }
        }

        public override void Draw(GameTime gameTime)
        {
            if (CanDraw)
            {
                game.SpriteBatch.Begin();
                // With the default Begin sort mode layer depth is ignored and sprites draw in call
                // order, so the go-back hint lands over the title.
                game.SpriteBatch.Draw(titleTexture, titleTexturePosition, null, Color.White, 0.0f, Vector2.Zero, game.GameScaleVector2, SpriteEffects.None, 1.0f);
                game.SpriteBatch.Draw(goBackTexture, goBackTexturePosition, null, Color.White, 0.0f, Vector2.Zero, game.GameScaleVector2, SpriteEffects.None, 0.0f);
                game.SpriteBatch.End();

                // The menu draws after the title and hint, and base.Draw runs last, so whatever
                // the base draws sits on top.
                menu.Draw(gameTime);

                base.Draw(gameTime);
            }
        }

        // Private Methods (2) 

        public event EventHandler ControllerLayoutRequested;

        /// <summary>
        /// Only starts the fade-out and records the request; Update raises the event after the fade
        /// completes.
        /// </summary>
        private void controllerLayoutMenuItem_Click(object sender, EventArgs e)
        {
            this.isControllerLayoutRequested = true;
            this.DoFadeOut();
        }

        /// <summary>
        /// Raised only while the screen is Active; with no subscribers nothing happens.
        /// </summary>
        private void OnControllerLayoutRequested()
        {
            if (State == ScreenState.Active)
            {
                if (ControllerLayoutRequested != null)
                {
                    ControllerLayoutRequested(this, new EventArgs());
                }
            }
        }

        #endregion Methods 
    }
}
