/*
 * Shows the pause menu (continue, restart level, options, quit game) over a title and a go-back
 * hint, and turns each choice into one of four events. A handler does not raise its event at once:
 * it sets a request flag and starts a fade-out, and Update raises the matching event only after
 * the fade reports completion. Restart and quit first open a confirmation MessageBox, where button
 * A confirms and button B cancels. Every action needs State to be Active and no fade running, so
 * an open dialog blocks the menu.
 */
using System;
using TorvoDor.GameLibrary;
using TorvoDor.GameLibrary.Controls;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace TorvoDor.AstroSmash {
    public class PauseScreen: Screen {
        #region Fields
        private Vector2 titleTexturePosition;
        private Texture2D titleTexture;
        private Vector2 goBackTexturePosition;
        private Texture2D goBackTexture;
        private MessageBox confirmQuitMessageBox;
        private MessageBox confirmRestartMessageBox;
        /// <summary>
        /// Request flags are set just before a fade-out starts, then read and cleared by Update
        /// after the fade completes, so each request raises its event once.
        /// </summary>
        private bool canQuit;
        private bool isOptionsRequested;
        private bool isRestartRequested;
        private bool isResumeRequested;
        #endregion

        #region Events
        /// <summary>
        /// Raised from Update once the fade-out finishes, never directly from a click handler.
        /// </summary>
        public event EventHandler QuitRequested;
        public event EventHandler OptionsRequested;
        public event EventHandler ResumeRequested;
        public event EventHandler RestartRequested;
        #endregion

        #region Construction
        public PauseScreen(TorvoDorGame game)
            : base(game) {
        }
        #endregion

        #region Initialization
        public override void InitializeAndLoadContent() {
            menu = new Menu(game);
            menu.MenuMoveSound = game.Content.Load<SoundEffect>("Sound/MenuMove");
            // Centered horizontally on the screen; the Y of 550 is not multiplied by the game
            // scale, unlike the title and hint positions.
            menu.Position = new Vector2(game.ScreenCoordinates2D.Center.X, 550f);
            MenuItem continueMenuItem = new MenuItem(game, "Images/MenuItemContinueSelected", "Images/MenuItemContinue", null);
            MenuItem restartLevelMenuItem = new MenuItem(game, "Images/MenuItemRestartLevelSelected", "Images/MenuItemRestartLevel", null);
            MenuItem optionsMenuItem = new MenuItem(game, "Images/MenuItemOptionsSelected", "Images/MenuItemOptions", null);
            MenuItem quitGameMenuItem = new MenuItem(game, "Images/MenuItemQuitGameSelected", "Images/MenuItemQuitGame", null);
            continueMenuItem.Click += new EventHandler(continueMenuItem_Click);
            restartLevelMenuItem.Click += new EventHandler(restartMenuItem_Click);
            optionsMenuItem.Click += new EventHandler(optionsMenuItem_Click);
            quitGameMenuItem.Click += new EventHandler(quitGameMenuItem_Click);
            menu.Add(continueMenuItem);
            menu.Add(restartLevelMenuItem);
            menu.Add(optionsMenuItem);
            menu.Add(quitGameMenuItem);

            titleTexture = game.Content.Load<Texture2D>("Images/PauseScreenTitle");
            // Centers the title by scaling half the texture width (integer division) and
            // subtracting it from the screen center. Example with center X 640, width 400 and
            // scale 1: 640 - 200 * 1 = 440.
            titleTexturePosition = new Vector2(game.ScreenCoordinates2D.Center.X - (titleTexture.Width / 2 * game.GameScaleVector3.X), 250f * game.GameScaleVector3.Y);
            goBackTexture = game.Content.Load<Texture2D>("Images/SelectGoBack");
            // The go-back hint sits at fixed design coordinates (1290, 875), scaled to the current
            // resolution.
            goBackTexturePosition = new Vector2(1290f * game.GameScaleVector2.X, 875f * game.GameScaleVector2.Y);

            InitializeMessageBoxes();

            base.InitializeAndLoadContent();

            // These are set after the base call, so they replace anything the base initialization
            // assigns to the same properties.
            FadeTexture = game.Content.Load<Texture2D>("Images/MainScreenFadeTexture");
            FadeTexturePosition = new Vector2(209f * game.GameScaleVector2.X, 122f * game.GameScaleVector2.Y);
        }

        void InitializeMessageBoxes() {
            Texture2D messageTextureBackground = game.Content.Load<Texture2D>("Images/MessageBoxBackground");
            confirmRestartMessageBox = new MessageBox(game, messageTextureBackground, game.ScreenCoordinates2D, this);
            // Both boxes start in TransitionOff and are handed to the screen manager only when
            // their menu item is clicked.
            confirmRestartMessageBox.State = ScreenState.TransitionOff;
            confirmQuitMessageBox = new MessageBox(game, messageTextureBackground, game.ScreenCoordinates2D, this);
            confirmQuitMessageBox.State = ScreenState.TransitionOff;
            State = ScreenState.Active;
        }
        #endregion

        #region Update and Draw
        public override void Update(GameTime gameTime) {
            if (CanUpdate) {
                // Start or go-back goes through OnResumeRequested, so the press is ignored while a
                // fade runs or a dialog is open.
                if (InputHelper.IsGamePadStartPressed || InputHelper.IsGoBackPressed) {
                    // resume game
                    OnResumeRequested();
                }
                menu.Update(gameTime);
                base.Update(gameTime);

                // Each frame handles only the first set flag, in the order quit, restart, resume,
                // options, and clears it; any other set flag waits for a later frame.
                if (IsFadeOperationComplete) {
                    if (canQuit) {
                        canQuit = false;
                        if (QuitRequested != null) {
                            QuitRequested(this, new EventArgs());
                        }
                    }
                    else if (isRestartRequested) {
                        isRestartRequested = false;
                        if (RestartRequested != null) {
                            RestartRequested(this, new EventArgs());
                        }
                    }
                    else if (isResumeRequested) {
                        isResumeRequested = false;
                        if (ResumeRequested != null) {
                            ResumeRequested(this, new EventArgs());
                        }
                    }
                    else if (isOptionsRequested) {
                        isOptionsRequested = false;
                        if (OptionsRequested != null) {
                            OptionsRequested(this, new EventArgs());
                        }
                    }
                }
            }
        }

        public override void Draw(GameTime gameTime) {
            if (CanDraw) {
                game.SpriteBatch.Begin();
                game.SpriteBatch.Draw(titleTexture, titleTexturePosition, null, Color.White, 0f, Vector2.Zero, game.GameScaleVector2, SpriteEffects.None, 0f);
                game.SpriteBatch.Draw(goBackTexture, goBackTexturePosition, null, Color.White, 0f, Vector2.Zero, game.GameScaleVector2, SpriteEffects.None, 0f);
                game.SpriteBatch.End();
                menu.Draw(gameTime);
                // Base drawing comes last, so whatever it draws lies over the title, the hint and
                // the menu.
                base.Draw(gameTime);
            }
        }
        #endregion

        #region Handle Input
        /// <summary>
        /// Detaches both quit-dialog handlers, then reattaches them unless unsubscribeOnly is true.
        /// Delegates built from the same method and target compare equal, so removing first means
        /// reopening the dialog does not add a second subscription.
        /// </summary>
        void ManageMessageBoxEvents(bool unsubscribeOnly) {
            if (confirmQuitMessageBox != null) {
                confirmQuitMessageBox.ButtonAClicked -= new EventHandler(confirmQuitMessageBox_ButtonAClicked);
                confirmQuitMessageBox.ButtonBClicked -= new EventHandler(confirmQuitMessageBox_ButtonBClicked);

                if (!unsubscribeOnly) {
                    confirmQuitMessageBox.ButtonAClicked += new EventHandler(confirmQuitMessageBox_ButtonAClicked);
                    confirmQuitMessageBox.ButtonBClicked += new EventHandler(confirmQuitMessageBox_ButtonBClicked);
                }
            }
        }

        #region Handle MenuItem Click Events
        void quitGameMenuItem_Click(object sender, EventArgs e) {
            // Ignored while fading or when not Active, and State is no longer Active while a
            // dialog is open.
            if (!IsFadingOut && State == ScreenState.Active) {
                // Leaving Active here blocks the menu actions and resume until State becomes
                // Active again.
                State = ScreenState.TransitionOn;
                // The same box object is reinitialized, made Active and given enabled buttons and
                // handlers on every opening.
                confirmQuitMessageBox.InitializeAndLoadContent();
                confirmQuitMessageBox.State = ScreenState.Active;
                confirmQuitMessageBox.IsButtonAEnabled = true;
                confirmQuitMessageBox.IsButtonBEnabled = true;
                ManageMessageBoxEvents(false);
                game.ScreenManager.Add(confirmQuitMessageBox);
            }
        }

        /// <summary>
        /// Confirm quit: the handlers are detached so a further click does nothing, and
        /// QuitRequested waits for the fade-out.
        /// </summary>
        void confirmQuitMessageBox_ButtonAClicked(object sender, EventArgs e) {
            ManageMessageBoxEvents(true);
            canQuit = true;
            DoFadeOut();
        }
        /// <summary>
        /// Cancel quit only detaches the handlers and clears the flag. It does not change this
        /// screen's State.
        /// </summary>
        void confirmQuitMessageBox_ButtonBClicked(object sender, EventArgs e) {
            ManageMessageBoxEvents(true);
            canQuit = false;
        }

        void continueMenuItem_Click(object sender, EventArgs e) {
            OnResumeRequested();
        }

        void optionsMenuItem_Click(object sender, EventArgs e) {
            if (!IsFadingOut && State == ScreenState.Active) {
                isOptionsRequested = true;
                DoFadeOut();
            }
        }

        /// <summary>
        /// Shared by the Continue item and the Start/go-back input, under the same guard as the
        /// other actions.
        /// </summary>
        void OnResumeRequested() {
            if (!IsFadingOut && State == ScreenState.Active) {
                isResumeRequested = true;
                DoFadeOut();
            }
        }

        void restartMenuItem_Click(object sender, EventArgs e) {
            if (!IsFadingOut && State == ScreenState.Active) {
                // Follows the same opening sequence as the quit dialog, but attaches its handlers
                // inline rather than through ManageMessageBoxEvents.
                State = ScreenState.TransitionOn;
                confirmRestartMessageBox.InitializeAndLoadContent();
                confirmRestartMessageBox.State = ScreenState.Active;
                confirmRestartMessageBox.IsButtonAEnabled = true;
                confirmRestartMessageBox.IsButtonBEnabled = true;
                confirmRestartMessageBox.ButtonAClicked -= new EventHandler(confirmRestartMessageBox_ButtonAClicked);
                confirmRestartMessageBox.ButtonBClicked -= new EventHandler(confirmRestartMessageBox_ButtonBClicked);
                confirmRestartMessageBox.ButtonAClicked += new EventHandler(confirmRestartMessageBox_ButtonAClicked);
                confirmRestartMessageBox.ButtonBClicked += new EventHandler(confirmRestartMessageBox_ButtonBClicked);
                game.ScreenManager.Add(confirmRestartMessageBox);
            }
        }

        /// <summary>
        /// Cancel restart detaches both handlers and clears the flag without starting a fade.
        /// </summary>
        void confirmRestartMessageBox_ButtonBClicked(object sender, EventArgs e) {
            confirmRestartMessageBox.ButtonAClicked -= new EventHandler(confirmRestartMessageBox_ButtonAClicked);
            confirmRestartMessageBox.ButtonBClicked -= new EventHandler(confirmRestartMessageBox_ButtonBClicked);
            isRestartRequested = false;
        }

        /// <summary>
        /// Confirm restart detaches the handlers, and Update raises RestartRequested once the
        /// fade-out completes.
        /// </summary>
        void confirmRestartMessageBox_ButtonAClicked(object sender, EventArgs e) {
            confirmRestartMessageBox.ButtonAClicked -= new EventHandler(confirmRestartMessageBox_ButtonAClicked);
            confirmRestartMessageBox.ButtonBClicked -= new EventHandler(confirmRestartMessageBox_ButtonBClicked);
            isRestartRequested = true;
            DoFadeOut();
        }
        #endregion
        #endregion
    }
}
