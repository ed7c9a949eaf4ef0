using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.GamerServices;
using TorvoDor.GameLibrary;
using TorvoDor.GameLibrary.Controls;

namespace TorvoDor.AstroSmash
{
    /// <summary>
    /// This class represents the main menu game screen. 
    /// </summary>
    public class MainScreen : Screen
    {
        #region Private Variables
        // initial texture assets
        private Vector2 titleTexturePosition;
        private Texture2D titleTexture;
        private Vector2 selectTexturePosition;
        private Texture2D selectTexture;

        // select game menu item
        private MenuItem clickStartMenuItem;
        #endregion

        #region Private Step Booleans
        /// <summary>
        /// These flags form the pre-menu flow: press start, optionally sign in, then finish and
        /// build the main menu.
        /// </summary>
        private bool isSignInStep = false;
        private bool isFinishInitializationStep = false;
        /// <summary>
        /// True until the main menu is built; it also hides the select texture and enables the
        /// exit-on-back check.
        /// </summary>
        private bool isInitializingStep;
        /// <summary>
        /// Keeps the sign-in prompt to one showing per attempt, since Update runs every frame.
        /// </summary>
        private bool signInAlreadyShown = false;
        #endregion

        #region Private Main Screen Menu Booleans
        private bool isStartRequested = false;
        private bool isOptionsRequested = false;
        private MenuItem purchaseGameMenuItem;
        #endregion

        public event EventHandler StartRequested;
        public event EventHandler OptionsRequested;

        /// <summary>
        /// This constructor initializes this screen with a reference to the game engine.
        /// </summary>
        /// <param name="game"></param>
        public MainScreen(TorvoDorGame game):base(game)
        {
        }

        /// <summary>
        /// This method is responsible for updating this screen.
        /// </summary>
        /// <param name="gameTime"></param>
        public override void Update(GameTime gameTime)
        {
            if (this.CanUpdate == true)
            {
                // This branch runs only while waiting for the player to press start and sign in.
                if (isInitializingStep == true)
                {
                    if (isSignInStep)
                    {
                        // The first frame of the sign-in step opens the prompt. Later frames poll
                        // its result.
                        if (signInAlreadyShown == false)
                        {
                            ((AstroSmashGame)game).SignIn(false);
                            signInAlreadyShown = true;
                        }
                        else
                        {
                            // check if user cancelled sign in
                            if (game.SignedInGamer == null)
                            {
                                // If the player cancelled, return to the press-start state.
                                // Clearing signInAlreadyShown lets the next press show the prompt
                                // again.
                                isSignInStep = false;
                                game.IsPlayerIndexSet = false;
                                signInAlreadyShown = false;
                            }
                            else
                            {
                                // sign in, advance to finish step
                                isSignInStep = false;
                                isFinishInitializationStep = true;
                            }
                        }

                        // While sign-in is pending, skip menu input and fade handling so nothing
                        // else reacts behind the prompt.
                        return;
                    }

                    if (isFinishInitializationStep == true)
                    {
                        // finish initialization
                        if (game.IsPlayerIndexSet == true)
                        {
                            // The press-start item is about to be discarded with the old menu.
                            // Detaching it stops it calling back into this screen.
                            clickStartMenuItem.Click -= clickStartMenuItem_Click;
                            LoadMainMenu();
                            isInitializingStep = false;
                        }

                        // Cleared even when no player index is set, so this step runs once per
                        // press and waits for another press.
                        isFinishInitializationStep = false;
                    }

                    if (InputHelper.IsPreSignInGamePadBackPressed == true)
                    {
                        OnExitRequested(false);
                    }
                }

                // Once the game is bought, the purchase item is removed. Nulling it makes this
                // happen only once.
                if (Guide.IsTrialMode == false && purchaseGameMenuItem != null)
                {
                    menu.Remove(purchaseGameMenuItem);
                    purchaseGameMenuItem = null;
                }

                menu.Update(gameTime);

                base.Update(gameTime);

                // Requests wait for the fade-out to finish, so the next screen appears after the
                // fade. Start wins if both flags are set.
                if (IsFadeOperationComplete == true)
                {
                    if (isStartRequested == true)
                    {
                        isStartRequested = false;

                        if (StartRequested != null)
                        {
                            StartRequested(this, new EventArgs());
                        }
                    }
                    else if (isOptionsRequested == true)
                    {
                        isOptionsRequested = false;

                        if (OptionsRequested != null)
                        {
                            OptionsRequested(this, new EventArgs());
                        }
                    }
                }
            }
        }

        /// <summary>
        /// This method is responsible for drawing this screen.
        /// </summary>
        /// <param name="gameTime"></param>
        public override void Draw(GameTime gameTime)
        {
            if (this.CanDraw == true)
            {
                game.SpriteBatch.Begin();

                // Draw title
                game.SpriteBatch.Draw(titleTexture, titleTexturePosition, null, Color.White, 0f,
                    Vector2.Zero, game.GameScaleVector2, SpriteEffects.None, 0f);

                // The select prompt shows only once the real menu is up.
                if (isInitializingStep == false)
                {
                    game.SpriteBatch.Draw(selectTexture, selectTexturePosition, null, Color.White, 0f,
                        Vector2.Zero, this.game.GameScaleVector2, SpriteEffects.None, 0f);
                }

                game.SpriteBatch.End();

                menu.Draw(gameTime);

                base.Draw(gameTime);

                // set the fade texture after all other screen components so it paints over
                // the screen.
                FadeTexture = this.game.Content.Load<Texture2D>("Images/MainScreenFadeTexture");
                // this will be a different position relative to the secondary screen
                FadeTexturePosition = new Vector2(209 * this.game.GameScaleVector2.X, 122 * this.game.GameScaleVector2.Y);
            }
        }

        /// <summary>
        /// This method is responsible for initializing and loading the content
        /// used in this screen.
        /// </summary>
        public override void InitializeAndLoadContent()
        {
            // This menu only holds the press-start item. LoadMainMenu replaces it with a new one.
            menu = new Menu(game);
            menu.MenuMoveSound = game.Content.Load<SoundEffect>("Sound/MenuMove");

            // A player index is already set when returning from another screen, so press start is
            // skipped.
            if (game.IsPlayerIndexSet == true)
            {
                LoadMainMenu();
            }
            else
            {
                isInitializingStep = true;
                menu.Position = new Vector2(game.ScreenCoordinates2D.Center.X, 600);
                clickStartMenuItem = new MenuItem(game, "Images/MenuItemPressStart", "Images/MenuItemPressStart", null);
                clickStartMenuItem.EnableSelectWithStartButton = true;
                clickStartMenuItem.Click += clickStartMenuItem_Click;
                menu.Add(clickStartMenuItem);
            }

            // load title texture
            titleTexture = game.Content.Load<Texture2D>("Images/MainScreenTitle");
            // Centres the scaled title horizontally. For example, width 800 at scale 1.5 puts the
            // left edge 600 left of centre.
            titleTexturePosition = new Vector2(game.ScreenCoordinates2D.Center.X - ((titleTexture.Width / 2) * 
                game.GameScaleVector3.X), (250 * game.GameScaleVector3.Y));

            // load select texture
            selectTexture = game.Content.Load<Texture2D>("Images/Select");
            selectTexturePosition = new Vector2((1468 * game.GameScaleVector2.X), (875 * game.GameScaleVector2.Y));

            base.InitializeAndLoadContent();
        }

        /// <summary>
        /// This method initializes the main menu for this screen.
        /// </summary>
        private void LoadMainMenu()
        {
            menu = new Menu(game);
            menu.MenuMoveSound = game.Content.Load<SoundEffect>("Sound/MenuMove");

            // Start the theme only when stopped and resume it when paused. A playing theme is left
            // alone, so it continues without restarting.
            if (MediaPlayer.State == MediaState.Stopped)
            {
                MediaPlayer.Play(game.Content.Load<Song>("Sound/AstroSmashMenuTheme"));
            }
            else if (MediaPlayer.State == MediaState.Paused)
            {
                MediaPlayer.Resume();
            }

            menu.Position = new Vector2(game.ScreenCoordinates2D.Center.X, 600);

            MenuItem startMenuItem = new MenuItem(game, "Images/MenuItemNewGameSelected", "Images/MenuItemNewGame", null);
            MenuItem optionsMenuItem = new MenuItem(game, "Images/MenuItemOptionsSelected", "Images/MenuItemOptions", null);
            MenuItem exitGameMenuItem = new MenuItem(game, "Images/MenuItemReturnToArcadeSelected", "Images/MenuItemReturnToArcade", null);

            startMenuItem.Click += startMenuItem_Click;                
            optionsMenuItem.Click += optionsMenuItem_Click;
            exitGameMenuItem.Click += exitGameMenuItem_Click;

            // The purchase item exists only in trial mode. Update removes it after a purchase.
            if (Guide.IsTrialMode == true)
            {
                purchaseGameMenuItem = new MenuItem(game, "Images/MenuItemPurchaseSelected", "Images/MenuItemPurchase", null);
                purchaseGameMenuItem.Click += purchaseGameMenuItem_Click;
            }

            // add items in order to display
            menu.Add(startMenuItem);
            menu.Add(optionsMenuItem);

            if (purchaseGameMenuItem != null)
            {
                menu.Add(purchaseGameMenuItem);
            }

            menu.Add(exitGameMenuItem);

            // Save data is loaded only once; later returns to this screen reuse it.
            if (((AstroSmashGame)game).PreviousSaveGameData == null)
            {
                ((AstroSmashGame)game).LoadGameData();
            }
        }

        /// <summary>
        /// This event handler is called when the player selects the exit menu item.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void exitGameMenuItem_Click(object sender, EventArgs e)
        {
            // Clicks are ignored unless the screen is active, so input during a fade or transition
            // cannot fire twice.
            if (State == ScreenState.Active)
            {
                OnExitRequested(false);
            }
        }

        /// <summary>
        /// This event handler is called when the player selects the purchase game menu item.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void purchaseGameMenuItem_Click(object sender, EventArgs e)
        {
            // This avoids opening the purchase prompt while the Guide is already on screen.
            if (!Guide.IsVisible)
            {
                ((AstroSmashGame)game).ShowPurchaseMessageBox(this, game.ScreenCoordinates2D);
            }
        }

        /// <summary>
        /// This event handler is called when the player selects the option menu item.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void optionsMenuItem_Click(object sender, EventArgs e)
        {
            if (State == ScreenState.Active)
            {
                isOptionsRequested = true;
                DoFadeOut();
            }
        }

        /// <summary>
        /// This event handler is called when the player selects the start menu item.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void startMenuItem_Click(object sender, EventArgs e)
        {
            if (State == ScreenState.Active)
            {
                isStartRequested = true;
                DoFadeOut();
            }
        }

        /// <summary>
        /// This event handler is called when the player selects the press start menu item.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void clickStartMenuItem_Click(object sender, EventArgs e)
        {
            // No signed-in gamer at this index means the next Update opens the sign-in prompt.
            // Otherwise it goes straight to finishing.
            game.SignedInGamer = Gamer.SignedInGamers[game.PlayerIndex];

            if (game.SignedInGamer == null)
            {
                // show gamer dashboard
                isSignInStep = true;
            }
            else
            {
                // load main screen
                isFinishInitializationStep = true;
            }
        }
    }
}
