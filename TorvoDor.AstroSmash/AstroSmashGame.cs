/*
 * Runs the top level of an XNA game. It sets up the display and camera, preloads content, and
 * moves the player between menu, level-select, options, controller-layout, gameplay, pause and
 * game-over screens. Each screen is created on demand, its request events are wired to this class,
 * and it is released when it reports Closed. Update works as a small state machine over Guide
 * message boxes: event handlers and async callbacks only set request flags, Update opens one
 * prompt per frame through the shared messageBoxResult, and it handles the answer on a later frame
 * before normal updating resumes. High scores and audio settings are kept as XML in a storage
 * container, and a load or save that finds no connected device is parked in a flag and retried
 * from the device-selector callback. Exiting and trial purchases go through the same loop, so an
 * offer or a final save can run first.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;

using TorvoDor.GameLibrary;

namespace TorvoDor.AstroSmash
{
    /// <summary>
    /// Owns the single instance of every screen plus the sign-in, purchase and storage flags. All
    /// of them are changed only from event handlers, the storage callback and Update, and the
    /// results become visible on following frames.
    /// </summary>
    public class AstroSmashGame : TorvoDorGame
    {
        #region Fields

        /// <summary>
        /// The camera sits 90 units along positive Z and looks at the origin. With the orthographic
        /// near plane 0 and far plane 100 set in LoadContent, geometry between z = 90 and z = -10
        /// is visible.
        /// </summary>
        Vector3 cameraPosition = new Vector3(0.0f, 0.0f, 90.0f);
        Vector3 cameraLookAt = new Vector3(0.0f, 0.0f, 0.0f);

        /// <summary>
        /// Created once in LoadContent and never nulled, even by ResetGame. The Load methods switch
        /// it between Active and Hidden instead of recreating it.
        /// </summary>
        BackgroundScreen backgroundScreen;
        /// <summary>
        /// Each of these fields holds the live screen while it exists. A Load method builds a new
        /// screen only when its field is null and otherwise just reactivates the held one. The
        /// matching Unload method detaches the handlers, closes the screen and sets the field back
        /// to null.
        /// </summary>
        MainScreen mainScreen;
        GameScreen gameScreen;
        PauseScreen pauseScreen;
        GameOverScreen gameOverScreen;
        OptionsScreen optionsScreen;
        SelectLevelScreen selectLevelScreen;
        ControllerLayoutScreen controllerLayoutScreen;

        // Menu sounds effects
        SoundEffect loadScreenSound;
        /// <summary>
        /// Played when leaving the game-over, options, controller-layout and level-select screens.
        /// loadScreenSound covers the other transitions that play a sound.
        /// </summary>
        SoundEffect unloadScreenSound;

        /// <summary>
        /// Set only when Update itself pauses a playing song because the Guide is up or the window
        /// lost focus. Update resumes music only when this flag is set, so a song paused for any
        /// other reason stays paused.
        /// </summary>
        bool isMusicPausedFromGuideShow = false;
        /// <summary>
        /// One handle shared by the storage, sign-out and purchase-privileges prompts. Update polls
        /// IsCompleted each frame and uses whichever Showing flag is set to decide what the answer
        /// means, so it relies on only one of these prompts being open at a time.
        /// </summary>
        IAsyncResult messageBoxResult;

        //Save data
        bool exitAfterSave = false;

        /// <summary>
        /// The screen list taken by GoToOptions. optionsScreen_ExitOptionsScreenRequested
        /// reactivates the screens in it and then empties it.
        /// </summary>
        List<Screen> priorActiveScreens;

        //In Game Download
        MessageBox purchaseMessageBox;
        /// <summary>
        /// Set when the player chooses to buy, either with X on the purchase box in trial mode or
        /// with Yes on the privileges prompt. On the next frame with no purchase box, Update opens
        /// the Marketplace or requests the privileges prompt, then clears this flag.
        /// </summary>
        bool isInPurchase = false;
        /// <summary>
        /// Requested/Showing pairs work the same way for every prompt. A handler sets Requested,
        /// Update opens the Guide box on its next active frame and swaps the flag to Showing, and
        /// the completed answer is routed by whichever Showing flag is set.
        /// </summary>
        bool isNoPrivilegesToPurchaseMessageRequested = false;
        bool isNoPrivilegesToPurchaseMessageShowing = false;

        // Sign In
        bool isSignOutMessageRequested = false;
        bool isSignOutMessageShowing = false;
        /// <summary>
        /// True while SignIn(true) lets another profile take this player's place.
        /// SignedInGamer_SignedIn then adopts the new gamer instead of resetting, and clears this
        /// flag.
        /// </summary>
        bool isSigningInWithDifferentAccount = false;
        /// <summary>
        /// Swallows exactly one sign-out event, the one expected when the current profile is
        /// replaced during SignIn(true), so that no sign-out prompt is raised for it.
        /// </summary>
        bool suppressSignedOutEvent = false;

        // Save data
        SaveGameData previousSaveGameData;

        // Storage
        StorageDevice storageDevice;
        /// <summary>
        /// Async handles for the device selector and for opening a container. The container handle
        /// is waited on synchronously, then closed and nulled in the finally blocks of LoadGameData
        /// and SaveGame.
        /// </summary>
        IAsyncResult selectStorageDeviceResult;
        IAsyncResult openStorageContainerResult;
        /// <summary>
        /// Records which operation found no connected device, so SelectStorageDeviceCallback can
        /// repeat that load or save once a device has been chosen.
        /// </summary>
        bool isLoadingDataFromStorageDevice = false;
        bool isSavingDataToStorageDevice = false;
        /// <summary>
        /// Same Requested/Showing pattern as the other prompts. The request can come from the
        /// device selector, its callback or the DeviceChanged event.
        /// </summary>
        bool isStorageDisconnectedMessageShowing = false;
        bool isStorageDisconnectedMessageRequested = false;

        // Exit game
        bool isExitRequested = false;
        #endregion

        #region Properties

        /// <summary>
        /// Settings and high scores from the last LoadGameData. ResetGame sets this to null until
        /// the data is loaded again. The options screen writes audio levels into this object, and
        /// the save at exit writes them to storage.
        /// </summary>
        public SaveGameData PreviousSaveGameData
        {
            get { return previousSaveGameData; }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Picks a back buffer equal to the monitor only when the current mode is exactly
        /// 1920x1080. Any other mode, larger or smaller, gets 1280x720; a 2560x1440 display, for
        /// example, still runs at 1280x720. The sign-in events are static, so these two handlers
        /// stay attached for as long as the game runs.
        /// </summary>
        public AstroSmashGame()
        {
            Content.RootDirectory = "Content";

            IsMouseVisible = true;

            // Defaults that the display-mode check below overwrites in every case.
            Graphics.PreferredBackBufferWidth = 1920;
            Graphics.PreferredBackBufferHeight = 1080;

            if (GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Height == 1080 && GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Width == 1920)
            {
                Graphics.PreferredBackBufferWidth = 1920;
                Graphics.PreferredBackBufferHeight = 1080;
            }
            else
            {
                Graphics.PreferredBackBufferWidth = 1280;
                Graphics.PreferredBackBufferHeight = 720;
            }

            // Hooked before the graphics device is created so the handler can change its
            // presentation parameters.
            Graphics.PreparingDeviceSettings +=new EventHandler<PreparingDeviceSettingsEventArgs>(Graphics_PreparingDeviceSettings);

            // Sign-In/Sign-Out event handling 
            SignedInGamer.SignedOut += new EventHandler<SignedOutEventArgs>(SignedInGamer_SignedOut); 
            SignedInGamer.SignedIn += new EventHandler<SignedInEventArgs>(SignedInGamer_SignedIn);
        }

        #endregion

        #region Initialization

        /// <summary>
        /// Keeps the contents of a render target when the device switches targets instead of
        /// discarding them, so what was drawn earlier survives a render-target change.
        /// </summary>
        void Graphics_PreparingDeviceSettings(object sender, PreparingDeviceSettingsEventArgs e)
        {
            e.GraphicsDeviceInformation.PresentationParameters.RenderTargetUsage = RenderTargetUsage.PreserveContents;
        }

        /// <summary>
        /// Puts the menu over the active background, reusing a held main screen if one exists.
        /// Handlers are removed before being added because += on a delegate that is already
        /// attached adds a second copy, and each request would then fire twice. Removing a handler
        /// that is not attached has no effect, so the same code serves a fresh screen.
        /// </summary>
        private void LoadMainScreen()
        {
            backgroundScreen.State = ScreenState.Active;

            if (mainScreen == null)
            {
                mainScreen = new MainScreen(this);
                ScreenManager.Add(mainScreen);
            }
            else
                mainScreen.State = ScreenState.Active;

            mainScreen.ScreenStateChanged -= mainScreen_ScreenStateChanged;
            mainScreen.StartRequested -= mainScreen_StartRequested;
            mainScreen.ExitRequested -= mainScreen_ExitRequested;
            mainScreen.OptionsRequested -= mainScreen_OptionsRequested;

            mainScreen.ScreenStateChanged += mainScreen_ScreenStateChanged;
            mainScreen.StartRequested += mainScreen_StartRequested;
            mainScreen.ExitRequested += mainScreen_ExitRequested;
            mainScreen.OptionsRequested += mainScreen_OptionsRequested;
        }

        /// <summary>
        /// Reached from the main screen's Closed state change and from ResetGame. The null check
        /// turns a second call into a no-op. Handlers are detached before Close, so the closed
        /// screen no longer triggers anything here.
        /// </summary>
        private void UnloadMainScreen()
        {
            if (mainScreen != null)
            {
                mainScreen.ScreenStateChanged -= mainScreen_ScreenStateChanged;
                mainScreen.StartRequested -= mainScreen_StartRequested;
                mainScreen.ExitRequested -= mainScreen_ExitRequested;
                mainScreen.OptionsRequested -= mainScreen_OptionsRequested;

                mainScreen.Close();
                mainScreen = null;
            }
        }

        /// <summary>
        /// Same create-or-reactivate pattern as the other screens. The options screen has no
        /// ScreenStateChanged handler, so it is released only by the direct calls to
        /// UnloadOptionsScreen from its exit and controller-layout handlers.
        /// </summary>
        private void LoadOptionsScreen()
        {
            backgroundScreen.State = ScreenState.Active;

            if (optionsScreen == null)
            {
                optionsScreen = new OptionsScreen(this);
                ScreenManager.Add(optionsScreen);
            }
            else
                optionsScreen.State = ScreenState.Active;

            optionsScreen.ExitRequested -= optionsScreen_ExitOptionsScreenRequested;
            optionsScreen.ControllerLayoutRequested -= optionsScreen_ControllerLayoutRequested;

            optionsScreen.ExitRequested += optionsScreen_ExitOptionsScreenRequested;
            optionsScreen.ControllerLayoutRequested += optionsScreen_ControllerLayoutRequested;
        }

        /// <summary>
        /// Called directly by the options handlers before they open the next screen or restore the
        /// prior ones.
        /// </summary>
        private void UnloadOptionsScreen()
        {
            if (optionsScreen != null)
            {
                optionsScreen.ExitRequested -= optionsScreen_ExitOptionsScreenRequested;
                optionsScreen.ControllerLayoutRequested -= optionsScreen_ControllerLayoutRequested;

                optionsScreen.Close();
                optionsScreen = null;
            }
        }

        /// <summary>
        /// Only ExitRequested is wired. Leaving goes through controllerLayoutScreen_ExitRequested,
        /// which releases this screen and reopens options.
        /// </summary>
        private void LoadControllerLayoutScreen()
        {
            backgroundScreen.State = ScreenState.Active;

            if (controllerLayoutScreen == null)
            {
                controllerLayoutScreen = new ControllerLayoutScreen(this);
                ScreenManager.Add(controllerLayoutScreen);
            }
            else
                controllerLayoutScreen.State = ScreenState.Active;

            controllerLayoutScreen.ExitRequested -= controllerLayoutScreen_ExitRequested;
            controllerLayoutScreen.ExitRequested += controllerLayoutScreen_ExitRequested;
        }

        private void UnloadControllerLayoutScreen()
        {
            if (controllerLayoutScreen != null)
            {
                controllerLayoutScreen.ExitRequested -= controllerLayoutScreen_ExitRequested;
                controllerLayoutScreen.Close();
                controllerLayoutScreen = null;
            }
        }

        /// <summary>
        /// Opened from the main menu by SelectLevel. Its StartGameRequested carries the chosen
        /// level index through to Start.
        /// </summary>
        private void LoadSelectLevelScreen()
        {
            backgroundScreen.State = ScreenState.Active;

            if (selectLevelScreen == null)
            {
                selectLevelScreen = new SelectLevelScreen(this);
                ScreenManager.Add(selectLevelScreen);
            }
            else
                selectLevelScreen.State = ScreenState.Active;

            selectLevelScreen.ScreenStateChanged -= selectLevelScreen_ScreenStateChanged;
            selectLevelScreen.StartGameRequested -= selectLevelScreen_StartGameRequested;
            selectLevelScreen.ExitRequested -= selectLevelScreen_ExitRequested;

            selectLevelScreen.ScreenStateChanged += selectLevelScreen_ScreenStateChanged;
            selectLevelScreen.StartGameRequested += selectLevelScreen_StartGameRequested;
            selectLevelScreen.ExitRequested += selectLevelScreen_ExitRequested;
        }

        /// <summary>
        /// Called from the Closed handler, from the exit handler and from ResetGame. After the
        /// first call the field is null, so later calls do nothing.
        /// </summary>
        private void UnloadSelectLevelScreen()
        {
            if (selectLevelScreen != null)
            {
                selectLevelScreen.ScreenStateChanged -= selectLevelScreen_ScreenStateChanged;
                selectLevelScreen.StartGameRequested -= selectLevelScreen_StartGameRequested;
                selectLevelScreen.ExitRequested -= selectLevelScreen_ExitRequested;

                selectLevelScreen.Close();
                selectLevelScreen = null;
            }
        }

        /// <summary>
        /// Hides the background so the level is drawn without it. startLevelIndex reaches only a
        /// newly built GameScreen; when gameScreen is still held, the existing screen is
        /// reactivated and the index is not used.
        /// </summary>
        private void LoadGameScreen(int startLevelIndex)
        {
            backgroundScreen.State = ScreenState.Hidden;

            if (gameScreen == null)
            {
                gameScreen = new GameScreen(this, startLevelIndex);
                ScreenManager.Add(gameScreen);
            }
            else
                gameScreen.State = ScreenState.Active;

            gameScreen.ScreenStateChanged -= gameScreen_ScreenStateChanged;
            gameScreen.PauseRequested -= gameScreen_PauseRequested;
            gameScreen.NotifyGameOver -= gameScreen_NotifyGameOver;

            gameScreen.ScreenStateChanged += gameScreen_ScreenStateChanged;
            gameScreen.PauseRequested += gameScreen_PauseRequested;
            gameScreen.NotifyGameOver += gameScreen_NotifyGameOver;
        }

        private void UnloadGameScreen()
        {
            if (gameScreen != null)
            {
                gameScreen.ScreenStateChanged -= gameScreen_ScreenStateChanged;
                gameScreen.PauseRequested -= gameScreen_PauseRequested;
                gameScreen.NotifyGameOver -= gameScreen_NotifyGameOver;

                gameScreen.Close();
                gameScreen = null;
            }
        }

        /// <summary>
        /// Score and level are pushed on every call, including when an existing game-over screen is
        /// reused, so the screen shows the game that just ended. LastLevel is read back later by
        /// gameOverScreen_RestartLevelRequested.
        /// </summary>
        private void LoadGameOverScreen(int score, int lastLevel)
        {
            backgroundScreen.State = ScreenState.Active;

            if (gameOverScreen == null)
            {
                gameOverScreen = new GameOverScreen(this);
                ScreenManager.Add(gameOverScreen);
            }
            else
                gameOverScreen.State = ScreenState.Active;

            gameOverScreen.UpdateScoreInformation(score);
            gameOverScreen.LastLevel = lastLevel;

            gameOverScreen.ScreenStateChanged -= gameOverScreen_ScreenStateChanged;
            gameOverScreen.RestartRequested -= gameOverScreen_RestartLevelRequested;
            gameOverScreen.QuitRequested -= gameOverScreen_QuitRequested;

            gameOverScreen.ScreenStateChanged += gameOverScreen_ScreenStateChanged;
            gameOverScreen.RestartRequested += gameOverScreen_RestartLevelRequested;
            gameOverScreen.QuitRequested += gameOverScreen_QuitRequested;
        }

        private void UnloadGameOverScreen()
        {
            if (gameOverScreen != null)
            {
                gameOverScreen.ScreenStateChanged -= gameOverScreen_ScreenStateChanged;
                gameOverScreen.RestartRequested -= gameOverScreen_RestartLevelRequested;
                gameOverScreen.QuitRequested -= gameOverScreen_QuitRequested;

                gameOverScreen.Close();
                gameOverScreen = null;
            }
        }

        /// <summary>
        /// The background becomes Active again behind the pause menu, and Resume hides it again.
        /// </summary>
        private void LoadPauseScreen()
        {
            backgroundScreen.State = ScreenState.Active;

            if (pauseScreen == null)
            {
                pauseScreen = new PauseScreen(this);
                ScreenManager.Add(pauseScreen);
            }
            else
                pauseScreen.State = ScreenState.Active;

            pauseScreen.ScreenStateChanged -= pauseScreen_ScreenStateChanged;
            pauseScreen.QuitRequested -= pauseScreen_QuitRequested;
            pauseScreen.OptionsRequested -= pauseScreen_OptionsRequested;
            pauseScreen.ResumeRequested -= pauseScreen_ResumeRequested;
            pauseScreen.RestartRequested -= pauseScreen_RestartRequested;

            pauseScreen.ScreenStateChanged += pauseScreen_ScreenStateChanged;
            pauseScreen.QuitRequested += pauseScreen_QuitRequested;
            pauseScreen.OptionsRequested += pauseScreen_OptionsRequested;
            pauseScreen.ResumeRequested += pauseScreen_ResumeRequested;
            pauseScreen.RestartRequested += pauseScreen_RestartRequested;
        }

        private void UnloadPauseScreen()
        {
            if (pauseScreen != null)
            {
                pauseScreen.ScreenStateChanged -= pauseScreen_ScreenStateChanged;
                pauseScreen.QuitRequested -= pauseScreen_QuitRequested;
                pauseScreen.OptionsRequested -= pauseScreen_OptionsRequested;
                pauseScreen.ResumeRequested -= pauseScreen_ResumeRequested;
                pauseScreen.RestartRequested -= pauseScreen_RestartRequested;

                pauseScreen.Close();
                pauseScreen = null;
            }
        }

        /// <summary>
        /// Plays the effect at a volume scaled from SoundLevel, with no pitch shift and a centred
        /// pan. For example, SoundLevel 4 plays at 0.4 and SoundLevel 0 plays silently. Does
        /// nothing when instance is null.
        /// </summary>
        private void PlayLoadScreenSound(SoundEffect instance)
        {
            if (instance != null && !loadScreenSound.IsDisposed)
                instance.Play(SoundLevel * 0.1f, 0.0f, 0.0f);
        }

        /// <summary>
        /// Sets up the camera and the first two screens, then loads every texture, font, song,
        /// sound effect, model and effect once. The ContentManager caches each asset by name, so
        /// later Content.Load calls for the same asset, such as the one in ShowPurchaseMessageBox,
        /// return the cached object instead of reading it from disk mid-game.
        /// </summary>
        protected override void LoadContent()
        {
            base.LoadContent();

            // Set the World, View, and Projection matrices.
            CameraView = Matrix.CreateLookAt(cameraPosition, cameraLookAt, Vector3.Up);
            // The orthographic volume has the same width and height as the 2D coordinate space, so
            // one world unit equals one ScreenCoordinates2D unit and Z only affects depth
            // clipping.
            CameraProjection = Matrix.CreateOrthographic(ScreenCoordinates2D.Width, ScreenCoordinates2D.Height, 0.0f, 100.0f);
            
            // The background is added before the main screen.
            backgroundScreen = new BackgroundScreen(this);
            ScreenManager.Add(backgroundScreen);

            // Load Main Screen
            LoadMainScreen();

            // Warm up all game assets
            Texture2D acidDrop = Content.Load<Texture2D>("Images/AcidDrop");
            Texture2D asteroidExplosionFragment = Content.Load<Texture2D>("Images/AsteroidExplosionFragment");
            Texture2D blimpLeft = Content.Load<Texture2D>("Images/BlimpLeft");
            Texture2D blimpRight = Content.Load<Texture2D>("Images/BlimpRight");
            Texture2D bullet = Content.Load<Texture2D>("Images/Bullet");
            Texture2D bulletBurstUpgrade = Content.Load<Texture2D>("Images/BulletBurstUpgrade");
            Texture2D bulletBurstUpgradeDimmedScoreBoard = Content.Load<Texture2D>("Images/BulletBurstUpgradeDimmedScoreBoard");
            Texture2D bulletBurstUpgradeScoreBoard = Content.Load<Texture2D>("Images/BulletBurstUpgradeScoreBoard");
            Texture2D bulletBurstUpgradeTipBackground = Content.Load<Texture2D>("Images/BulletBurstUpgradeTipBackground");
            Texture2D chicago = Content.Load<Texture2D>("Images/chicago");
            Texture2D cityHealthLevelIndicator = Content.Load<Texture2D>("Images/CityHealthLevelIndicator");
            Texture2D cityHealthLevelText = Content.Load<Texture2D>("Images/CityHealthLevelText");
            Texture2D controllerLayout = Content.Load<Texture2D>("Images/ControllerLayout");
            Texture2D controllerLayoutScreenTitle = Content.Load<Texture2D>("Images/ControllerLayoutScreenTitle");
            Texture2D earthCurvature = Content.Load<Texture2D>("Images/EarthCurvature");
            Texture2D explosion2 = Content.Load<Texture2D>("Images/Explosion2");
            Texture2D explosion4 = Content.Load<Texture2D>("Images/Explosion4");
            Texture2D explosionBlue = Content.Load<Texture2D>("Images/ExplosionBlue");
            Texture2D gameOverDetails = Content.Load<Texture2D>("Images/GameOverDetails");
            Texture2D gameOverScreenTitle = Content.Load<Texture2D>("Images/GameOverScreenTitle");
            Texture2D goBack = Content.Load<Texture2D>("Images/GoBack");
            Texture2D jetLeft = Content.Load<Texture2D>("Images/JetLeft");
            Texture2D jetRight = Content.Load<Texture2D>("Images/JetRight");
            Texture2D la = Content.Load<Texture2D>("Images/la");
            Texture2D laserScopeUpgrade = Content.Load<Texture2D>("Images/LaserScopeUpgrade");
            Texture2D laserScopeUpgradeDimmedScoreBoard = Content.Load<Texture2D>("Images/LaserScopeUpgradeDimmedScoreBoard");
            Texture2D laserScopeUpgradeScoreBoard = Content.Load<Texture2D>("Images/LaserScopeUpgradeScoreBoard");
            Texture2D mainScreen = Content.Load<Texture2D>("Images/MainScreen");
            Texture2D mainScreenFadeTexture = Content.Load<Texture2D>("Images/MainScreenFadeTexture");
            Texture2D mainScreenTitle = Content.Load<Texture2D>("Images/MainScreenTitle");
            Texture2D menuItemChicago = Content.Load<Texture2D>("Images/MenuItemChicago");
            Texture2D menuItemChicagoDisabled = Content.Load<Texture2D>("Images/MenuItemChicagoDisabled");
            Texture2D menuItemChicagoSelected = Content.Load<Texture2D>("Images/MenuItemChicagoSelected");
            Texture2D menuItemContinue = Content.Load<Texture2D>("Images/MenuItemContinue");
            Texture2D menuItemContinueSelected = Content.Load<Texture2D>("Images/MenuItemContinueSelected");
            Texture2D menuItemControllerLayout = Content.Load<Texture2D>("Images/MenuItemControllerLayout");
            Texture2D menuItemControllerLayoutSelected = Content.Load<Texture2D>("Images/MenuItemControllerLayoutSelected");
            Texture2D menuItemLa = Content.Load<Texture2D>("Images/MenuItemLa");
            Texture2D menuItemLaDisabled = Content.Load<Texture2D>("Images/MenuItemLaDisabled");
            Texture2D menuItemLaSelected = Content.Load<Texture2D>("Images/MenuItemLaSelected");
            Texture2D menuItemLevelIndicator = Content.Load<Texture2D>("Images/MenuItemLevelIndicator");
            Texture2D menuItemMusicLevel = Content.Load<Texture2D>("Images/MenuItemMusicLevel");
            Texture2D menuItemMusicLevelSelected = Content.Load<Texture2D>("Images/MenuItemMusicLevelSelected");
            Texture2D menuItemNewGame = Content.Load<Texture2D>("Images/MenuItemNewGame");
            Texture2D menuItemNewGameSelected = Content.Load<Texture2D>("Images/MenuItemNewGameSelected");
            Texture2D menuItemNyc = Content.Load<Texture2D>("Images/MenuItemNyc");
            Texture2D menuItemNycDisabled = Content.Load<Texture2D>("Images/MenuItemNycDisabled");
            Texture2D menuItemNycSelected = Content.Load<Texture2D>("Images/MenuItemNycSelected");
            Texture2D menuItemOptions = Content.Load<Texture2D>("Images/MenuItemOptions");
            Texture2D menuItemOptionsSelected = Content.Load<Texture2D>("Images/MenuItemOptionsSelected");
            Texture2D menuItemPressStart = Content.Load<Texture2D>("Images/MenuItemPressStart");
            Texture2D menuItemPurchase = Content.Load<Texture2D>("Images/MenuItemPurchase");
            Texture2D menuItemPurchaseSelected = Content.Load<Texture2D>("Images/MenuItemPurchaseSelected");
            Texture2D menuItemQuitGame = Content.Load<Texture2D>("Images/MenuItemQuitGame");
            Texture2D menuItemQuitGameSelected = Content.Load<Texture2D>("Images/MenuItemQuitGameSelected");
            Texture2D menuItemRestartLevel = Content.Load<Texture2D>("Images/MenuItemRestartLevel");
            Texture2D menuItemRestartLevelSelected = Content.Load<Texture2D>("Images/MenuItemRestartLevelSelected");
            Texture2D menuItemResumeGame = Content.Load<Texture2D>("Images/MenuItemResumeGame");
            Texture2D menuItemResumeGameSelected = Content.Load<Texture2D>("Images/MenuItemResumeGameSelected");
            Texture2D menuItemReturnToArcade = Content.Load<Texture2D>("Images/MenuItemReturnToArcade");
            Texture2D menuItemReturnToArcadeSelected = Content.Load<Texture2D>("Images/MenuItemReturnToArcadeSelected");
            Texture2D menuItemReturnToMain = Content.Load<Texture2D>("Images/MenuItemReturnToMain");
            Texture2D menuItemReturnToMainSelected = Content.Load<Texture2D>("Images/MenuItemReturnToMainSelected");
            Texture2D menuItemSeattle = Content.Load<Texture2D>("Images/MenuItemSeattle");
            Texture2D menuItemSeattleDisabled = Content.Load<Texture2D>("Images/MenuItemSeattleDisabled");
            Texture2D menuItemSeattleSelected = Content.Load<Texture2D>("Images/MenuItemSeattleSelected");
            Texture2D menuItemSelectedLevelIndicator = Content.Load<Texture2D>("Images/MenuItemSelectedLevelIndicator");
            Texture2D menuItemSoundLevel = Content.Load<Texture2D>("Images/MenuItemSoundLevel");
            Texture2D menuItemSoundLevelSelected = Content.Load<Texture2D>("Images/MenuItemSoundLevelSelected");
            Texture2D menuItemSydney = Content.Load<Texture2D>("Images/MenuItemSydney");
            Texture2D menuItemSydneyDisabled = Content.Load<Texture2D>("Images/MenuItemSydneyDisabled");
            Texture2D menuItemSydneySelected = Content.Load<Texture2D>("Images/MenuItemSydneySelected");
            Texture2D menuItemTokyo = Content.Load<Texture2D>("Images/MenuItemTokyo");
            Texture2D menuItemTokyoDisabled = Content.Load<Texture2D>("Images/MenuItemTokyoDisabled");
            Texture2D menuItemTokyoSelected = Content.Load<Texture2D>("Images/MenuItemTokyoSelected");
            Texture2D menuItemToronto = Content.Load<Texture2D>("Images/MenuItemToronto");
            Texture2D menuItemTorontoDisabled = Content.Load<Texture2D>("Images/MenuItemTorontoDisabled");
            Texture2D menuItemTorontoSelected = Content.Load<Texture2D>("Images/MenuItemTorontoSelected");
            Texture2D messageBoxBackground = Content.Load<Texture2D>("Images/MessageBoxBackground");
            Texture2D missile = Content.Load<Texture2D>("Images/Missile");
            Texture2D missileUpgrade = Content.Load<Texture2D>("Images/MissileUpgrade");
            Texture2D missileUpgradeDimmedScoreBoard = Content.Load<Texture2D>("Images/MissileUpgradeDimmedScoreBoard");
            Texture2D missileUpgradeTipBackground = Content.Load<Texture2D>("Images/MissileUpgradeTipBackground");
            Texture2D newLevelChicagoBackground = Content.Load<Texture2D>("Images/NewLevelChicagoBackground");
            Texture2D newLevelLABackground = Content.Load<Texture2D>("Images/NewLevelLABackground");
            Texture2D newLevelNYCBackground = Content.Load<Texture2D>("Images/NewLevelNYCBackground");
            Texture2D newLevelSeattleBackground = Content.Load<Texture2D>("Images/NewLevelSeattleBackground");
            Texture2D newLevelSydneyBackground = Content.Load<Texture2D>("Images/NewLevelSydneyBackground");
            Texture2D newLevelTokyoBackground = Content.Load<Texture2D>("Images/NewLevelTokyoBackground");
            Texture2D newLevelTorontoBackground = Content.Load<Texture2D>("Images/NewLevelTorontoBackground");
            Texture2D nyc = Content.Load<Texture2D>("Images/nyc");
            Texture2D optionsScreenTitle = Content.Load<Texture2D>("Images/OptionsScreenTitle");
            Texture2D pauseScreenTitle = Content.Load<Texture2D>("Images/PauseScreenTitle");
            Texture2D purchaseGameBackground = Content.Load<Texture2D>("Images/PurchaseGameBackground");
            Texture2D rapidFireUpgrade = Content.Load<Texture2D>("Images/RapidFireUpgrade");
            Texture2D rapidFireUpgradeDimmedScoreBoard = Content.Load<Texture2D>("Images/RapidFireUpgradeDimmedScoreBoard");
            Texture2D rapidFireUpgradeScoreBoard = Content.Load<Texture2D>("Images/RapidFireUpgradeScoreBoard");
            Texture2D rapidFireUpgradeTipBackground = Content.Load<Texture2D>("Images/RapidFireUpgradeTipBackground");
            Texture2D safeAreaBorderSpace = Content.Load<Texture2D>("Images/SafeAreaBorderSpace");
            Texture2D satelliteLeft = Content.Load<Texture2D>("Images/SatelliteLeft");
            Texture2D satelliteRight = Content.Load<Texture2D>("Images/SatelliteRight");
            Texture2D scopeUpgradeTipBackground = Content.Load<Texture2D>("Images/ScopeUpgradeTipBackground");
            Texture2D scoreBoardBackground = Content.Load<Texture2D>("Images/ScoreBoardBackground");
            Texture2D seattle = Content.Load<Texture2D>("Images/seattle");
            Texture2D select = Content.Load<Texture2D>("Images/Select");
            Texture2D selectGoBack = Content.Load<Texture2D>("Images/SelectGoBack");
            Texture2D selectLevelScreenTitle = Content.Load<Texture2D>("Images/SelectLevelScreenTitle");
            Texture2D ship = Content.Load<Texture2D>("Images/Ship");
            Texture2D shipReverseThrusters = Content.Load<Texture2D>("Images/ShipReverseThrusters");
            Texture2D shipStationary = Content.Load<Texture2D>("Images/ShipStationary");
            Texture2D shipStationaryDimmedScoreBoard = Content.Load<Texture2D>("Images/ShipStationaryDimmedScoreBoard");
            Texture2D smoke = Content.Load<Texture2D>("Images/smoke");
            Texture2D sydney = Content.Load<Texture2D>("Images/sydney");
            Texture2D tokyo = Content.Load<Texture2D>("Images/tokyo");
            Texture2D toronto = Content.Load<Texture2D>("Images/toronto");

            SpriteFont announcementFont = Content.Load<SpriteFont>("Fonts/AnnouncementFont");
            SpriteFont gameOverScoreDetailsFont = Content.Load<SpriteFont>("Fonts/GameOverScoreDetailsFont");
            SpriteFont goodTimesFont = Content.Load<SpriteFont>("Fonts/GoodTimesFont");
            SpriteFont goodTimes50Font = Content.Load<SpriteFont>("Fonts/GoodTimes50Font");
            SpriteFont mainMenuFont = Content.Load<SpriteFont>("Fonts/MainMenuFont");
            SpriteFont moireRegular185Font = Content.Load<SpriteFont>("Fonts/MoireRegular185Font");
            SpriteFont quartzMSFont = Content.Load<SpriteFont>("Fonts/QuartzMSFont");
            SpriteFont scoreBoardFont = Content.Load<SpriteFont>("Fonts/ScoreBoardFont");

            Song astroSmashGameTheme = Content.Load<Song>("Sound/AstroSmashGameTheme");
            Song astroSmashMenuTheme = Content.Load<Song>("Sound/AstroSmashMenuTheme");

            SoundEffect beginLevel = Content.Load<SoundEffect>("Sound/BeginLevel");
            SoundEffect bulletSound = Content.Load<SoundEffect>("Sound/Bullet");
            SoundEffect cityHealthAlarm = Content.Load<SoundEffect>("Sound/CityHealthAlarm");
            SoundEffect closeMessageBoxSound = Content.Load<SoundEffect>("Sound/CloseMessageBoxSound");
            SoundEffect extraLife = Content.Load<SoundEffect>("Sound/ExtraLife");
            SoundEffect frozenAsteroidExplosion = Content.Load<SoundEffect>("Sound/FrozenAsteroidExplosion");
            // Kept in a field, unlike most of these loads, because PlayLoadScreenSound is passed
            // this effect on screen transitions.
            loadScreenSound = Content.Load<SoundEffect>("Sound/LoadScreen");
            SoundEffect menuLevelIndicatorSound = Content.Load<SoundEffect>("Sound/MenuLevelIndicator");
            SoundEffect menuMove = Content.Load<SoundEffect>("Sound/MenuMove");
            SoundEffect missileAsteroidExplosion = Content.Load<SoundEffect>("Sound/MissileAsteroidExplosion");
            SoundEffect missileLaunch = Content.Load<SoundEffect>("Sound/MissileLaunch");
            SoundEffect openMessageBoxSound = Content.Load<SoundEffect>("Sound/OpenMessageBoxSound");
            SoundEffect shipExplosion = Content.Load<SoundEffect>("Sound/ShipExplosion");
            SoundEffect shipLanding = Content.Load<SoundEffect>("Sound/ShipLanding");
            SoundEffect shipLeaveSpace = Content.Load<SoundEffect>("Sound/ShipLeaveSpace");
            SoundEffect shipMoveSideToSide = Content.Load<SoundEffect>("Sound/ShipMoveSideToSide");
            SoundEffect shipTakeOff = Content.Load<SoundEffect>("Sound/ShipTakeoff");
            unloadScreenSound = Content.Load<SoundEffect>("Sound/UnloadScreen");
            SoundEffect upgradeSound = Content.Load<SoundEffect>("Sound/UpgradeSound");

            Model asteroidModel = Content.Load<Model>("Models/Asteroid");
            Model frozenAsteroidModel = Content.Load<Model>("Models/FrozenAsteroid");
            Model unstableAsteroidModel = Content.Load<Model>("Models/UnstableAsteroid");

            Effect alphaBlend = Content.Load<Effect>("Effects/AlphaBlend");
        }

        /// <summary>
        /// XNA's base.Initialize calls LoadContent, so these values are set first and are available
        /// there. Both audio levels start at 0, so music and menu sounds stay silent until
        /// LoadGameData applies the saved levels. Music volume is MusicLevel times 0.1: 0 gives 0.0
        /// and 10 would give 1.0.
        /// </summary>
        protected override void Initialize()
        {
            NativeScreenResolution = new Rectangle(0, 0, 1920, 1080);
            SoundLevel = 0;
            MusicLevel = 0;

            MediaPlayer.Volume = MusicLevel * 0.1f;
            MediaPlayer.IsRepeating = true;
            base.Initialize();
        }
        #endregion

        #region Update and Draw

        /// <summary>
        /// Works as a per-frame state machine in which most branches return early, so base.Update,
        /// and with it every screen, is skipped on frames spent opening or answering a Guide prompt
        /// or waiting for a gamepad. The order of checks sets priority: Guide or inactive window,
        /// then a disconnected pad, then pending prompt requests, then completed answers, then the
        /// purchase and exit flows, and only then music resume and normal updating.
        /// </summary>
        protected override void Update(GameTime gameTime)
        {
            // Determine when the Guide UI is showing to suspend Background Music
            if (Guide.IsVisible || (!IsActive))
            {
                // Pauses only a song that is actually playing, and records that it did, so the
                // resume below does not affect music paused some other way.
                if (MediaPlayer.State == MediaState.Playing)
                {
                    MediaPlayer.Pause();
                    isMusicPausedFromGuideShow = true;
                }

                // In the case where the user is signed out, the MessageBox component
                // should still continue to show, so the game should always update when
                // Guide.IsVisible is true to allow the message boxes to continue to show if
                // the Guide is not showing.
                GamerServicesComponent.Update(gameTime);

                // In trial mode and connected to the marketplace, switching
                // color themes will force the game to enter an inactive state.
                // This means that components will not be updated.  The InputHandler
                // will not update when the MP marketplace purchase screen comes up.
                // The HandleInput function will only be called when the game has
                // focus again and this would mean that the confirm input would still
                // be true.  To prevent this updating during inactive frames, the
                // InputHandler should be updated manually so that it always gets
                // current gamepad and keyboard states.
                if (IsPlayerIndexSet)
                {
                    // Refreshes only the input helper, and only when the player's pad reports
                    // disconnected.
                    GamePadState gamePadOne = InputHelper.GamePadStateDefaultDeadZone;
                    if (!gamePadOne.IsConnected)
                        InputHelper.Update();
                }

                // Skips base.Update, so no screen advances while the Guide covers the game or the
                // window is in the background.
                return;
            }

            // Update the input handler so it can determine confirm and cancel. In the case 
            // where the player is not signed on and a message box is displayed, this call needs to
            // be explicitly always called here
            if (IsPlayerIndexSet)
            {
                // With a player chosen but their pad unplugged, the whole game is held. Only input
                // is refreshed each frame, so reconnection is noticed and play resumes on the
                // frame after.
                GamePadState gamePadOne = InputHelper.GamePadStateDefaultDeadZone;
                if (!gamePadOne.IsConnected)
                {
                    InputHelper.Update();
                    return;
                }
            }

            // see if the select storage device result was requested
            if (isStorageDisconnectedMessageRequested)
            {
                // Each request branch opens its box and returns, so at most one prompt is opened
                // per frame. The callbacks are null because completion is polled through
                // messageBoxResult further down.
                messageBoxResult =
                    Guide.BeginShowMessageBox(PlayerIndex,
                        "No Selected Storage Device",
                        "You must select a storage device to continue playing. If only one device is connected, it will be automatically selected for you.",
                        new string[] { "OK" }, 0, MessageBoxIcon.Alert, null, null);

                isStorageDisconnectedMessageShowing = true;
                isStorageDisconnectedMessageRequested = false;
                return;
            }
            // see if the signed out event was requested
            else if (isSignOutMessageRequested)
            {
                // Button 0 is Sign-In and button 1 is Exit Game. The answer handling below treats
                // anything other than 0, including a cancelled box, as exit.
                messageBoxResult =
                    Guide.BeginShowMessageBox(PlayerIndex,
                        "Signed Out",
                        SignedInGamer.Gamertag + " has been signed out. You must be signed in with this profile to continue playing. Would you like to sign-in again with this profile or exit your current game?",
                        new string[] { "Sign-In", "Exit Game" }, 0, MessageBoxIcon.Alert, null, null);

                isSignOutMessageShowing = true;
                isSignOutMessageRequested = false;
                return;
            }
            else if (isNoPrivilegesToPurchaseMessageRequested)
            {
                // Button 0 is Yes and button 1 is No Thanks. A cancelled box is handled as a third
                // case.
                messageBoxResult =
                    Guide.BeginShowMessageBox(PlayerIndex,
                        "Insufficient Privileges",
                        "The account " + SignedInGamer.Gamertag + " does not have sufficient privileges to purchase this game. Would you like to sign-in again?",
                        new string[] { "Yes", "No Thanks" }, 0, MessageBoxIcon.Alert, null, null);

                isNoPrivilegesToPurchaseMessageShowing = true;
                isNoPrivilegesToPurchaseMessageRequested = false;
                return;
            }
            // see if the messageBox result is ready
            else if (messageBoxResult != null && messageBoxResult.IsCompleted)
            {
                // Null when the box was dismissed without choosing a button, otherwise the 0-based
                // index of the chosen button.
                int? result = Guide.EndShowMessageBox(messageBoxResult);

                // if its a error showing the storage device disconnect prompt
                if (isStorageDisconnectedMessageShowing)
                {
                    // The only button is OK, so the answer is ignored and the device selector
                    // opens again. If no connected device is chosen, the callback requests this
                    // prompt again, looping until a device is available.
                    isStorageDisconnectedMessageShowing = false;

                    //select storage device
                    SelectStorageDevice();
                }
                // if its a signout prompt
                else if (isSignOutMessageShowing)
                {
                    // 0 starts sign-in with the same profile. 1 (Exit Game) or null (cancelled)
                    // tears everything down to the main menu through ResetGame. The Showing flag
                    // is cleared only after SignIn, so SignIn's exception handler can still see
                    // which prompt led to it.
                    if (result == 0)
                        SignIn(false);
                    else
                        ResetGame();

                    isSignOutMessageShowing = false;
                }
                // if its a privileges error
                else if (isNoPrivilegesToPurchaseMessageShowing)
                {
                    // Yes lets any profile sign in and keeps isInPurchase set, so a later frame
                    // with no purchase box checks privileges again for whichever profile is signed
                    // in then.
                    if (result == 0) // clicked yes to sign in
                    {
                        SignIn(true);
                        isInPurchase = true;
                    }
                    else if (result == 1) // clicked no thanks
                        isInPurchase = false;
                    else // pressed B to go back
                    {
                        // Cancelling also drops a pending exit, so the game stays at the menu
                        // instead of quitting.
                        isInPurchase = false;
                        isExitRequested = false;
                    }

                    isNoPrivilegesToPurchaseMessageShowing = false;
                }

                // Cleared so the same completed result is not handled again on the next frame.
                messageBoxResult = null;
                return;
            }
            // if there's no messageBox
            else if (purchaseMessageBox == null)
            {
                // if we're in purchase
                if (isInPurchase)
                {
                    // if we have privileges
                    if (SignedInGamer.Privileges.AllowPurchaseContent)
                    {
                        Guide.ShowMarketplace(PlayerIndex);
                        isExitRequested = false;
                    }
                    else // show that we don't have privileges to purchase
                        isNoPrivilegesToPurchaseMessageRequested = true;

                    isInPurchase = false;
                    return;
                }
                else if (isExitRequested)
                {
                    // if we're in trial mode.
                    // NOTE: we do not check for IsProfileAware as the trial splash is
                    // only shown in games that are profile aware so we shouldn't
                    // show the trial splash in non-profile aware games
                    if (Guide.IsTrialMode || !IsPlayerIndexSet)
                    {
                        // Trial players leave once the purchase offer is dismissed, and without a
                        // player index there is no profile to save for, so the game exits without
                        // writing.
                        ExitGame();
                    }
                    else
                    {
                        // Cleared before saving so the request does not fire again. SaveGame exits
                        // by itself after a successful write, or parks both the write and the exit
                        // until a storage device is chosen.
                        isExitRequested = false;
                        SaveGame(PreviousSaveGameData, true);
                    }
                    return;
                }
            }

            // Resumes only music that this method paused, and only if it is still paused.
            if (isMusicPausedFromGuideShow && MediaPlayer.State == MediaState.Paused)
            {
                MediaPlayer.Resume();
                isMusicPausedFromGuideShow = false;
            }

            base.Update(gameTime);
        }

        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.Black);
            base.Draw(gameTime);
        }

        #endregion

        #region Start/End/Pause/Resuming/GameOver

        private void ExitGame()
        {
            Exit();
        }

        /// <summary>
        /// Moves from the main menu to level selection, playing the entry sound first.
        /// </summary>
        private void SelectLevel()
        {
            PlayLoadScreenSound(loadScreenSound);
            if (mainScreen != null)
                mainScreen.Close();

            LoadSelectLevelScreen();
        }

        /// <summary>
        /// Public entry point for starting play. The index goes to LoadGameScreen, where it matters
        /// only when no game screen is currently held.
        /// </summary>
        public void Start(int startLevelIndex)
        {
            if (selectLevelScreen != null)
                selectLevelScreen.Close();

            LoadGameScreen(startLevelIndex);
        }

        /// <summary>
        /// The game screen is set to Paused rather than closed, so Resume can reactivate the same
        /// screen with its score and level intact.
        /// </summary>
        public void Pause()
        {
            PlayLoadScreenSound(loadScreenSound);
            if (gameScreen != null)
                gameScreen.State = ScreenState.Paused;

            LoadPauseScreen();
        }

        /// <summary>
        /// Reverses Pause: the background goes back to Hidden because gameplay draws without it,
        /// the pause menu is closed, and the held game screen becomes Active again.
        /// </summary>
        public void Resume()
        {
            backgroundScreen.State = ScreenState.Hidden;

            if (pauseScreen != null)
                pauseScreen.Close();

            if (gameScreen != null)
                gameScreen.State = ScreenState.Active;
        }

        /// <summary>
        /// Reads the level and the score from the game screen before closing it, because both live
        /// there. The level number goes to the game-over screen so it can offer to restart that
        /// level.
        /// </summary>
        private void GameOver()
        {
            int score = 0;
            int lastLevel = gameScreen.CurrentLevel.LevelNumber;

            if (gameScreen != null)
            {
                score = gameScreen.Score;
                gameScreen.Close();
            }

            LoadGameOverScreen(score, lastLevel);
        }

        /// <summary>
        /// Hides every other Active screen while keeping the background visible, and keeps the list
        /// so the options exit handler can bring them back. Screens that are Paused stay as they
        /// are. For example, opening options from the pause menu hides the pause screen, while the
        /// Paused game screen keeps its state and is not reactivated on return.
        /// </summary>
        private void GoToOptions()
        {
            if (priorActiveScreens != null)
                priorActiveScreens.Clear();

            priorActiveScreens = ScreenManager.ActiveScreens;
            foreach (Screen activeScreen in priorActiveScreens)
            {
                if (activeScreen.State == ScreenState.Active && activeScreen != backgroundScreen)
                    activeScreen.State = ScreenState.Hidden;
            }

            LoadOptionsScreen();
        }

        #endregion

        #region Full Game Purchase

        /// <summary>
        /// Called from mainScreen_ExitRequested in trial mode. While purchaseMessageBox is
        /// non-null, Update holds both the purchase and the exit flows. Pressing A or X clears the
        /// field, and the pending exit or purchase continues on the next frame.
        /// </summary>
        public void ShowPurchaseMessageBox(Screen owner, ScreenCoordinates screenCoordinates)
        {
            purchaseMessageBox = new MessageBox(this, Content.Load<Texture2D>("Images/PurchaseGameBackground"), screenCoordinates, owner);
            purchaseMessageBox.State = ScreenState.Active;

            purchaseMessageBox.IsButtonAEnabled = true;
            purchaseMessageBox.IsButtonXEnabled = true;

            // Handlers are attached before the box is added to the manager, so it is already wired
            // when it starts updating.
            ManagePurchaseMessageBoxEvents(false);

            ScreenManager.Add(purchaseMessageBox);
        }

        /// <summary>
        /// With unsubscribeOnly true the handlers are only removed. With false they are removed and
        /// then added again, so repeated calls still leave one subscription of each.
        /// </summary>
        private void ManagePurchaseMessageBoxEvents(bool unsubscribeOnly)
        {
            if (purchaseMessageBox != null)
            {
                purchaseMessageBox.ButtonAClicked -= purchaseMessageBox_ButtonAClicked;
                purchaseMessageBox.ButtonXClicked -= purchaseMessageBox_ButtonXClicked;

                if (!unsubscribeOnly)
                {
                    purchaseMessageBox.ButtonAClicked += purchaseMessageBox_ButtonAClicked;
                    purchaseMessageBox.ButtonXClicked += purchaseMessageBox_ButtonXClicked;
                }
            }
        }

        #endregion

        #region User Sign-In/Sign-Out Logic

        /// <summary>
        /// Ignores sign-outs of any profile other than the one playing. If a gamer with the same
        /// gamertag already occupies this player's slot, nothing happens. Otherwise a sign-out
        /// expected from SignIn(true) is swallowed once, and any other sign-out queues the prompt
        /// that Update shows on its next active frame.
        /// </summary>
        private void SignedInGamer_SignedOut(object sender, SignedOutEventArgs e)
        {
            // if this is the gamer currently signed in, a message should be shown 
            if (e.Gamer == SignedInGamer)
            {
                // if the signed out gamer was not replaced by another gamer, the user
                // is not playing the game anymore
                if (!(Gamer.SignedInGamers[PlayerIndex] != null &&
                    Gamer.SignedInGamers[PlayerIndex].Gamertag == SignedInGamer.Gamertag))
                {
                    // check if the event is being surpressed
                    if (suppressSignedOutEvent)
                        suppressSignedOutEvent = false;
                    // event is not being surpressed, show signout prompt
                    else
                        isSignOutMessageRequested = true;
                }
            }
        }

        /// <summary>
        /// Example: the tracked gamer is "A" and "B" signs in. With no switch pending the game
        /// resets to the menu; during SignIn(true), B becomes the tracked gamer and the switch flag
        /// is cleared. When no gamer is tracked yet, or the same gamertag signs in again, the new
        /// gamer object simply replaces the tracked one.
        /// </summary>
        private void SignedInGamer_SignedIn(object sender, SignedInEventArgs e)
        {
            // check to see if the user signed in with a different gamer profile
            // than the one currently playing the game
            if (SignedInGamer != null &&
                SignedInGamer.Gamertag != e.Gamer.Gamertag &&
                !isSigningInWithDifferentAccount)
            {
                // a different gamer signed in, so reset the game
                if (SignedInGamer.Gamertag != e.Gamer.Gamertag)
                    ResetGame();
            }
            else
            {
                // check to see if its a differernt account being signed in
                if (isSigningInWithDifferentAccount)
                    isSigningInWithDifferentAccount = false;

                // set signed in gamer for this player
                SignedInGamer = e.Gamer;

            }
        }

        /// <summary>
        /// Guide.ShowSignIn(1, false) asks for one profile pane and does not require online
        /// profiles. If the Guide is already visible, nothing happens. If the call throws because
        /// the Guide became busy, the request flag of the prompt that led here is set again, so
        /// Update asks the question again once the Guide closes.
        /// </summary>
        public void SignIn(bool allowDifferentAccount)
        {
            if (!Guide.IsVisible)
            {
                try
                {
                    // Set before the Guide opens because the SignedIn and SignedOut events raised
                    // by the switch read these two flags.
                    isSigningInWithDifferentAccount = allowDifferentAccount;
                    if (isSigningInWithDifferentAccount)
                        suppressSignedOutEvent = true;

                    // start sign in process
                    Guide.ShowSignIn(1, false);
                }
                catch (GuideAlreadyVisibleException)
                {
                    // can't show the guide: it may already be up
                    if (isSignOutMessageShowing)
                        isSignOutMessageRequested = true;
                    else if (isNoPrivilegesToPurchaseMessageShowing)
                        isNoPrivilegesToPurchaseMessageRequested = true;
                }
            }
        }

        #endregion

        #region Storage

        /// <summary>
        /// Opens the device selector asynchronously, and SelectStorageDeviceCallback runs when the
        /// player finishes. When the Guide is already visible the call is skipped without any flag
        /// being set. When the Guide turns out to be busy at the call, the disconnected prompt is
        /// queued instead, and dismissing that prompt calls this method again.
        /// </summary>
        private void SelectStorageDevice()
        {
            if (!Guide.IsVisible)
            {
                try
                {
                    // start asynchronous process to display storage device selector
                    selectStorageDeviceResult = StorageDevice.BeginShowSelector(
                        PlayerIndex, SelectStorageDeviceCallback, null);
                }
                catch (GuideAlreadyVisibleException)
                {
                    // can't show the guide: it may already be up
                    isStorageDisconnectedMessageRequested = true;
                }
            }
        }

        /// <summary>
        /// Keeps the chosen device, or queues the disconnected prompt when none was chosen or it is
        /// unplugged; that prompt loops back to the selector through Update. On success it repeats
        /// the interrupted load or save and clears its pending flag afterwards. The -= before +=
        /// leaves a single DeviceChanged subscription however often a device is chosen, and the
        /// failure path returns before subscribing.
        /// </summary>
        private void SelectStorageDeviceCallback(IAsyncResult selectStorageDeviceResult)
        {
            // check to see if its completed, if not, exit the called back
            if (selectStorageDeviceResult != null && selectStorageDeviceResult.IsCompleted)
                storageDevice = StorageDevice.EndShowSelector(selectStorageDeviceResult);

            // if the device is disconnected, show error
            if (storageDevice == null || !storageDevice.IsConnected)
            {
                isStorageDisconnectedMessageRequested = true;
                return;
            }

            // grab the saved device
            else
            {
                // see if we need to load or save data
                if (isLoadingDataFromStorageDevice)
                {
                    LoadGameData();
                    isLoadingDataFromStorageDevice = false;
                }
                else if (isSavingDataToStorageDevice)
                {
                    // Passes the exitAfterSave field stored by the interrupted SaveGame call, so
                    // an exit that had to wait for device selection still happens after the write.
                    SaveGame(previousSaveGameData, exitAfterSave);
                    isSavingDataToStorageDevice = false;
                }
            }

            StorageDevice.DeviceChanged -= StorageDevice_DeviceChanged;
            StorageDevice.DeviceChanged += StorageDevice_DeviceChanged;
        }

        /// <summary>
        /// Replaces previousSaveGameData with the stored settings and high scores. It uses a fresh
        /// SaveGameData instead in trial mode, when no save file exists, or when the file cannot be
        /// read. Without a connected device it only starts the selector and returns, leaving
        /// previousSaveGameData and the audio levels unchanged until the callback calls it again.
        /// </summary>
        public void LoadGameData()
        {
            // default high score values
            SaveGameData data = new SaveGameData();

            // only load save data if we're not in trial mode
            if (!Guide.IsTrialMode)
            {
                // if the device isn't set, show storage device selection ui
                if (storageDevice == null || !storageDevice.IsConnected)
                {
                    isLoadingDataFromStorageDevice = true;
                    SelectStorageDevice();
                    return;
                }

                // Since the save game class is container for the data we want to load/save,
                // the container variable is broken out here.
                StorageContainer container = null;
                Stream stream = null;
                // The container is opened asynchronously, but this thread blocks on the wait
                // handle, so the whole load finishes inside this call. The container and file
                // names must match the ones in SaveGame for data to survive a round trip.
                try
                {
                    // open a storage container
                    openStorageContainerResult = storageDevice.BeginOpenContainer("HighScores", null, null);

                    // wait for the storage container handle to signal
                    openStorageContainerResult.AsyncWaitHandle.WaitOne();

                    // get the storage container from the asynchronous result
                    container = storageDevice.EndOpenContainer(openStorageContainerResult);

                    // load from the storage container
                    // Check to see whether the save exists; the defaults stay if file didn't exist or exists but corrupt.
                    if (container != null && container.FileExists("HighScore"))
                    {
                        if (Guide.IsTrialMode)
                            container.DeleteFile("HighScore");
                        else
                        {
                            // open the save file
                            stream = container.OpenFile("HighScore", FileMode.OpenOrCreate);
                            if (stream != null)
                            {
                                // Read the save data from the XML in the stream.
                                // It would be much cleaner to bundle up the serializtion code in
                                // its own static methods, including argument verification.
                                XmlSerializer serializer = new XmlSerializer(typeof(SaveGameData));

                                // Deserialize throws InvalidOperationException on malformed XML,
                                // which is caught below. The as-cast gives null for any other
                                // object, which is replaced with defaults, so both cases leave
                                // default values.
                                data = serializer.Deserialize(stream) as SaveGameData;

                                if (data == null)
                                    data = new SaveGameData();
                            }
                        }
                    }
                }
                catch (InvalidOperationException)
                {
                    // a corrupt or truncated save: keep the default values
                }
                finally
                {
                    // if the asynchronous operation is still pending, wait for it then close after
                    if (openStorageContainerResult != null)
                    {
                        // Closing the wait handle releases its event. The field is nulled so a
                        // later call cannot pick up a finished result.
                        openStorageContainerResult.AsyncWaitHandle.Close();
                        openStorageContainerResult = null;
                    }

                    // Disposing the container commits and releases it. The IsDisposed check stops
                    // a second dispose.
                    if (container != null && !container.IsDisposed)
                        container.Dispose();

                    if (stream != null)
                        stream.Close();
                }
            }

            // set previous save data and update the sound effect class
            previousSaveGameData = data;
            // Applies the loaded levels at once. For example, a saved MusicLevel of 6 sets
            // MediaPlayer.Volume to 0.6, and defaults come from a new SaveGameData.
            SoundLevel = PreviousSaveGameData.SoundLevel;
            MusicLevel = PreviousSaveGameData.MusicLevel;
            MediaPlayer.Volume = MusicLevel * 0.1f;
        }

        /// <summary>
        /// Writes saveGameData as XML, replacing any earlier file, and exits afterwards when asked.
        /// Trial mode skips both the write and the exit. Without a connected device, the exit
        /// request is parked in the field and the selector is shown, and
        /// SelectStorageDeviceCallback later calls back in with that stored value.
        /// </summary>
        private void SaveGame(SaveGameData saveGameData, bool exitAfterSave)
        {
            // only save data if we're not in trial mode
            if (Guide.IsTrialMode)
                return;

            // set save after data parameter
            this.exitAfterSave = exitAfterSave;

            // if the device isn't set, show storage device selection ui
            if (storageDevice == null || !storageDevice.IsConnected)
            {
                isSavingDataToStorageDevice = true;
                SelectStorageDevice();
                return;
            }

            // See notes at the top of LoadGameData as to why the container variable is broken out.
            StorageContainer container = null;
            Stream stream = null;

            // FileMode.Create truncates an existing HighScore file, so a shorter document leaves
            // no old XML behind it. Any exception abandons the write, and the finally block still
            // runs before the return.
            try
            {
                // open a storage container
                openStorageContainerResult = storageDevice.BeginOpenContainer("HighScores", null, null);

                // wait for the storage container handle to signal
                openStorageContainerResult.AsyncWaitHandle.WaitOne();

                // get the storage container from the asynchronous result
                container = storageDevice.EndOpenContainer(openStorageContainerResult);

                // open the save file; overwrite existing files
                stream = container.OpenFile("HighScore", FileMode.Create);
                if (stream != null)
                {
                    // It would be much cleaner to bundle up the serializtion code in
                    // its own static methods, including argument verification.
                    XmlSerializer serializer = new XmlSerializer(typeof(SaveGameData));
                    serializer.Serialize(stream, saveGameData);
                }

                // close the container
                container.Dispose();
            }
            catch
            {
                // Not a lot we can do on write failure (e.g. storage connector unplugged).
                return;
            }
            finally
            {
                // if the asynchronous operation is still pending, wait for it then close after
                if (openStorageContainerResult != null)
                {
                    // Same cleanup as in LoadGameData: close the wait handle, dispose the
                    // container unless the try already did, then close the stream.
                    openStorageContainerResult.AsyncWaitHandle.Close();
                    openStorageContainerResult = null;
                }

                if (container != null && !container.IsDisposed)
                    container.Dispose();

                if (stream != null)
                    stream.Close();

                // Reset after every attempt that reached storage, so a later device selection does
                // not repeat an old exit.
                this.exitAfterSave = false;
            }

            // Tests the parameter, not the field cleared above. A write that throws returns from
            // the catch before this point, so the game keeps running after a failed save.
            if (exitAfterSave)
                ExitGame();
        }

        /// <summary>
        /// Raised for any storage device change. Only when the chosen device is gone is the
        /// disconnected prompt queued, which leads back to the selector.
        /// </summary>
        private void StorageDevice_DeviceChanged(object sender, EventArgs e)
        {
            // Kill active storagedevice (if it's still there, we'll get it later)
            if (storageDevice == null || !storageDevice.IsConnected)
                isStorageDisconnectedMessageRequested = true;
        }

        #endregion

        #region MainScreen Request Events

        /// <summary>
        /// Options opened from the main menu. GoToOptions hides the menu and restores it when
        /// options close.
        /// </summary>
        private void mainScreen_OptionsRequested(object sender, EventArgs e)
        {
            PlayLoadScreenSound(loadScreenSound);
            GoToOptions();
        }

        /// <summary>
        /// In trial mode with a player set, the purchase box appears first, and Update waits for it
        /// to be dismissed before acting on the exit flag. Otherwise the exit is handled on the
        /// next frame that has no prompt pending.
        /// </summary>
        private void mainScreen_ExitRequested(object sender, EventArgs e)
        {
            // if trial mode, then show purchase screen before quitting
            if (Guide.IsTrialMode && IsPlayerIndexSet)
                ShowPurchaseMessageBox(mainScreen, ScreenCoordinates2D);

            isExitRequested = true;
        }

        private void mainScreen_StartRequested(object sender, EventArgs e)
        {
            SelectLevel();
        }

        /// <summary>
        /// Closed is the signal to release the screen and its handlers. Other state changes, such
        /// as Hidden while options are open, are ignored.
        /// </summary>
        private void mainScreen_ScreenStateChanged(object sender, ScreenStateChangedEventArgs e)
        {
            if (e.NewScreenState == ScreenState.Closed)
                UnloadMainScreen();
        }

        #endregion

        #region GameScreen Request Events

        /// <summary>
        /// Raised by the game screen when play ends. The game-over screen takes over from it.
        /// </summary>
        private void gameScreen_NotifyGameOver(object sender, EventArgs e)
        {
            GameOver();
        }

        private void gameScreen_PauseRequested(object sender, EventArgs e)
        {
            Pause();
        }

        /// <summary>
        /// Nulls gameScreen on Closed, so the next LoadGameScreen builds a new screen with the
        /// requested level.
        /// </summary>
        private void gameScreen_ScreenStateChanged(object sender, ScreenStateChangedEventArgs e)
        {
            if (e.NewScreenState == ScreenState.Closed)
                UnloadGameScreen();
        }

        #endregion

        #region PauseScreen Request Events

        /// <summary>
        /// LevelNumber counts from 1 and the start index counts from 0, so restarting on level 3
        /// passes index 2. The index is read before the screens are closed, because it comes from
        /// the game screen.
        /// </summary>
        private void pauseScreen_RestartRequested(object sender, EventArgs e)
        {
            int lastStartLevelIndex = gameScreen.CurrentLevel.LevelNumber - 1;
            pauseScreen.Close();
            gameScreen.Close();
            LoadGameScreen(lastStartLevelIndex);
        }

        private void pauseScreen_ResumeRequested(object sender, EventArgs e)
        {
            Resume();
        }

        /// <summary>
        /// Same options path as from the main menu. Here GoToOptions hides the pause menu and
        /// leaves the Paused game screen as it is.
        /// </summary>
        private void pauseScreen_OptionsRequested(object sender, EventArgs e)
        {
            PlayLoadScreenSound(loadScreenSound);
            GoToOptions();
        }

        /// <summary>
        /// Abandons the current game. Both the pause menu and the game screen are closed before the
        /// main menu is loaded.
        /// </summary>
        private void pauseScreen_QuitRequested(object sender, EventArgs e)
        {
            PlayLoadScreenSound(loadScreenSound);
            if (pauseScreen != null)
                pauseScreen.Close();

            if (gameScreen != null)
                gameScreen.Close();

            LoadMainScreen();
        }

        /// <summary>
        /// Releases the pause screen on Closed, whether it was closed by resume, quit or restart.
        /// </summary>
        private void pauseScreen_ScreenStateChanged(object sender, ScreenStateChangedEventArgs e)
        {
            if (e.NewScreenState == ScreenState.Closed)
                UnloadPauseScreen();
        }

        #endregion

        #region GameOverScreen Request Events

        /// <summary>
        /// Closes the game screen as well, in case one is still held, then returns to the main
        /// menu.
        /// </summary>
        private void gameOverScreen_QuitRequested(object sender, EventArgs e)
        {
            PlayLoadScreenSound(unloadScreenSound);
            if (gameScreen != null)
                gameScreen.Close();

            if (gameOverScreen != null)
                gameOverScreen.Close();

            LoadMainScreen();
        }

        /// <summary>
        /// Same 1-based to 0-based step as restarting from pause: a game that ended on level 5
        /// restarts at index 4.
        /// </summary>
        private void gameOverScreen_RestartLevelRequested(object sender, EventArgs e)
        {
            int lastStartLevelIndex = gameOverScreen.LastLevel - 1;
            gameOverScreen.Close();

            LoadGameScreen(lastStartLevelIndex);
        }

        private void gameOverScreen_ScreenStateChanged(object sender, ScreenStateChangedEventArgs e)
        {
            if (e.NewScreenState == ScreenState.Closed)
                UnloadGameOverScreen();
        }

        #endregion

        #region OptionsScreen Request Events

        /// <summary>
        /// Closes options, then returns to Active only those saved screens that are still Hidden,
        /// skipping the background, and empties the list. Changed audio levels are copied into
        /// PreviousSaveGameData. For example, MusicLevel going from 3 to 6 sets the saved
        /// MusicLevel to 6. Nothing is written to storage here; the values go out with the next
        /// SaveGame.
        /// </summary>
        private void optionsScreen_ExitOptionsScreenRequested(object sender, EventArgs e)
        {
            PlayLoadScreenSound(unloadScreenSound);
            UnloadOptionsScreen();
            if (priorActiveScreens != null)
            {
                foreach (Screen activeScreen in priorActiveScreens)
                {
                    if (activeScreen.State == ScreenState.Hidden && activeScreen != backgroundScreen)
                        activeScreen.State = ScreenState.Active;
                }
                priorActiveScreens.Clear();
            }

            if (PreviousSaveGameData.MusicLevel != MusicLevel ||
                PreviousSaveGameData.SoundLevel != SoundLevel)
            {
                PreviousSaveGameData.MusicLevel = MusicLevel;
                PreviousSaveGameData.SoundLevel = SoundLevel;
            }
        }

        /// <summary>
        /// priorActiveScreens is kept, so going to controller layout, back to options and then out
        /// still restores the screens hidden on entry.
        /// </summary>
        private void optionsScreen_ControllerLayoutRequested(object sender, EventArgs e)
        {
            PlayLoadScreenSound(loadScreenSound);
            UnloadOptionsScreen();
            LoadControllerLayoutScreen();
        }

        #endregion

        #region ControllerLayoutScreen Request Events

        /// <summary>
        /// Reopens options. LoadOptionsScreen builds a new options screen because the field was
        /// nulled when controller layout opened.
        /// </summary>
        private void controllerLayoutScreen_ExitRequested(object sender, EventArgs e)
        {
            PlayLoadScreenSound(unloadScreenSound);
            UnloadControllerLayoutScreen();

            LoadOptionsScreen();
        }

        #endregion

        #region SelectLevelScreen Request Events

        private void selectLevelScreen_ScreenStateChanged(object sender, ScreenStateChangedEventArgs e)
        {
            if (e.NewScreenState == ScreenState.Closed)
                UnloadSelectLevelScreen();
        }

        /// <summary>
        /// Forwards the index chosen on the level-select screen to Start.
        /// </summary>
        private void selectLevelScreen_StartGameRequested(object sender, StartGameRequestedEventArgs e)
        {
            Start(e.GameLevelIndex);
        }

        /// <summary>
        /// Backs out to the main menu without starting a game.
        /// </summary>
        private void selectLevelScreen_ExitRequested(object sender, EventArgs e)
        {
            PlayLoadScreenSound(unloadScreenSound);

            UnloadSelectLevelScreen();
            LoadMainScreen();
        }

        #endregion

        #region Purchase MessageBox events

        /// <summary>
        /// In trial mode X marks a purchase. Once this field is null, Update opens the Marketplace,
        /// which also cancels the pending exit. Outside trial mode X behaves like A.
        /// </summary>
        void purchaseMessageBox_ButtonXClicked(object sender, EventArgs e)
        {
            // trial mode - check to purchase first
            if (Guide.IsTrialMode)
                isInPurchase = true;

            ManagePurchaseMessageBoxEvents(true);
            purchaseMessageBox = null;
        }

        /// <summary>
        /// A declines the offer. With the field null, Update carries on with the pending exit on
        /// the next frame.
        /// </summary>
        void purchaseMessageBox_ButtonAClicked(object sender, EventArgs e)
        {
            ManagePurchaseMessageBoxEvents(true);
            purchaseMessageBox = null;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Tears everything down to a fresh main menu for another player. Every screen is unloaded,
        /// the manager is emptied, and the player index, profile and save data are cleared, so
        /// LoadGameData must run again before PreviousSaveGameData holds data. The background
        /// survives in its field and is added again after Reset.
        /// </summary>
        private void ResetGame()
        {
            UnloadGameScreen();
            UnloadPauseScreen();
            UnloadOptionsScreen();
            UnloadSelectLevelScreen();
            UnloadMainScreen();
            UnloadGameOverScreen();
            UnloadControllerLayoutScreen();
            ScreenManager.Reset();

            IsPlayerIndexSet = false;
            SignedInGamer = null;
            previousSaveGameData = null;

            ScreenManager.Add(backgroundScreen);
            LoadMainScreen();
        }

        #endregion
    }
}
