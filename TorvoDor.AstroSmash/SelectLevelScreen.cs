/*
 * Level-select screen listing seven city items, LA through Seattle, which map to level indexes 0
 * to 6. Items whose index is above the saved CurrentLevel are disabled, and the highest item that
 * stays enabled is preselected. A click on an item does not start the game at once. The handler
 * sets a per-item flag and starts a fade-out, and a later Update, once the fade is complete,
 * raises StartGameRequested with the matching index. The go-back input sets a fade texture and
 * asks the base screen to exit.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using TorvoDor.GameLibrary;
using TorvoDor.GameLibrary.Controls;

namespace TorvoDor.AstroSmash
{
    public class SelectLevelScreen : Screen
    {
        #region Declaration ...
        /// <summary>
        /// Top-left draw position of the title, already scaled to the game's resolution.
        /// </summary>
        private Vector2 titleTexturePosition;
        private Texture2D titleTexture;

        /// <summary>
        /// Top-left draw position of the go-back hint image, scaled like the title.
        /// </summary>
        private Vector2 goBackTexturePosition;
        private Texture2D goBackTexture;

        /// <summary>
        /// One request flag per city. A click handler sets it, and Update clears it when it raises
        /// StartGameRequested after the fade completes.
        /// </summary>
        private bool isStartGameSeattleRequested = false;
        private bool isStartGameTorontoRequested = false;
        private bool isStartGameTokyoRequested = false;
        private bool isStartGameSydneyRequested = false;
        private bool isStartGameNYCRequested = false;
        private bool isStartGameChicagoRequested = false;
        private bool isStartGameLARequested = false;
        #endregion

        #region Constructor ...
        public SelectLevelScreen(TorvoDorGame game)
            : base(game)
        {
        }
        #endregion

        #region LoadContent / Initialize ...
        public override void InitializeAndLoadContent()
        {
            this.menu = new Menu(game);
            this.menu.MenuMoveSound = game.Content.Load<SoundEffect>(@"Sound/MenuMove");
            // Centered horizontally on the 2D screen.
            this.menu.Position = new Vector2(game.ScreenCoordinates2D.Center.X, 425);

            // Each item receives three image paths, named for its selected, normal and disabled
            // looks.
            MenuItem laMenuItem = new MenuItem(game, @"Images/MenuItemLaSelected", @"Images/MenuItemLa", @"Images/MenuItemLaDisabled");
            MenuItem chicagoMenuItem = new MenuItem(game, @"Images/MenuItemChicagoSelected", @"Images/MenuItemChicago", @"Images/MenuItemChicagoDisabled");
            MenuItem nycMenuItem = new MenuItem(game, @"Images/MenuItemNycSelected", @"Images/MenuItemNyc", @"Images/MenuItemNycDisabled");
            MenuItem sydneyMenuItem = new MenuItem(game, @"Images/MenuItemSydneySelected", @"Images/MenuItemSydney", @"Images/MenuItemSydneyDisabled");
            MenuItem tokyoMenuItem = new MenuItem(game, @"Images/MenuItemTokyoSelected", @"Images/MenuItemTokyo", @"Images/MenuItemTokyoDisabled");
            MenuItem torontoMenuItem = new MenuItem(game, @"Images/MenuItemTorontoSelected", @"Images/MenuItemToronto", @"Images/MenuItemTorontoDisabled");
            MenuItem seattleMenuItem = new MenuItem(game, @"Images/MenuItemSeattleSelected", @"Images/MenuItemSeattle", @"Images/MenuItemSeattleDisabled");

            laMenuItem.Click += this.laMenuItem_Click;
            chicagoMenuItem.Click += this.chicagoMenuItem_Click;
            nycMenuItem.Click += this.nycMenuItem_Click;
            sydneyMenuItem.Click += this.sydneyMenuItem_Click;
            tokyoMenuItem.Click += this.tokyoMenuItem_Click;
            torontoMenuItem.Click += this.torontoMenuItem_Click;
            seattleMenuItem.Click += this.seattleMenuItem_Click;

            this.menu.Add(laMenuItem);
            this.menu.Add(chicagoMenuItem);
            this.menu.Add(nycMenuItem);
            this.menu.Add(sydneyMenuItem);
            this.menu.Add(tokyoMenuItem);
            this.menu.Add(torontoMenuItem);
            this.menu.Add(seattleMenuItem);

            AstroSmashGame astroSmashGame = this.game as AstroSmashGame;
            // Because the checks below run from Seattle down to Chicago, this flag lets only the
            // highest unlocked item become SelectedItem. For example, with CurrentLevel 3,
            // Seattle, Toronto and Tokyo are disabled, Sydney is selected, and NYC and Chicago
            // stay enabled but unselected.
            bool isSelectableSet = false;
            
            // The rule for every item is the same: the item at index i is enabled only when
            // CurrentLevel is at least i. LA (index 0) is never disabled here.
            if (astroSmashGame.PreviousSaveGameData.CurrentLevel < 6)
            {
                seattleMenuItem.IsEnabled = false;
            }
            else if (!isSelectableSet)
            {
                this.menu.SelectedItem = seattleMenuItem;
                isSelectableSet = true;
            }
            if (astroSmashGame.PreviousSaveGameData.CurrentLevel < 5)
            {
                torontoMenuItem.IsEnabled = false;
            }
            else if (!isSelectableSet)
            {
                this.menu.SelectedItem = torontoMenuItem;
                isSelectableSet = true;
            }
            if (astroSmashGame.PreviousSaveGameData.CurrentLevel < 4)
            {
                tokyoMenuItem.IsEnabled = false;
            }
            else if (!isSelectableSet)
            {
                this.menu.SelectedItem = tokyoMenuItem;
                isSelectableSet = true;
            }
            if (astroSmashGame.PreviousSaveGameData.CurrentLevel < 3)
            {
                sydneyMenuItem.IsEnabled = false;
            }
            else if (!isSelectableSet)
            {
                this.menu.SelectedItem = sydneyMenuItem;
                isSelectableSet = true;
            }
            if (astroSmashGame.PreviousSaveGameData.CurrentLevel < 2)
            {
                nycMenuItem.IsEnabled = false;
            }
            else if (!isSelectableSet)
            {
                this.menu.SelectedItem = nycMenuItem;
                isSelectableSet = true;
            }
            // With CurrentLevel 0, every branch above disables its item, so SelectedItem is never
            // set in this method and LA is the only enabled item.
            if (astroSmashGame.PreviousSaveGameData.CurrentLevel < 1)
            {
                chicagoMenuItem.IsEnabled = false;
            }
            else if (!isSelectableSet)
            {
                this.menu.SelectedItem = chicagoMenuItem;
                isSelectableSet = true;
            }

            titleTexture = game.Content.Load<Texture2D>(@"Images/SelectLevelScreenTitle");
            // Centers the title horizontally: Center.X minus half the scaled texture width. For
            // example, an 800-pixel-wide title at scale 1 starts 400 pixels left of center. The
            // vertical position is 165 multiplied by the vertical scale.
            titleTexturePosition = new Vector2((game.ScreenCoordinates2D.Center.X - ((titleTexture.Width / 2) * game.GameScaleVector2.X)), (165 * game.GameScaleVector2.Y));

            goBackTexture = game.Content.Load<Texture2D>(@"Images/SelectGoBack");
            // Fixed layout coordinates, scaled by GameScaleVector2 so the image keeps its relative
            // place at any resolution.
            goBackTexturePosition = new Vector2(1290 * game.GameScaleVector2.X, 875 * game.GameScaleVector2.Y);

            base.InitializeAndLoadContent();
        }
        #endregion

        #region Update ...
        public override void Update(GameTime gameTime)
        {
            if (CanUpdate)
            {
                if (InputHelper.IsGoBackPressed)
                {
                    // The fade texture and its position are set before OnExitRequested, so they
                    // are in place when the exit starts.
                    FadeTexture = game.Content.Load<Texture2D>(@"Images/MainScreenFadeTexture");
                    FadeTexturePosition = new Vector2(209 * game.GameScaleVector2.X, 122 * game.GameScaleVector2.Y);
                    OnExitRequested(true);
                }
                // The menu is updated before base.Update, so a click handled here can start a fade
                // in the same frame.
                this.menu.Update(gameTime);
                base.Update(gameTime);

                // Flags are checked in index order, and each branch returns right after raising
                // the event. At most one start request is raised per Update, and clearing the flag
                // first stops it from being raised again on the next frame.
                if (IsFadeOperationComplete)
                {
                    if (this.isStartGameLARequested)
                    {
                        this.isStartGameLARequested = false;
                        this.OnStartGameRequested(0);
                        return;
                    }

                    if (this.isStartGameChicagoRequested)
                    {
                        this.isStartGameChicagoRequested = false;
                        this.OnStartGameRequested(1);
                        return;
                    }

                    if (this.isStartGameNYCRequested)
                    {
                        this.isStartGameNYCRequested = false;
                        this.OnStartGameRequested(2);
                        return;
                    }

                    if (this.isStartGameSydneyRequested)
                    {
                        this.isStartGameSydneyRequested = false;
                        this.OnStartGameRequested(3);
                        return;
                    }

                    if (this.isStartGameTokyoRequested)
                    {
                        this.isStartGameTokyoRequested = false;
                        this.OnStartGameRequested(4);
                        return;
                    }

                    if (this.isStartGameTorontoRequested)
                    {
                        this.isStartGameTorontoRequested = false;
                        this.OnStartGameRequested(5);
                        return;
                    }

                    if (this.isStartGameSeattleRequested)
                    {
                        this.isStartGameSeattleRequested = false;
                        this.OnStartGameRequested(6);
                        return;
                    }
                }
            }
        }
        #endregion

        #region OnStartGameRequested ...
        /// <summary>
        /// Raises StartGameRequested only when it has subscribers, passing the level index in the
        /// event args.
        /// </summary>
        private void OnStartGameRequested(int gameLevelIndex)
        {
            if (this.StartGameRequested != null)
            {
                StartGameRequestedEventArgs e = new StartGameRequestedEventArgs(gameLevelIndex);
                this.StartGameRequested(this, e);
            }
        }
        #endregion

        #region Draw ...
        public override void Draw(GameTime gameTime)
        {
            if (CanDraw)
            {
                // Title and go-back images share one sprite batch. Both are drawn at their scaled
                // positions with a zero origin and GameScaleVector2 as the scale.
                game.SpriteBatch.Begin();
                game.SpriteBatch.Draw(titleTexture,
                            titleTexturePosition,
                            null,
                            Color.White,
                            0.0f,
                            Vector2.Zero,
                            game.GameScaleVector2,
                            SpriteEffects.None,
                            0.0f);
                game.SpriteBatch.Draw(goBackTexture,
                           goBackTexturePosition,
                           null,
                           Color.White,
                           0.0f,
                           Vector2.Zero,
                           game.GameScaleVector2,
                           SpriteEffects.None,
                           0.0f);
                game.SpriteBatch.End();

                // The menu draws itself after the batch has ended, and base.Draw runs last.
                this.menu.Draw(gameTime);
                base.Draw(gameTime);
            }
        }
        #endregion

        #region Event handlers ...
        /// <summary>
        /// Every click handler follows the same pattern. A click is ignored unless the screen is
        /// Active, and otherwise the handler records which city was chosen and starts the fade-out.
        /// The start event waits for Update to see IsFadeOperationComplete.
        /// </summary>
        private void seattleMenuItem_Click(object sender, System.EventArgs e)
        {
            if (this.State == ScreenState.Active)
            {
                this.isStartGameSeattleRequested = true;
                this.DoFadeOut();
            }
        }

        private void torontoMenuItem_Click(object sender, System.EventArgs e)
        {
            if (this.State == ScreenState.Active)
            {
                this.isStartGameTorontoRequested = true;
                this.DoFadeOut();
            }
        }

        private void tokyoMenuItem_Click(object sender, System.EventArgs e)
        {
            if (this.State == ScreenState.Active)
            {
                this.isStartGameTokyoRequested = true;
                this.DoFadeOut();
            }
        }

        private void sydneyMenuItem_Click(object sender, System.EventArgs e)
        {
            if (this.State == ScreenState.Active)
            {
                this.isStartGameSydneyRequested = true;
                this.DoFadeOut();
            }
        }

        private void nycMenuItem_Click(object sender, System.EventArgs e)
        {
            if (this.State == ScreenState.Active)
            {
                this.isStartGameNYCRequested = true;
                this.DoFadeOut();
            }
        }

        private void chicagoMenuItem_Click(object sender, System.EventArgs e)
        {
            if (this.State == ScreenState.Active)
            {
                this.isStartGameChicagoRequested = true;
                this.DoFadeOut();
            }
        }

        private void laMenuItem_Click(object sender, System.EventArgs e)
        {
            if (this.State == ScreenState.Active)
            {
                this.isStartGameLARequested = true;
                this.DoFadeOut();
            }
        }
        #endregion

        #region StartGameRequestedEventArgs Event Declaration ...
        /// <summary>
        /// Subscribers receive the chosen level index, from 0 (LA) to 6 (Seattle).
        /// </summary>
        public event StartGameRequestedEventHandler StartGameRequested;
        #endregion
    }

    #region StartGameRequestedEventArgs ...
    public class StartGameRequestedEventArgs
    {
        public StartGameRequestedEventArgs(int gameLevelIndex)
        {
            this.GameLevelIndex = gameLevelIndex;
        }

        /// <summary>
        /// Set only through the constructor.
        /// </summary>
        public int GameLevelIndex { get; private set; }
    }
    #endregion
}
