/*
 * Runs one play session of an asteroid shooter. It lays out the play area, loads seven city levels
 * onto a stack and, on each frame, drives a phase machine (WaveBegin, Space, City, WaveEnd,
 * GameOver) from Update, while Draw renders the play field, the score board and a fade overlay.
 * Gameplay objects live in separate managers that this class creates, updates, clears between
 * waves, and pauses or resumes as the screen State changes. Collisions, scoring, lives, city
 * health, upgrades, and the acid and friendly-vehicle timers are worked out here from those
 * managers' results. Moving between waves and levels chains a tank animation, a fade-out of the
 * play area, a wait, a fade-in and an entry animation. InitializeAndLoadContent must run before
 * Update or Draw, and the screen reports its end through the NotifyGameOver and PauseRequested
 * events.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Input;
using TorvoDor.GameLibrary;
using Microsoft.Xna.Framework.GamerServices;

namespace TorvoDor.AstroSmash
{
    /// <summary>
    /// All session state lives in the private fields at the bottom. Every manager is created in
    /// InitializeAndLoadContent, so no other member may run before it.
    /// </summary>
    public class GameScreen : Screen
    {
        #region Constructors
        /// <summary>
        /// Stores only the start index; content, managers and levels are built later. Index 0
        /// starts at Los Angeles, 1 at Chicago, and so on, because InitializeAndLoadContent pops
        /// startLevelIndex + 1 levels from a stack whose top is Los Angeles.
        /// </summary>
        public GameScreen(TorvoDorGame game, int startLevelIndex)
            : base(game)
        {
            this.startLevelIndex = startLevelIndex;
        }
        #endregion

        #region Events
        /// <summary>
        /// Raised through OnNotifyGameOver when a base fade completes while IsGameOver is true.
        /// Subscribers therefore see the screen already faded out.
        /// </summary>
        public event EventHandler NotifyGameOver;
        /// <summary>
        /// Raised from Update after a pause press, and only once the base fade-out started by
        /// HandleCoreInput has finished.
        /// </summary>
        public event EventHandler PauseRequested;
        #endregion

        #region Overriden Methods

        /// <summary>
        /// Builds the whole session in a fixed order. Geometry comes first, then the tank
        /// (LoadLevels reads its texture), then the levels, then the textures and managers that
        /// read CurrentLevel. The base screen setup runs last, before the tank is displayed paused.
        /// </summary>
        public override void InitializeAndLoadContent()
        {
            //set properties
            int width = (int)(1100 * game.GameScaleVector2.X);
            // The play area is 1100 design pixels wide and starts 618 design pixels from the left,
            // both scaled. At scale 1 on a 1920-wide screen it spans x = 618 to 1718.
            leftMargin = (int)(618 * game.GameScaleVector2.X);
            rightMargin = leftMargin + width;
            // rightMargin ends up as the gap between the play area's right edge and the screen
            // edge. With the numbers above, 1920 − 1718 = 202.
            rightMargin = game.ScreenCoordinates2D.Width - rightMargin;
            // The same margin is used top and bottom. At scale 1 on a 1080-high screen the play
            // area runs from y = 128 to 952.
            yMargin = (int)(128 * game.GameScaleVector2.Y);

            int top = yMargin;
            int bottom = game.ScreenCoordinates2D.Height - top;
            int left = leftMargin;
            int right = leftMargin + width;

            // Arguments are in the order top, left, bottom, right. This 2D rectangle bounds most
            // managers and collisions, and it is what announcements and the overlay are placed
            // against.
            gameScreenCoordinates2D = new ScreenCoordinates(top, left, bottom, right, false);
            // Asteroids move in a separate 3D coordinate space derived from the 2D rectangle and
            // the full screen size. The asteroid grid and AsteroidManager use it, while collision
            // code compares asteroid Position2D values with 2D objects.
            gameScreenCoordinates3D = gameScreenCoordinates2D.GetScreenCoordinatesFor3DObjects(game.ScreenCoordinates2D.Width, game.ScreenCoordinates2D.Height);

            cityHealthLevelIndicatorTexture = game.Content.Load<Texture2D>("Images/CityHealthLevelIndicator");
            // The health bar sits 350 scaled pixels right of and 50 below the play area's top-left
            // corner, just right of its label, which is at 30, 35.
            cityHealthLevelIndicatorPosition = new Vector2(gameScreenCoordinates2D.Left + (350 * game.GameScaleVector2.X), gameScreenCoordinates2D.Top + (50 * game.GameScaleVector2.Y));
            cityHealthLevelTextTexture = game.Content.Load<Texture2D>("Images/CityHealthLevelText");
            cityHealthLevelTextPosition = new Vector2(gameScreenCoordinates2D.Left + (30 * game.GameScaleVector2.X), gameScreenCoordinates2D.Top + (35 * game.GameScaleVector2.Y));
            // Health starts at 20. Each asteroid that passes the bottom during a City wave costs
            // 2, so ten such landings empty it and end the game.
            cityHealthLevel = initialCityHealthLevel;
            // Each frame of a City wave, Update multiplies the bar's X scale by the health
            // fraction. Starting at the plain game scale shows a full bar.
            cityHealthLevelIndicatorScale = game.GameScaleVector2;

            // Score board rectangle in unscaled design pixels: top 139, left 213, bottom 940,
            // right 608. Every position derived from it below is multiplied by the game scale
            // afterwards.
            scoreBoardCoordinates = new ScreenCoordinates(139, 213, 940, 608, false);

            // difficulty must be set before LoadLevels, which adds it to every wave's velocities
            // when the waves are built. Changing it later has no effect on levels already built.
            difficulty = 0f;

            // Holds every explosion particle engine. Explosions add to it, and it is updated and
            // drawn with the other managers.
            ExplosionEngineManager = new ParticleEngineManager(game);

            //create visual elements
            laserScopeManager = new LaserScopeManager(game, gameScreenCoordinates2D);
            // Started at once, but hidden whenever HandleLaserScope sees no scope upgrade or no
            // right-stick input.
            laserScopeManager.Start();

            // The single scope object is reused for the whole session; HandleLaserScope sets its
            // direction and position each frame.
            laserScope = laserScopeManager.CreateGameObject() as LaserScopeObject;

            missileManager = new MissileManager(game, gameScreenCoordinates2D);
            missileManager.Start();

            // The tank manager is not started yet. The tank object must exist before LoadLevels,
            // which reads tank.Texture to work out the vehicle start positions.
            tankManager = new TankManager(game, gameScreenCoordinates2D);
            tank = tankManager.CreateGameObject() as TankObject;

            //setup first wave and set asteroid draw threshold
            LoadLevels();
            // The stack holds Los Angeles on top, so the last level popped becomes the start
            // level. For example, index 2 pops Los Angeles, Chicago, then New York. Skipped levels
            // are discarded and never played.
            for (int i = 0; i <= startLevelIndex; i++)
            {
                CurrentLevel = levels.Pop();
            }
            // Picks the level's first wave; its Criteria, behaviour and texture are read below.
            CurrentLevel.LoadNextWave();
            // The first acid-drop interval is drawn whether or not the level has acid drops.
            // HandleAcidDrops checks EnableAcidDrops before using it.
            framesBetweenAcidDrop = RandomizationHelper.GetRandomNumber(CurrentLevel.AcidDropsMinIntervalFrames, CurrentLevel.AcidDropsMaxIntervalFrames);

            // Every kill is worth 100 at first; HandleScoreIncrease raises this in steps of 100 up
            // to 1000.
            scoreIncrement = initialScoreIncrement;

            //create score board
            scoreBoardBackgroundPosition = new Vector2(scoreBoardCoordinates.Left, scoreBoardCoordinates.Top);
            // Scaled after construction because scoreBoardCoordinates holds design values.
            scoreBoardBackgroundPosition.X *= game.GameScaleVector2.X;
            scoreBoardBackgroundPosition.Y *= game.GameScaleVector2.Y;
            scoreBoardBackgroundTexture = game.Content.Load<Texture2D>("Images/ScoreBoardBackground");

            //init score and level positions
            scoreBoardScorePosition = new Vector2(scoreBoardCoordinates.Left + 180, scoreBoardCoordinates.Top + 7);
            // The score text sits 180 right of and 7 below the board's top-left corner, which is
            // (393, 146) at scale 1.
            scoreBoardScorePosition.X *= game.GameScaleVector2.X;
            scoreBoardScorePosition.Y *= game.GameScaleVector2.Y;

            scoreBoardLevelPosition = new Vector2();
            // Copies the score position so the level and wave texts share its X.
            scoreBoardLevelPosition = scoreBoardScorePosition;
            // The level name sits 61 scaled pixels below the score, and the wave text 59 below
            // that.
            scoreBoardLevelPosition.Y += (61 * game.GameScaleVector2.Y);

            scoreBoardWavePosition = scoreBoardLevelPosition;
            // With these offsets at scale 1 the three text rows sit at y = 146, 207 and 266.
            scoreBoardWavePosition.Y += (59 * game.GameScaleVector2.Y);


            extraLifeDimmedTexture = game.Content.Load<Texture2D>("Images/ShipStationaryDimmedScoreBoard");
            // Life icons start 25 design pixels in from the board's left edge. Their top sits one
            // tank texture height plus 30 above the board's bottom, so each icon ends 30 above it.
            extraLifeStartPosition = new Vector2((scoreBoardCoordinates.Left + scoreBoardLeftMargin) * game.GameScaleVector2.X,
                                                    (scoreBoardCoordinates.Bottom - tank.Texture.Height - scoreBoardBottomMargin) * game.GameScaleVector2.Y);

            // Bright and dimmed missile icons share this position; Draw lights as many as
            // MissilesRemaining.
            remainingMissileTexture = game.Content.Load<Texture2D>("Images/MissileUpgrade");
            remainingMissileDimmedTexture = game.Content.Load<Texture2D>("Images/MissileUpgradeDimmedScoreBoard");
            remainingMissileStartPosition = extraLifeStartPosition;
            // The rows above stack upward from the life row. The missile row is one missile
            // texture height plus 115 higher.
            remainingMissileStartPosition.Y -= (remainingMissileTexture.Height + scoreBoardMissileBottomMargin) * game.GameScaleVector2.Y;

            //setup scoreboard for upgrades
            rapidFireScoreBoardTexture = game.Content.Load<Texture2D>("Images/RapidFireUpgradeScoreBoard");
            rapidFireDimmedScoreBoardTexture = game.Content.Load<Texture2D>("Images/RapidFireUpgradeDimmedScoreBoard");
            rapidFireScoreBoardPosition = remainingMissileStartPosition;
            // The rapid-fire slot sits its own texture height plus 115 above the missile row.
            rapidFireScoreBoardPosition.Y -= (rapidFireScoreBoardTexture.Height + scoreBoardUpgradeAreaBottomMargin) * game.GameScaleVector2.Y;

            bulletBurstScoreBoardTexture = game.Content.Load<Texture2D>("Images/BulletBurstUpgradeScoreBoard");
            bulletBurstDimmedScoreBoardTexture = game.Content.Load<Texture2D>("Images/BulletBurstUpgradeDimmedScoreBoard");
            bulletBurstScoreBoardPosition = rapidFireScoreBoardPosition;
            // Bullet burst sits one texture height plus 30 above rapid fire.
            bulletBurstScoreBoardPosition.Y -= (bulletBurstScoreBoardTexture.Height + scoreBoardRowMargin) * game.GameScaleVector2.Y;

            laserScopeScoreBoardTexture = game.Content.Load<Texture2D>("Images/LaserScopeUpgradeScoreBoard");
            laserScopeDimmedScoreBoardTexture = game.Content.Load<Texture2D>("Images/LaserScopeUpgradeDimmedScoreBoard");
            laserScopeScoreBoardPosition = bulletBurstScoreBoardPosition;
            // Laser scope sits one texture height plus 30 above bullet burst, making it the top
            // upgrade slot.
            laserScopeScoreBoardPosition.Y -= (laserScopeScoreBoardTexture.Height + scoreBoardRowMargin) * game.GameScaleVector2.Y;

            //init the faderscreen for the first wave
            //init for screen fading due to a new wave
            gameFadeTexture = game.Content.Load<Texture2D>(CurrentLevel.EnterNewLevelTexturePath);
            // The starting level's entry texture covers the play area from its top-left corner.
            // Draw shows it while isBetweenFades is set.
            gameFadeTexturePosition = new Vector2(gameScreenCoordinates2D.Left, gameScreenCoordinates2D.Top);
            // The session starts in WaveBegin, between fades, so Update waits for button A before
            // fading in.
            gamePhase = GamePhase.WaveBegin;
            this.isBetweenFades = true;

            // The overlay colour starts fully white, so the entry texture is drawn at full
            // strength at once instead of fading out first.
            gameScreenFadeOutColor.A = 255;
            gameScreenFadeOutColor.R = 255;
            gameScreenFadeOutColor.G = 255;
            gameScreenFadeOutColor.B = 255;

            //asteroid
            asteroidManager = new AsteroidManager(game, gameScreenCoordinates3D);
            // Wave behaviour and the unstable and frozen flags must reach the asteroid manager
            // before InitializeAsteroids creates the first batch.
            asteroidManager.Behavior = CurrentLevel.CurrentWave.AsteroidBehavior;
            asteroidManager.Start();
            asteroidManager.EnableUnstableAsteroids = CurrentLevel.EnableUnstableAsteroids;
            asteroidManager.EnableFrozenAsteroids = CurrentLevel.EnableFrozenAsteroid;
            // AsteroidsRemaining counts what must still be removed to end the wave. It falls when
            // asteroids explode or are missed and rises when frozen asteroids fracture.
            this.AsteroidsRemaining = CurrentLevel.CurrentWave.Criteria;
            // Spawns the first batch now so the field is populated behind the entry overlay.
            InitializeAsteroids();

            //setup bullet manager
            bulletManager = new BulletManager(game, gameScreenCoordinates2D);
            // The bullet manager's limit is changed later by upgrades: 1 normally, 3 with bullet
            // burst.
            bulletManager.Start();

            //create score manager
            scoreManager = new ScoreManager(game, gameScreenCoordinates2D);
            // The score manager also carries every text announcement, so its object count tells
            // the GameOver phase when the messages have finished.
            scoreManager.Start();

            //create upgrades
            upgradeManager = new UpgradeManager(game, gameScreenCoordinates2D);
            upgradeManager.Start();
            // Every level built in LoadLevels allows 5 missiles; LoadNextLevel copies each new
            // level's value.
            upgradeManager.MaxMissiles = CurrentLevel.MaxMissiles;

            //create acid drops
            acidDropManager = new AcidDropManager(game, gameScreenCoordinates2D);
            // The acid drop manager only receives objects from DropAcidDrop; the timing lives in
            // HandleAcidDrops.
            acidDropManager.Start();

            //load score board font and initial values
            scoreBoardFont = game.Content.Load<SpriteFont>("Fonts/ScoreBoardFont");

            //set game screen background for first wave
            gameScreenBackgroundTexture = game.Content.Load<Texture2D>(CurrentLevel.CurrentWave.TextureName);
            // The background is drawn from the play area's top-left corner with the 3D scale's X
            // and Y.
            gameScreenBackgroundTexturePosition = new Vector2(gameScreenCoordinates2D.Left, gameScreenCoordinates2D.Top);
            gameScreenBackgroundTextureScale = new Vector2(game.GameScaleVector3.X, game.GameScaleVector3.Y);

            //Initialize lives remaining
            lives = 3;

            //Initialize friendly vehicle manager
            friendlyVehicleManager = new FriendlyVehicleManager(game, gameScreenCoordinates2D);
            // Friendly vehicles are only launched by HandleFriendlyVehicles on levels that enable
            // them.
            friendlyVehicleManager.Start();

            //init safe area manager
            safeAreaManager = new SafeAreaManager(game, game.ScreenCoordinates2D);
            // The safe-area manager covers the whole screen, not only the play area, since its
            // objects sit in and move through the margins around it.
            safeAreaManager.Start();

            //create safe area border
            SafeAreaObject safeBorder = safeAreaManager.CreateGameObject() as SafeAreaObject;
            // The border object is anchored at the screen's top-right corner.
            safeBorder.Type = SafeAreaObjectType.BorderObject;
            safeBorder.Position = new Vector2(game.ScreenCoordinates2D.Right, game.ScreenCoordinates2D.Top);
            safeBorder.Texture = game.Content.Load<Texture2D>("Images/SafeAreaBorderSpace");
            safeAreaManager.Add(safeBorder);

            //create innner Font
            cityNameSafeAreaObject = safeAreaManager.CreateGameObject() as SafeAreaObject;
            // Kept in a field so LoadNextLevel can change its text to each new level's name.
            cityNameSafeAreaObject.Type = SafeAreaObjectType.InnerFontObject;
            cityNameSafeAreaObject.Position = new Vector2(game.ScreenCoordinates2D.Left, game.ScreenCoordinates2D.Top);
            // Starts at the top-left with velocity 2 and direction (1, 1). The two objects below
            // start at the bottom-left and bottom-right with velocity 3 and 4 and directions
            // pointing into the screen.
            cityNameSafeAreaObject.Velocity = new Vector2(2f, 2f);
            cityNameSafeAreaObject.Direction = new Vector2(1f, 1f);
            cityNameSafeAreaObject.Font = game.Content.Load<SpriteFont>("Fonts/MoireRegular185Font");
            // Shows the starting level's name; later levels replace it.
            cityNameSafeAreaObject.Text = CurrentLevel.LevelName;
            safeAreaManager.Add(cityNameSafeAreaObject);

            SafeAreaObject tempSafeArea = safeAreaManager.CreateGameObject() as SafeAreaObject;
            // Second drifting text object with a fixed caption.
            tempSafeArea.Type = SafeAreaObjectType.InnerFontObject;
            tempSafeArea.Position = new Vector2(game.ScreenCoordinates2D.Left, game.ScreenCoordinates2D.Bottom);
            tempSafeArea.Velocity = new Vector2(3f, 3f);
            tempSafeArea.Direction = new Vector2(1f, -1f);
            tempSafeArea.Font = game.Content.Load<SpriteFont>("Fonts/GoodTimesFont");
            tempSafeArea.Text = "Astro Tempest";
            safeAreaManager.Add(tempSafeArea);

            tempSafeArea = safeAreaManager.CreateGameObject() as SafeAreaObject;
            // The third object is a texture rather than text.
            tempSafeArea.Type = SafeAreaObjectType.InnerTextureObject;
            tempSafeArea.Position = new Vector2(game.ScreenCoordinates2D.Right, game.ScreenCoordinates2D.Bottom);
            tempSafeArea.Velocity = new Vector2(4f, 4f);
            tempSafeArea.Direction = new Vector2(-1f, -1f);
            tempSafeArea.Texture = game.Content.Load<Texture2D>("Images/Ship");
            safeAreaManager.Add(tempSafeArea);

            //Game music
            MediaPlayer.Play(game.Content.Load<Song>("Sound/AstroSmashGameTheme"));

            //get sound effects
            extraLifeSound = game.Content.Load<SoundEffect>("Sound/ExtraLife").CreateInstance();
            // Each one-shot sound gets a single instance created here, which is later played,
            // paused, resumed or stopped in place. Its volume is a tenth of game.SoundLevel, and
            // the resume path applies that again.
            extraLifeSound.Volume = game.SoundLevel * 0.1f;
            tankExplosionSound = game.Content.Load<SoundEffect>("Sound/ShipExplosion").CreateInstance();
            tankExplosionSound.Volume = game.SoundLevel * 0.1f;
            upgradeSound = game.Content.Load<SoundEffect>("Sound/UpgradeSound").CreateInstance();
            upgradeSound.Volume = game.SoundLevel * 0.1f;
            cityHealthAlarmSound = game.Content.Load<SoundEffect>("Sound/CityHealthAlarm").CreateInstance();
            cityHealthAlarmSound.Volume = game.SoundLevel * 0.1f;
            shipTakeOffSound = game.Content.Load<SoundEffect>("Sound/ShipTakeoff").CreateInstance();
            shipTakeOffSound.Volume = game.SoundLevel * 0.1f;
            beginLevelSound = game.Content.Load<SoundEffect>("Sound/BeginLevel").CreateInstance();
            beginLevelSound.Volume = game.SoundLevel * 0.1f;
            shipLandingSound = game.Content.Load<SoundEffect>("Sound/ShipLanding").CreateInstance();
            shipLandingSound.Volume = game.SoundLevel * 0.1f;
            shipLeaveSpaceSound = game.Content.Load<SoundEffect>("Sound/ShipLeaveSpace").CreateInstance();
            shipLeaveSpaceSound.Volume = game.SoundLevel * 0.1f;

            // Base setup runs after all fields above are ready. FadeTexture is assigned afterwards
            // and later becomes the overlay when the tank leaves space before a City wave.
            base.InitializeAndLoadContent();

            // for display before level 1 is loaded
            this.FadeTexture = game.Content.Load<Texture2D>("Images/MainScreenFadeTexture");
            // Position in scaled design pixels, 209 across and 122 down.
            this.FadeTexturePosition = new Vector2(209 * game.GameScaleVector2.X, 122 * game.GameScaleVector2.Y);

            //Display tank
            tankManager.Start();
            // The tank is placed and shown, but its manager is paused right away, so it stays
            // still until an animation resumes it.
            tankManager.DisplayTank(tank);
            tankManager.Pause();
        }

        /// <summary>
        /// Initiates the takeoff animation.
        /// </summary>
        private void DoTakeoffAnimation()
        {
            // Saves velocity, direction and rotation so DoTakeoffAnimationStep can restore them
            // once the tank has left the top of the play area.
            tankVelocityState = tank.Velocity;
            tankDirectionState = tank.Direction;
            tankRotationState = tank.Rotation;

            // The tank starts rising at 0.5 scaled with acceleration 0.03, and its direction (0,
            // −1) points up on screen.
            tank.Velocity = new Vector2(0f, (0.5f) * game.GameScaleVector2.Y);
            tank.Acceleration = new Vector2(0f, (0.03f) * game.GameScaleVector2.Y);
            tank.Direction = new Vector2(0f, -1);
            // Animation mode is set on the tank while this takeoff runs.
            tank.IsAnimationMode = true;
            // While this flag is set, Update sends every frame to DoAnimations until the step
            // method clears it.
            isTakeoffAnimationRunning = true;

            // Old smoke trails are dropped, then only the main engine trail is attached for the
            // climb.
            tankManager.RemoveSmokeTrails();
            tankManager.ManageMainEngineSmokeTrail(tank);

            // The scope is hidden, and the paused tank manager is resumed so its Update moves the
            // tank.
            laserScopeManager.Pause();
            tankManager.Resume();
        }

        /// <summary>
        /// Executes one step of the tankoff animation
        /// </summary>
        private void DoTakeoffAnimationStep(GameTime gameTime)
        {
            // Continues while the tank has not cleared the play area, meaning Y is still at least
            // the top edge minus one scaled tank height. For example, with top 128 and a 100-pixel
            // tank at scale 1, it runs until Y drops below 28.
            if (tank.Position.Y >= gameScreenCoordinates2D.Top - (tank.Texture.Height * game.GameScaleVector2.Y))
            {
                //Animation is running
                tankManager.Update(gameTime);

                //Play sound when the tank has first taken off                
                if (!isTakingOff)
                {
                    // isTakingOff makes the takeoff sound start only on the first running step.
                    PlayShipTakeoffSoundEffect();
                    isTakingOff = true;
                }
            }
            else
            {
                //Animation stopped
                if (shipTakeOffSound != null)
                {
                    // The sound is cut when the tank leaves the screen, even if it has not
                    // finished.
                    if (shipTakeOffSound.State != SoundState.Stopped)
                    {
                        shipTakeOffSound.Stop();
                    }
                }
                isTakingOff = false;
                tank.IsAnimationMode = false;
                isTakeoffAnimationRunning = false;
                // Restores what DoTakeoffAnimation saved; the acceleration it set is left on the
                // tank.
                tank.Velocity = tankVelocityState;
                tank.Direction = tankDirectionState;
                tank.Rotation = tankRotationState;

                // In trial mode, finishing level 2 leads to a purchase request instead of the next
                // level. Update shows the purchase box next frame and then chooses between WaveEnd
                // and game over.
                if ((CurrentLevel.LevelNumber == 2) && (Guide.IsTrialMode))
                {
                    isPurchaseRequested = true;
                }
                else
                {
                    // IsLevelCompleted is still true, so WaveEnd makes the next Update load the
                    // next level.
                    gamePhase = GamePhase.WaveEnd;
                }
            }
        }

        /// <summary>
        /// Initiates the reach space animation used in the level wave position.
        /// </summary>
        private void DoReachSpaceAnimation()
        {
            // Saves motion state for restoring when the rise ends.
            tankVelocityState = tank.Velocity;
            tankDirectionState = tank.Direction;
            tankRotationState = tank.Rotation;

            // Rises at a constant 0.5 scaled, since acceleration is 0.
            tank.Velocity = new Vector2(0f, (0.5f) * game.GameScaleVector2.Y);
            tank.Acceleration = new Vector2(0f, (0f) * game.GameScaleVector2.Y);
            tank.Direction = new Vector2(0f, -1);
            // The tank enters from the play area's bottom edge at the wave's start X.
            tank.Position = new Vector2(CurrentLevel.CurrentWave.VehicleStartPosition.X, gameScreenCoordinates2D.Bottom);
            tank.IsAnimationMode = true;
            // This flag has the highest priority in DoAnimations.
            isReachSpaceAnimationRunning = true;

            tankManager.RemoveSmokeTrails();
            tankManager.ManageMainEngineSmokeTrail(tank);

            laserScopeManager.Pause();
            tankManager.Resume();
        }

        /// <summary>
        /// Executes one step of the reach space animation used in the level wave position.
        /// </summary>
        private void DoReachSpaceAnimationStep(GameTime gameTime)
        {
            // Runs until the tank rises above the wave's start Y. Since Y grows downward, that is
            // when Y drops below VehicleStartPosition.Y.
            if (tank.Position.Y >= CurrentLevel.CurrentWave.VehicleStartPosition.Y)
            {
                //Animation is running
                tankManager.Update(gameTime);


                if (!isReachSpaceStarted)
                {
                    // isReachSpaceStarted limits the sound to the first running step.
                    PlayReachSpaceSoundEffect();
                    this.isReachSpaceStarted = true;
                }
            }
            else
            {
                //Animation stopped
                if (beginLevelSound != null)
                {
                    if (beginLevelSound.State != SoundState.Stopped)
                    {
                        beginLevelSound.Stop();
                    }
                }
                // The flag is cleared so the next reach-space animation plays its sound again.
                isReachSpaceStarted = false;
                tank.IsAnimationMode = false;
                isReachSpaceAnimationRunning = false;
                tank.Velocity = tankVelocityState;
                tank.Direction = tankDirectionState;
                tank.Rotation = tankRotationState;
                // Snaps exactly onto the start position, removing whatever the last step overshot.
                tank.Position = CurrentLevel.CurrentWave.VehicleStartPosition;
                // The wave number is announced only after the tank is in place, at the default
                // announcement height.
                ShowAnnouncement("Wave " + CurrentLevel.CurrentWave.WaveNumber.ToString());
            }
        }

        /// <summary>
        /// Initiates the landing animation used in the level wave position.
        /// </summary>
        private void DoLandingAnimation()
        {
            // Saves motion state for restoring when the landing ends.
            tankVelocityState = tank.Velocity;
            tankDirectionState = tank.Direction;
            tankRotationState = tank.Rotation;

            // The tank drops from the top edge at 6 scaled, with acceleration −0.04 along a
            // downward direction, so it slows as it falls.
            tank.Velocity = new Vector2(0f, (6f) * game.GameScaleVector2.Y);
            tank.Acceleration = new Vector2(0f, (-0.04f) * game.GameScaleVector2.Y);
            tank.Direction = new Vector2(0f, 1);
            tank.Position = new Vector2(tank.Position.X, gameScreenCoordinates2D.Top);
            // isLandingAnimationRunning has third priority in DoAnimations.
            isLandingAnimationRunning = true;
            tank.IsAnimationMode = true;
            // Trails are removed; the engine trail is only added once the descent rockets fire.
            tankManager.RemoveSmokeTrails();

            laserScopeManager.Pause();
            tankManager.Resume();

            // Announces the city to defend, 200 scaled pixels above the play area's centre.
            ShowAnnouncement("Defend " + CurrentLevel.LevelName + "!", gameScreenCoordinates2D.Center.Y - (200 * game.GameScaleVector2.Y));
        }

        /// <summary>
        /// Executes one step of the landing animation used in the level wave position.
        /// </summary>
        private void DoLandingAnimationStep(GameTime gameTime)
        {

            // Runs until the tank passes below the wave's start Y.
            if (tank.Position.Y <= CurrentLevel.CurrentWave.VehicleStartPosition.Y)
            {
                //Animation is running                

                //Fire rockets for descent
                if (!isFiredRocketsForDescent)
                {
                    // Once the tank is more than 200 scaled pixels below the top, the engine
                    // trail, the regular texture, acceleration −0.03 and the landing sound are
                    // switched on, a single time per landing.
                    if (tank.Position.Y > gameScreenCoordinates2D.Top + 200 * this.game.GameScaleVector2.Y)
                    {
                        tankManager.ManageMainEngineSmokeTrail(tank);

                        tank.Acceleration = new Vector2(0f, (-0.03f) * game.GameScaleVector2.Y);
                        tank.Texture = tank.RegularTexture;
                        PlayShipLandingSoundEffect();
                        isFiredRocketsForDescent = true;
                    }
                }
                // The tank manager moves the tank only during the running branch.
                tankManager.Update(gameTime);
            }
            else
            {
                //Animation stopped
                if (shipLandingSound != null)
                {
                    if (shipLandingSound.State != SoundState.Stopped)
                    {
                        shipLandingSound.Stop();
                    }
                }
                // Reset so the next landing fires its rockets again.
                isFiredRocketsForDescent = false;
                tank.IsAnimationMode = false;
                isLandingAnimationRunning = false;
                tank.Velocity = tankVelocityState;
                tank.Direction = tankDirectionState;
                tank.Rotation = tankRotationState;
                // Snaps to the City wave's start position before play resumes.
                tank.Position = CurrentLevel.CurrentWave.VehicleStartPosition;
                tankManager.RemoveSmokeTrails();

                // The target adds asteroids missed during the level's space waves to the City
                // wave's criteria, matching the AsteroidsRemaining that LoadNextWave set. For
                // example, criteria 30 with 4 missed shows "Destroy 34 asteroids".
                int totalAsteroidDestroyCriteria = CurrentLevel.CurrentWave.Criteria + this.missedAsteroids;
                string numberOfAsteroidsSuffix;
                // A total of exactly 1 uses the singular; 0 or less would also get the singular.
                if (totalAsteroidDestroyCriteria > 1)
                {
                    numberOfAsteroidsSuffix = " asteroids";
                }
                else
                {
                    numberOfAsteroidsSuffix = " asteroid";
                }
                // This message sits 150 scaled pixels above centre, and the missed count 50 above,
                // so the two do not overlap.
                ShowAnnouncement("Destroy " + totalAsteroidDestroyCriteria.ToString() + numberOfAsteroidsSuffix, gameScreenCoordinates2D.Center.Y - (150 * game.GameScaleVector2.Y));
                if (this.missedAsteroids > 0)
                {
                    string numberOfMissedAsteroidsSuffix;
                    if (this.missedAsteroids > 1)
                    {
                        numberOfMissedAsteroidsSuffix = " were missed";
                    }
                    else
                    {
                        numberOfMissedAsteroidsSuffix = " was missed";
                    }
                    ShowAnnouncement(this.missedAsteroids.ToString() + numberOfMissedAsteroidsSuffix, gameScreenCoordinates2D.Center.Y - (50 * game.GameScaleVector2.Y));
                }
            }
        }

        /// <summary>
        /// Initiates the leave space animation used in the city wave.
        /// </summary>
        private void DoLeaveSpaceAnimation()
        {
            // Unlike the other starters, this sets the flags before saving motion state; nothing
            // in between reads them.
            tank.IsAnimationMode = true;
            isLeaveSpaceAnimationRunning = true;

            tankVelocityState = tank.Velocity;
            tankDirectionState = tank.Direction;
            tankRotationState = tank.Rotation;

            tankManager.RemoveSmokeTrails();
            // The reverse-thruster texture and its trail replace the engine trail.
            tank.Texture = tank.ReverseThrustersTexture;
            tankManager.ManageReverseThrusters(tank);
            // The tank sinks: direction (0, 1) points down, starting at 0.5 scaled with
            // acceleration 0.1.
            tank.Velocity = new Vector2(0f, (0.5f) * game.GameScaleVector2.Y);
            tank.Acceleration = new Vector2(0f, (0.1f) * game.GameScaleVector2.Y);
            tank.Direction = new Vector2(0f, 1);

            // The scope is hidden and the tank manager resumed so the tank moves during the
            // animation.
            laserScopeManager.Pause();
            tankManager.Resume();

            // gamePhase becomes WaveEnd at once. Update still takes the animation branch first
            // while isLeaveSpaceAnimationRunning is set, so WaveEnd is only acted on after the
            // animation ends.
            gamePhase = GamePhase.WaveEnd;
        }

        /// <summary>
        /// Executes one step of the leave space animation used in the city wave.
        /// </summary>
        private void DoLeaveSpaceAnimationStep(GameTime gameTime)
        {
            // Continues until the tank is one scaled texture height below the bottom edge, fully
            // out of the play area.
            if (tank.Position.Y <= gameScreenCoordinates2D.Bottom + (tank.Texture.Height * game.GameScaleVector2.Y))
            {
                //Animation is running                
                tankManager.Update(gameTime);
                // Safe-area objects keep moving during this animation.
                safeAreaManager.Update(gameTime);

                if (!isLeaveSpaceStarted)
                {
                    // isLeaveSpaceStarted limits the sound to the first running step.
                    PlayLeaveSpaceSoundEffect();
                    this.isLeaveSpaceStarted = true;
                }
            }
            else
            {
                //Animation stopped
                if (shipLeaveSpaceSound != null)
                {
                    if (shipLeaveSpaceSound.State != SoundState.Stopped)
                    {
                        // Stop(true) cuts the sound at once instead of letting it play out.
                        shipLeaveSpaceSound.Stop(true);
                    }
                }
                isLeaveSpaceStarted = false;
                isLeaveSpaceAnimationRunning = false;
                tank.Velocity = tankVelocityState;
                tank.Direction = tankDirectionState;
                tank.Rotation = tankRotationState;
                tank.IsAnimationMode = false;
                // The tank is parked at the wave's start position and hidden behind the coming
                // fade.
                tank.Position = CurrentLevel.CurrentWave.VehicleStartPosition;
                tankManager.RemoveSmokeTrails();

                // The tank is paused and the remaining managers are cleared, so nothing moves
                // behind the overlay.
                tankManager.Pause();
                PrepareManagersForAnimationEnd();
                // A 15-step fade-out follows. Update turns it into WaveBegin, loads the City wave
                // between fades and then starts the landing.
                DoGameScreenFadeOut(15);
            }
        }

        /// <summary>
        /// Manages all animations for the game screen.
        /// </summary>
        public void DoAnimations(GameTime gameTime)
        {
            //Animate landing
            if (isReachSpaceAnimationRunning)
            {
                // Only one tank animation advances per frame, in this priority order. The
                // Do…Animation starters set the flags and their step methods clear them.
                DoReachSpaceAnimationStep(gameTime);
            }
            else if (isTakeoffAnimationRunning)
            {
                DoTakeoffAnimationStep(gameTime);
            }
            else if (isLandingAnimationRunning)
            {
                DoLandingAnimationStep(gameTime);
            }
            else if (isLeaveSpaceAnimationRunning)
            {
                DoLeaveSpaceAnimationStep(gameTime);
            }

            // Other managers keep running so shots, explosions, announcements, pickups and acid
            // finish during the animation. The asteroid and laser scope managers are not updated
            // here, and the tank manager only inside a step method.
            missileManager.Update(gameTime);
            bulletManager.Update(gameTime);
            ExplosionEngineManager.Update(gameTime);
            scoreManager.Update(gameTime);
            upgradeManager.Update(gameTime);
            acidDropManager.Update(gameTime);
            friendlyVehicleManager.Update(gameTime);
        }

        /// <summary>
        /// Starts the fade operation to remove this screen.
        /// </summary>
        protected void DoGameScreenFadeOut()
        {
            // Reuses the last step. It starts at 15 and changes whenever a step is passed
            // explicitly.
            DoGameScreenFadeOut(this.gameScreenFadeStep);
        }

        /// <summary>
        /// Starts the fade operation to remove this screen using the provided step.
        /// </summary>
        /// <param name="step">The step to use during the fade operation.</param>
        protected void DoGameScreenFadeOut(int fadeStep)
        {
            // A fade-out starts fully transparent, and DoGameScreenFadeOutStep raises all channels
            // toward 255 so the overlay texture appears.
            this.gameScreenFadeOutColor.A = 0;
            this.gameScreenFadeOutColor.R = 0;
            this.gameScreenFadeOutColor.G = 0;
            this.gameScreenFadeOutColor.B = 0;
            // Setting the step here also changes it for later parameterless fade calls.
            this.gameScreenFadeStep = fadeStep;
            // While this flag is set, Update's WaveBegin branch advances the fade and Draw shows
            // the fade-out colour.
            this.isGameScreenFadingOut = true;
        }

        /// <summary>
        /// Starts the fade operation to remove this screen.
        /// </summary>
        protected void DoGameScreenFadeIn()
        {
            // Reuses the last fade step.
            DoGameScreenFadeIn(this.gameScreenFadeStep);
        }

        /// <summary>
        ///  Starts the fade operation to remove this screen using the provided step.
        /// </summary>
        /// <param name="step"></param>
        protected void DoGameScreenFadeIn(int fadeStep)
        {
            // A fade-in starts at full white, so the overlay is fully shown, and
            // DoGameScreenFadeInStep lowers the channels to 0 to reveal the play area.
            this.gameScreenFadeInColor.A = 255;
            this.gameScreenFadeInColor.R = 255;
            this.gameScreenFadeInColor.G = 255;
            this.gameScreenFadeInColor.B = 255;
            this.gameScreenFadeStep = fadeStep;
            // Draw only uses the fade-in colour when no fade-out or between-fades state is active.
            this.isGameScreenFadingIn = true;
        }

        /// <summary>
        /// Draws the screen.
        /// </summary>
        /// <param name="gameTime">Delta time information from the game loop.</param>
        public override void Draw(GameTime gameTime)
        {
            // Nothing is drawn until the base screen allows it.
            if (CanDraw == true)
            {
                //Draw background
                if (gameScreenBackgroundTexture != null)
                {
                    // The background uses its own sprite batch so it lies beneath everything the
                    // managers draw afterward.
                    game.SpriteBatch.Begin();
                    game.SpriteBatch.Draw(
                        gameScreenBackgroundTexture,
                        gameScreenBackgroundTexturePosition,
                        null,
                        Color.White,
                        0.0f,
                        Vector2.Zero,
                        gameScreenBackgroundTextureScale,
                        SpriteEffects.None,
                        1.0f);
                    game.SpriteBatch.End();
                }

                //Draw objects
                this.friendlyVehicleManager.Draw(gameTime);
                this.asteroidManager.Draw(gameTime);
                this.missileManager.Draw(gameTime);
                this.bulletManager.Draw(gameTime);

                // The tank and scope disappear as soon as IsGameOver becomes true, while
                // explosions and messages keep drawing.
                if (!this.IsGameOver)
                {
                    this.tankManager.Draw(gameTime);
                    this.laserScopeManager.Draw(gameTime);
                }
                this.ExplosionEngineManager.Draw(gameTime);
                this.scoreManager.Draw(gameTime);
                this.upgradeManager.Draw(gameTime);
                this.acidDropManager.Draw(gameTime);

                //Draw score board
                game.SpriteBatch.Begin();

                //Draw city health level text
                if (CurrentLevel.CurrentWave.Type == WaveType.City)
                {
                    // The health label and bar are drawn only during City waves.
                    game.SpriteBatch.Draw(
                        cityHealthLevelTextTexture,
                        cityHealthLevelTextPosition,
                        null,
                        Color.White,
                        0.0f,
                        Vector2.Zero,
                        game.GameScaleVector2,
                        SpriteEffects.None,
                        1.0f);

                    //Draw city health level indicator
                    if (cityHealthLevelIndicatorTexture != null)
                    {
                        // The indicator texture is null on every other alarm play (see
                        // PlayCityHealthAlarmSound), which makes the bar blink. Its X scale and
                        // colour come from Update.
                        game.SpriteBatch.Draw(
                            cityHealthLevelIndicatorTexture,
                            cityHealthLevelIndicatorPosition,
                            null,
                            cityHealthLevelIndicatorColor,
                            0.0f,
                            Vector2.Zero,
                            cityHealthLevelIndicatorScale,
                            SpriteEffects.None,
                            1.0f);
                    }
                }

                // The board background is drawn first in this batch so the icons and text land on
                // top of it.
                game.SpriteBatch.Draw(
                    scoreBoardBackgroundTexture,
                    scoreBoardBackgroundPosition,
                    null,
                    Color.White,
                    0.0f,
                    Vector2.Zero,
                    game.GameScaleVector2,
                    SpriteEffects.None,
                    1.0f);

                //Draw tank position                
                Vector2 extraLifePosition = this.extraLifeStartPosition;
                // Draws lives − 1 bright tank icons, one for each life beyond the tank in play.
                // With 3 lives that is 2 icons.
                for (int i = 1; i < this.lives; i++)
                {
                    game.SpriteBatch.Draw(
                        tank.RegularTexture,
                        extraLifePosition,
                        null,
                        Color.White,
                        0.0f,
                        Vector2.Zero,
                        this.tank.ObjectScale,
                        SpriteEffects.None,
                        1.0f);

                    // Each icon moves right by one tank texture width plus 25, scaled.
                    extraLifePosition.X = extraLifePosition.X + (tank.Texture.Width + this.scoreBoardColumnMargin) * game.GameScaleVector2.X;
                }

                //Draw dimmed tank
                for (int i = 1; i <= this.maxLives - this.lives && i < this.maxLives; i++)
                {
                    // Dimmed icons fill the rest of the maxLives − 1 slots. With 3 lives, one
                    // dimmed icon follows the two bright ones; with 4 lives none are drawn; with 0
                    // lives the i < maxLives bound keeps it at 3.
                    game.SpriteBatch.Draw(
                        this.extraLifeDimmedTexture,
                        extraLifePosition,
                        null,
                        Color.White,
                        0.0f,
                        Vector2.Zero,
                        this.tank.ObjectScale,
                        SpriteEffects.None,
                        1.0f);

                    extraLifePosition.X = extraLifePosition.X + (tank.Texture.Width + this.scoreBoardColumnMargin) * this.game.GameScaleVector2.X;
                }

                //Draw empty missile upgrade
                Vector2 missilePosition = this.remainingMissileStartPosition;
                // One bright icon per missile left, starting at remainingMissileStartPosition.
                if (upgradeManager.MissilesRemaining > 0)
                {
                    for (int i = 1; i <= upgradeManager.MissilesRemaining; i++)
                    {
                        game.SpriteBatch.Draw(
                            remainingMissileTexture,
                            missilePosition,
                            null,
                            Color.White,
                            0.0f,
                            Vector2.Zero,
                            game.GameScaleVector2,
                            SpriteEffects.None,
                            1.0f);

                        // Each icon moves right by one missile texture width plus 25, scaled.
                        missilePosition.X = missilePosition.X + (remainingMissileTexture.Width + this.scoreBoardColumnMargin) * game.GameScaleVector2.X;
                    }
                }

                // Dimmed icons continue from where the bright ones stopped, MaxMissiles −
                // MissilesRemaining of them. For example, a maximum of 5 with 2 left draws 2
                // bright and 3 dimmed.
                for (int i = 1; i <= upgradeManager.MaxMissiles - upgradeManager.MissilesRemaining; i++)
                {
                    game.SpriteBatch.Draw(
                        remainingMissileDimmedTexture,
                        missilePosition,
                        null,
                        Color.White,
                        0.0f,
                        Vector2.Zero,
                        game.GameScaleVector2,
                        SpriteEffects.None,
                        1.0f);

                    missilePosition.X = missilePosition.X + (remainingMissileTexture.Width + this.scoreBoardColumnMargin) * game.GameScaleVector2.X;
                }

                //Draw upgrades
                if (upgradeManager.HasRapidFireBullets)
                {
                    // Each upgrade slot shows either the lit or the dimmed texture at one fixed
                    // position, so the board always has three slots.
                    game.SpriteBatch.Draw(
                        this.rapidFireScoreBoardTexture,
                        this.rapidFireScoreBoardPosition,
                        null,
                        Color.White,
                        0.0f,
                        Vector2.Zero,
                        game.GameScaleVector2,
                        SpriteEffects.None,
                        1.0f);
                }
                else
                {
                    game.SpriteBatch.Draw(
                        this.rapidFireDimmedScoreBoardTexture,
                        this.rapidFireScoreBoardPosition,
                        null,
                        Color.White,
                        0.0f,
                        Vector2.Zero,
                        game.GameScaleVector2,
                        SpriteEffects.None,
                        1.0f);
                }

                if (upgradeManager.HasBulletBurst)
                {
                    // Bullet burst stays lit once collected, until a tank loss resets it in
                    // ResetTankStatus.
                    game.SpriteBatch.Draw(
                        this.bulletBurstScoreBoardTexture,
                        this.bulletBurstScoreBoardPosition,
                        null,
                        Color.White,
                        0.0f,
                        Vector2.Zero,
                        game.GameScaleVector2,
                        SpriteEffects.None,
                        1.0f);
                }
                else
                {
                    game.SpriteBatch.Draw(
                        this.bulletBurstDimmedScoreBoardTexture,
                        this.bulletBurstScoreBoardPosition,
                        null,
                        Color.White,
                        0.0f,
                        Vector2.Zero,
                        game.GameScaleVector2,
                        SpriteEffects.None,
                        1.0f);
                }

                if (upgradeManager.HasScope)
                {
                    // The scope slot is lit from pickup until the tank is lost.
                    game.SpriteBatch.Draw(
                        this.laserScopeScoreBoardTexture,
                        this.laserScopeScoreBoardPosition,
                        null,
                        Color.White,
                        0.0f,
                        Vector2.Zero,
                        game.GameScaleVector2,
                        SpriteEffects.None,
                        1.0f);
                }
                else
                {
                    game.SpriteBatch.Draw(
                        this.laserScopeDimmedScoreBoardTexture,
                        this.laserScopeScoreBoardPosition,
                        null,
                        Color.White,
                        0.0f,
                        Vector2.Zero,
                        game.GameScaleVector2,
                        SpriteEffects.None,
                        1.0f);
                }

                //Draw score board text
                game.SpriteBatch.DrawString(
                    scoreBoardFont,
                    this.Score.ToString("N0", System.Globalization.CultureInfo.InvariantCulture),
                    scoreBoardScorePosition,
                    Color.White,
                    0.0f,
                    Vector2.Zero,
                    game.GameScaleVector2,
                    SpriteEffects.None,
                    1.0f);

                // The level name is drawn below the score. The score uses N0 with the invariant
                // culture, so 12345 shows as 12,345 on any locale.
                game.SpriteBatch.DrawString(
                    scoreBoardFont,
                    CurrentLevel.LevelName,
                    scoreBoardLevelPosition,
                    Color.White,
                    0.0f,
                    Vector2.Zero,
                    game.GameScaleVector2,
                    SpriteEffects.None,
                    1.0f);

                // Shows progress as "current of MaxWaves", for example "3 of 6".
                game.SpriteBatch.DrawString(scoreBoardFont,
                    CurrentLevel.CurrentWave.WaveNumber.ToString() + " of " + CurrentLevel.MaxWaves,
                    this.scoreBoardWavePosition,
                    Color.White,
                    0.0f,
                    Vector2.Zero,
                    this.game.GameScaleVector2,
                    SpriteEffects.None,
                    1.0f);

                //Screen is fading
                if (this.isGameScreenFadingOut || isBetweenFades)
                {
                    // The overlay is drawn last in this batch. With the default deferred sort,
                    // call order rather than the 0 layer depth puts it over the play field and the
                    // board items drawn before it. isBetweenFades keeps the full fade-out colour
                    // up while waiting between fades.
                    game.SpriteBatch.Draw(
                        this.gameFadeTexture,
                        this.gameFadeTexturePosition,
                        null,
                        this.gameScreenFadeOutColor,
                        0.0f,
                        Vector2.Zero,
                        game.GameScaleVector2,
                        SpriteEffects.None,
                        0.0f);
                }
                else if (this.isGameScreenFadingIn)
                {
                    // Used only while fading in; the colour falls from white to transparent.
                    game.SpriteBatch.Draw(
                        this.gameFadeTexture,
                        this.gameFadeTexturePosition,
                        null,
                        this.gameScreenFadeInColor,
                        0.0f,
                        Vector2.Zero,
                        game.GameScaleVector2,
                        SpriteEffects.None,
                        0.0f);
                }

                // Safe areas and the base screen elements are drawn after this batch, so the fade
                // overlay does not cover them.
                game.SpriteBatch.End();

                //Draw safe Areas
                this.safeAreaManager.Draw(gameTime);

                //draw the base screen elements
                base.Draw(gameTime);
            }
        }
        #endregion

        #region Properties

        //Used to tell if the tank is performing an animaiton
        private bool IsAnimationRunning
        {
            get
            {
                // True while any of the four tank animations is running; Update then hands the
                // frame to DoAnimations.
                if ((isLandingAnimationRunning || isLeaveSpaceAnimationRunning || isTakeoffAnimationRunning || isReachSpaceAnimationRunning))
                {
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// Updates the screen.
        /// </summary>
        /// <param name="gameTime">Delta time information from the game loop.</param>
        public override void Update(GameTime gameTime)
        {
            // The branches below are exclusive and checked in this order: purchase flow, pause,
            // running animations, then the current gamePhase. The first four return early and skip
            // the shared safe-area and base updates at the end.
            if (CanUpdate == true)
            {
                //Always check if there is a purchase to make
                this.HandleCoreInput();
                // HandleCoreInput runs first on every frame, so a pause press is caught in any
                // phase.
                if (isPurchaseRequested == true)
                {
                    // The request is cleared and isShowMarketPlaceShown set before the box
                    // appears. The next Update this screen gets then checks the trial state
                    // instead of showing the box again.
                    isPurchaseRequested = false;
                    isShowMarketPlaceShown = true;
                    //Show purchase message box
                    ((AstroSmashGame)game).ShowPurchaseMessageBox(this, this.gameScreenCoordinates2D);
                    return;
                }
                else if (isShowMarketPlaceShown == true)
                {
                    // If trial mode has ended, the purchase went through. Otherwise forceGameOver
                    // makes IsGameOver true, and the Space branch turns it into GameOver on the
                    // following frame.
                    isShowMarketPlaceShown = false;
                    if (!Guide.IsTrialMode)
                    {
                        //if purchase was completed resume normal game play
                        gamePhase = GamePhase.WaveEnd;
                    }
                    else
                    {
                        //purchase not complete, end the game
                        forceGameOver = true;
                        gamePhase = GamePhase.Space;
                        PrepareManagersForAnimationEnd();
                    }
                    return;
                }
                else if (isPauseGameRequested == true)
                {
                    // While a pause is pending, only the base fade advances. PauseRequested fires
                    // once that fade completes, and clearing the flag keeps it from firing again.
                    base.Update(gameTime);
                    if (IsFadeOperationComplete)
                    {
                        isPauseGameRequested = false;
                        EventHandler handler = PauseRequested;
                        if (handler != null)
                        {
                            handler(this, new EventArgs());
                        }
                    }
                    return;
                }
                else if (IsAnimationRunning)
                {
                    // While an animation runs, normal gameplay, collisions and input are all
                    // skipped.
                    DoAnimations(gameTime);
                    safeAreaManager.Update(gameTime);
                    return;
                }
                else if (gamePhase == GamePhase.WaveBegin)
                {
                    //Fade out game screen at the start of a new wave                    
                    if (isGameScreenFadingOut)
                    {
                        // Step one of the transition: fade the overlay in over the play area.
                        this.DoGameScreenFadeOutStep();
                    }
                    //Fade game screen back in
                    else if (this.isGameScreenFadingIn)
                    {
                        // Step two: reveal the play area again after the next wave or level has
                        // been set up behind the overlay.
                        this.DoGameScreenFadeInStep();
                        if (!this.isGameScreenFadingIn)
                        {
                            // When the fade-in finishes, the phase follows the wave type and the
                            // matching entry animation starts: landing for City, reach space for
                            // Space.
                            gamePhase = (CurrentLevel.CurrentWave.Type == WaveType.Space) ? GamePhase.Space : GamePhase.City;

                            if (gamePhase == GamePhase.City)
                            {
                                DoLandingAnimation();
                            }
                            else
                            {
                                DoReachSpaceAnimation();
                            }
                        }
                    }
                    else if (isBetweenFades)
                    {
                        //allow player to start level 1 once ready
                        if (CurrentLevel.CurrentWave.WaveNumber == 1 && InputHelper.IsButtonAPressed)
                        {
                            // The first wave of a level waits for button A before fading in; the
                            // friendly vehicle manager gets one update on that press.
                            friendlyVehicleManager.Update(gameTime);
                            isBetweenFades = false;
                            this.DoGameScreenFadeIn(15);
                        }
                        //Clear between fade once this screen as void the fade operation
                        else if (IsWaveCompleted)
                        {
                            // Otherwise, a wave that has just ended (AsteroidsRemaining at or
                            // below 0) moves on. The next wave loads while the overlay hides the
                            // play area, then fades in. A freshly loaded level fails this test
                            // because LoadNextLevel refilled AsteroidsRemaining.
                            isBetweenFades = false;
                            this.LoadNextWave();
                            this.DoGameScreenFadeIn(15);
                        }
                    }
                }
                else if (gamePhase == GamePhase.Space)
                {
                    //handle collisions
                    HandleCollisions();

                    //Manage City health Level
                    if (CurrentLevel.CurrentWave.Type == WaveType.City)
                    {
                        // The bar width follows the health fraction; for example, 14 of 20 gives
                        // 0.7 of the game scale.
                        cityHealthLevelIndicatorScale.X = this.game.GameScaleVector2.X * (this.cityHealthLevel / this.initialCityHealthLevel);

                        // At 8 health or less (six landings) the bar turns orange, and at 4 or
                        // less (eight landings) red. Either way the alarm replays whenever it has
                        // stopped.
                        if (cityHealthLevel < 6f)
                        {
                            cityHealthLevelIndicatorColor = Color.Red;
                            PlayCityHealthAlarmSound();
                        }
                        else if (cityHealthLevel < 10f)
                        {
                            cityHealthLevelIndicatorColor = Color.Orange;
                            PlayCityHealthAlarmSound();
                        }
                    }

                    //check for game over conditions
                    if (IsGameOver)
                    {
                        // Game over is checked after collisions, so a life or health lost this
                        // frame ends the game at once. Returning skips input and manager updates,
                        // and the GameOver branch takes over on the next frame.
                        gamePhase = GamePhase.GameOver;
                        ShowAnnouncement("Game Over", gameScreenCoordinates2D.Center.Y - (200 * game.GameScaleVector2.Y));
                        return;
                    }
                    else
                    { 
                    //check for handling user input
                    HandleInput(gameTime);

                    //Handle acid drops
                    HandleAcidDrops(gameTime);

                    //Handle game upgrades
                    HandleGameUpgrades(gameTime);

                    //Handle friendly vehicle positions
                    HandleFriendlyVehicles(gameTime);

                    //check to see if level is completed
                    if (IsLevelCompleted)
                    {
                        // A completed level silences the alarm immediately.
                        if (cityHealthAlarmSound != null)
                        {
                            if (cityHealthAlarmSound.State != SoundState.Stopped)
                            {
                                cityHealthAlarmSound.Stop(true);
                            }
                        }

                        // Clears the blast-zone flag, since the asteroids that set it are about to
                        // be removed.
                        tank.IsInBlastZone = false;
                        // Clears the asteroids and ends rapid fire before the takeoff.
                        PrepareManagersForAnimationBegin();
                        ShowAnnouncement("Level Completed!", gameScreenCoordinates2D.Center.Y - (200 * game.GameScaleVector2.Y));
                        // Reloads the indicator texture because the alarm may have left it null
                        // mid-blink.
                        cityHealthLevelIndicatorTexture = game.Content.Load<Texture2D>("Images/CityHealthLevelIndicator");
                        // The takeoff's step method later sets WaveEnd, or the purchase request in
                        // trial mode.
                        DoTakeoffAnimation();
                    }

                    //Check if we need to leave space or land for the next wave
                    else if (IsWaveCompleted)
                    {
                        // Before a City wave, the tank leaves space through the bottom with the
                        // base FadeTexture as overlay. A following Space wave loads at once with
                        // only a wave announcement.
                        if (CurrentLevel.NextWave.Type == WaveType.City)
                        {
                            tank.IsInBlastZone = false;
                            PrepareManagersForAnimationBegin();
                            this.gameFadeTexture = this.FadeTexture;
                            tankManager.Pause();
                            // The missed count shown here is the one LoadNextWave will add to the
                            // City wave's target.
                            if (missedAsteroids > 0)
                            {
                                string numberOfMissedAsteroidsSuffix;
                                if (this.missedAsteroids > 1)
                                {
                                    numberOfMissedAsteroidsSuffix = " missed asteroids!";
                                }
                                else
                                {
                                    numberOfMissedAsteroidsSuffix = " missed asteroid!";
                                }
                                ShowAnnouncement(this.missedAsteroids.ToString() + numberOfMissedAsteroidsSuffix);
                            }
                            DoLeaveSpaceAnimation();
                        }
                        else
                        {
                            // Space-to-space transitions have no animation or fade; the next wave
                            // starts on the next frame.
                            LoadNextWave();
                            ShowAnnouncement("Wave " + CurrentLevel.CurrentWave.WaveNumber.ToString());
                        }
                    }

                    //no asteroids left on screen - add more
                    else if (asteroidManager.GameObjects.Count <= 0)
                    {
                        // When no asteroid is left on screen but the wave still needs more, a new
                        // batch spawns. For City waves, InitializeAsteroids refuses once
                        // AsteroidsRemaining reaches 0.
                        InitializeAsteroids();
                    }

                    //update all game object managers after done with level completed check
                    UpdateGameObjectManagers(gameTime);
                    }
                }
                else if (gamePhase == GamePhase.City)
                {
                    // City lasts one frame. Every wave, city or space, is played in the Space
                    // phase.
                    gamePhase = GamePhase.Space;
                }
                else if (gamePhase == GamePhase.WaveEnd)
                {
                    // WaveEnd always moves on to WaveBegin. If the level is done, the next level
                    // is loaded now, its entry texture becomes the overlay, and a fade-out starts
                    // with the tank paused and managers cleared.
                    gamePhase = GamePhase.WaveBegin;

                    if (IsLevelCompleted)
                    {
                        LoadNextLevel();
                        this.gameFadeTexture = game.Content.Load<Texture2D>(CurrentLevel.EnterNewLevelTexturePath);                        
                        this.DoGameScreenFadeOut(15);
                        tankManager.Pause();
                        PrepareManagersForAnimationEnd();
                    }
                }
                else if (gamePhase == GamePhase.GameOver)
                {
                    // The final fade waits until every score popup and announcement, including
                    // "Game Over", has left the score manager. DoFadeOut(2) is the base screen
                    // fade, not the overlay fade.
                    if (!this.finalFadeOutStarted && this.scoreManager.GameObjects.Count < 1)
                    {
                        this.finalFadeOutStarted = true;
                        this.DoFadeOut(2);
                    }

                    // Managers keep updating so explosions and messages finish during the
                    // game-over wait.
                    UpdateGameObjectManagers(gameTime);
                }

                // Reached by every branch that did not return early.
                safeAreaManager.Update(gameTime);
                base.Update(gameTime);
                // When a base fade completes during a finished game, NotifyGameOver is raised. The
                // completion flag is reset either way so a single fade is handled once.
                if (base.IsFadeOperationComplete)
                {
                    if (IsGameOver)
                    {
                        OnNotifyGameOver();
                    }

                    IsFadeOperationComplete = false;
                }                
            }
        }

        /// <summary>
        /// Updates all the game object managers
        /// </summary>
        /// <param name="gameTime">Delta time information from the game loop.</param>
        public void UpdateGameObjectManagers(GameTime gameTime)
        {
            // Advances every gameplay manager once. Unlike DoAnimations, it includes the asteroid,
            // tank and laser scope managers, so the whole field moves.
            asteroidManager.Update(gameTime);
            ExplosionEngineManager.Update(gameTime);
            missileManager.Update(gameTime);
            tankManager.Update(gameTime);
            bulletManager.Update(gameTime);
            scoreManager.Update(gameTime);
            laserScopeManager.Update(gameTime);
            upgradeManager.Update(gameTime);
            acidDropManager.Update(gameTime);
            friendlyVehicleManager.Update(gameTime);
        }
        #endregion

        #region Properties
        /// <summary>
        /// Determines if the game is over.
        /// </summary>
        public bool IsGameOver
        {
            get
            {
                // The game ends in four ways: forced after a declined purchase, no lives left,
                // city health at or below 0, or no waves left with the level stack empty and no
                // asteroids remaining, which is the last level's completion.
                return this.forceGameOver || (this.lives <= 0) || (cityHealthLevel <= 0f) || (CurrentLevel.WaveCount <= 0 && levels.Count <= 0 && !(AsteroidsRemaining > 0));
            }
        }

        /// <summary>
        /// Determines if the level has been completed.
        /// </summary>
        public bool IsLevelCompleted
        {
            get
            {
                // Requires levels.Count > 0, so finishing the last level counts as game over
                // rather than level completed.
                return (CurrentLevel.WaveCount <= 0 && levels.Count > 0 && AsteroidsRemaining <= 0);
            }
        }

        /// <summary>
        /// Determines if the wave has been completed.
        /// </summary>
        public bool IsWaveCompleted
        {
            get
            {
                // True while the level still has waves and the current wave's target is met. It
                // stays true until LoadNextWave or LoadNextLevel refills AsteroidsRemaining.
                return (CurrentLevel.WaveCount > 0 && AsteroidsRemaining <= 0);
            }
        }

        /// <summary>
        /// Gets or sets the score.
        /// </summary>
        public int Score
        {
            get
            {
                return this.score;
            }
            set
            {
                // Setting the score also feeds the extra-life counter. While that counter is below
                // ExtraLifePoints it grows by the current scoreIncrement, not by the change in
                // score.
                this.score = value;                

                //Extra life check 
                //once we have completed the extra life points start over
                if ((upgradeManager.CurrentExtraLifePoints) < upgradeManager.ExtraLifePoints)
                {
                    upgradeManager.CurrentExtraLifePoints += scoreIncrement;
                }

                // One extra life is granted when the counter reaches the threshold, and
                // IsExtraLifeUsed stops a second grant. HandleScoreIncrease announces it
                // separately.
                if (upgradeManager.CurrentExtraLifePoints >= upgradeManager.ExtraLifePoints && !upgradeManager.IsExtraLifeUsed)
                {
                    // lives can reach maxLives here; the board draws at most maxLives − 1 reserve
                    // icons.
                    this.lives = lives + 1;
                    upgradeManager.IsExtraLifeUsed = true;
                }
            }
        }

        //Number of asteroids remaining
        public int AsteroidsRemaining
        {
            // Set when a wave loads and changed directly by collision handling and explosions; it
            // can go below zero, which the completion checks treat like zero.
            get;
            set;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Executes one step of the fade out process.
        /// </summary>
        public void DoGameScreenFadeOutStep()
        {
            // With step 15 the alpha goes 0, 15, …, 240, 255 over 17 calls. The 18th call sees
            // 255, ends the fade, and sets isBetweenFades so the overlay stays up.
            if (gameScreenFadeOutColor.A >= 255)
            {
                this.isGameScreenFadingOut = false;                
                isBetweenFades = true;
                return;
            }
            else
            {
                // Clamps to 255 when the next step would pass it, so the byte never wraps. All
                // four channels stay equal.
                if (gameScreenFadeOutColor.A + this.gameScreenFadeStep > 255)
                {
                    gameScreenFadeOutColor.A = 255;
                    gameScreenFadeOutColor.R = 255;
                    gameScreenFadeOutColor.G = 255;
                    gameScreenFadeOutColor.B = 255;
                }
                else
                {
                    // The casts are safe because the clamp above guarantees the sum stays at or
                    // below 255.
                    gameScreenFadeOutColor.A += (byte)this.gameScreenFadeStep;
                    gameScreenFadeOutColor.R += (byte)this.gameScreenFadeStep;
                    gameScreenFadeOutColor.G += (byte)this.gameScreenFadeStep;
                    gameScreenFadeOutColor.B += (byte)this.gameScreenFadeStep;
                }
            }
        }

        /// <summary>
        /// Executes one step of the fade in process.
        /// </summary>
        public void DoGameScreenFadeInStep()
        {
            // With step 15 the channels fall 255, 240, …, 0 over 17 calls. The next call sees 0
            // and ends the fade-in, which Update watches to start the entry animation.
            if (this.gameScreenFadeInColor.A <= 0)
            {
                this.isGameScreenFadingIn = false;                
            }
            else
            {
                if (this.gameScreenFadeInColor.A + this.gameScreenFadeStep < 0)
                {
                    this.gameScreenFadeInColor.A = 0;
                    this.gameScreenFadeInColor.R = 0;
                    this.gameScreenFadeInColor.G = 0;
                    this.gameScreenFadeInColor.B = 0;
                }
                else
                {
                    // Byte subtraction; 255 is an exact multiple of 15, so the channels land on 0.
                    this.gameScreenFadeInColor.A -= (byte)this.gameScreenFadeStep;
                    this.gameScreenFadeInColor.R -= (byte)this.gameScreenFadeStep;
                    this.gameScreenFadeInColor.G -= (byte)this.gameScreenFadeStep;
                    this.gameScreenFadeInColor.B -= (byte)this.gameScreenFadeStep;
                }
            }
        }

        /// <summary>
        /// Loads the next level.
        /// </summary>
        private void LoadNextLevel()
        {
            // Pops the next level. The only caller runs when IsLevelCompleted is true, which
            // requires a non-empty stack.
            CurrentLevel = levels.Pop();

            //Outside trial mode - save the last level completed 
            //in order to take the user to their last saved level
            AstroSmashGame game = this.game as AstroSmashGame;           
            // Outside trial mode, progress is stored as LevelNumber − 1, the same value
            // startLevelIndex uses to restart there. Entering New York (3) stores 2, and index 2
            // pops three levels to reach New York. The stored value is only ever raised.
            if (!(Guide.IsTrialMode) && game.PreviousSaveGameData.CurrentLevel < CurrentLevel.LevelNumber - 1)
            {
                game.PreviousSaveGameData.CurrentLevel = CurrentLevel.LevelNumber - 1;
            }

            //update the level name in the safe area box
            cityNameSafeAreaObject.Text = CurrentLevel.LevelName;

            // Per-level settings are copied to the managers before LoadNextWave spawns asteroids.
            asteroidManager.EnableUnstableAsteroids = CurrentLevel.EnableUnstableAsteroids;
            asteroidManager.EnableFrozenAsteroids = CurrentLevel.EnableFrozenAsteroid;
            upgradeManager.MaxMissiles = CurrentLevel.MaxMissiles;
            // Rapid-fire timing, missed asteroids and city health all start fresh for each level.
            currentMaxRapidFireFrames = 0;
            missedAsteroids = 0;
            cityHealthLevel = initialCityHealthLevel;
            cityHealthLevelIndicatorScale = game.GameScaleVector2;
            // Green is restored here, while Update only ever sets orange or red.
            cityHealthLevelIndicatorColor = Color.Green;

            if (CurrentLevel.EnableAcidDrops)
            {
                // A new acid interval is drawn only for levels with acid drops; otherwise the old
                // interval stays unused.
                framesBetweenAcidDrop = RandomizationHelper.GetRandomNumber(CurrentLevel.AcidDropsMinIntervalFrames, CurrentLevel.AcidDropsMaxIntervalFrames);
            }

            // Loads the new level's first wave, which also sets AsteroidsRemaining and spawns the
            // first batch.
            LoadNextWave();
        }

        /// <summary>
        /// Loads the next wave.
        /// </summary>
        private void LoadNextWave()
        {
            //Load the next wave
            CurrentLevel.LoadNextWave();

            // The new wave's asteroid behaviour must be set before InitializeAsteroids creates
            // asteroids.
            asteroidManager.Behavior = CurrentLevel.CurrentWave.AsteroidBehavior;

            //set game play background
            this.gameScreenBackgroundTexture = game.Content.Load<Texture2D>(CurrentLevel.CurrentWave.TextureName);

            // Space waves use their own criteria. City waves add every asteroid missed since the
            // level began; for example, 30 + 4 = 34.
            if (CurrentLevel.CurrentWave.Type == WaveType.Space)
            {
                AsteroidsRemaining = CurrentLevel.CurrentWave.Criteria;
            }
            else
            {
                AsteroidsRemaining = this.missedAsteroids + CurrentLevel.CurrentWave.Criteria;
            }

            // Spawns the first batch for the new wave immediately.
            InitializeAsteroids();
        }

        /// <summary>
        /// Cleans all the managers in sync with ending an animation.
        /// </summary>
        private void PrepareManagersForAnimationBegin()
        {
            // Clears the asteroids and ends rapid fire. The bullet limit and the rapid-fire frame
            // counter are left unchanged.
            asteroidManager.RemoveAll();
            upgradeManager.HasRapidFireBullets = false;
        }

        /// <summary>
        /// Cleans all the managers in sync with ending an animation.
        /// </summary>
        private void PrepareManagersForAnimationEnd()
        {           
            // Clears every transient object and trail before a fade so the next wave starts from
            // an empty field. The asteroids and tank are handled elsewhere.
            missileManager.RemoveAll();
            bulletManager.RemoveAll();
            ExplosionEngineManager.RemoveAll();
            scoreManager.RemoveAll();
            upgradeManager.RemoveAll();
            acidDropManager.RemoveAll();
            friendlyVehicleManager.RemoveAll();
            tankManager.RemoveSmokeTrails();
        }

        /// <summary>
        /// Handles acid drops.
        /// </summary>
        /// <param name="gameTime">Delta time information from the game loop.</param>
        private void HandleAcidDrops(GameTime gameTime)
        {
            // A frame-counted scheduler. The counter climbs each Space-phase frame until it
            // reaches an interval drawn from the level's minimum and maximum, then one drop is
            // tried and a new interval drawn. With acid drops off, the else branch still advances
            // the counter.
            if (CurrentLevel.EnableAcidDrops && (currentFramesBetweenAcidDrop >= framesBetweenAcidDrop))
            {
                //Acid drop on random selection of asteroids
                if (asteroidManager.GameObjects.Count > 0)
                {
                    // Picks a random asteroid on screen; the range passes Count − 1 as the upper
                    // bound.
                    AsteroidObject asteroidObject = asteroidManager.GameObjects[RandomizationHelper.GetRandomNumber(0, asteroidManager.GameObjects.Count - 1)] as AsteroidObject;

                    //Drop only for asteroids that have not completed their full screen travel
                    if (!asteroidObject.DeleteOnNextUpdate && asteroidObject.Position2D.Y < this.game.GameScaleVector2.Y * 680)
                    {
                        // Only an asteroid not marked for deletion and still above 680 scaled
                        // pixels drops acid. If the picked one fails, no drop happens this time,
                        // but the counter still resets.
                        DropAcidDrop(asteroidObject);
                    }
                }
                currentFramesBetweenAcidDrop = 0;
                // For example, Seattle draws 50–75 frames, Tokyo and the levels below it 50–100.
                this.framesBetweenAcidDrop = RandomizationHelper.GetRandomNumber(CurrentLevel.AcidDropsMinIntervalFrames, CurrentLevel.AcidDropsMaxIntervalFrames);
            }
            else
            {
                currentFramesBetweenAcidDrop++;
            }
        }

        /// <summary>
        /// Handles friendly vehicles.
        /// </summary>
        /// <param name="gameTime">Delta time information from the game loop.</param>
        private void HandleFriendlyVehicles(GameTime gameTime)
        {
            // Only levels with friendly vehicles enabled launch them; Chicago and Los Angeles do
            // not.
            if (CurrentLevel.EnableFriendlyVehicles)
            {
                // The first launch waits 300 counted frames, the field's starting value. Later
                // intervals come from the level's range, for example 240–360 for Seattle.
                if (currentFramesBetweenFriendlyVehicle >= framesBetweenFriendlyVehicle)
                {
                    this.LaunchFriendlyVehicle();
                    currentFramesBetweenFriendlyVehicle = 0;
                    this.framesBetweenFriendlyVehicle = RandomizationHelper.GetRandomNumber(CurrentLevel.FriendlyVehicleMinIntervalFrames, CurrentLevel.FriendlyVehicleMaxIntervalFrames);
                }
                else
                {
                    currentFramesBetweenFriendlyVehicle++;
                }
            }
        }

        /// <summary>
        /// Handles game upgrades.
        /// </summary>
        /// <param name="gameTime">Delta time information from the game loop.</param>
        private void HandleGameUpgrades(GameTime gameTime)
        {
            // After 600 counted frames IsUpgradeEnabled is set. It stays set until the next
            // asteroid destroyed by a bullet or missile drops a package, so at most one drop is
            // pending at a time.
            if (currentFramesBetweenUpgrades >= framesBetweenUpgrades)
            {
                this.IsUpgradeEnabled = true;
                currentFramesBetweenUpgrades = 0;
            }
            else
            {
                currentFramesBetweenUpgrades++;
            }

            // Rapid fire lasts until the counter passes MaxRapidFireFrames; with 180 it ends on
            // the 181st frame.
            if (upgradeManager.HasRapidFireBullets)
            {
                currentMaxRapidFireFrames++;
                if (currentMaxRapidFireFrames > CurrentLevel.MaxRapidFireFrames)
                {
                    upgradeManager.HasRapidFireBullets = false;
                    if (upgradeManager.HasBulletBurst)
                    {
                        // When rapid fire ends, the bullet limit goes back to 3 with bullet burst
                        // or 1 without.
                        this.bulletManager.MaxGameObjects = 3;
                    }
                    else
                    {
                        this.bulletManager.MaxGameObjects = 1;
                    }
                    // Reset so the next rapid-fire pickup gets its full duration.
                    currentMaxRapidFireFrames = 0;
                }
            }
        }

        /// <summary>
        /// Raises the NotifyGameOver event.
        /// </summary>
        protected virtual void OnNotifyGameOver()
        {
            // Copies the delegate to a local before the null check, as .NET event raising usually
            // does.
            EventHandler handler = this.NotifyGameOver;
            if (handler != null)
            {
                handler(this, new EventArgs());
            }
        }

        /// <summary>
        /// Initializes the asteroid objects. 
        /// </summary>
        private void InitializeAsteroids()
        {
            // City waves stop spawning once AsteroidsRemaining reaches 0 so the wave can end.
            // Space waves skip this check.
            if ((CurrentLevel.CurrentWave.Type == WaveType.City) && (this.AsteroidsRemaining <= 0))
            {
                return;
            }

            // Positions are rebuilt on every call, so each batch picks from all grid slots again.
            InitializeAsteroidPositions();
            // Spawns the smaller of MaxPerRun and AsteroidsRemaining; for example, MaxPerRun 35
            // with 12 remaining spawns 12.
            int numberOfAsteroidsToAdd = CurrentLevel.CurrentWave.MaxPerRun <= AsteroidsRemaining ? CurrentLevel.CurrentWave.MaxPerRun : AsteroidsRemaining;

            for (int asteroidsToAdd = numberOfAsteroidsToAdd; asteroidsToAdd > 0; asteroidsToAdd--)
            {
                AsteroidObject asteroid = asteroidManager.CreateGameObject() as AsteroidObject;
                //pick and asteroid position
                int index = RandomizationHelper.GetRandomNumber(0, asteroidPositions.Count);
                // Each chosen slot is removed so no two asteroids in one batch share a position.
                asteroid.Position = asteroidPositions[index];
                asteroidManager.Add(asteroid);
                asteroidPositions.RemoveAt(index);
            }
        }

        /// <summary>
        /// Initializes the asteroid postions.
        /// </summary>
        private void InitializeAsteroidPositions()
        {
            // Fills asteroidPositions with a grid in 3D coordinates, from right to left and then
            // row by row downward.
            asteroidPositions = new List<Vector3>();

            // maxRows is the total number of positions added, not a row count.
            int maxRows = 50;
            float columnIncrement = 100 * game.GameScaleVector2.X;
            float rowIncrement = 100 * game.GameScaleVector2.Y;
            float xPositionLimit = this.gameScreenCoordinates3D.Left;
            // The first slot is one column in from the right edge and one row below the top. For
            // an area from −500 to 500 at scale 1, the slots run 400, 300, …, −500, which is ten
            // per row and five rows.
            Vector3 position = new Vector3(gameScreenCoordinates3D.Right - columnIncrement, gameScreenCoordinates3D.Top + rowIncrement, 0);
            Vector3 startPosition = position;

            for (int i = 0; i < maxRows; i++)
            {
                asteroidPositions.Add(position);

                position.X -= columnIncrement;

                // A slot left of the area's left edge wraps to the start X one row lower; that
                // slot itself is never added.
                if (position.X < xPositionLimit)
                {
                    position.X = startPosition.X;
                    position.Y += rowIncrement;
                }
            }
        }

        /// <summary>
        /// Loads all the game levels
        /// </summary>
        private void LoadLevels()
        {
            // Both start X values centre the tank: leftMargin plus half the play width, minus half
            // the scaled tank width. Both use the same formula.
            vehicleStartCityX = (leftMargin + (gameScreenCoordinates2D.Width / 2)) - ((tank.Texture.Width / 2) * game.GameScaleVector3.X);
            vehicleStartSpaceX = (leftMargin + (gameScreenCoordinates2D.Width / 2)) - ((tank.Texture.Width / 2) * game.GameScaleVector3.X);

            // The city start sits 40 design pixels above the bottom plus one tank height, and the
            // space start 80, both scaled. Reach-space and landing animations stop at these
            // heights.
            vehicleStartCityY = gameScreenCoordinates2D.Bottom - ((tank.Texture.Height + 40) * game.GameScaleVector3.Y);
            vehicleStartSpaceY = gameScreenCoordinates2D.Bottom - ((tank.Texture.Height + 80) * game.GameScaleVector3.Y);

            Vector2 vehicleStartSpace = new Vector2(vehicleStartSpaceX, vehicleStartSpaceY);
            Vector2 vehicleStartCity = new Vector2(vehicleStartCityX, vehicleStartCityY);
            
            Level level = null;

            // Levels are pushed from last (7) to first (1), so the stack pops Los Angeles first.
            // Each level is pushed before its waves are added; the stack holds the same object, so
            // the waves still reach it.
            level = new Level(7, "Seattle");
            level.MaxMissiles = 5;
            level.MaxRapidFireFrames = 180;
            level.EnableUnstableAsteroids = true;
            level.EnableFrozenAsteroid = true;
            level.AcidDropsMinIntervalFrames = 50;
            level.AcidDropsMaxIntervalFrames = 75;
            level.EnableAcidDrops = true;
            level.EnterNewLevelTexturePath = "Images/NewLevelSeattleBackground";
            level.EnableFriendlyVehicles = true;
            level.FriendlyVehicleMaxIntervalFrames = 360;
            level.FriendlyVehicleMinIntervalFrames = 240;
            levels.Push(level);

            // Waves are added from the highest number down. In every level the highest-numbered
            // wave is the City wave, with faster asteroids, a fixed 0.02 rotation and up to 50
            // spawned per batch. Seattle's asks for only 10.
            Wave wave = new Wave();
            wave.WaveNumber = 12;
            wave.Criteria = 10;
            wave.MaxPerRun = 50;
            wave.VehicleStartPosition = vehicleStartCity;
            wave.AsteroidBehavior.DamageRequiredToDestroy = 1;
            wave.AsteroidBehavior.MaxVelocity = new Vector3(2.3f + difficulty, 2.3f + difficulty, 0);
            wave.AsteroidBehavior.MinVelocity = new Vector3(1.9f + difficulty, 1.9f + difficulty, 0);
            wave.AsteroidBehavior.MinRotationVelocity = new Vector3(.02f, .02f, 0);
            wave.AsteroidBehavior.MaxRotationVelocity = new Vector3(.02f, .02f, 0);
            wave.Type = WaveType.City;
            wave.TextureName = "Images/seattle";
            level.AddWave(wave);

            // Space waves here speed up by 0.1 per wave with a 0.4 gap between minimum and maximum
            // velocity. Only the last two differ in criteria (25 and 35).
            wave = new Wave();
            wave.WaveNumber = 11;
            wave.Criteria = 35;
            wave.MaxPerRun = 35;
            wave.VehicleStartPosition = vehicleStartSpace;
            wave.AsteroidBehavior.DamageRequiredToDestroy = 1;
            wave.AsteroidBehavior.MaxVelocity = new Vector3(1.8f + difficulty, 1.8f + difficulty, 0);
            wave.AsteroidBehavior.MinVelocity = new Vector3(1.4f + difficulty, 1.4f + difficulty, 0);
            wave.AsteroidBehavior.MinRotationVelocity = new Vector3(.01f, .01f, 0);
            wave.AsteroidBehavior.MaxRotationVelocity = new Vector3(.01f, .03f, 0);
            wave.Type = WaveType.Space;
            wave.TextureName = "Images/EarthCurvature";
            level.AddWave(wave);

            wave = new Wave();
            wave.WaveNumber = 10;
            wave.Criteria = 25;
            wave.MaxPerRun = 30;
            wave.VehicleStartPosition = vehicleStartSpace;
            wave.AsteroidBehavior.DamageRequiredToDestroy = 1;
            wave.AsteroidBehavior.MaxVelocity = new Vector3(1.7f + difficulty, 1.7f + difficulty, 0);
            wave.AsteroidBehavior.MinVelocity = new Vector3(1.3f + difficulty, 1.3f + difficulty, 0);
            wave.AsteroidBehavior.MinRotationVelocity = new Vector3(.01f, .01f, 0);
            wave.AsteroidBehavior.MaxRotationVelocity = new Vector3(.01f, .03f, 0);
            wave.Type = WaveType.Space;
            wave.TextureName = "Images/EarthCurvature";
            level.AddWave(wave);

            wave = new Wave();
            wave.WaveNumber = 9;
            wave.Criteria = 30;
            wave.MaxPerRun = 30;
            wave.VehicleStartPosition = vehicleStartSpace;
            wave.AsteroidBehavior.DamageRequiredToDestroy = 1;
            wave.AsteroidBehavior.MaxVelocity = new Vector3(1.6f + difficulty, 1.6f + difficulty, 0);
            wave.AsteroidBehavior.MinVelocity = new Vector3(1.2f + difficulty, 1.2f + difficulty, 0);
            wave.AsteroidBehavior.MinRotationVelocity = new Vector3(.01f, .01f, 0);
            wave.AsteroidBehavior.MaxRotationVelocity = new Vector3(.01f, .03f, 0);
            wave.Type = WaveType.Space;
            wave.TextureName = "Images/EarthCurvature";
            level.AddWave(wave);

            wave = new Wave();
            wave.WaveNumber = 8;
            wave.Criteria = 30;
            wave.MaxPerRun = 30;
            wave.VehicleStartPosition = vehicleStartSpace;
            wave.AsteroidBehavior.DamageRequiredToDestroy = 1;
            wave.AsteroidBehavior.MaxVelocity = new Vector3(1.5f + difficulty, 1.5f + difficulty, 0);
            wave.AsteroidBehavior.MinVelocity = new Vector3(1.1f + difficulty, 1.1f + difficulty, 0);
            wave.AsteroidBehavior.MinRotationVelocity = new Vector3(.01f, .01f, 0);
            wave.AsteroidBehavior.MaxRotationVelocity = new Vector3(.01f, .03f, 0);
            wave.Type = WaveType.Space;
            wave.TextureName = "Images/EarthCurvature";
            level.AddWave(wave);

            wave = new Wave();
            wave.WaveNumber = 7;
            wave.Criteria = 30;
            wave.MaxPerRun = 30;
            wave.VehicleStartPosition = vehicleStartSpace;
            wave.AsteroidBehavior.DamageRequiredToDestroy = 1;
            wave.AsteroidBehavior.MaxVelocity = new Vector3(1.4f + difficulty, 1.4f + difficulty, 0);
            wave.AsteroidBehavior.MinVelocity = new Vector3(1f + difficulty, 1f + difficulty, 0);
            wave.AsteroidBehavior.MinRotationVelocity = new Vector3(.01f, .01f, 0);
            wave.AsteroidBehavior.MaxRotationVelocity = new Vector3(.01f, .03f, 0);
            wave.Type = WaveType.Space;
            wave.TextureName = "Images/EarthCurvature";
            level.AddWave(wave);

            wave = new Wave();
            wave.WaveNumber = 6;
            wave.Criteria = 30;
            wave.MaxPerRun = 30;
            wave.VehicleStartPosition = vehicleStartSpace;
            wave.AsteroidBehavior.DamageRequiredToDestroy = 1;
            wave.AsteroidBehavior.MaxVelocity = new Vector3(1.3f + difficulty, 1.3f + difficulty, 0);
            wave.AsteroidBehavior.MinVelocity = new Vector3(.9f + difficulty, .9f + difficulty, 0);
            wave.AsteroidBehavior.MinRotationVelocity = new Vector3(.01f, .01f, 0);
            wave.AsteroidBehavior.MaxRotationVelocity = new Vector3(.01f, .03f, 0);
            wave.Type = WaveType.Space;
            wave.TextureName = "Images/EarthCurvature";
            level.AddWave(wave);

            wave = new Wave();
            wave.WaveNumber = 5;
            wave.Criteria = 30;
            wave.MaxPerRun = 30;
            wave.VehicleStartPosition = vehicleStartSpace;
            wave.AsteroidBehavior.DamageRequiredToDestroy = 1;
            wave.AsteroidBehavior.MaxVelocity = new Vector3(1.2f + difficulty, 1.2f + difficulty, 0);
            wave.AsteroidBehavior.MinVelocity = new Vector3(.8f + difficulty, .8f + difficulty, 0);
            wave.AsteroidBehavior.MinRotationVelocity = new Vector3(.01f, .01f, 0);
            wave.AsteroidBehavior.MaxRotationVelocity = new Vector3(.01f, .03f, 0);
            wave.Type = WaveType.Space;
            wave.TextureName = "Images/EarthCurvature";
            level.AddWave(wave);

            wave = new Wave();
            wave.WaveNumber = 4;
            wave.Criteria = 30;
            wave.MaxPerRun = 30;
            wave.VehicleStartPosition = vehicleStartSpace;
            wave.AsteroidBehavior.DamageRequiredToDestroy = 1;
            wave.AsteroidBehavior.MaxVelocity = new Vector3(1.1f + difficulty, 1.1f + difficulty, 0);
            wave.AsteroidBehavior.MinVelocity = new Vector3(.7f + difficulty, .7f + difficulty, 0);
            wave.AsteroidBehavior.MinRotationVelocity = new Vector3(.01f, .01f, 0);
            wave.AsteroidBehavior.MaxRotationVelocity = new Vector3(.01f, .03f, 0);
            wave.Type = WaveType.Space;
            wave.TextureName = "Images/EarthCurvature";
            level.AddWave(wave);

            wave = new Wave();
            wave.WaveNumber = 3;
            wave.Criteria = 30;
            wave.MaxPerRun = 30;
            wave.VehicleStartPosition = vehicleStartSpace;
            wave.AsteroidBehavior.DamageRequiredToDestroy = 1;
            wave.AsteroidBehavior.MaxVelocity = new Vector3(1 + difficulty, 1 + difficulty, 0);
            wave.AsteroidBehavior.MinVelocity = new Vector3(.6f + difficulty, .6f + difficulty, 0);
            wave.AsteroidBehavior.MinRotationVelocity = new Vector3(.01f, .01f, 0);
            wave.AsteroidBehavior.MaxRotationVelocity = new Vector3(.01f, .03f, 0);
            wave.Type = WaveType.Space;
            wave.TextureName = "Images/EarthCurvature";
            level.AddWave(wave);

            wave = new Wave();
            wave.WaveNumber = 2;
            wave.Criteria = 30;
            wave.MaxPerRun = 30;
            wave.VehicleStartPosition = vehicleStartSpace;
            wave.AsteroidBehavior.DamageRequiredToDestroy = 1;
            wave.AsteroidBehavior.MaxVelocity = new Vector3(.9f + difficulty, .9f + difficulty, 0);
            wave.AsteroidBehavior.MinVelocity = new Vector3(.5f + difficulty, .5f + difficulty, 0);
            wave.AsteroidBehavior.MinRotationVelocity = new Vector3(.01f, .01f, 0);
            wave.AsteroidBehavior.MaxRotationVelocity = new Vector3(.01f, .03f, 0);
            wave.Type = WaveType.Space;
            wave.TextureName = "Images/EarthCurvature";
            level.AddWave(wave);

            wave = new Wave();
            wave.WaveNumber = 1;
            wave.Criteria = 30;
            wave.MaxPerRun = 30;
            wave.VehicleStartPosition = vehicleStartSpace;
            wave.AsteroidBehavior.DamageRequiredToDestroy = 1;
            wave.AsteroidBehavior.MaxVelocity = new Vector3(.8f + difficulty, .8f + difficulty, 0);
            wave.AsteroidBehavior.MinVelocity = new Vector3(.4f + difficulty, .4f + difficulty, 0);
            wave.AsteroidBehavior.MinRotationVelocity = new Vector3(.01f, .01f, 0);
            wave.AsteroidBehavior.MaxRotationVelocity = new Vector3(.01f, .03f, 0);
            wave.Type = WaveType.Space;
            wave.TextureName = "Images/EarthCurvature";
            level.AddWave(wave);

            // Toronto matches Seattle's settings; its City wave is slightly slower and its first
            // two space waves ask for 25.
            level = new Level(6, "Toronto");
            level.MaxMissiles = 5;
            level.MaxRapidFireFrames = 180;
            level.EnableFrozenAsteroid = true;
            level.EnableUnstableAsteroids = true;
            level.AcidDropsMinIntervalFrames = 50;
            level.AcidDropsMaxIntervalFrames = 75;
            level.EnableAcidDrops = true;
            level.EnterNewLevelTexturePath = "Images/NewLevelTorontoBackground";
            level.EnableFriendlyVehicles = true;
            level.FriendlyVehicleMaxIntervalFrames = 360;
            level.FriendlyVehicleMinIntervalFrames = 240;
            levels.Push(level);

            // Toronto's City wave: criteria 10, velocity 1.8–2.2.
            wave = new Wave();
            wave.WaveNumber = 11;
            wave.Criteria = 10;
            wave.MaxPerRun = 50;
            wave.VehicleStartPosition = vehicleStartCity;
            wave.AsteroidBehavior.DamageRequiredToDestroy = 1;
            wave.AsteroidBehavior.MaxVelocity = new Vector3(2.2f + difficulty, 2.2f + difficulty, 0);
            wave.AsteroidBehavior.MinVelocity = new Vector3(1.8f + difficulty, 1.8f + difficulty, 0);
            wave.AsteroidBehavior.MinRotationVelocity = new Vector3(.02f, .02f, 0);
            wave.AsteroidBehavior.MaxRotationVelocity = new Vector3(.02f, .02f, 0);
            wave.Type = WaveType.City;
            wave.TextureName = "Images/toronto";
            level.AddWave(wave);

            wave = new Wave();
            wave.WaveNumber = 10;
            wave.Criteria = 30;
            wave.MaxPerRun = 30;
            wave.VehicleStartPosition = vehicleStartSpace;
            wave.AsteroidBehavior.DamageRequiredToDestroy = 1;
            wave.AsteroidBehavior.MaxVelocity = new Vector3(1.7f + difficulty, 1.7f + difficulty, 0);
            wave.AsteroidBehavior.MinVelocity = new Vector3(1.3f + difficulty, 1.3f + difficulty, 0);
            wave.AsteroidBehavior.MinRotationVelocity = new Vector3(.01f, .01f, 0);
            wave.AsteroidBehavior.MaxRotationVelocity = new Vector3(.01f, .03f, 0);
            wave.Type = WaveType.Space;
            wave.TextureName = "Images/EarthCurvature";
            level.AddWave(wave);

            wave = new Wave();
            wave.WaveNumber = 9;
            wave.Criteria = 30;
            wave.MaxPerRun = 30;
            wave.VehicleStartPosition = vehicleStartSpace;
            wave.AsteroidBehavior.DamageRequiredToDestroy = 1;
            wave.AsteroidBehavior.MaxVelocity = new Vector3(1.6f + difficulty, 1.6f + difficulty, 0);
            wave.AsteroidBehavior.MinVelocity = new Vector3(1.2f + difficulty, 1.2f + difficulty, 0);
            wave.AsteroidBehavior.MinRotationVelocity = new Vector3(.01f, .01f, 0);
            wave.AsteroidBehavior.MaxRotationVelocity = new Vector3(.01f, .03f, 0);
            wave.Type = WaveType.Space;
            wave.TextureName = "Images/EarthCurvature";
            level.AddWave(wave);

            wave = new Wave();
            wave.WaveNumber = 8;
            wave.Criteria = 30;
            wave.MaxPerRun = 30;
            wave.VehicleStartPosition = vehicleStartSpace;
            wave.AsteroidBehavior.DamageRequiredToDestroy = 1;
            wave.AsteroidBehavior.MaxVelocity = new Vector3(1.5f + difficulty, 1.5f + difficulty, 0);
            wave.AsteroidBehavior.MinVelocity = new Vector3(1.1f + difficulty, 1.1f + difficulty, 0);
            wave.AsteroidBehavior.MinRotationVelocity = new Vector3(.01f, .01f, 0);
            wave.AsteroidBehavior.MaxRotationVelocity = new Vector3(.01f, .03f, 0);
            wave.Type = WaveType.Space;
            wave.TextureName = "Images/EarthCurvature";
            level.AddWave(wave);

            wave = new Wave();
            wave.WaveNumber = 7;
            wave.Criteria = 30;
            wave.MaxPerRun = 30;
            wave.VehicleStartPosition = vehicleStartSpace;
            wave.AsteroidBehavior.DamageRequiredToDestroy = 1;
            wave.AsteroidBehavior.MaxVelocity = new Vector3(1.4f + difficulty, 1.4f + difficulty, 0);
            wave.AsteroidBehavior.MinVelocity = new Vector3(1f + difficulty, 1f + difficulty, 0);
            wave.AsteroidBehavior.MinRotationVelocity = new Vector3(.01f, .01f, 0);
            wave.AsteroidBehavior.MaxRotationVelocity = new Vector3(.01f, .03f, 0);
            wave.Type = WaveType.Space;
            wave.TextureName = "Images/EarthCurvature";
            level.AddWave(wave);

            wave = new Wave();
            wave.WaveNumber = 6;
            wave.Criteria = 30;
            wave.MaxPerRun = 30;
            wave.VehicleStartPosition = vehicleStartSpace;
            wave.AsteroidBehavior.DamageRequiredToDestroy = 1;
            wave.AsteroidBehavior.MaxVelocity = new Vector3(1.3f + difficulty, 1.3f + difficulty, 0);
            wave.AsteroidBehavior.MinVelocity = new Vector3(.9f + difficulty, .9f + difficulty, 0);
            wave.AsteroidBehavior.MinRotationVelocity = new Vector3(.01f, .01f, 0);
            wave.AsteroidBehavior.MaxRotationVelocity = new Vector3(.01f, .03f, 0);
            wave.Type = WaveType.Space;
            wave.TextureName = "Images/EarthCurvature";
            level.AddWave(wave);

            wave = new Wave();
            wave.WaveNumber = 5;
            wave.Criteria = 30;
            wave.MaxPerRun = 30;
            wave.VehicleStartPosition = vehicleStartSpace;
            wave.AsteroidBehavior.DamageRequiredToDestroy = 1;
            wave.AsteroidBehavior.MaxVelocity = new Vector3(1.2f + difficulty, 1.2f + difficulty, 0);
            wave.AsteroidBehavior.MinVelocity = new Vector3(.8f + difficulty, .8f + difficulty, 0);
            wave.AsteroidBehavior.MinRotationVelocity = new Vector3(.01f, .01f, 0);
            wave.AsteroidBehavior.MaxRotationVelocity = new Vector3(.01f, .03f, 0);
            wave.Type = WaveType.Space;
            wave.TextureName = "Images/EarthCurvature";
            level.AddWave(wave);


            wave = new Wave();
            wave.WaveNumber = 4;
            wave.Criteria = 30;
            wave.MaxPerRun = 30;
            wave.VehicleStartPosition = vehicleStartSpace;
            wave.AsteroidBehavior.DamageRequiredToDestroy = 1;
            wave.AsteroidBehavior.MaxVelocity = new Vector3(1.1f + difficulty, 1.1f + difficulty, 0);
            wave.AsteroidBehavior.MinVelocity = new Vector3(.7f + difficulty, .7f + difficulty, 0);
            wave.AsteroidBehavior.MinRotationVelocity = new Vector3(.01f, .01f, 0);
            wave.AsteroidBehavior.MaxRotationVelocity = new Vector3(.01f, .03f, 0);
            wave.Type = WaveType.Space;
            wave.TextureName = "Images/EarthCurvature";
            level.AddWave(wave);

            wave = new Wave();
            wave.WaveNumber = 3;
            wave.Criteria = 30;
            wave.MaxPerRun = 30;
            wave.VehicleStartPosition = vehicleStartSpace;
            wave.AsteroidBehavior.DamageRequiredToDestroy = 1;
            wave.AsteroidBehavior.MaxVelocity = new Vector3(1 + difficulty, 1 + difficulty, 0);
            wave.AsteroidBehavior.MinVelocity = new Vector3(.6f + difficulty, .6f + difficulty, 0);
            wave.AsteroidBehavior.MinRotationVelocity = new Vector3(.01f, .01f, 0);
            wave.AsteroidBehavior.MaxRotationVelocity = new Vector3(.01f, .03f, 0);
            wave.Type = WaveType.Space;
            wave.TextureName = "Images/EarthCurvature";
            level.AddWave(wave);

            wave = new Wave();
            wave.WaveNumber = 2;
            wave.Criteria = 25;
            wave.MaxPerRun = 25;
            wave.VehicleStartPosition = vehicleStartSpace;
            wave.AsteroidBehavior.DamageRequiredToDestroy = 1;
            wave.AsteroidBehavior.MaxVelocity = new Vector3(.9f + difficulty, .9f + difficulty, 0);
            wave.AsteroidBehavior.MinVelocity = new Vector3(.5f + difficulty, .5f + difficulty, 0);
            wave.AsteroidBehavior.MinRotationVelocity = new Vector3(.01f, .01f, 0);
            wave.AsteroidBehavior.MaxRotationVelocity = new Vector3(.01f, .03f, 0);
            wave.Type = WaveType.Space;
            wave.TextureName = "Images/EarthCurvature";
            level.AddWave(wave);

            wave = new Wave();
            wave.WaveNumber = 1;
            wave.Criteria = 25;
            wave.MaxPerRun = 25;
            wave.VehicleStartPosition = vehicleStartSpace;
            wave.AsteroidBehavior.DamageRequiredToDestroy = 1;
            wave.AsteroidBehavior.MaxVelocity = new Vector3(.8f + difficulty, .8f + difficulty, 0);
            wave.AsteroidBehavior.MinVelocity = new Vector3(.4f + difficulty, .4f + difficulty, 0);
            wave.AsteroidBehavior.MinRotationVelocity = new Vector3(.01f, .01f, 0);
            wave.AsteroidBehavior.MaxRotationVelocity = new Vector3(.01f, .03f, 0);
            wave.Type = WaveType.Space;
            wave.TextureName = "Images/EarthCurvature";
            level.AddWave(wave);

            // Tokyo drops frozen asteroids, allows rapid fire for 250 frames, and widens both the
            // acid range (50–100) and the friendly range (360–600).
            level = new Level(5, "Tokyo");
            level.MaxMissiles = 5;
            level.MaxRapidFireFrames = 250;
            level.EnableUnstableAsteroids = true;
            level.AcidDropsMinIntervalFrames = 50;
            level.AcidDropsMaxIntervalFrames = 100;
            level.EnableAcidDrops = true;
            level.EnterNewLevelTexturePath = "Images/NewLevelTokyoBackground";
            level.EnableFriendlyVehicles = true;
            level.FriendlyVehicleMaxIntervalFrames = 600;
            level.FriendlyVehicleMinIntervalFrames = 360;
            levels.Push(level);

            // From Tokyo down, City waves ask for 30 destroyed, plus any missed in the level.
            wave = new Wave();
            wave.WaveNumber = 10;
            wave.Criteria = 30;
            wave.MaxPerRun = 50;
            wave.VehicleStartPosition = vehicleStartCity;
            wave.AsteroidBehavior.DamageRequiredToDestroy = 1;
            wave.AsteroidBehavior.MaxVelocity = new Vector3(2.2f + difficulty, 2.2f + difficulty, 0);
            wave.AsteroidBehavior.MinVelocity = new Vector3(1.8f + difficulty, 1.8f + difficulty, 0);
            wave.AsteroidBehavior.MinRotationVelocity = new Vector3(.02f, .02f, 0);
            wave.AsteroidBehavior.MaxRotationVelocity = new Vector3(.02f, .02f, 0);
            wave.Type = WaveType.City;
            wave.TextureName = "Images/tokyo";
            level.AddWave(wave);

            wave = new Wave();
            wave.WaveNumber = 9;
            wave.Criteria = 35;
            wave.MaxPerRun = 35;
            wave.VehicleStartPosition = vehicleStartSpace;
            wave.AsteroidBehavior.DamageRequiredToDestroy = 1;
            wave.AsteroidBehavior.MaxVelocity = new Vector3(1.6f + difficulty, 1.6f + difficulty, 0);
            wave.AsteroidBehavior.MinVelocity = new Vector3(1.2f + difficulty, 1.2f + difficulty, 0);
            wave.AsteroidBehavior.MinRotationVelocity = new Vector3(.01f, .01f, 0);
            wave.AsteroidBehavior.MaxRotationVelocity = new Vector3(.01f, .03f, 0);
            wave.Type = WaveType.Space;
            wave.TextureName = "Images/EarthCurvature";
            level.AddWave(wave);

            wave = new Wave();
            wave.WaveNumber = 8;
            wave.Criteria = 35;
            wave.MaxPerRun = 35;
            wave.VehicleStartPosition = vehicleStartSpace;
            wave.AsteroidBehavior.DamageRequiredToDestroy = 1;
            wave.AsteroidBehavior.MaxVelocity = new Vector3(1.5f + difficulty, 1.5f + difficulty, 0);
            wave.AsteroidBehavior.MinVelocity = new Vector3(1.1f + difficulty, 1.1f + difficulty, 0);
            wave.AsteroidBehavior.MinRotationVelocity = new Vector3(.01f, .01f, 0);
            wave.AsteroidBehavior.MaxRotationVelocity = new Vector3(.01f, .03f, 0);
            wave.Type = WaveType.Space;
            wave.TextureName = "Images/EarthCurvature";
            level.AddWave(wave);

            wave = new Wave();
            wave.WaveNumber = 7;
            wave.Criteria = 35;
            wave.MaxPerRun = 35;
            wave.VehicleStartPosition = vehicleStartSpace;
            wave.AsteroidBehavior.DamageRequiredToDestroy = 1;
            wave.AsteroidBehavior.MaxVelocity = new Vector3(1.4f + difficulty, 1.4f + difficulty, 0);
            wave.AsteroidBehavior.MinVelocity = new Vector3(1f + difficulty, 1f + difficulty, 0);
            wave.AsteroidBehavior.MinRotationVelocity = new Vector3(.01f, .01f, 0);
            wave.AsteroidBehavior.MaxRotationVelocity = new Vector3(.01f, .03f, 0);
            wave.Type = WaveType.Space;
            wave.TextureName = "Images/EarthCurvature";
            level.AddWave(wave);

            wave = new Wave();
            wave.WaveNumber = 6;
            wave.Criteria = 35;
            wave.MaxPerRun = 35;
            wave.VehicleStartPosition = vehicleStartSpace;
            wave.AsteroidBehavior.DamageRequiredToDestroy = 1;
            wave.AsteroidBehavior.MaxVelocity = new Vector3(1.3f + difficulty, 1.3f + difficulty, 0);
            wave.AsteroidBehavior.MinVelocity = new Vector3(.9f + difficulty, .9f + difficulty, 0);
            wave.AsteroidBehavior.MinRotationVelocity = new Vector3(.01f, .01f, 0);
            wave.AsteroidBehavior.MaxRotationVelocity = new Vector3(.01f, .03f, 0);
            wave.Type = WaveType.Space;
            wave.TextureName = "Images/EarthCurvature";
            level.AddWave(wave);

            wave = new Wave();
            wave.WaveNumber = 5;
            wave.Criteria = 35;
            wave.MaxPerRun = 35;
            wave.VehicleStartPosition = vehicleStartSpace;
            wave.AsteroidBehavior.DamageRequiredToDestroy = 1;
            wave.AsteroidBehavior.MaxVelocity = new Vector3(1.2f + difficulty, 1.2f + difficulty, 0);
            wave.AsteroidBehavior.MinVelocity = new Vector3(.8f + difficulty, .8f + difficulty, 0);
            wave.AsteroidBehavior.MinRotationVelocity = new Vector3(.01f, .01f, 0);
            wave.AsteroidBehavior.MaxRotationVelocity = new Vector3(.01f, .03f, 0);
            wave.Type = WaveType.Space;
            wave.TextureName = "Images/EarthCurvature";
            level.AddWave(wave);

            wave = new Wave();
            wave.WaveNumber = 4;
            wave.Criteria = 35;
            wave.MaxPerRun = 35;
            wave.VehicleStartPosition = vehicleStartSpace;
            wave.AsteroidBehavior.DamageRequiredToDestroy = 1;
            wave.AsteroidBehavior.MaxVelocity = new Vector3(1.1f + difficulty, 1.1f + difficulty, 0);
            wave.AsteroidBehavior.MinVelocity = new Vector3(.7f + difficulty, .7f + difficulty, 0);
            wave.AsteroidBehavior.MinRotationVelocity = new Vector3(.01f, .01f, 0);
            wave.AsteroidBehavior.MaxRotationVelocity = new Vector3(.01f, .03f, 0);
            wave.Type = WaveType.Space;
            wave.TextureName = "Images/EarthCurvature";
            level.AddWave(wave);

            wave = new Wave();
            wave.WaveNumber = 3;
            wave.Criteria = 35;
            wave.MaxPerRun = 35;
            wave.VehicleStartPosition = vehicleStartSpace;
            wave.AsteroidBehavior.DamageRequiredToDestroy = 1;
            wave.AsteroidBehavior.MaxVelocity = new Vector3(1 + difficulty, 1 + difficulty, 0);
            wave.AsteroidBehavior.MinVelocity = new Vector3(.6f + difficulty, .6f + difficulty, 0);
            wave.AsteroidBehavior.MinRotationVelocity = new Vector3(.01f, .01f, 0);
            wave.AsteroidBehavior.MaxRotationVelocity = new Vector3(.01f, .03f, 0);
            wave.Type = WaveType.Space;
            wave.TextureName = "Images/EarthCurvature";
            level.AddWave(wave);

            wave = new Wave();
            wave.WaveNumber = 2;
            wave.Criteria = 35;
            wave.MaxPerRun = 35;
            wave.VehicleStartPosition = vehicleStartSpace;
            wave.AsteroidBehavior.DamageRequiredToDestroy = 1;
            wave.AsteroidBehavior.MaxVelocity = new Vector3(.9f + difficulty, .9f + difficulty, 0);
            wave.AsteroidBehavior.MinVelocity = new Vector3(.5f + difficulty, .5f + difficulty, 0);
            wave.AsteroidBehavior.MinRotationVelocity = new Vector3(.01f, .01f, 0);
            wave.AsteroidBehavior.MaxRotationVelocity = new Vector3(.01f, .03f, 0);
            wave.Type = WaveType.Space;
            wave.TextureName = "Images/EarthCurvature";
            level.AddWave(wave);

            wave = new Wave();
            wave.WaveNumber = 1;
            wave.Criteria = 35;
            wave.MaxPerRun = 35;
            wave.VehicleStartPosition = vehicleStartSpace;
            wave.AsteroidBehavior.DamageRequiredToDestroy = 1;
            wave.AsteroidBehavior.MaxVelocity = new Vector3(.8f + difficulty, .8f + difficulty, 0);
            wave.AsteroidBehavior.MinVelocity = new Vector3(.4f + difficulty, .4f + difficulty, 0);
            wave.AsteroidBehavior.MinRotationVelocity = new Vector3(.01f, .01f, 0);
            wave.AsteroidBehavior.MaxRotationVelocity = new Vector3(.01f, .03f, 0);
            wave.Type = WaveType.Space;
            wave.TextureName = "Images/EarthCurvature";
            level.AddWave(wave);

            // Sydney has neither unstable nor frozen asteroids. Rapid fire lasts 300 frames and
            // friendly vehicles come every 360–800 frames.
            level = new Level(4, "Sydney");
            level.MaxMissiles = 5;
            level.MaxRapidFireFrames = 300;
            level.AcidDropsMinIntervalFrames = 50;
            level.AcidDropsMaxIntervalFrames = 100;
            level.EnableAcidDrops = true;
            level.EnterNewLevelTexturePath = "Images/NewLevelSydneyBackground";
            level.EnableFriendlyVehicles = true;
            level.FriendlyVehicleMaxIntervalFrames = 800;
            level.FriendlyVehicleMinIntervalFrames = 360;
            levels.Push(level);

            // Sydney's City wave matches Tokyo's speeds.
            wave = new Wave();
            wave.WaveNumber = 9;
            wave.Criteria = 30;
            wave.MaxPerRun = 50;
            wave.VehicleStartPosition = vehicleStartCity;
            wave.AsteroidBehavior.DamageRequiredToDestroy = 1;
            wave.AsteroidBehavior.MaxVelocity = new Vector3(2.2f + difficulty, 2.2f + difficulty, 0);
            wave.AsteroidBehavior.MinVelocity = new Vector3(1.8f + difficulty, 1.8f + difficulty, 0);
            wave.AsteroidBehavior.MinRotationVelocity = new Vector3(.02f, .02f, 0);
            wave.AsteroidBehavior.MaxRotationVelocity = new Vector3(.02f, .02f, 0);
            wave.Type = WaveType.City;
            wave.TextureName = "Images/sydney";
            level.AddWave(wave);

            wave = new Wave();
            wave.WaveNumber = 8;
            wave.Criteria = 35;
            wave.MaxPerRun = 35;
            wave.VehicleStartPosition = vehicleStartSpace;
            wave.AsteroidBehavior.DamageRequiredToDestroy = 1;
            wave.AsteroidBehavior.MaxVelocity = new Vector3(1.5f + difficulty, 1.5f + difficulty, 0);
            wave.AsteroidBehavior.MinVelocity = new Vector3(1.1f + difficulty, 1.1f + difficulty, 0);
            wave.AsteroidBehavior.MinRotationVelocity = new Vector3(.01f, .01f, 0);
            wave.AsteroidBehavior.MaxRotationVelocity = new Vector3(.01f, .03f, 0);
            wave.Type = WaveType.Space;
            wave.TextureName = "Images/EarthCurvature";
            level.AddWave(wave);

            wave = new Wave();
            wave.WaveNumber = 7;
            wave.Criteria = 35;
            wave.MaxPerRun = 35;
            wave.VehicleStartPosition = vehicleStartSpace;
            wave.AsteroidBehavior.DamageRequiredToDestroy = 1;
            wave.AsteroidBehavior.MaxVelocity = new Vector3(1.4f + difficulty, 1.4f + difficulty, 0);
            wave.AsteroidBehavior.MinVelocity = new Vector3(1f + difficulty, 1f + difficulty, 0);
            wave.AsteroidBehavior.MinRotationVelocity = new Vector3(.01f, .01f, 0);
            wave.AsteroidBehavior.MaxRotationVelocity = new Vector3(.01f, .03f, 0);
            wave.Type = WaveType.Space;
            wave.TextureName = "Images/EarthCurvature";
            level.AddWave(wave);

            wave = new Wave();
            wave.WaveNumber = 6;
            wave.Criteria = 35;
            wave.MaxPerRun = 35;
            wave.VehicleStartPosition = vehicleStartSpace;
            wave.AsteroidBehavior.DamageRequiredToDestroy = 1;
            wave.AsteroidBehavior.MaxVelocity = new Vector3(1.3f + difficulty, 1.3f + difficulty, 0);
            wave.AsteroidBehavior.MinVelocity = new Vector3(.9f + difficulty, .9f + difficulty, 0);
            wave.AsteroidBehavior.MinRotationVelocity = new Vector3(.01f, .01f, 0);
            wave.AsteroidBehavior.MaxRotationVelocity = new Vector3(.01f, .03f, 0);
            wave.Type = WaveType.Space;
            wave.TextureName = "Images/EarthCurvature";
            level.AddWave(wave);

            wave = new Wave();
            wave.WaveNumber = 5;
            wave.Criteria = 35;
            wave.MaxPerRun = 35;
            wave.VehicleStartPosition = vehicleStartSpace;
            wave.AsteroidBehavior.DamageRequiredToDestroy = 1;
            wave.AsteroidBehavior.MaxVelocity = new Vector3(1.2f + difficulty, 1.2f + difficulty, 0);
            wave.AsteroidBehavior.MinVelocity = new Vector3(.8f + difficulty, .8f + difficulty, 0);
            wave.AsteroidBehavior.MinRotationVelocity = new Vector3(.01f, .01f, 0);
            wave.AsteroidBehavior.MaxRotationVelocity = new Vector3(.01f, .03f, 0);
            wave.Type = WaveType.Space;
            wave.TextureName = "Images/EarthCurvature";
            level.AddWave(wave);


            wave = new Wave();
            wave.WaveNumber = 4;
            wave.Criteria = 35;
            wave.MaxPerRun = 35;
            wave.VehicleStartPosition = vehicleStartSpace;
            wave.AsteroidBehavior.DamageRequiredToDestroy = 1;
            wave.AsteroidBehavior.MaxVelocity = new Vector3(1.1f + difficulty, 1.1f + difficulty, 0);
            wave.AsteroidBehavior.MinVelocity = new Vector3(.7f + difficulty, .7f + difficulty, 0);
            wave.AsteroidBehavior.MinRotationVelocity = new Vector3(.01f, .01f, 0);
            wave.AsteroidBehavior.MaxRotationVelocity = new Vector3(.01f, .03f, 0);
            wave.Type = WaveType.Space;
            wave.TextureName = "Images/EarthCurvature";
            level.AddWave(wave);

            wave = new Wave();
            wave.WaveNumber = 3;
            wave.Criteria = 35;
            wave.MaxPerRun = 35;
            wave.VehicleStartPosition = vehicleStartSpace;
            wave.AsteroidBehavior.DamageRequiredToDestroy = 1;
            wave.AsteroidBehavior.MaxVelocity = new Vector3(1 + difficulty, 1 + difficulty, 0);
            wave.AsteroidBehavior.MinVelocity = new Vector3(.6f + difficulty, .6f + difficulty, 0);
            wave.AsteroidBehavior.MinRotationVelocity = new Vector3(.01f, .01f, 0);
            wave.AsteroidBehavior.MaxRotationVelocity = new Vector3(.01f, .03f, 0);
            wave.Type = WaveType.Space;
            wave.TextureName = "Images/EarthCurvature";
            level.AddWave(wave);

            wave = new Wave();
            wave.WaveNumber = 2;
            wave.Criteria = 35;
            wave.MaxPerRun = 35;
            wave.VehicleStartPosition = vehicleStartSpace;
            wave.AsteroidBehavior.DamageRequiredToDestroy = 1;
            wave.AsteroidBehavior.MaxVelocity = new Vector3(.9f + difficulty, .9f + difficulty, 0);
            wave.AsteroidBehavior.MinVelocity = new Vector3(.5f + difficulty, .5f + difficulty, 0);
            wave.AsteroidBehavior.MinRotationVelocity = new Vector3(.01f, .01f, 0);
            wave.AsteroidBehavior.MaxRotationVelocity = new Vector3(.01f, .03f, 0);
            wave.Type = WaveType.Space;
            wave.TextureName = "Images/EarthCurvature";
            level.AddWave(wave);

            wave = new Wave();
            wave.WaveNumber = 1;
            wave.Criteria = 35;
            wave.MaxPerRun = 35;
            wave.VehicleStartPosition = vehicleStartSpace;
            wave.AsteroidBehavior.DamageRequiredToDestroy = 1;
            wave.AsteroidBehavior.MaxVelocity = new Vector3(.8f + difficulty, .8f + difficulty, 0);
            wave.AsteroidBehavior.MinVelocity = new Vector3(.4f + difficulty, .4f + difficulty, 0);
            wave.AsteroidBehavior.MinRotationVelocity = new Vector3(.01f, .01f, 0);
            wave.AsteroidBehavior.MaxRotationVelocity = new Vector3(.01f, .03f, 0);
            wave.Type = WaveType.Space;
            wave.TextureName = "Images/EarthCurvature";
            level.AddWave(wave);

            // New York spaces friendly vehicles 360–1200 frames apart and gives rapid fire 250
            // frames.
            level = new Level(3, "New York");
            level.MaxMissiles = 5;
            level.MaxRapidFireFrames = 250;
            level.AcidDropsMinIntervalFrames = 50;
            level.AcidDropsMaxIntervalFrames = 100;
            level.EnableAcidDrops = true;
            level.EnterNewLevelTexturePath = "Images/NewLevelNYCBackground";
            level.EnableFriendlyVehicles = true;
            level.FriendlyVehicleMaxIntervalFrames = 1200;
            level.FriendlyVehicleMinIntervalFrames = 360;
            levels.Push(level);

            // New York's City wave is the eighth.
            wave = new Wave();
            wave.WaveNumber = 8;
            wave.Criteria = 30;
            wave.MaxPerRun = 50;
            wave.VehicleStartPosition = vehicleStartCity;
            wave.AsteroidBehavior.DamageRequiredToDestroy = 1;
            wave.AsteroidBehavior.MaxVelocity = new Vector3(2.2f + difficulty, 2.2f + difficulty, 0);
            wave.AsteroidBehavior.MinVelocity = new Vector3(1.8f + difficulty, 1.8f + difficulty, 0);
            wave.AsteroidBehavior.MinRotationVelocity = new Vector3(.02f, .02f, 0);
            wave.AsteroidBehavior.MaxRotationVelocity = new Vector3(.02f, .02f, 0);
            wave.Type = WaveType.City;
            wave.TextureName = "Images/nyc";
            level.AddWave(wave);

            wave = new Wave();
            wave.WaveNumber = 7;
            wave.Criteria = 35;
            wave.MaxPerRun = 35;
            wave.VehicleStartPosition = vehicleStartSpace;
            wave.AsteroidBehavior.DamageRequiredToDestroy = 1;
            wave.AsteroidBehavior.MaxVelocity = new Vector3(1.4f + difficulty, 1.4f + difficulty, 0);
            wave.AsteroidBehavior.MinVelocity = new Vector3(1f + difficulty, 1f + difficulty, 0);
            wave.AsteroidBehavior.MinRotationVelocity = new Vector3(.01f, .01f, 0);
            wave.AsteroidBehavior.MaxRotationVelocity = new Vector3(.01f, .03f, 0);
            wave.Type = WaveType.Space;
            wave.TextureName = "Images/EarthCurvature";
            level.AddWave(wave);

            wave = new Wave();
            wave.WaveNumber = 6;
            wave.Criteria = 35;
            wave.MaxPerRun = 35;
            wave.VehicleStartPosition = vehicleStartSpace;
            wave.AsteroidBehavior.DamageRequiredToDestroy = 1;
            wave.AsteroidBehavior.MaxVelocity = new Vector3(1.3f + difficulty, 1.3f + difficulty, 0);
            wave.AsteroidBehavior.MinVelocity = new Vector3(.9f + difficulty, .9f + difficulty, 0);
            wave.AsteroidBehavior.MinRotationVelocity = new Vector3(.01f, .01f, 0);
            wave.AsteroidBehavior.MaxRotationVelocity = new Vector3(.01f, .03f, 0);
            wave.Type = WaveType.Space;
            wave.TextureName = "Images/EarthCurvature";
            level.AddWave(wave);

            wave = new Wave();
            wave.WaveNumber = 5;
            wave.Criteria = 35;
            wave.MaxPerRun = 35;
            wave.VehicleStartPosition = vehicleStartSpace;
            wave.AsteroidBehavior.DamageRequiredToDestroy = 1;
            wave.AsteroidBehavior.MaxVelocity = new Vector3(1.2f + difficulty, 1.2f + difficulty, 0);
            wave.AsteroidBehavior.MinVelocity = new Vector3(.8f + difficulty, .8f + difficulty, 0);
            wave.AsteroidBehavior.MinRotationVelocity = new Vector3(.01f, .01f, 0);
            wave.AsteroidBehavior.MaxRotationVelocity = new Vector3(.01f, .03f, 0);
            wave.Type = WaveType.Space;
            wave.TextureName = "Images/EarthCurvature";
            level.AddWave(wave);

            wave = new Wave();
            wave.WaveNumber = 4;
            wave.Criteria = 35;
            wave.MaxPerRun = 35;
            wave.VehicleStartPosition = vehicleStartSpace;
            wave.AsteroidBehavior.DamageRequiredToDestroy = 1;
            wave.AsteroidBehavior.MaxVelocity = new Vector3(1.1f + difficulty, 1.1f + difficulty, 0);
            wave.AsteroidBehavior.MinVelocity = new Vector3(.7f + difficulty, .7f + difficulty, 0);
            wave.AsteroidBehavior.MinRotationVelocity = new Vector3(.01f, .01f, 0);
            wave.AsteroidBehavior.MaxRotationVelocity = new Vector3(.01f, .03f, 0);
            wave.Type = WaveType.Space;
            wave.TextureName = "Images/EarthCurvature";
            level.AddWave(wave);

            wave = new Wave();
            wave.WaveNumber = 3;
            wave.Criteria = 35;
            wave.MaxPerRun = 35;
            wave.VehicleStartPosition = vehicleStartSpace;
            wave.AsteroidBehavior.DamageRequiredToDestroy = 1;
            wave.AsteroidBehavior.MaxVelocity = new Vector3(1 + difficulty, 1 + difficulty, 0);
            wave.AsteroidBehavior.MinVelocity = new Vector3(.6f + difficulty, .6f + difficulty, 0);
            wave.AsteroidBehavior.MinRotationVelocity = new Vector3(.01f, .01f, 0);
            wave.AsteroidBehavior.MaxRotationVelocity = new Vector3(.01f, .03f, 0);
            wave.Type = WaveType.Space;
            wave.TextureName = "Images/EarthCurvature";
            level.AddWave(wave);

            wave = new Wave();
            wave.WaveNumber = 2;
            wave.Criteria = 35;
            wave.MaxPerRun = 35;
            wave.VehicleStartPosition = vehicleStartSpace;
            wave.AsteroidBehavior.DamageRequiredToDestroy = 1;
            wave.AsteroidBehavior.MaxVelocity = new Vector3(.9f + difficulty, .9f + difficulty, 0);
            wave.AsteroidBehavior.MinVelocity = new Vector3(.5f + difficulty, .5f + difficulty, 0);
            wave.AsteroidBehavior.MinRotationVelocity = new Vector3(.01f, .01f, 0);
            wave.AsteroidBehavior.MaxRotationVelocity = new Vector3(.01f, .03f, 0);
            wave.Type = WaveType.Space;
            wave.TextureName = "Images/EarthCurvature";
            level.AddWave(wave);

            wave = new Wave();
            wave.WaveNumber = 1;
            wave.Criteria = 35;
            wave.MaxPerRun = 35;
            wave.VehicleStartPosition = vehicleStartSpace;
            wave.AsteroidBehavior.DamageRequiredToDestroy = 1;
            wave.AsteroidBehavior.MaxVelocity = new Vector3(.8f + difficulty, .8f + difficulty, 0);
            wave.AsteroidBehavior.MinVelocity = new Vector3(.4f + difficulty, .4f + difficulty, 0);
            wave.AsteroidBehavior.MinRotationVelocity = new Vector3(.01f, .01f, 0);
            wave.AsteroidBehavior.MaxRotationVelocity = new Vector3(.01f, .03f, 0);
            wave.Type = WaveType.Space;
            wave.TextureName = "Images/EarthCurvature";
            level.AddWave(wave);

            // Chicago keeps acid drops but has no friendly vehicles; EnableFriendlyVehicles is
            // left unset.
            level = new Level(2, "Chicago");
            level.MaxMissiles = 5;
            level.MaxRapidFireFrames = 300;
            level.AcidDropsMinIntervalFrames = 50;
            level.AcidDropsMaxIntervalFrames = 100;
            level.EnableAcidDrops = true;
            level.EnterNewLevelTexturePath = "Images/NewLevelChicagoBackground";
            levels.Push(level);

            // Chicago's City wave is a little slower, 1.7–2.1.
            wave = new Wave();
            wave.WaveNumber = 7;
            wave.Criteria = 30;
            wave.MaxPerRun = 50;
            wave.VehicleStartPosition = vehicleStartCity;
            wave.AsteroidBehavior.DamageRequiredToDestroy = 1;
            wave.AsteroidBehavior.MaxVelocity = new Vector3(2.1f + difficulty, 2.1f + difficulty, 0);
            wave.AsteroidBehavior.MinVelocity = new Vector3(1.7f + difficulty, 1.7f + difficulty, 0);
            wave.AsteroidBehavior.MinRotationVelocity = new Vector3(.02f, .02f, 0);
            wave.AsteroidBehavior.MaxRotationVelocity = new Vector3(.02f, .02f, 0);
            wave.Type = WaveType.City;
            wave.TextureName = "Images/chicago";
            level.AddWave(wave);

            wave = new Wave();
            wave.WaveNumber = 6;
            wave.Criteria = 35;
            wave.MaxPerRun = 35;
            wave.VehicleStartPosition = vehicleStartSpace;
            wave.AsteroidBehavior.DamageRequiredToDestroy = 1;
            wave.AsteroidBehavior.MaxVelocity = new Vector3(1.3f + difficulty, 1.3f + difficulty, 0);
            wave.AsteroidBehavior.MinVelocity = new Vector3(.9f + difficulty, .9f + difficulty, 0);
            wave.AsteroidBehavior.MinRotationVelocity = new Vector3(.01f, .01f, 0);
            wave.AsteroidBehavior.MaxRotationVelocity = new Vector3(.01f, .03f, 0);
            wave.Type = WaveType.Space;
            wave.TextureName = "Images/EarthCurvature";
            level.AddWave(wave);

            wave = new Wave();
            wave.WaveNumber = 5;
            wave.Criteria = 35;
            wave.MaxPerRun = 35;
            wave.VehicleStartPosition = vehicleStartSpace;
            wave.AsteroidBehavior.DamageRequiredToDestroy = 1;
            wave.AsteroidBehavior.MaxVelocity = new Vector3(1.2f + difficulty, 1.2f + difficulty, 0);
            wave.AsteroidBehavior.MinVelocity = new Vector3(.8f + difficulty, .8f + difficulty, 0);
            wave.AsteroidBehavior.MinRotationVelocity = new Vector3(.01f, .01f, 0);
            wave.AsteroidBehavior.MaxRotationVelocity = new Vector3(.01f, .03f, 0);
            wave.Type = WaveType.Space;
            wave.TextureName = "Images/EarthCurvature";
            level.AddWave(wave);

            wave = new Wave();
            wave.WaveNumber = 4;
            wave.Criteria = 35;
            wave.MaxPerRun = 35;
            wave.VehicleStartPosition = vehicleStartSpace;
            wave.AsteroidBehavior.DamageRequiredToDestroy = 1;
            wave.AsteroidBehavior.MaxVelocity = new Vector3(1.1f + difficulty, 1.1f + difficulty, 0);
            wave.AsteroidBehavior.MinVelocity = new Vector3(.7f + difficulty, .7f + difficulty, 0);
            wave.AsteroidBehavior.MinRotationVelocity = new Vector3(.01f, .01f, 0);
            wave.AsteroidBehavior.MaxRotationVelocity = new Vector3(.01f, .03f, 0);
            wave.Type = WaveType.Space;
            wave.TextureName = "Images/EarthCurvature";
            level.AddWave(wave);

            wave = new Wave();
            wave.WaveNumber = 3;
            wave.Criteria = 35;
            wave.MaxPerRun = 35;
            wave.VehicleStartPosition = vehicleStartSpace;
            wave.AsteroidBehavior.DamageRequiredToDestroy = 1;
            wave.AsteroidBehavior.MaxVelocity = new Vector3(1 + difficulty, 1 + difficulty, 0);
            wave.AsteroidBehavior.MinVelocity = new Vector3(.6f + difficulty, .6f + difficulty, 0);
            wave.AsteroidBehavior.MinRotationVelocity = new Vector3(.01f, .01f, 0);
            wave.AsteroidBehavior.MaxRotationVelocity = new Vector3(.01f, .03f, 0);
            wave.Type = WaveType.Space;
            wave.TextureName = "Images/EarthCurvature";
            level.AddWave(wave);

            wave = new Wave();
            wave.WaveNumber = 2;
            wave.Criteria = 35;
            wave.MaxPerRun = 35;
            wave.VehicleStartPosition = vehicleStartSpace;
            wave.AsteroidBehavior.DamageRequiredToDestroy = 1;
            wave.AsteroidBehavior.MaxVelocity = new Vector3(.9f + difficulty, .9f + difficulty, 0);
            wave.AsteroidBehavior.MinVelocity = new Vector3(.5f + difficulty, .5f + difficulty, 0);
            wave.AsteroidBehavior.MinRotationVelocity = new Vector3(.01f, .01f, 0);
            wave.AsteroidBehavior.MaxRotationVelocity = new Vector3(.01f, .03f, 0);
            wave.Type = WaveType.Space;
            wave.TextureName = "Images/EarthCurvature";
            level.AddWave(wave);

            wave = new Wave();
            wave.WaveNumber = 1;
            wave.Criteria = 35;
            wave.MaxPerRun = 35;
            wave.VehicleStartPosition = vehicleStartSpace;
            wave.AsteroidBehavior.DamageRequiredToDestroy = 1;
            wave.AsteroidBehavior.MaxVelocity = new Vector3(.8f + difficulty, .8f + difficulty, 0);
            wave.AsteroidBehavior.MinVelocity = new Vector3(.4f + difficulty, .4f + difficulty, 0);
            wave.AsteroidBehavior.MinRotationVelocity = new Vector3(.01f, .01f, 0);
            wave.AsteroidBehavior.MaxRotationVelocity = new Vector3(.01f, .03f, 0);
            wave.Type = WaveType.Space;
            wave.TextureName = "Images/EarthCurvature";
            level.AddWave(wave);

            // Los Angeles, the first level, sets no acid, friendly vehicle, unstable or frozen
            // flags, and has six waves.
            level = new Level(1, "Los Angeles");
            level.MaxMissiles = 5;
            level.MaxRapidFireFrames = 300;
            level.EnterNewLevelTexturePath = "Images/NewLevelLABackground";
            levels.Push(level);

            // The slowest City wave, 1.6–2.
            wave = new Wave();
            wave.WaveNumber = 6;
            wave.Criteria = 30;
            wave.MaxPerRun = 50;
            wave.VehicleStartPosition = vehicleStartCity;
            wave.AsteroidBehavior.DamageRequiredToDestroy = 1;
            wave.AsteroidBehavior.MaxVelocity = new Vector3(2 + difficulty, 2 + difficulty, 0);
            wave.AsteroidBehavior.MinVelocity = new Vector3(1.6f + difficulty, 1.6f + difficulty, 0);
            wave.AsteroidBehavior.MinRotationVelocity = new Vector3(.02f, .02f, 0);
            wave.AsteroidBehavior.MaxRotationVelocity = new Vector3(.02f, .02f, 0);
            wave.Type = WaveType.City;
            wave.TextureName = "Images/la";
            level.AddWave(wave);

            // Los Angeles space waves start at 0.6–1 rather than 0.4–0.8.
            wave = new Wave();
            wave.WaveNumber = 5;
            wave.Criteria = 35;
            wave.MaxPerRun = 35;
            wave.VehicleStartPosition = vehicleStartSpace;
            wave.AsteroidBehavior.DamageRequiredToDestroy = 1;
            wave.AsteroidBehavior.MaxVelocity = new Vector3(1.4f + difficulty, 1.4f + difficulty, 0);
            wave.AsteroidBehavior.MinVelocity = new Vector3(1f + difficulty, 1f + difficulty, 0);
            wave.AsteroidBehavior.MinRotationVelocity = new Vector3(.01f, .01f, 0);
            wave.AsteroidBehavior.MaxRotationVelocity = new Vector3(.01f, .03f, 0);
            wave.Type = WaveType.Space;
            wave.TextureName = "Images/EarthCurvature";
            level.AddWave(wave);

            wave = new Wave();
            wave.WaveNumber = 4;
            wave.Criteria = 35;
            wave.MaxPerRun = 35;
            wave.VehicleStartPosition = vehicleStartSpace;
            wave.AsteroidBehavior.DamageRequiredToDestroy = 1;
            wave.AsteroidBehavior.MaxVelocity = new Vector3(1.3f + difficulty, 1.3f + difficulty, 0);
            wave.AsteroidBehavior.MinVelocity = new Vector3(.9f + difficulty, .9f + difficulty, 0);
            wave.AsteroidBehavior.MinRotationVelocity = new Vector3(.01f, .01f, 0);
            wave.AsteroidBehavior.MaxRotationVelocity = new Vector3(.01f, .03f, 0);
            wave.Type = WaveType.Space;
            wave.TextureName = "Images/EarthCurvature";
            level.AddWave(wave);

            wave = new Wave();
            wave.WaveNumber = 3;
            wave.Criteria = 35;
            wave.MaxPerRun = 35;
            wave.VehicleStartPosition = vehicleStartSpace;
            wave.AsteroidBehavior.DamageRequiredToDestroy = 1;
            wave.AsteroidBehavior.MaxVelocity = new Vector3(1.2f + difficulty, 1.2f + difficulty, 0);
            wave.AsteroidBehavior.MinVelocity = new Vector3(.8f + difficulty, .8f + difficulty, 0);
            wave.AsteroidBehavior.MinRotationVelocity = new Vector3(.01f, .01f, 0);
            wave.AsteroidBehavior.MaxRotationVelocity = new Vector3(.01f, .03f, 0);
            wave.Type = WaveType.Space;
            wave.TextureName = "Images/EarthCurvature";
            level.AddWave(wave);

            wave = new Wave();
            wave.WaveNumber = 2;
            wave.Criteria = 35;
            wave.MaxPerRun = 35;
            wave.VehicleStartPosition = vehicleStartSpace;
            wave.AsteroidBehavior.DamageRequiredToDestroy = 1;
            wave.AsteroidBehavior.MaxVelocity = new Vector3(1.1f + difficulty, 1.1f + difficulty, 0);
            wave.AsteroidBehavior.MinVelocity = new Vector3(.7f + difficulty, .7f + difficulty, 0);
            wave.AsteroidBehavior.MinRotationVelocity = new Vector3(.01f, .01f, 0);
            wave.AsteroidBehavior.MaxRotationVelocity = new Vector3(.01f, .03f, 0);
            wave.Type = WaveType.Space;
            wave.TextureName = "Images/EarthCurvature";
            level.AddWave(wave);

            wave = new Wave();
            wave.WaveNumber = 1;
            wave.Criteria = 35;
            wave.MaxPerRun = 35;
            wave.VehicleStartPosition = vehicleStartSpace;
            wave.AsteroidBehavior.DamageRequiredToDestroy = 1;
            wave.AsteroidBehavior.MaxVelocity = new Vector3(1 + difficulty, 1 + difficulty, 0);
            wave.AsteroidBehavior.MinVelocity = new Vector3(.6f + difficulty, .6f + difficulty, 0);
            wave.AsteroidBehavior.MinRotationVelocity = new Vector3(.01f, .01f, 0);
            wave.AsteroidBehavior.MaxRotationVelocity = new Vector3(.01f, .03f, 0);
            wave.Type = WaveType.Space;
            wave.TextureName = "Images/EarthCurvature";
            level.AddWave(wave);
        }

        /// <summary>
        /// Resumes any sound play back that was paused.
        /// </summary>
        private void ResumeSoundEffectInstances()
        {
            // Music resumes first, then every paused pooled instance. Volume is set again from the
            // current SoundLevel even for instances that were not paused, so a volume change made
            // while paused applies on return.
            MediaPlayer.Resume();
            foreach (SoundEffectInstance instance in this.asteroidExplodeSoundInstances)
            {
                instance.Volume = 0.1f * game.SoundLevel;
                if (instance.State == SoundState.Paused)
                {
                    instance.Resume();
                }
            }
            foreach (SoundEffectInstance instance in this.frozenAsteroidExplodeSoundInstances)
            {
                instance.Volume = 0.1f * game.SoundLevel;
                if (instance.State == SoundState.Paused)
                {
                    instance.Resume();
                }
            }
            foreach (SoundEffectInstance instance in this.fireBulletSoundInstances)
            {
                instance.Volume = 0.1f * game.SoundLevel;
                if (instance.State == SoundState.Paused)
                {
                    instance.Resume();
                }
            }
            foreach (SoundEffectInstance instance in this.fireMissileSoundInstances)
            {
                instance.Volume = 0.1f * game.SoundLevel;
                if (instance.State == SoundState.Paused)
                {
                    instance.Resume();
                }
            }
            // The single instances get the same treatment, each guarded against null.
            if (this.cityHealthAlarmSound != null)
            {
                cityHealthAlarmSound.Volume = 0.1f * game.SoundLevel;
                if (cityHealthAlarmSound.State == SoundState.Paused)
                {
                    cityHealthAlarmSound.Resume();
                }
            }
            if (this.beginLevelSound != null)
            {
                beginLevelSound.Volume = 0.1f * game.SoundLevel;
                if (beginLevelSound.State == SoundState.Paused)
                {
                    beginLevelSound.Resume();
                }
            }

            if (this.extraLifeSound != null)
            {
                extraLifeSound.Volume = 0.1f * game.SoundLevel;
                if (extraLifeSound.State == SoundState.Paused)
                {
                    extraLifeSound.Resume();
                }
            }
            if (this.tankExplosionSound != null)
            {
                tankExplosionSound.Volume = 0.1f * game.SoundLevel;
                if (tankExplosionSound.State == SoundState.Paused)
                {
                    tankExplosionSound.Resume();
                }
            }
            if (this.upgradeSound != null)
            {
                upgradeSound.Volume = 0.1f * game.SoundLevel;
                if (upgradeSound.State == SoundState.Paused)
                {
                    upgradeSound.Resume();
                }
            }

            if (this.shipTakeOffSound != null)
            {
                shipTakeOffSound.Volume = 0.1f * game.SoundLevel;
                if (shipTakeOffSound.State == SoundState.Paused)
                {
                    shipTakeOffSound.Resume();
                }
            }
            if (shipLandingSound != null)
            {
                shipLandingSound.Volume = 0.1f * game.SoundLevel;
                if (shipLandingSound.State == SoundState.Paused)
                {
                    shipLandingSound.Resume();
                }
            }
            if (shipLeaveSpaceSound != null)
            {
                shipLeaveSpaceSound.Volume = 0.1f * game.SoundLevel;
                if (shipLeaveSpaceSound.State == SoundState.Paused)
                {
                    shipLeaveSpaceSound.Resume();
                }
            }
        }

        /// <summary>
        /// Pauses any sound effects being played.
        /// </summary>
        private void PauseSoundEffectInstances()
        {
            // Pauses the music and only instances that are playing, so stopped ones stay stopped
            // and are not resumed later.
            MediaPlayer.Pause();
            foreach (SoundEffectInstance instance in this.asteroidExplodeSoundInstances)
            {
                if (instance.State == SoundState.Playing)
                {
                    instance.Pause();
                }
            }
            foreach (SoundEffectInstance instance in this.frozenAsteroidExplodeSoundInstances)
            {
                if (instance.State == SoundState.Playing)
                {
                    instance.Pause();
                }
            }
            foreach (SoundEffectInstance instance in this.fireBulletSoundInstances)
            {
                if (instance.State == SoundState.Playing)
                {
                    instance.Pause();
                }
            }
            foreach (SoundEffectInstance instance in this.fireMissileSoundInstances)
            {
                if (instance.State == SoundState.Playing)
                {
                    instance.Pause();
                }
            }
            // The single instances are each checked for null before pausing.
            if (this.cityHealthAlarmSound != null && this.cityHealthAlarmSound.State == SoundState.Playing)
            {
                cityHealthAlarmSound.Pause();
            }

            if (this.beginLevelSound != null && beginLevelSound.State == SoundState.Playing)
            {
                beginLevelSound.Pause();
            }

            if (this.extraLifeSound != null && extraLifeSound.State == SoundState.Playing)
            {
                extraLifeSound.Pause();
            }
            if (this.tankExplosionSound != null && tankExplosionSound.State == SoundState.Playing)
            {
                tankExplosionSound.Pause();
            }
            if (this.upgradeSound != null && upgradeSound.State == SoundState.Playing)
            {
                upgradeSound.Pause();
            }

            if (this.shipTakeOffSound != null && shipTakeOffSound.State == SoundState.Playing)
            {
                shipTakeOffSound.Pause();
            }
            if (shipLandingSound != null && shipLandingSound.State == SoundState.Playing)
            {
                shipLandingSound.Pause();
            }
            if (shipLeaveSpaceSound != null && shipLeaveSpaceSound.State == SoundState.Playing)
            {
                shipLeaveSpaceSound.Pause();
            }
        }

        /// <summary>
        /// Disposes all dangling sound effects.
        /// </summary>
        private void DisposeSoundEffectInstances()
        {
            // Stops the music and disposes every instance not yet disposed.
            MediaPlayer.Stop();
            foreach (SoundEffectInstance instance in this.asteroidExplodeSoundInstances)
            {
                if (!instance.IsDisposed)
                {
                    instance.Dispose();
                }
            }
            // Each pool is emptied after disposal, so later plays create fresh instances.
            this.asteroidExplodeSoundInstances.Clear();

            foreach (SoundEffectInstance instance in this.frozenAsteroidExplodeSoundInstances)
            {
                if (!instance.IsDisposed)
                {
                    instance.Dispose();
                }
            }
            this.frozenAsteroidExplodeSoundInstances.Clear();

            foreach (SoundEffectInstance instance in this.fireBulletSoundInstances)
            {
                if (!instance.IsDisposed)
                {
                    instance.Dispose();
                }
            }
            this.fireBulletSoundInstances.Clear();

            foreach (SoundEffectInstance instance in this.fireMissileSoundInstances)
            {
                if (!instance.IsDisposed)
                {
                    instance.Dispose();
                }
            }
            this.fireMissileSoundInstances.Clear();

            // The single instances are disposed but keep their field references.
            if (this.cityHealthAlarmSound != null && !this.cityHealthAlarmSound.IsDisposed)
            {
                cityHealthAlarmSound.Dispose();
            }

            if (this.beginLevelSound != null && !this.beginLevelSound.IsDisposed)
            {
                beginLevelSound.Dispose();
            }

            if (this.extraLifeSound != null && !this.extraLifeSound.IsDisposed)
            {
                extraLifeSound.Dispose();
            }
            if (this.tankExplosionSound != null && !this.tankExplosionSound.IsDisposed)
            {
                tankExplosionSound.Dispose();
            }
            if (this.upgradeSound != null && !this.upgradeSound.IsDisposed)
            {
                upgradeSound.Dispose();
            }

            if (this.shipTakeOffSound != null && !this.shipTakeOffSound.IsDisposed)
            {
                shipTakeOffSound.Dispose();
            }
            if (this.shipLandingSound != null && !this.shipLandingSound.IsDisposed)
            {
                shipLandingSound.Dispose();
            }
            if (this.shipLeaveSpaceSound != null && !this.shipLeaveSpaceSound.IsDisposed)
            {
                shipLeaveSpaceSound.Dispose();
            }
        }

        /// <summary>
        /// Plays an extra life sound effect.
        /// </summary>
        private void PlayExtraLifeSoundEffect()
        {
            this.extraLifeSound.Play();
        }

        /// <summary>
        /// Plays tank explosion sound effect.
        /// </summary>
        private void PlayTankExplosionSoundEffect()
        {
            this.tankExplosionSound.Play();
        }

        /// <summary>
        /// Plays the upgrade sound effect.
        /// </summary>
        private void PlayUpgradeSoundEffect()
        {
            this.upgradeSound.Play();
        }

        /// <summary>
        /// Plays the wave reach space sound effect.
        /// </summary>
        private void PlayReachSpaceSoundEffect()
        {
            // Stopping first makes a repeat call restart the sound from the beginning instead of
            // continuing.
            if (beginLevelSound != null)
            {
                if (beginLevelSound.State != SoundState.Stopped)
                {
                    this.beginLevelSound.Stop(true);
                }
                this.beginLevelSound.Play();
            }
        }

        /// <summary>
        /// Plays ship landing sound effect.
        /// </summary>
        private void PlayShipLandingSoundEffect()
        {
            if (shipLandingSound != null)
            {
                // Same restart pattern as the reach-space sound.
                if (shipLandingSound.State != SoundState.Stopped)
                {
                    this.shipLandingSound.Stop(true);
                }
                this.shipLandingSound.Play();
            }
        }

        /// <summary>
        /// Plays ship leave space sound effect.
        /// </summary>
        private void PlayLeaveSpaceSoundEffect()
        {
            if (shipLeaveSpaceSound != null)
            {
                // Restarts the leave-space sound from the start.
                if (shipLeaveSpaceSound.State != SoundState.Stopped)
                {
                    this.shipLeaveSpaceSound.Stop(true);
                }
                this.shipLeaveSpaceSound.Play();
            }
        }

        /// <summary>
        /// Plays ship take off sound effect.
        /// </summary>
        private void PlayShipTakeoffSoundEffect()
        {
            if (shipTakeOffSound != null)
            {
                // Restarts the takeoff sound from the start.
                if (shipTakeOffSound.State != SoundState.Stopped)
                {
                    this.shipTakeOffSound.Stop(true);
                }
                this.shipTakeOffSound.Play();
            }
        }

        /// <summary>
        /// Plays the sound effect to alert the user of city health is running low.
        /// </summary>
        private void PlayCityHealthAlarmSound()
        {
            // Plays only when the alarm has stopped, so calling this every frame does not stack
            // plays. Each new play flips the indicator texture between null and loaded, which
            // makes the bar blink once per alarm.
            if (cityHealthAlarmSound != null && (cityHealthAlarmSound.State == SoundState.Stopped))
            {
                cityHealthAlarmSound.Play();
                if (cityHealthLevelIndicatorTexture != null)
                {
                    cityHealthLevelIndicatorTexture = null;
                }
                else
                {
                    cityHealthLevelIndicatorTexture = game.Content.Load<Texture2D>("Images/CityHealthLevelIndicator");
                }
            }
        }
        
        /// <summary>
        /// Plays the sound effect for an asteroid explosion.
        /// </summary>
        private void PlayAsteroidExplodeSoundEffect()
        {
            // Pooled playback reuses the first stopped instance. If all are busy, a new one is
            // created at the current volume and kept, so the pool grows to the largest number of
            // overlapping explosions.
            SoundEffectInstance instance = null;
            foreach (SoundEffectInstance pooledInstance in asteroidExplodeSoundInstances)
            {
                if (pooledInstance.State == SoundState.Stopped)
                {
                    instance = pooledInstance;
                    break;
                }
            }

            if (instance == null)
            {
                instance = game.Content.Load<SoundEffect>("Sound/MissileAsteroidExplosion").CreateInstance();
                instance.Volume = 0.1f * game.SoundLevel;
                asteroidExplodeSoundInstances.Add(instance);
            }

            instance.Play();
        }

        /// <summary>
        /// Plays the sound effect for a frozen asteroid explosion.
        /// </summary>
        private void PlayFrozenAsteroidExplosionSoundEffect()
        {
            // Same pooling as asteroid explosions, with its own list.
            SoundEffectInstance instance = null;
            foreach (SoundEffectInstance pooledInstance in this.frozenAsteroidExplodeSoundInstances)
            {
                if (pooledInstance.State == SoundState.Stopped)
                {
                    instance = pooledInstance;
                    break;
                }
            }

            if (instance == null)
            {
                instance = game.Content.Load<SoundEffect>("Sound/FrozenAsteroidExplosion").CreateInstance();
                instance.Volume = 0.1f * game.SoundLevel;
                this.frozenAsteroidExplodeSoundInstances.Add(instance);
            }

            instance.Play();
        }

        /// <summary>
        /// Play the sound effect for firing a bullet.
        /// </summary>
        private void PlayFireBulletSoundEffect()
        {
            // Bullet sounds use the same pooling; one sound plays per trigger even when a burst
            // fires three bullets.
            SoundEffectInstance instance = null;
            foreach (SoundEffectInstance pooledInstance in this.fireBulletSoundInstances)
            {
                if (pooledInstance.State == SoundState.Stopped)
                {
                    instance = pooledInstance;
                    break;
                }
            }

            if (instance == null)
            {
                instance = game.Content.Load<SoundEffect>("Sound/Bullet").CreateInstance();
                instance.Volume = 0.1f * game.SoundLevel;
                this.fireBulletSoundInstances.Add(instance);
            }

            instance.Play();
        }

        /// <summary>
        /// Plays the sound effect for firing a missile.
        /// </summary>
        private void PlayFireMissileSoundEffect()
        {
            // Missile launches use the same pooling.
            SoundEffectInstance instance = null;
            foreach (SoundEffectInstance pooledInstance in this.fireMissileSoundInstances)
            {
                if (pooledInstance.State == SoundState.Stopped)
                {
                    instance = pooledInstance;
                    break;
                }
            }

            if (instance == null)
            {
                instance = game.Content.Load<SoundEffect>("Sound/MissileLaunch").CreateInstance();
                instance.Volume = 0.1f * game.SoundLevel;
                this.fireMissileSoundInstances.Add(instance);
            }

            instance.Play();
        }

        /// <summary>
        /// Handles any user input from the user.
        /// </summary>
        /// <param name="gameTime">Delta time information from the game loop.</param>
        private void HandleInput(GameTime gameTime)
        {
            // The scope is handled before firing so shots this frame use the current aim.
            HandleLaserScope();

            //game pad
            if (InputHelper.IsGamePadRightTriggerPressed)
            {
                // Triggers are checked every Space-phase frame; the fire handlers enforce their
                // own limits.
                HandleFireBullet(true);
            }
            if (InputHelper.IsGamePadLeftTriggerPressed)
            {
                HandleFireMissile(true);
            }
        }

        /// <summary>
        /// Handles core game play input.
        /// </summary>
        private void HandleCoreInput()
        {
            // A pause press starts the base fade-out; Update raises PauseRequested when it
            // completes.
            if (InputHelper.IsPauseGamePressed)
            {
                this.isPauseGameRequested = true;
                this.DoFadeOut();
            }
        }

        /// <summary>
        /// Handles laser scope movements.
        /// </summary>
        private void HandleLaserScope()
        {
            // The scope shows only with the scope upgrade and an active right stick; otherwise it
            // is paused and hidden.
            if (upgradeManager.HasScope && InputHelper.IsGamePadRightThumbStickActive)
            {
                // Stick Y is negated because screen Y grows downward. Pushing straight up, (0, 1),
                // gives −π/2 and direction (0, −1), pointing up the screen.
                float rotationValue = (float)Math.Atan2(-InputHelper.GamePadStateCircularDeadZone.ThumbSticks.Right.Y, InputHelper.GamePadStateCircularDeadZone.ThumbSticks.Right.X);
                laserScope.Direction = new Vector2((float)Math.Cos(rotationValue), (float)Math.Sin(rotationValue));
                laserScope.Rotation = rotationValue;

                // The scope manager is initialized with the scope object the first time it is
                // shown.
                if (!laserScopeManager.IsInitialized)
                {
                    laserScopeManager.InitializeLaserScope(laserScope);
                }

                // The scope follows the tank's horizontal centre at the tank's top.
                laserScope.Position = new Vector2(tank.Position.X + (tank.Texture.Bounds.Center.X * game.GameScaleVector2.X), tank.Position.Y);
                // Resumed only when not already running.
                if (laserScopeManager.Status != ManagerStatus.Running)
                {
                    laserScopeManager.Resume();
                }
            }
            else
            {
                if (laserScopeManager.Status == ManagerStatus.Running)
                {
                    laserScopeManager.Pause();
                }
            }
        }

        /// <summary>
        /// Handle  fire bullet event
        /// </summary>
        /// <param name="isGamePad">Determines if the event result from game pad input.</param>
        private void HandleFireBullet(bool isGamePad)
        {
            // Nothing fires when the bullet manager refuses more objects.
            if (!bulletManager.CanAddItem)
            {
                return;
            }

            // Without rapid fire, only one bullet may be on screen at a time.
            if (!upgradeManager.HasRapidFireBullets)
            {
                if (bulletManager.GameObjects.Count > 0)
                {
                    return;
                }
            }

            BulletObject bullet = bulletManager.CreateGameObject() as BulletObject;
            // Bullet X is offset from the tank by the tank texture's horizontal centre plus the
            // bullet texture's vertical centre, both scaled.
            bullet.Position = new Vector2(tank.Position.X + (bullet.Texture.Bounds.Center.Y * game.GameScaleVector2.X) + (tank.Texture.Bounds.Center.X * game.GameScaleVector2.X), tank.Position.Y);

            // The default angle is 1.58 rad, giving a direction of about (−0.009, 1.0).
            float rotation = 1.58f;
            if (upgradeManager.HasScope)
            {
                if (isGamePad)
                {
                    if (InputHelper.GamePadStateCircularDeadZone.ThumbSticks.Right.Y != 0 || InputHelper.GamePadStateCircularDeadZone.ThumbSticks.Right.X != 0)
                    {
                        // With the scope, the angle is atan2(stick Y, −stick X). Straight up, (0,
                        // 1), gives π/2, matching the default of about 1.57.
                        rotation = (float)Math.Atan2(InputHelper.GamePadStateCircularDeadZone.ThumbSticks.Right.Y, -InputHelper.GamePadStateCircularDeadZone.ThumbSticks.Right.X);
                    }
                }
                else
                {
                    // Mouse aiming takes the angle from the mouse pointer to the bullet.
                    float deltaX = bullet.Position.X - Mouse.GetState().X;
                    float deltaY = bullet.Position.Y - Mouse.GetState().Y;
                    rotation = (float)Math.Atan2(deltaY, deltaX);
                }
            }
            // The same angle sets both direction and sprite rotation.
            bullet.Direction = new Vector2((float)Math.Cos(rotation), (float)Math.Sin(rotation));
            bullet.Rotation = rotation;
            bulletManager.FireBullet(bullet);

            // Bullet burst adds two more bullets at 1.48 and 1.68 rad, 0.1 either side of the
            // default. With the scope and an aimed stick or mouse, they sit 0.1 either side of the
            // aimed angle instead.
            if (upgradeManager.HasBulletBurst)
            {
                BulletObject bullet2 = bulletManager.CreateGameObject() as BulletObject;
                BulletObject bullet3 = bulletManager.CreateGameObject() as BulletObject;
                float rotation2 = 1.48f;
                float rotation3 = 1.68f;
                // The side bullets' X uses half the bullet texture height and half the tank width
                // with the 3D scale.
                bullet2.Position = new Vector2(tank.Position.X + (bullet.Texture.Height / 2 * game.GameScaleVector3.X) + (tank.Texture.Width / 2 * game.GameScaleVector3.X), tank.Position.Y);
                bullet3.Position = new Vector2(tank.Position.X + (bullet.Texture.Height / 2 * game.GameScaleVector3.X) + (tank.Texture.Width / 2 * game.GameScaleVector3.X), tank.Position.Y);

                if (upgradeManager.HasScope)
                {
                    if (isGamePad)
                    {
                        if (InputHelper.GamePadStateCircularDeadZone.ThumbSticks.Right.Y != 0 || InputHelper.GamePadStateCircularDeadZone.ThumbSticks.Right.X != 0)
                        {
                            rotation2 = rotation - .1f;
                            rotation3 = rotation + .1f;
                        }
                    }
                    else
                    {
                        rotation2 = rotation - .1f;
                        rotation3 = rotation + .1f;
                    }
                }
                bullet2.Direction = new Vector2((float)Math.Cos(rotation2), (float)Math.Sin(rotation2));
                bullet2.Rotation = rotation2;
                bullet3.Direction = new Vector2((float)Math.Cos(rotation3), (float)Math.Sin(rotation3));
                bullet3.Rotation = rotation3;
                // All three bullets go through FireBullet.
                bulletManager.FireBullet(bullet2);
                bulletManager.FireBullet(bullet3);
            }

            // One sound plays per trigger, whether one bullet or three were fired.
            this.PlayFireBulletSoundEffect();
        }

        /// <summary>
        /// Handles the fire missile event
        /// </summary>
        /// <param name="isGamePad">Determines if the event result from game pad input.</param>
        private void HandleFireMissile(bool isGamePad)
        {
            // Needs both manager room and at least one missile left.
            if (!missileManager.CanAddItem || upgradeManager.MissilesRemaining < 1)
            {
                return;
            }

            MissileObject missile = missileManager.CreateGameObject() as MissileObject;


            // CreateGameObject can return null, in which case nothing fires and no missile is
            // spent.
            if (missile != null)
            {
                // The missile starts at the tank's horizontal centre, at the tank's top.
                missile.Position = new Vector2(tank.Position.X + (tank.Texture.Bounds.Center.X * game.GameScaleVector2.X), tank.Position.Y);

                // The default 1.57 rad, negated below, gives a direction of about (−0.0008, −1),
                // pointing up on screen.
                float rotation = 1.57f;
                if (upgradeManager.HasScope)
                {
                    if (isGamePad)
                    {
                        if (InputHelper.GamePadStateCircularDeadZone.ThumbSticks.Right.Y != 0 || InputHelper.GamePadStateCircularDeadZone.ThumbSticks.Right.X != 0)
                        {
                            // Uses the same scope angle formula as bullets.
                            rotation = (float)Math.Atan2(InputHelper.GamePadStateCircularDeadZone.ThumbSticks.Right.Y, -InputHelper.GamePadStateCircularDeadZone.ThumbSticks.Right.X);
                        }
                    }
                    else
                    {

                        float deltaX = missile.Position.X - Mouse.GetState().X;
                        float deltaY = missile.Position.Y - Mouse.GetState().Y;

                        rotation = (float)Math.Atan2(deltaY, deltaX);
                    }
                }
                // Unlike bullets, the missile direction is negated here, so angles from atan2 map
                // to the opposite direction.
                missile.Direction = new Vector2((float)Math.Cos(rotation), (float)Math.Sin(rotation)) * (-1);
                missile.Rotation = rotation;

                missileManager.FireMissile(missile);
                // A missile is spent only after it was actually fired.
                upgradeManager.MissilesRemaining--;
                PlayFireMissileSoundEffect();
            }
        }

        /// <summary>
        /// Handles all the collisions between game objects.
        /// </summary>
        private void HandleCollisions()
        {

            //upgrade collisions
            foreach (GameObject gameObject in this.upgradeManager.GameObjects)
            {
                // Upgrades that are fading out cannot be collected.
                UpgradeObject upgradeObject = gameObject as UpgradeObject;
                if (!upgradeObject.IsFadeOut && this.tankManager.IsCollision(upgradeObject))
                {
                    // The pickup sound plays on any contact, even when the upgrade is not taken
                    // (for example a scope already owned).
                    PlayUpgradeSoundEffect();
                    //Missile upgrade pickup up
                    if (upgradeObject.Type == UpgradeType.Missile && upgradeManager.MissilesRemaining < CurrentLevel.MaxMissiles)
                    {
                        // A missile is taken only below the level's maximum; otherwise the package
                        // stays on screen.
                        this.upgradeManager.Remove(upgradeObject, true);
                        upgradeManager.MissilesRemaining = upgradeManager.MissilesRemaining + 1;
                    }
                    //Scope upgrade pickup up
                    if (upgradeObject.Type == UpgradeType.Scope && !upgradeManager.HasScope)
                    {
                        // A scope is taken only if the tank lacks one.
                        this.upgradeManager.Remove(upgradeObject, true);
                        upgradeManager.HasScope = true;
                    }
                    //Rapid fire upgrade pickup up
                    if (upgradeObject.Type == UpgradeType.RapidFire && !upgradeManager.HasRapidFireBullets)
                    {
                        // Rapid fire lifts the bullet limit by setting MaxGameObjects to −1.
                        // HandleGameUpgrades restores 1 or 3 when it runs out.
                        this.upgradeManager.Remove(upgradeObject, true);
                        upgradeManager.HasRapidFireBullets = true;
                        this.bulletManager.MaxGameObjects = -1;
                    }
                    if (upgradeObject.Type == UpgradeType.BulletBurst)
                    {
                        // Bullet burst is always taken and sets the limit to 3.
                        this.upgradeManager.Remove(upgradeObject, true);
                        upgradeManager.HasBulletBurst = true;
                        this.bulletManager.MaxGameObjects = 3;
                    }

                    //Show the proper tip for the type of upgrade
                    if (((AstroSmashGame)game).PreviousSaveGameData.ShowUpgradeTips)
                    {
                        // A tip is shown the first time each upgrade type is touched while tips
                        // are enabled. FirstUpgrades remembers the types already shown, whether or
                        // not the pickup was taken.
                        bool isFirstOfKind = false;
                        foreach (UpgradeType upgrade in upgradeManager.FirstUpgrades)
                        {
                            if (upgrade == upgradeObject.Type)
                            {
                                isFirstOfKind = true;
                                break;
                            }
                        }
                        if (!isFirstOfKind)
                        {
                            this.ShowTipMessageBox(upgradeManager.UpgradeTypeToTextureMapping[upgradeObject.Type]);
                            upgradeManager.FirstUpgrades.Add(upgradeObject.Type);
                        }
                    }
                }
            }

            //Acid drop collsions
            if (!tank.UpdateColorRequired)
            {
                // Acid is skipped while UpdateColorRequired marks a tank that was just hit, so one
                // hit cannot take several lives.
                foreach (AcidDropObject acidDrop in acidDropManager.GameObjects)
                {
                    if (tankManager.IsCollision(acidDrop))
                    {
                        // Each acid drop that touches the tank costs a life and is removed.
                        ExplodeTankObject(tank);
                        acidDropManager.Remove(acidDrop);
                    }
                }
            }

            //asteroind collisions
            List<AsteroidObject> newFracturedAsteroids = new List<AsteroidObject>();
            // Cleared every frame and set again below for any unstable asteroid still in range.
            tank.IsInBlastZone = false;
            foreach (GameObject gameObject in this.asteroidManager.GameObjects)
            {
                AsteroidObject asteroidObject = gameObject as AsteroidObject;
                GameObject3D collidedAsteroidObject = null;
                GameObject2D collisionBullet = null;
                // Distance from the tank's position to the asteroid's 2D position, compared with
                // blast radii below.
                float tankToAsteroidDistance = (tank.Position - asteroidObject.Position2D).Length();

                //Handle unstable asteroid TTL
                if (asteroidObject.IsUnstable && (asteroidObject.unstableFrameCount >= asteroidObject.unstableDuration))
                {
                    // An unstable asteroid explodes when its frame count reaches its duration. A
                    // tank inside the blast radius that is not already flashing is destroyed too.
                    if ((tankToAsteroidDistance < asteroidObject.BlastRadius) && !tank.UpdateColorRequired)
                    {
                        ExplodeTankObject(tank);
                    }
                    ExplodeAsteroidObject(asteroidObject, false);
                    // An expired unstable asteroid counts as missed, and ExplodeAsteroidObject
                    // also lowers AsteroidsRemaining.
                    missedAsteroids += 1;
                }
                else if (asteroidObject.IsUnstable)
                {
                    if ((tankToAsteroidDistance < asteroidObject.BlastRadius) && !tank.UpdateColorRequired)
                    {
                        // Marks the tank as in danger while it is inside a live unstable
                        // asteroid's blast radius.
                        tank.IsInBlastZone = true;
                    }
                    // Counts frames toward the duration that triggers the explosion.
                    asteroidObject.unstableFrameCount++;
                }

                // In a City wave, an asteroid whose centre passes the bottom damages the city by
                // 2. AsteroidsRemaining is raised again after the explosion lowers it, so the
                // asteroid still has to be destroyed later and does not count as missed.
                if (asteroidObject.Position2D.Y > gameScreenCoordinates2D.Bottom && CurrentLevel.CurrentWave.Type == WaveType.City)
                {
                    //City docked asteroids add to city damage - not the number of total missed
                    cityHealthLevel -= 2;
                    ExplodeAsteroidObject(asteroidObject, false);
                    this.AsteroidsRemaining += 1;
                }
                //Collide with bottom
                else if ((asteroidObject.Position2D.Y - asteroidObject.Radius) > gameScreenCoordinates2D.Bottom && CurrentLevel.CurrentWave.Type == WaveType.Space)
                {
                    // In a Space wave, an asteroid fully below the bottom (centre past it by its
                    // radius) is removed as missed, shrinking the current target by one.
                    asteroidManager.Remove(asteroidObject);
                    this.missedAsteroids += 1;
                    this.AsteroidsRemaining -= 1;
                }
                //Collide with X axis rockets
                else if (missileManager.IsCollision(asteroidObject, out collisionBullet))
                {
                    // A missile hit releases any pending upgrade package at the asteroid.
                    if (IsUpgradeEnabled)
                    {
                        DropUpgradePackage(asteroidObject);
                        IsUpgradeEnabled = false;
                    }
                    ExplodeAsteroidObject(asteroidObject, false);
                    ShowAsteroidHitScore(asteroidObject);

                    //Blast followup
                    foreach (AsteroidObject asteroidObject2 in asteroidManager.GameObjects)
                    {
                        // The missile's blast sphere also destroys every other asteroid whose
                        // spheres intersect it, each with its own score popup. Asteroids already
                        // marked DeleteOnNextUpdate are skipped.
                        if (!asteroidObject2.DeleteOnNextUpdate)
                        {
                            foreach (BoundingSphere sphere in asteroidObject2.TransformedBoundingSpheres)
                            {
                                if (sphere.Intersects(((MissileObject)collisionBullet).BlastSphere))
                                {
                                    ExplodeAsteroidObject(asteroidObject2, false);
                                    ShowAsteroidHitScore(asteroidObject2);
                                    break;
                                }
                            }
                        }
                    }

                    // HandleScoreIncrease runs once for the missile, however many asteroids the
                    // blast destroyed.
                    missileManager.Remove(collisionBullet);
                    HandleScoreIncrease();
                }
                //Collide with tank
                else if (!tank.UpdateColorRequired && this.tankManager.IsCollision(asteroidObject))
                {
                    // A collision with the tank destroys both. The loop then stops, so the
                    // remaining asteroids are not checked this frame.
                    ExplodeAsteroidObject(asteroidObject, false);
                    ExplodeTankObject(tank);
                    break;
                }
                else if (this.bulletManager.IsCollision(asteroidObject, out collisionBullet))
                {
                    // The bullet is spent on the first asteroid it hits.
                    bulletManager.Remove(collisionBullet);

                    if (IsUpgradeEnabled)
                    {
                        DropUpgradePackage(asteroidObject);
                        IsUpgradeEnabled = false;
                    }

                    // A frozen asteroid hit by a bullet splits into two unfrozen fragments at its
                    // position, each scaled randomly between 1 and 2. It gives no score;
                    // AsteroidsRemaining drops by 1 for it and rises by 2 for the fragments.
                    if (this.CurrentLevel.EnableFrozenAsteroid && asteroidObject.IsFrozen)
                    {
                        AsteroidObject asteroidObject2 = asteroidManager.CreateGameObject() as AsteroidObject;
                        AsteroidObject asteroidObject3 = asteroidManager.CreateGameObject() as AsteroidObject;
                        asteroidObject2.Position = asteroidObject.Position;
                        asteroidObject3.Position = asteroidObject.Position;

                        asteroidObject2.UnifiedScale = RandomizationHelper.GetRandomNumber(1f, 2f);
                        asteroidObject2.ObjectScale = game.GetModifiedGameScaleMatrix(asteroidObject2.UnifiedScale);

                        asteroidObject3.UnifiedScale = RandomizationHelper.GetRandomNumber(1f, 2f);
                        asteroidObject3.ObjectScale = game.GetModifiedGameScaleMatrix(asteroidObject3.UnifiedScale);

                        asteroidObject3.IsFrozen = false;
                        asteroidObject2.IsFrozen = false;
                        // The fragments spread sideways from the parent's speed. With scale 1 and
                        // a parent X speed of 0.6, they get 1.6 and 0.4. Both add 0.5 scaled to
                        // the parent's Y speed.
                        asteroidObject2.Velocity.X = 1 * game.GameScaleVector3.X + Math.Abs(asteroidObject.Velocity.X);
                        asteroidObject3.Velocity.X = 1 * game.GameScaleVector3.X + Math.Abs(asteroidObject.Velocity.X) * -1;
                        asteroidObject2.Velocity.Y = .5f * game.GameScaleVector3.Y + asteroidObject.Velocity.Y;
                        asteroidObject3.Velocity.Y = .5f * game.GameScaleVector3.Y + asteroidObject.Velocity.Y;
                        // Fragments are gathered here and added after the loop, so the asteroid
                        // collection being iterated is not changed inside it.
                        newFracturedAsteroids.Add(asteroidObject3);
                        newFracturedAsteroids.Add(asteroidObject2);
                        // Passing true plays only the fragment particles and the frozen sound.
                        ExplodeAsteroidObject(asteroidObject, true);
                    }
                    else
                    {
                        // HandleScoreIncrease runs first, so the popup shows the increment that
                        // was just applied.
                        HandleScoreIncrease();
                        ShowAsteroidHitScore(asteroidObject);
                        ExplodeAsteroidObject(asteroidObject, false);
                    }
                }
                else if (this.asteroidManager.IsCollision(asteroidObject, out collidedAsteroidObject))
                {
                    AsteroidObject asteroidObject2 = null;
                    AsteroidObject firstAsteroid = null;
                    // For asteroid pairs, the one with the greater Y becomes firstAsteroid.
                    if (asteroidObject.Position.Y <= collidedAsteroidObject.Position.Y)
                    {
                        asteroidObject2 = asteroidObject;
                        firstAsteroid = collidedAsteroidObject as AsteroidObject;
                    }
                    else
                    {
                        firstAsteroid = asteroidObject;
                        asteroidObject2 = collidedAsteroidObject as AsteroidObject;
                    }

                    // d1 points from the first asteroid toward the second, and d2 the opposite
                    // way.
                    Vector3 d1 = asteroidObject2.Position - firstAsteroid.Position;
                    d1.Normalize();
                    Vector3 d2 = firstAsteroid.Position - asteroidObject2.Position;
                    d2.Normalize();

                    // p1 is the point on the second asteroid's surface facing the first, and p2
                    // the point on the first's surface facing the second.
                    Vector3 p1 = asteroidObject2.Position + d2 * asteroidObject2.Radius;
                    Vector3 p2 = firstAsteroid.Position + d1 * firstAsteroid.Radius;

                    // A quarter of the distance between those surface points pushes the first
                    // asteroid along d2, away from the second, so the pair does not stay stuck
                    // together.
                    float offset = .25f * (p2 - p1).Length();

                    firstAsteroid.Position = firstAsteroid.Position + d2 * offset;
                    // The two swap X and Y velocities; Z is left unchanged.
                    Vector3 tempVelocity = asteroidObject2.Velocity;
                    asteroidObject2.Velocity.Y = firstAsteroid.Velocity.Y;
                    asteroidObject2.Velocity.X = firstAsteroid.Velocity.X;

                    firstAsteroid.Velocity.Y = tempVelocity.Y;
                    firstAsteroid.Velocity.X = tempVelocity.X;
                }
            }
            foreach (AsteroidObject asteroidObject in newFracturedAsteroids)
            {
                // Each fragment adds one to the wave's target.
                asteroidManager.Add(asteroidObject);
                this.AsteroidsRemaining += 1;
            }
            newFracturedAsteroids.Clear();

            foreach (FriendlyVehicleObject vehicleObject in friendlyVehicleManager.GameObjects)
            {
                // Friendly vehicles are only vulnerable outside the safe zone, checked with a
                // margin of 40.
                if (!friendlyVehicleManager.IsInSafeZone(vehicleObject, 40))
                {
                    GameObject2D bulletObject;
                    if (bulletManager.IsCollision(vehicleObject, out bulletObject))
                    {
                        // Shooting a friendly vehicle with a bullet or missile removes the shot
                        // and costs the player a life through ExplodeFriendlyObject.
                        ExplodeFriendlyObject(vehicleObject);
                        bulletManager.Remove(bulletObject);
                    }
                    else if (missileManager.IsCollision(vehicleObject, out bulletObject))
                    {
                        ExplodeFriendlyObject(vehicleObject);
                        missileManager.Remove(bulletObject);
                    }
                }
            }
        }

        /// <summary>
        /// Handles any sorce increase.
        /// </summary>
        private void HandleScoreIncrease()
        {
            // Every 30 kills, the per-kill score rises by 100 up to 1000. Kills 1–29 earn 100
            // each, and the 30th resets the count and earns 200.
            currentKillsForScoreIncrement++;
            if (currentKillsForScoreIncrement >= killsRequiredForScoreIncrement)
            {
                currentKillsForScoreIncrement = 0;
                if (this.scoreIncrement < this.maxScoreIncrement)
                {
                    scoreIncrement = scoreIncrement + scoreIncrementUnit;
                }
            }
            // The Score setter also advances the extra-life counter.
            Score += scoreIncrement;

            // The extra-life announcement and sound play once per session, the first time
            // IsExtraLifeUsed is seen true.
            if (!isExtraLifeEarnedAnnounced && upgradeManager.IsExtraLifeUsed)
            {
                ShowAnnouncement("Extra life!!!");
                isExtraLifeEarnedAnnounced = true;
                PlayExtraLifeSoundEffect();
            }
        }

        /// <summary>
        /// Resets tank status including any upgrades and the score increment.
        /// </summary>
        private void ResetTankStatus()
        {
            // Losing the tank returns it to the wave's start and removes the scope, rapid fire and
            // bullet burst. The bullet limit goes back to 1 and the per-kill score back to 100
            // with its kill count cleared.
            tank.Position = CurrentLevel.CurrentWave.VehicleStartPosition;
            upgradeManager.HasScope = false;
            upgradeManager.HasRapidFireBullets = false;
            upgradeManager.HasBulletBurst = false;
            bulletManager.MaxGameObjects = 1;
            scoreIncrement = initialScoreIncrement;
            currentKillsForScoreIncrement = 0;
        }

        /// <summary>
        /// Releases an acid drop.
        /// </summary>
        /// <param name="asteroidObject">The asteroid dropping the acid.</param>
        private void DropAcidDrop(AsteroidObject asteroidObject)
        {
            AcidDropObject acidDrop = acidDropManager.CreateGameObject() as AcidDropObject;
            // The drop starts at the asteroid's 2D position.
            acidDrop.Position = new Vector2(asteroidObject.Position2D.X, asteroidObject.Position2D.Y);
            // The drop drifts at half the asteroid's X speed in the opposite direction and falls 5
            // scaled faster. For example, an asteroid moving (1.0, 1.2) at scale 1 gives (−0.5,
            // 6.2).
            acidDrop.Velocity = new Vector2((asteroidObject.Velocity.X / 2) * -1, asteroidObject.Velocity.Y + (5 * game.GameScaleVector2.Y));
            acidDropManager.DropAcidDrop(acidDrop);
        }

        /// <summary>
        /// Launches a friendly vehicle.
        /// </summary>
        private void LaunchFriendlyVehicle()
        {
            FriendlyVehicleObject vehicle = friendlyVehicleManager.CreateGameObject() as FriendlyVehicleObject;
            // The vehicle's horizontal direction is chosen at random through the sign helper.
            float direction = RandomizationHelper.GetRandomSign();
            // City waves launch jets, and space waves satellites.
            FriendlyVehicleType type = (CurrentLevel.CurrentWave.Type == WaveType.City) ? FriendlyVehicleType.Jet : FriendlyVehicleType.Satellite;
            // Speed (3, 0) along the chosen horizontal direction.
            friendlyVehicleManager.LaunchFriendlyVehicle(vehicle, new Vector2(3, 0), new Vector2(direction, 0), type);
        }

        /// <summary>
        /// Releases an upgrade package.
        /// </summary>
        /// <param name="asteroidObject">The asteroid dropping the package.</param>
        private void DropUpgradePackage(AsteroidObject asteroidObject)
        {
            // CreateGameObject can return null, in which case no package drops and
            // IsUpgradeEnabled is still cleared by the caller.
            UpgradeObject upgradeObject = upgradeManager.CreateGameObject() as UpgradeObject;

            if (upgradeObject == null)
            {
                return;
            }

            // Centred horizontally on the asteroid and falling straight down with direction (0,
            // 1).
            upgradeObject.Position = new Vector2(asteroidObject.Position2D.X - (upgradeObject.Texture.Bounds.Center.X * upgradeObject.ObjectScale.X), asteroidObject.Position2D.Y);
            upgradeObject.Direction = new Vector2(0f, 1f);
            upgradeManager.DropUpgrade(upgradeObject);
        }

        /// <summary>
        /// Handles an tank object explosion.
        /// </summary>
        /// <param name="tankObject">The tank object that exploded.</param>
        private void ExplodeTankObject(TankObject tankObject)
        {
            ExplosionParticleEngine explosionParticleEngine = new ExplosionParticleEngine(this.game, 1, "Images/Explosion2", 15, 15, .6f, .9f, 0.3f, 0.3f, -3.0f);
            // The explosion is placed at the tank's centre using its texture size and object
            // scale.
            explosionParticleEngine.Position = new Vector2(tankObject.Position.X + (tankObject.Texture.Width / 2 * tankObject.ObjectScale.X), tankObject.Position.Y + (tankObject.Texture.Height / 2 * tankObject.ObjectScale.Y));
            ExplosionEngineManager.Add(explosionParticleEngine);
            // UpdateColorRequired marks the tank as just hit; collision checks skip acid, blasts
            // and asteroids for it while set.
            tankObject.UpdateColorRequired = true;

            // lives may reach 0 here; Update's IsGameOver check ends the game on the same frame.
            this.lives--;
            ResetTankStatus();
            PlayTankExplosionSoundEffect();
        }

        /// <summary>
        /// Handles an asteroid explosion.
        /// </summary>
        /// <param name="asteroidObject">The asteroid that exploded.</param>
        /// <param name="isFractureOnly">Determines if this explosion is a fractured explosion.</param>
        private void ExplodeAsteroidObject(AsteroidObject asteroidObject, bool isFractureOnly)
        {
            //Set fragment emitter position
            ExplosionParticleEngine explosionParticleEngine = new ExplosionParticleEngine(this.game, 1, "Images/AsteroidExplosionFragment", 40, 40, 0.5f, .9f, .05f, .05f, -3f);
            // Fragment particles appear for every asteroid explosion, whether fracture or full.
            explosionParticleEngine.Position = asteroidObject.Position2D;
            ExplosionEngineManager.Add(explosionParticleEngine);

            // A full explosion adds a blue blast and the normal explosion sound; a fracture plays
            // the frozen sound instead.
            if (!isFractureOnly)
            {
                //set explosion emitter to asteroids position
                explosionParticleEngine = new ExplosionParticleEngine(this.game, 1, "Images/ExplosionBlue", 10, 10, 0.3f, .6f, .3f, .3f, 0.0f);
                explosionParticleEngine.Position = asteroidObject.Position2D;
                ExplosionEngineManager.Add(explosionParticleEngine);
                PlayAsteroidExplodeSoundEffect();
            }
            else
            {
                PlayFrozenAsteroidExplosionSoundEffect();
            }

            // Every explosion removes the asteroid and lowers AsteroidsRemaining by 1. Callers
            // that must not change the count, like the City bottom case, add it back.
            this.asteroidManager.Remove(asteroidObject);
            this.AsteroidsRemaining -= 1;
        }

        /// <summary>
        /// Handles an friendly vehicle explosion.
        /// </summary>
        /// <param name="friendlyVehicleObject">The friendly vehicle that exploded.</param>
        private void ExplodeFriendlyObject(FriendlyVehicleObject friendlyVehicleObject)
        {
            //Set friendly vehicle emitter position
            ExplosionParticleEngine explosionParticleEngine = new ExplosionParticleEngine(this.game, 1, "Images/Explosion4", 10, 10, 0.3f, .6f, .2f, .2f, 0.0f);
            // Three explosions run across the vehicle at mid-height: at its left edge, its centre
            // and its right edge.
            explosionParticleEngine.Position = new Vector2(friendlyVehicleObject.Position.X, friendlyVehicleObject.Position.Y + (friendlyVehicleObject.Texture.Height / 2 * friendlyVehicleObject.ObjectScale.Y));
            ExplosionEngineManager.Add(explosionParticleEngine);

            //Set friendly vehicle emitter position
            explosionParticleEngine = new ExplosionParticleEngine(this.game, 1, "Images/Explosion4", 10, 10, 0.3f, .6f, .2f, .2f, 0.0f);
            explosionParticleEngine.Position = new Vector2(friendlyVehicleObject.Position.X + (friendlyVehicleObject.Texture.Width / 2 * friendlyVehicleObject.ObjectScale.X), friendlyVehicleObject.Position.Y + (friendlyVehicleObject.Texture.Height / 2 * friendlyVehicleObject.ObjectScale.Y));
            ExplosionEngineManager.Add(explosionParticleEngine);

            explosionParticleEngine = new ExplosionParticleEngine(this.game, 1, "Images/Explosion4", 10, 10, 0.3f, .6f, .2f, .2f, 0.0f);
            explosionParticleEngine.Position = new Vector2(friendlyVehicleObject.Position.X + ((friendlyVehicleObject.Texture.Width * friendlyVehicleObject.ObjectScale.X)), friendlyVehicleObject.Position.Y + (friendlyVehicleObject.Texture.Height / 2 * friendlyVehicleObject.ObjectScale.Y));
            ExplosionEngineManager.Add(explosionParticleEngine);


            // The player loses the tank as well, so hitting a friendly vehicle costs a life.
            this.friendlyVehicleManager.Remove(friendlyVehicleObject);
            ExplodeTankObject(this.tank);
        }

        /// <summary>
        /// Creates an asteroid score based on where the asteroid was shot.
        /// </summary>
        /// <param name="asteroidObject">The asteroid that was hit.</param>
        private void ShowAsteroidHitScore(AsteroidObject asteroidObject)
        {
            ScoreObject score = scoreManager.CreateGameObject() as ScoreObject;
            // Shows the current per-kill value, for example "+100".
            score.Score = "+" + scoreIncrement.ToString();
            score.Font = game.Content.Load<SpriteFont>("Fonts/GoodTimes50Font");
            score.ScaleIncrease = new Vector2(0.035f * game.GameScaleVector3.X, 0.035f * game.GameScaleVector3.Y);
            // The popup starts tiny (scale 0.001) and grows by 0.035 per step for 15 frames;
            // WaitToFadeFrameCount is set to 5.
            score.ObjectScale = new Vector2(0.001f * game.GameScaleVector2.X, 0.001f * game.GameScaleVector2.Y);
            score.Size = score.Font.MeasureString(score.Score);
            // Centering uses the tiny starting scale, so the offset is almost nil; 200-wide text
            // shifts only 0.1 pixels.
            score.Position = new Vector2(asteroidObject.Position2D.X - ((score.Size.X / 2) * score.ObjectScale.X), asteroidObject.Position2D.Y);
            score.WaitToFadeFrameCount = 5;
            score.IncreaseScaleStopPointFrameCount = 15;
            score.VelocityA = 3;
            score.VelocityR = 3;
            score.VelocityG = 3;
            score.VelocityB = 3;
            score.FontColor = Color.Azure;
            this.scoreManager.DisplayScore(score);
        }

        /// <summary>
        /// Shows the game announcement and places the text mid screen.
        /// </summary>
        /// <param name="announcementText">The announcement text to show.</param>
        private void ShowAnnouncement(string announcementText)
        {
            // The default announcement height is 100 scaled pixels above the play area's centre.
            ShowAnnouncement(announcementText, gameScreenCoordinates2D.Center.Y - (100 * game.GameScaleVector2.Y));
        }

        /// <summary>
        /// Shows the game announcement at the specified position.
        /// </summary>
        /// <param name="announcementText">The announcement text to show.</param>
        /// <param name="position">The position of the announcement.</param>
        private void ShowAnnouncement(string announcementText, float position)
        {
            ScoreObject score = scoreManager.CreateGameObject() as ScoreObject;
            score.Score = announcementText;
            score.Font = game.Content.Load<SpriteFont>("Fonts/AnnouncementFont");
            // Announcements grow more slowly than hit popups (0.015 per step for 60 frames) and
            // wait 120 frames before fading.
            score.ScaleIncrease = new Vector2(0.015f * game.GameScaleVector2.X, 0.015f * game.GameScaleVector2.Y);
            score.ObjectScale = new Vector2(0.001f * game.GameScaleVector2.X, 0.001f * game.GameScaleVector2.Y);
            score.Size = score.Font.MeasureString(score.Score);
            // Centered horizontally on the play area; the position argument only sets Y.
            score.Position = new Vector2(gameScreenCoordinates2D.Center.X - ((score.Size.X / 2) * score.ObjectScale.X), position);
            score.WaitToFadeFrameCount = 120;
            score.IncreaseScaleStopPointFrameCount = 60;
            score.VelocityA = 3;
            score.VelocityR = 3;
            score.VelocityG = 3;
            score.VelocityB = 3;
            score.FontColor = Color.Orange;
            this.scoreManager.DisplayScore(score);
        }

        /// <summary>
        /// Shows the tip message box for the upgrades.
        /// </summary>
        /// <param name="backgroundTexture">The texture to use as the message box background texture.</param>
        private void ShowTipMessageBox(Texture2D backgroundTexture)
        {
            // Each tip creates a new message box using the upgrade's texture, shown over the play
            // area with buttons A and X.
            tipMessageBox = new MessageBox(game, backgroundTexture, gameScreenCoordinates2D, this);
            tipMessageBox.State = ScreenState.Active;
            tipMessageBox.IsButtonAEnabled = true;
            tipMessageBox.IsButtonXEnabled = true;
            // Handlers are attached before the box is added to the screen manager, so its first
            // click is caught.
            ManageMessageBoxEvents(false);
            game.ScreenManager.Add(tipMessageBox);
        }

        /// <summary>
        /// Manages the event handlers for the tip message box.
        /// </summary>
        /// <param name="unsubscribeOnly">Determines whether to only unsubscribe from the events or unsubscribe then subscribe.</param>
        private void ManageMessageBoxEvents(bool unsubscribeOnly)
        {
            if (tipMessageBox != null)
            {
                // Always unsubscribes first, so repeated calls never attach a handler twice.
                tipMessageBox.ButtonAClicked -= new EventHandler(tipMessageBox_ContinueClicked);
                tipMessageBox.ButtonXClicked -= new EventHandler(tipMessageBox_ButtonXClicked);
                // Passing true leaves the box with no handlers, which the click handlers use to
                // detach themselves.
                if (!unsubscribeOnly)
                {
                    tipMessageBox.ButtonAClicked += new EventHandler(tipMessageBox_ContinueClicked);
                    tipMessageBox.ButtonXClicked += new EventHandler(tipMessageBox_ButtonXClicked);
                }
            }
        }

        /// <summary>
        /// Occurs when the x button is clicked on the tip message box.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">Event args.</param>
        void tipMessageBox_ButtonXClicked(object sender, EventArgs e)
        {
            ((AstroSmashGame)game).PreviousSaveGameData.ShowUpgradeTips = false;
            // Button X has just turned tips off in the save data, so no further tips appear this
            // session or later.
            ManageMessageBoxEvents(true);
        }

        /// <summary>
        /// Occurs when the a button is pressed on the tip message box.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">Event args.</param>
        void tipMessageBox_ContinueClicked(object sender, EventArgs e)
        {
            // Continue only detaches the handlers; the box's own code closes it.
            ManageMessageBoxEvents(true);
        }
        #endregion

        #region Screen Overrides
        /// <summary>
        /// Sets or gets the current screen state.
        /// </summary>
        public override ScreenState State
        {
            get
            {
                return base.State;
            }
            set
            {
                // Active resumes the four core managers and all paused sounds, applying the
                // current volume again.
                if (value == ScreenState.Active)
                {
                    asteroidManager.Resume();
                    tankManager.Resume();
                    missileManager.Resume();
                    bulletManager.Resume();
                    ResumeSoundEffectInstances();
                }
                else if (value == ScreenState.Paused)
                {
                    // Paused pauses those managers and every playing sound.
                    asteroidManager.Pause();
                    tankManager.Pause();
                    missileManager.Pause();
                    bulletManager.Pause();
                    PauseSoundEffectInstances();
                }
                else if (value == ScreenState.Hidden)
                {
                    // Hidden stops the managers and disposes all sound instances and the music, so
                    // the screen is not expected to become active again.
                    asteroidManager.Stop();
                    tankManager.Stop();
                    missileManager.Stop();
                    bulletManager.Stop();
                    DisposeSoundEffectInstances();
                }
                else if (value == ScreenState.MessageBoxActive)
                {
                    // A message box only pauses the sounds; the managers are left as they are.
                    PauseSoundEffectInstances();
                }


                // The base state is set last, after the managers and sounds have been switched.
                base.State = value;
            }
        }
        #endregion

        #region Private Member Variables
        /// <summary>
        /// Background height margin.
        /// </summary>
        int yMargin;

        /// <summary>
        /// Left height margin.
        /// </summary>
        int leftMargin;

        /// <summary>
        /// Right width margin.
        /// </summary>
        int rightMargin;

        /// <summary>
        /// Texture shown while the game screen fades between waves.
        /// </summary>
        Texture2D gameFadeTexture;

        /// <summary>
        /// Position of the game screen fade texture.
        /// </summary>
        Vector2 gameFadeTexturePosition;

        /// <summary>
        /// Determines if the screen is currently fading out.
        /// </summary>
        bool isGameScreenFadingOut = false;

        /// <summary>
        /// Determines if the screen is currently fading in.
        /// </summary>
        bool isGameScreenFadingIn = false;

        /// <summary>
        /// The color value used in fade operation.
        /// </summary>
        Color gameScreenFadeOutColor = new Color(0, 0, 0, 0);

        /// <summary>
        /// The color value used in fade operation.
        /// </summary>
        Color gameScreenFadeInColor = new Color(255, 255, 255, 255);

        /// <summary>
        /// The step used in fade operation.
        /// </summary>
        int gameScreenFadeStep = 15;

        /// <summary>
        /// Determines if the fade operation is between wave segments.
        /// </summary>
        bool isBetweenFades = false;

        /// <summary>
        /// Determines if the final fade operation has begun.
        /// </summary>
        bool finalFadeOutStarted = false;

        /// <summary>
        /// Emitter for generic explosions.
        /// </summary>
        public ParticleEngineManager ExplosionEngineManager;

        /// <summary>
        /// Game screen background
        /// </summary>
        Texture2D gameScreenBackgroundTexture;

        /// <summary>
        /// Position data of the background texture.
        /// </summary>
        Vector2 gameScreenBackgroundTexturePosition;

        /// <summary>
        /// Scale of the background texture.
        /// </summary>
        Vector2 gameScreenBackgroundTextureScale;

        /// <summary>
        /// City health level indicator texture.
        /// </summary>
        Texture2D cityHealthLevelIndicatorTexture;

        /// <summary>
        /// City health level indicator position data.
        /// </summary>
        Vector2 cityHealthLevelIndicatorPosition;

        /// <summary>
        /// City health level text indicator texture.
        /// </summary>
        Texture2D cityHealthLevelTextTexture;

        /// <summary>
        /// City health level indicator text position data.
        /// </summary>
        Vector2 cityHealthLevelTextPosition;

        /// <summary>
        /// The scale of the city health indicator.
        /// </summary>
        Vector2 cityHealthLevelIndicatorScale;

        /// <summary>
        /// The city's current health level.
        /// </summary>
        float cityHealthLevel;

        /// <summary>
        /// The initial city's health level.
        /// </summary>
        float initialCityHealthLevel = 20f;

        /// <summary>
        /// The color used to display the current city health level.
        /// </summary>
        Color cityHealthLevelIndicatorColor = Color.Green;

        /// <summary>
        /// The font used for all the score board text.
        /// </summary>
        SpriteFont scoreBoardFont;

        /// <summary>
        /// Tank lives remaing indicator.
        /// </summary>
        int lives;

        /// <summary>
        /// Maximum number of lives allowed.
        /// </summary>
        int maxLives = 4;

        /// <summary>
        /// The current score.
        /// </summary>
        int score;

        /// <summary>
        /// The first lives indicator position.
        /// </summary>
        Vector2 extraLifeStartPosition;

        /// <summary>
        /// The dimmed lives texture.
        /// </summary>
        Texture2D extraLifeDimmedTexture;

        /// <summary>
        /// The first missile upgrade position.
        /// </summary>
        Vector2 remainingMissileStartPosition;

        /// <summary>
        /// The missile upgrade texture.
        /// </summary>
        Texture2D remainingMissileTexture;

        /// <summary>
        /// The dimmed missile upgrade texture.
        /// </summary>
        Texture2D remainingMissileDimmedTexture;

        /// <summary>
        /// The bullet burst upgrade position.
        /// </summary>
        Vector2 bulletBurstScoreBoardPosition;

        /// <summary>
        /// The bullet burst upgrade texture.
        /// </summary>
        Texture2D bulletBurstScoreBoardTexture;

        /// <summary>
        /// The dimmed bullet burst upgrade texture.
        /// </summary>
        Texture2D bulletBurstDimmedScoreBoardTexture;

        /// <summary>
        /// The laser scope upgrade position.
        /// </summary>
        Vector2 laserScopeScoreBoardPosition;

        /// <summary>
        /// The laser scope upgrade texture.
        /// </summary>
        Texture2D laserScopeScoreBoardTexture;

        /// <summary>
        /// The dimmed laser scope upgrade texture.
        /// </summary>
        Texture2D laserScopeDimmedScoreBoardTexture;

        /// <summary>
        /// The rapid fire upgrade position.
        /// </summary>
        Vector2 rapidFireScoreBoardPosition;

        /// <summary>
        /// The rapid fire upgrade texture.
        /// </summary>
        Texture2D rapidFireScoreBoardTexture;

        /// <summary>
        /// The dimmed rapid firee upgrade texture.
        /// </summary>
        Texture2D rapidFireDimmedScoreBoardTexture;

        /// <summary>
        /// The background position of the score board.
        /// </summary>
        Vector2 scoreBoardBackgroundPosition;

        /// <summary>
        /// The background texture image.
        /// </summary>
        Texture2D scoreBoardBackgroundTexture;

        /// <summary>
        /// Position of the score.
        /// </summary>
        Vector2 scoreBoardScorePosition;

        /// <summary>
        /// Position of the wave number.
        /// </summary>
        Vector2 scoreBoardWavePosition;

        /// <summary>
        /// Position of the level.
        /// </summary>
        Vector2 scoreBoardLevelPosition;

        /// <summary>
        /// Extra life sound effect.
        /// </summary>
        SoundEffectInstance extraLifeSound;

        /// <summary>
        /// Tank explosion sound effect.
        /// </summary>
        SoundEffectInstance tankExplosionSound;

        /// <summary>
        /// Upgrade sound effect.
        /// </summary>
        SoundEffectInstance upgradeSound;

        /// <summary>
        /// City health level alarm sound.
        /// </summary>
        SoundEffectInstance cityHealthAlarmSound;

        /// <summary>
        /// Ship take off sound.
        /// </summary>
        SoundEffectInstance shipTakeOffSound;

        /// <summary>
        /// Begin level sound.
        /// </summary>
        SoundEffectInstance beginLevelSound;

        /// <summary>
        /// Ship landing sound.
        /// </summary>
        SoundEffectInstance shipLandingSound;

        /// <summary>
        /// Ship leave space sound.
        /// </summary>
        SoundEffectInstance shipLeaveSpaceSound;

        /// <summary>
        /// Pool of asteroid explosion sounds.
        /// </summary>
        List<SoundEffectInstance> asteroidExplodeSoundInstances = new List<SoundEffectInstance>();

        /// <summary>
        /// Pool of frozen asteroid explosion sounds.
        /// </summary>
        List<SoundEffectInstance> frozenAsteroidExplodeSoundInstances = new List<SoundEffectInstance>();

        /// <summary>
        /// Pool of bullet fire sounds.
        /// </summary>
        List<SoundEffectInstance> fireBulletSoundInstances = new List<SoundEffectInstance>();

        /// <summary>
        /// Pool of missile launch sounds.
        /// </summary>
        List<SoundEffectInstance> fireMissileSoundInstances = new List<SoundEffectInstance>();

        /// <summary>
        /// The starting point of the currently running level.
        /// </summary>
        private int startLevelIndex;
        #endregion

        #region Game Managers and Game Objects
        //asteroid manger to got and add asteroids
        AsteroidManager asteroidManager;
        //manager for all active shooting bullets
        MissileManager missileManager;
        //manager for tank status and movement
        TankManager tankManager;
        //manager for bullet status and movement
        BulletManager bulletManager;
        //manger for score tracking and updates
        ScoreManager scoreManager;
        //manager for laser scope status and updates
        LaserScopeManager laserScopeManager;

        //upgrade manager
        public UpgradeManager upgradeManager;
        //control when an upgrade will drop
        int currentFramesBetweenUpgrades = 0;
        /// <summary>
        /// Frames between upgrade drops; HandleGameUpgrades counts up to it.
        /// </summary>
        int framesBetweenUpgrades = 600;
        //acid manager and acid drop scheduler
        public AcidDropManager acidDropManager;
        /// <summary>
        /// Current random interval for acid drops, drawn from the level's minimum and maximum.
        /// </summary>
        int framesBetweenAcidDrop;
        /// <summary>
        /// Frames counted since the last acid drop attempt.
        /// </summary>
        int currentFramesBetweenAcidDrop;

        //safe area manager
        public SafeAreaManager safeAreaManager;
        /// <summary>
        /// Safe-area text object whose text LoadNextLevel changes.
        /// </summary>
        SafeAreaObject cityNameSafeAreaObject;

        //Friendly vehicle manager
        public FriendlyVehicleManager friendlyVehicleManager;
        /// <summary>
        /// Frames counted since the last friendly vehicle launch.
        /// </summary>
        int currentFramesBetweenFriendlyVehicle;
        /// <summary>
        /// The first launch interval; later ones come from the level's range.
        /// </summary>
        int framesBetweenFriendlyVehicle = 300;

        //score - increment to make the game get harder
        int scoreIncrement;
        /// <summary>
        /// Per-kill score at the start and after every tank loss.
        /// </summary>
        int initialScoreIncrement=100;
        /// <summary>
        /// Cap on the per-kill score.
        /// </summary>
        int maxScoreIncrement=1000;
        /// <summary>
        /// Amount added to the per-kill score each time the kill count is reached.
        /// </summary>
        int scoreIncrementUnit=100;
        /// <summary>
        /// Kills since the per-kill score last rose.
        /// </summary>
        int currentKillsForScoreIncrement=0;
        /// <summary>
        /// Kills needed for each rise of the per-kill score.
        /// </summary>
        int killsRequiredForScoreIncrement=30;

        //set to true after an upgrade is given
        bool IsUpgradeEnabled;

        //used to determine background drawing
        GamePhase gamePhase;
        //used to track when the user requests the market
        bool isPurchaseRequested = false;
        //used to track the completin of the purchase process
        bool isShowMarketPlaceShown = false;

        //start points for landing and taking off - can be reversed for landing take off
        float vehicleStartCityY;
        /// <summary>
        /// Start Y for space waves, 80 design pixels plus one tank height above the bottom.
        /// </summary>
        float vehicleStartSpaceY;

        /// <summary>
        /// Start X values for city and space waves; both are the centred position.
        /// </summary>
        float vehicleStartCityX;
        float vehicleStartSpaceX;

        //game tank
        TankObject tank;
        /// <summary>
        /// The single scope object created at load.
        /// </summary>
        LaserScopeObject laserScope;

        //current gameplay objects
        public Level CurrentLevel;



        //track asteroids missed count to determine level wave completion
        int missedAsteroids = 0;

        //scores for the screen and the score board
        ScreenCoordinates gameScreenCoordinates2D;
        /// <summary>
        /// The play area in the 3D space used by asteroids.
        /// </summary>
        ScreenCoordinates gameScreenCoordinates3D;
        /// <summary>
        /// Score board rectangle in unscaled design pixels.
        /// </summary>
        ScreenCoordinates scoreBoardCoordinates;


        //bottom margins
        float scoreBoardBottomMargin = 30;
        /// <summary>
        /// Score board margins in design pixels, scaled where used.
        /// </summary>
        float scoreBoardLeftMargin = 25;
        float scoreBoardRowMargin = 30;
        float scoreBoardUpgradeAreaBottomMargin = 115;
        float scoreBoardMissileBottomMargin = 115;
        float scoreBoardColumnMargin = 25;

        //difficulty added to asteroid velocities
        float difficulty;
        //rapid fire frames
        int currentMaxRapidFireFrames;

        List<AsteroidObject> asteroidObjectCache = new List<AsteroidObject>(50);
        //New or different levels
        Stack<Level> levels = new Stack<Level>();

        /// <summary>
        /// Set by a pause press; Update waits for the base fade before raising PauseRequested.
        /// </summary>
        bool isPauseGameRequested = false;

        //Takeoff and land animations
        Vector2 tankVelocityState;
        /// <summary>
        /// Motion state saved by each animation starter and restored by its step method.
        /// </summary>
        Vector2 tankDirectionState;
        float tankRotationState;
        /// <summary>
        /// Each running flag routes Update to DoAnimations. Each paired started flag stops the
        /// animation's sound from being started again on every step.
        /// </summary>
        bool isTakeoffAnimationRunning;
        bool isTakingOff;
        bool isReachSpaceAnimationRunning;
        bool isReachSpaceStarted;
        bool isLandingAnimationRunning;
        bool isFiredRocketsForDescent;
        bool isLeaveSpaceAnimationRunning;
        bool isLeaveSpaceStarted;
        //vector Vector3(x,y,order)
        List<Vector3> asteroidPositions = new List<Vector3>();

        /// <summary>
        /// Set when a trial player declines the purchase; makes IsGameOver true.
        /// </summary>
        bool forceGameOver = false;

        /// <summary>
        /// Keeps the extra-life announcement to a single showing.
        /// </summary>
        bool isExtraLifeEarnedAnnounced = false;

        /// <summary>
        /// The latest tip box; ManageMessageBoxEvents attaches and detaches its handlers.
        /// </summary>
        MessageBox tipMessageBox;
        #endregion
    }
}
