/*
 * Plays each job a player has through the real game, one process per test. A [Fact] passes a
 * private static script method to GameRun.Play, which starts a child process; that process runs
 * the game and advances the script's enumerator once per Update. A script yields null to wait one
 * frame, and re-yields the steps of helper enumerables (Until, Press, Choose, ToLevel) to run them
 * inline. It reads private game state by field name through GameRun.Get and Set. An assertion or
 * timeout ends the game and makes the process exit nonzero, which fails the test. MessageBox here
 * means the game's own message-box screen, not the Guide's.
 */
using System.Collections;
using System.Collections.ObjectModel;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using TorvoDor.AstroSmash;
using TorvoDor.GameLibrary;
using TorvoDor.GameLibrary.Controls;
using Xunit;
using MessageBox = TorvoDor.AstroSmash.MessageBox;

namespace AstroSmash.Tests
{
    /// <summary>One test a job a player has, each played through the real game with a gamepad.</summary>
    public class JobTests
    {
        /// <summary>
        /// Reads the screen's "menu" field and then that menu's "items" field by reflection. Get
        /// walks up the base types, so fields declared on a base class are found too.
        /// </summary>
        private static int MenuCount(Screen screen)
        {
            return GameRun.Get<Collection<MenuItem>>(GameRun.Get<Menu>(screen, "menu"), "items").Count;
        }

        /// <summary>
        /// Same reflection path as MenuCount, then indexes the collection. An index at or past
        /// Count throws rather than returning null.
        /// </summary>
        private static MenuItem Item(Screen screen, int index)
        {
            return GameRun.Get<Collection<MenuItem>>(GameRun.Get<Menu>(screen, "menu"), "items")[index];
        }

        /// <summary>Follows a flashing colour for some frames: it steps between 0 and 255 and never wraps round.</summary>
        private static IEnumerable Flashes(GameRun run, System.Func<Color> color)
        {
            // The colour is read once before the frame and again after it, for 15 frames. The red
            // channel may move by at most 51 per frame: 255 to 204 passes, while a wrap from 0 to
            // 255 fails. The failure message reads the colour a third time.
            for (int frame = 0; frame < 15; frame++)
            {
                byte red = color().R;
                yield return null;
                Assert.True(System.Math.Abs(color().R - red) <= 51, "the colour stepped from " + red + " to " + color().R);
            }
        }

        /// <summary>
        /// Each [Fact] only hands its script to Play, so the game runs in a fresh process with
        /// static state reset, including Guide.IsTrialMode.
        /// </summary>
        [Fact]
        public void StartShowsTheTitleThenPressStartSignsInToTheMainMenu()
        {
            // Play waits up to 300000 ms for the child process, then asserts its exit code is 0
            // and shows its output otherwise.
            GameRun.Play(StartAndSignIn);
        }

        /// <summary>
        /// Checks the title screen before sign-in, then the menu that signing in brings.
        /// </summary>
        private static IEnumerable StartAndSignIn(GameRun run)
        {
            foreach (object step in run.Until(() => run.Screen<MainScreen>() != null, 300, "the title screen")) yield return step;
            // Thirty frames let the background screen run, so its asteroid manager has objects to
            // check.
            foreach (object step in run.Frames(30)) yield return step;
            Assert.NotNull(run.Screen<BackgroundScreen>());
            Assert.NotEmpty(GameRun.Get<AsteroidManager>(run.Screen<BackgroundScreen>(), "asteroidManager").GameObjects);
            // Before sign-in the title menu holds a single item.
            Assert.Equal(1, MenuCount(run.Screen<MainScreen>()));
            // No player index is chosen until Start is pressed on the title screen.
            Assert.False(run.AstroSmash.IsPlayerIndexSet);

            foreach (object step in run.ToMainMenu()) yield return step;
            // The game's signed-in gamer must be the one stored in the collection under the index
            // the game chose.
            Assert.Equal(Gamer.SignedInGamers[run.AstroSmash.PlayerIndex].Gamertag, run.AstroSmash.SignedInGamer.Gamertag);
            // In trial mode the signed-in menu has four items. FullVersionSavesAndExits expects
            // three once trial mode is off.
            Assert.Equal(4, MenuCount(run.Screen<MainScreen>()));
            // The purchase item is looked up by field name, so it must exist on the main screen in
            // trial mode.
            Assert.NotNull(GameRun.Get<MenuItem>(run.Screen<MainScreen>(), "purchaseGameMenuItem"));
        }

        [Fact]
        public void NewGameOpensCitySelectAndBReturnsToTheMainMenu()
        {
            GameRun.Play(NewGameAndBack);
        }

        private static IEnumerable NewGameAndBack(GameRun run)
        {
            foreach (object step in run.ToMainMenu()) yield return step;
            // Two passes show that returning with B leaves the main menu able to open city select
            // again.
            for (int time = 0; time < 2; time++)
            {
                foreach (object step in run.Choose(run.Screen<MainScreen>(), 0)) yield return step;
                foreach (object step in run.Until(() => run.Screen<SelectLevelScreen>() != null, 200, "city select")) yield return step;
                // The screen is fetched after the wait, because Choose only reports reaching city
                // select by the screen appearing.
                SelectLevelScreen select = run.Screen<SelectLevelScreen>();
                Assert.Null(run.Screen<MainScreen>());
                // Seven cities, with only the first enabled and selected, as for a player who has
                // not reached a later level.
                Assert.Equal(7, MenuCount(select));
                Assert.True(Item(select, 0).IsEnabled);
                Assert.False(Item(select, 1).IsEnabled);
                Assert.Equal(0, GameRun.SelectedIndex(select));

                // B backs out of city select, and the main screen is expected to replace it.
                foreach (object step in run.Press(Buttons.B)) yield return step;
                foreach (object step in run.Until(() => run.Screen<MainScreen>() != null, 200, "the main menu")) yield return step;
                Assert.Null(run.Screen<SelectLevelScreen>());
            }
        }

        [Fact]
        public void ALevelMovesFiresScoresAndAdvancesTheWave()
        {
            GameRun.Play(PlayALevel);
        }

        /// <summary>
        /// Drives one level: steering, thruster trails, a friendly satellite, restarting the tank
        /// manager, firing, a scoring hit, missiles and the next wave.
        /// </summary>
        private static IEnumerable PlayALevel(GameRun run)
        {
            foreach (object step in run.ToMainMenu()) yield return step;
            foreach (object step in run.ToLevel()) yield return step;
            GameScreen game = run.Screen<GameScreen>();
            TankObject tank = GameRun.Get<TankObject>(game, "tank");

            // The X position is taken just before each steer, so every comparison measures only
            // that movement.
            float x = tank.Position.X;
            foreach (object step in run.Steer(-1f, 20)) yield return step;
            Assert.True(tank.Position.X < x, "the left stick moves the ship left");
            x = tank.Position.X;
            foreach (object step in run.Steer(1f, 20)) yield return step;
            Assert.True(tank.Position.X > x, "and right");

            // held to one side, the ship keeps the thruster trails it began with
            foreach (float side in new[] { -1f, 1f })
            {
                // The stick is set directly instead of through Steer, so the trail can be watched
                // while the stick is still held.
                run.Axis(0, side);
                // The trail exists only while the ship is moving: it is awaited here, then must be
                // null again once the stick is released.
                foreach (object step in run.Until(() => tank.SmokeTrailThruster != null, 60, "the thruster trails")) yield return step;
                SmokeTrailParticleEngine trail = tank.SmokeTrailThruster;
                foreach (object step in run.Frames(5)) yield return step;
                // After 5 more frames held to the same side, the trail must be the same object,
                // not a new one made each frame.
                Assert.Same(trail, tank.SmokeTrailThruster);
                run.Axis(0, 0f);
                foreach (object step in run.Until(() => tank.SmokeTrailThruster == null, 60, "the ship at rest")) yield return step;
            }

            // a satellite entering the play field flashes in the safe zone
            FriendlyVehicleManager vehicles = GameRun.Get<FriendlyVehicleManager>(game, "friendlyVehicleManager");
            // Clearing the friendly vehicles, then letting one frame pass, leaves the launched
            // satellite as the only friendly vehicle.
            vehicles.RemoveAll();
            yield return null;
            FriendlyVehicleObject satellite = vehicles.CreateGameObject() as FriendlyVehicleObject;
            // Launches at (3, 0) moving along +X, so it is entering the play field when its colour
            // is followed.
            vehicles.LaunchFriendlyVehicle(satellite, new Vector2(3, 0), Vector2.UnitX, FriendlyVehicleType.Satellite);
            Assert.Contains(satellite, vehicles.GameObjects);
            foreach (object step in Flashes(run, () => satellite.Color)) yield return step;

            // the tank manager stopped and started again, as the game screen starts it: the ship still moves
            TankManager tanks = GameRun.Get<TankManager>(game, "tankManager");
            // Stop, Start and DisplayTank repeat the game screen's own start sequence. Steering
            // afterwards shows input still reaches the ship.
            tanks.Stop();
            tanks.Start();
            tanks.DisplayTank(tank);
            x = tank.Position.X;
            foreach (object step in run.Steer(-1f, 10)) yield return step;
            Assert.True(tank.Position.X < x, "the restarted manager moves the ship");

            BulletManager bullets = GameRun.Get<BulletManager>(game, "bulletManager");
            // The bullet pool must be empty before the right trigger (axis 5) is held.
            Assert.Empty(bullets.GameObjects);
            // The trigger is held only until the first bullet exists, then released, so the loop
            // below starts from a released trigger.
            run.Axis(5, 1f);
            foreach (object step in run.Until(() => bullets.GameObjects.Count > 0, 60, "a bullet")) yield return step;
            run.Axis(5, 0f);

            // shoot until a bullet hits: each hit scores and counts down the wave
            AsteroidManager asteroids = GameRun.Get<AsteroidManager>(game, "asteroidManager");
            // Fires until the score leaves 0, at most 150 shots. Each shot aims at the asteroid
            // with the largest Y.
            int remaining = game.AsteroidsRemaining;
            for (int shot = 0; game.Score == 0; shot++)
            {
                Assert.True(shot < 150, "no bullet hit an asteroid");
                AsteroidObject target = null;
                foreach (AsteroidObject asteroid in asteroids.GameObjects)
                    if (target == null || asteroid.Position2D.Y > target.Position2D.Y)
                        target = asteroid;
                if (target != null)
                    run.Axis(0, System.Math.Clamp((target.Position2D.X - tank.Position.X - 45) / 40f, -1f, 1f));
                foreach (object step in run.Pull(5)) yield return step;
            }
            // Releases the stick so the ship stands still for the checks that follow.
            run.Axis(0, 0f);
            // A scoring hit must also count the wave down.
            Assert.True(game.AsteroidsRemaining < remaining);

            MissileManager missiles = GameRun.Get<MissileManager>(game, "missileManager");
            // The upgrade manager is a public field on GameScreen, while the missile manager is
            // reached by reflection.
            UpgradeManager upgrades = game.upgradeManager;
            // With one missile left, the left trigger (axis 4) must launch exactly one missile and
            // leave zero.
            upgrades.MissilesRemaining = 1;
            foreach (object step in run.Pull(4)) yield return step;
            Assert.Equal(0, upgrades.MissilesRemaining);
            Assert.Single(missiles.GameObjects);
            // After that missile is gone, a second pull with none left must launch nothing.
            foreach (object step in run.Until(() => missiles.GameObjects.Count == 0, 300, "the missile gone")) yield return step;
            foreach (object step in run.Pull(4)) yield return step;
            Assert.Empty(missiles.GameObjects);

            // the last asteroid of the wave: the next wave begins
            game.AsteroidsRemaining = 0;
            foreach (object step in run.Until(() => game.CurrentLevel.CurrentWave.WaveNumber == 2, 60, "wave 2")) yield return step;
            Assert.Equal(35, game.AsteroidsRemaining);
        }

        /// <summary>Ends the current wave as its last asteroid would, and waits for the next wave or level to begin.</summary>
        private static IEnumerable EndWave(GameRun run, GameScreen game)
        {
            // The level object and wave number are saved first, so the wait below can tell when
            // either changes.
            Level level = game.CurrentLevel;
            int wave = level.CurrentWave.WaveNumber;
            // Waits for play (phase "Space") or for a new level's pause between fades. Either may
            // come first after the previous wave ended.
            foreach (object step in run.Until(() => GameRun.Phase(game) == "Space" || GameRun.Get<bool>(game, "isBetweenFades"), 1500, "play")) yield return step;
            if (GameRun.Phase(game) != "Space")
            {
                // a new level waits for A, as the first one does
                foreach (object step in run.BeginLevel()) yield return step;
            }
            // Zeroing the count acts like the last asteroid being hit. The wait then ends on a new
            // level object, a new wave number or game over, within 1500 frames.
            game.AsteroidsRemaining = 0;
            foreach (object step in run.Until(() => game.CurrentLevel != level || level.CurrentWave.WaveNumber != wave || game.IsGameOver, 1500, "the next wave")) yield return step;
        }

        /// <summary>
        /// Start opens the pause menu and removes the game screen from the active screens, as
        /// PauseAndContinue checks.
        /// </summary>
        private static IEnumerable Pause(GameRun run)
        {
            foreach (object step in run.Press(Buttons.Start)) yield return step;
            foreach (object step in run.Until(() => run.Screen<PauseScreen>() != null, 200, "the pause menu")) yield return step;
        }

        /// <summary>Chooses a menu item that asks first, and answers the message box with A.</summary>
        private static IEnumerable Confirm(GameRun run, Screen screen, int index)
        {
            foreach (object step in run.Choose(screen, index)) yield return step;
            foreach (object step in run.Until(() => run.Screen<MessageBox>() != null, 60, "the message box")) yield return step;
            // While the box is open, the screen that opened it is in TransitionOn, not Active.
            Assert.Equal(ScreenState.TransitionOn, screen.State);
            // The box gets 30 frames before A answers it, as every script here does before
            // answering a box.
            foreach (object step in run.Frames(30)) yield return step;
            foreach (object step in run.Press(Buttons.A)) yield return step;
        }

        [Fact]
        public void PauseContinuesTheSamePlayFieldRestartsAndQuits()
        {
            GameRun.Play(PauseAndContinue);
        }

        /// <summary>
        /// Pauses, opens Options and returns, then continues on the same play field; plays into the
        /// city wave, restarts and quits.
        /// </summary>
        private static IEnumerable PauseAndContinue(GameRun run)
        {
            foreach (object step in run.ToMainMenu()) yield return step;
            foreach (object step in run.ToLevel()) yield return step;
            GameScreen game = run.Screen<GameScreen>();
            TankManager tanks = GameRun.Get<TankManager>(game, "tankManager");
            AsteroidManager asteroids = GameRun.Get<AsteroidManager>(game, "asteroidManager");
            foreach (object step in run.Until(() => asteroids.GameObjects.Count > 0, 300, "asteroids")) yield return step;
            // One asteroid reference is kept to prove that continuing resumes the same play field,
            // not a rebuilt one.
            object asteroid = asteroids.GameObjects[0];

            foreach (object step in Pause(run)) yield return step;
            Assert.Null(run.Screen<GameScreen>());

            // Start while Options fades out: Options opens, the fade ends clear, and B returns to the pause menu
            PauseScreen pause = run.Screen<PauseScreen>();
            // Item 2 is Options. Selecting it starts the pause menu's fade out, and Start is
            // pressed during that fade.
            foreach (object step in run.Choose(pause, 2)) yield return step;
            Assert.True(pause.IsFadingOut);
            foreach (object step in run.Press(Buttons.Start)) yield return step;
            foreach (object step in run.Until(() => run.Screen<OptionsScreen>() != null, 200, "options")) yield return step;
            Assert.Null(run.Screen<GameScreen>());
            // The pause menu's fade colour is read by field name: its alpha must be 0, so no fade
            // remains over Options.
            Assert.Equal(0, GameRun.Get<Color>(pause, "fadeColor").A);
            foreach (object step in run.Frames(10)) yield return step;
            foreach (object step in run.Press(Buttons.B)) yield return step;
            // B must return to the very same PauseScreen instance, compared by reference.
            foreach (object step in run.Until(() => run.Screen<PauseScreen>() == pause, 200, "the pause menu")) yield return step;
            foreach (object step in run.Choose(pause, 0)) yield return step;
            // Item 0 continues: the original GameScreen instance must be back, with the pause menu
            // gone.
            foreach (object step in run.Until(() => run.Screen<GameScreen>() == game && run.Screen<PauseScreen>() == null, 200, "the play field")) yield return step;
            Assert.Single(tanks.GameObjects);
            Assert.Contains(asteroid, asteroids.GameObjects);
            // Music must be playing again after continuing.
            Assert.Equal(Microsoft.Xna.Framework.Media.MediaState.Playing, Microsoft.Xna.Framework.Media.MediaPlayer.State);

            // on through the space waves and into the city: the ship leaves space and lands
            while (game.CurrentLevel.CurrentWave.Type == WaveType.Space)
                foreach (object step in EndWave(run, game)) yield return step;
            // The phase is named "Space" during the city wave too, so this waits for the city wave
            // to start play.
            foreach (object step in run.Until(() => GameRun.Phase(game) == "Space", 1500, "the city wave")) yield return step;
            // The city wave is wave 6.
            Assert.Equal(6, game.CurrentLevel.CurrentWave.WaveNumber);

            foreach (object step in Pause(run)) yield return step;
            // Item 1 restarts after its confirmation box. The result must be a new GameScreen back
            // at wave 1.
            foreach (object step in Confirm(run, run.Screen<PauseScreen>(), 1)) yield return step;
            foreach (object step in run.Until(() => run.Screen<GameScreen>() != null, 300, "the restarted level")) yield return step;
            Assert.NotSame(game, run.Screen<GameScreen>());
            Assert.Equal(1, run.Screen<GameScreen>().CurrentLevel.CurrentWave.WaveNumber);

            foreach (object step in run.Frames(30)) yield return step;
            foreach (object step in Pause(run)) yield return step;
            // Item 3 quits after confirmation, to the main menu with no game screen left.
            foreach (object step in Confirm(run, run.Screen<PauseScreen>(), 3)) yield return step;
            foreach (object step in run.Until(() => run.Screen<MainScreen>() != null, 300, "the main menu")) yield return step;
            Assert.Null(run.Screen<GameScreen>());
        }

        [Fact]
        public void OptionsChangeTheLevelsAndShowTheControllerLayout()
        {
            GameRun.Play(Options);
        }

        /// <summary>
        /// Changes sound and music with the D-pad, visits the controller layout, and checks that
        /// leaving Options stores the new level.
        /// </summary>
        private static IEnumerable Options(GameRun run)
        {
            foreach (object step in run.ToMainMenu()) yield return step;
            // Levels are read before changing them, so the asserts hold for any starting value
            // that can move one step.
            int sound = run.AstroSmash.SoundLevel, music = run.AstroSmash.MusicLevel;
            foreach (object step in run.Choose(run.Screen<MainScreen>(), 1)) yield return step;
            foreach (object step in run.Until(() => run.Screen<OptionsScreen>() != null, 200, "options")) yield return step;
            OptionsScreen options = run.Screen<OptionsScreen>();
            Assert.Null(run.Screen<MainScreen>());

            // Right on the first row raises sound by one. Down then left on the second row lowers
            // music by one.
            foreach (object step in run.Press(Buttons.DPadRight)) yield return step;
            Assert.Equal(sound + 1, run.AstroSmash.SoundLevel);
            foreach (object step in run.Press(Buttons.DPadDown)) yield return step;
            foreach (object step in run.Press(Buttons.DPadLeft)) yield return step;
            Assert.Equal(music - 1, run.AstroSmash.MusicLevel);

            // Item 2 opens the controller layout; B returns to Options, and a second B returns to
            // the main menu.
            foreach (object step in run.Choose(options, 2)) yield return step;
            foreach (object step in run.Until(() => run.Screen<ControllerLayoutScreen>() != null, 200, "the controller layout")) yield return step;
            foreach (object step in run.Frames(10)) yield return step;
            foreach (object step in run.Press(Buttons.B)) yield return step;
            foreach (object step in run.Until(() => run.Screen<OptionsScreen>() != null, 200, "options again")) yield return step;
            Assert.Null(run.Screen<ControllerLayoutScreen>());

            foreach (object step in run.Frames(10)) yield return step;
            foreach (object step in run.Press(Buttons.B)) yield return step;
            foreach (object step in run.Until(() => run.Screen<MainScreen>() != null, 200, "the main menu")) yield return step;
            Assert.Null(run.Screen<OptionsScreen>());
            // After leaving Options, the save data in memory holds the raised sound level.
            Assert.Equal(sound + 1, run.AstroSmash.PreviousSaveGameData.SoundLevel);
        }

        /// <summary>Drops an acid drop on the ship, once it can be hit again.</summary>
        private static IEnumerable HitTheShip(GameRun run, GameScreen game)
        {
            // UpdateColorRequired is true while the ship flashes from a hit, so the drop is made
            // only once it can count again.
            TankObject tank = GameRun.Get<TankObject>(game, "tank");
            foreach (object step in run.Until(() => !tank.UpdateColorRequired, 600, "the ship to be hit again")) yield return step;
            // The drop is placed at the ship position plus (45, 10), the same 45 offset that
            // PlayALevel's aiming subtracts.
            AcidDropObject drop = game.acidDropManager.CreateGameObject() as AcidDropObject;
            drop.Position = tank.Position + new Vector2(45, 10);
            game.acidDropManager.DropAcidDrop(drop);
        }

        /// <summary>Loses the ship's last life to an acid drop dropped on it.</summary>
        private static IEnumerable LoseTheLastLife(GameRun run, GameScreen game)
        {
            // The private lives field is set to 1, so this one hit ends the game.
            GameRun.Set(game, "lives", 1);
            foreach (object step in HitTheShip(run, game)) yield return step;
            // Game over must follow the hit within 120 frames; the game-over screen may take up to
            // 900.
            foreach (object step in run.Until(() => game.IsGameOver, 120, "the ship hit")) yield return step;
            foreach (object step in run.Until(() => run.Screen<GameOverScreen>() != null, 900, "the game-over screen")) yield return step;
        }

        [Fact]
        public void LosingTheLastLifeShowsGameOverWithTheScore()
        {
            GameRun.Play(GameOver);
        }

        /// <summary>
        /// Sets a score, shows a hit ship flashing, ends the game twice: once to retry, once to
        /// leave for the main menu.
        /// </summary>
        private static IEnumerable GameOver(GameRun run)
        {
            foreach (object step in run.ToMainMenu()) yield return step;
            foreach (object step in run.ToLevel()) yield return step;
            GameScreen game = run.Screen<GameScreen>();
            // A known score written by field name lets the game-over screen and the high score be
            // compared with it.
            GameRun.Set(game, "score", 1234);

            // a hit ship flashes
            TankObject tank = GameRun.Get<TankObject>(game, "tank");
            // With lives unchanged this hit does not end the game, so the ship's flash can be
            // followed.
            foreach (object step in HitTheShip(run, game)) yield return step;
            foreach (object step in run.Until(() => tank.UpdateColorRequired, 120, "the ship hit")) yield return step;
            foreach (object step in Flashes(run, () => tank.Color)) yield return step;

            foreach (object step in LoseTheLastLife(run, game)) yield return step;
            GameOverScreen over = run.Screen<GameOverScreen>();
            Assert.Equal(1234, GameRun.Get<int>(over, "score"));
            // The high score in the in-memory save data must take the game's score.
            Assert.Equal(1234, run.AstroSmash.PreviousSaveGameData.HighScore);

            // Item 0 restarts at level 1 on a new game screen. That screen waits for A, hence
            // BeginLevel before the second loss.
            foreach (object step in run.Choose(over, 0)) yield return step;
            foreach (object step in run.Until(() => run.Screen<GameScreen>() != null, 300, "the restarted level")) yield return step;
            Assert.Null(run.Screen<GameOverScreen>());
            game = run.Screen<GameScreen>();
            Assert.Equal(1, game.CurrentLevel.LevelNumber);

            foreach (object step in run.BeginLevel()) yield return step;
            foreach (object step in LoseTheLastLife(run, game)) yield return step;
            // Item 1 on the game-over screen leads to the main menu.
            foreach (object step in run.Choose(run.Screen<GameOverScreen>(), 1)) yield return step;
            foreach (object step in run.Until(() => run.Screen<MainScreen>() != null, 300, "the main menu")) yield return step;
        }

        [Fact]
        public void TrialAsksToBuyFromTheMenuAfterLevelTwoAndOnLeaving()
        {
            GameRun.Play(Trial);
        }

        /// <summary>
        /// Trial mode starts on, and only the test assembly can turn it off through the internal
        /// setter.
        /// </summary>
        private static IEnumerable Trial(GameRun run)
        {
            Assert.True(Guide.IsTrialMode);
            foreach (object step in run.ToMainMenu()) yield return step;
            MainScreen main = run.Screen<MainScreen>();
            // Item 2 on the trial main menu opens a purchase box. While it is open, the main
            // screen is InputDisabled.
            foreach (object step in run.Choose(main, 2)) yield return step;
            foreach (object step in run.Until(() => run.Screen<MessageBox>() != null, 60, "the purchase box")) yield return step;
            Assert.Equal(ScreenState.InputDisabled, main.State);
            foreach (object step in run.Frames(30)) yield return step;
            foreach (object step in run.Press(Buttons.X)) yield return step;
            foreach (object step in run.Until(() => main.State == ScreenState.Active, 120, "the main menu")) yield return step;
            Assert.True(Guide.IsTrialMode);

            foreach (object step in run.ToLevel()) yield return step;
            GameScreen game = run.Screen<GameScreen>();
            // Ends waves until level 2 has a WaveCount of zero. The next zeroed count ends the
            // last wave trial play allows.
            while (game.CurrentLevel.LevelNumber < 2 || game.CurrentLevel.WaveCount > 0)
                foreach (object step in EndWave(run, game)) yield return step;
            foreach (object step in run.Until(() => GameRun.Phase(game) == "Space", 1500, "the last wave")) yield return step;
            game.AsteroidsRemaining = 0;
            // At the end of that wave a purchase box appears. Answering it with A leads to the
            // game-over screen.
            foreach (object step in run.Until(() => run.Screen<MessageBox>() != null, 900, "the purchase box")) yield return step;
            foreach (object step in run.Frames(30)) yield return step;
            foreach (object step in run.Press(Buttons.A)) yield return step;
            foreach (object step in run.Until(() => run.Screen<GameOverScreen>() != null, 900, "the game-over screen")) yield return step;
            // The save data's level stays 0 after trial play past level 1.
            Assert.Equal(0, run.AstroSmash.PreviousSaveGameData.CurrentLevel);

            foreach (object step in run.Choose(run.Screen<GameOverScreen>(), 1)) yield return step;
            foreach (object step in run.Until(() => run.Screen<MainScreen>() != null, 300, "the main menu")) yield return step;
            // Item 3 on the trial main menu asks to buy before leaving.
            foreach (object step in run.Choose(run.Screen<MainScreen>(), 3)) yield return step;
            foreach (object step in run.Until(() => run.Screen<MessageBox>() != null, 60, "the purchase box")) yield return step;
            foreach (object step in run.Frames(30)) yield return step;
            // Exits marks the exit as expected. Main then returns 0 although the script never
            // finishes, and any frames beyond 300 throw.
            foreach (object step in run.Exits(run.Press(Buttons.A))) yield return step;
        }

        [Fact]
        public void UpgradeTipsShowAndXTurnsThemOff()
        {
            GameRun.Play(UpgradeTips);
        }

        /// <summary>
        /// Makes the upgrade manager drop an upgrade of the given type onto the ship, then waits
        /// for the tip box.
        /// </summary>
        private static IEnumerable CatchUpgrade(GameRun run, GameScreen game, UpgradeType type)
        {
            TankObject tank = GameRun.Get<TankObject>(game, "tank");
            UpgradeObject upgrade = null;
            // CreateGameObject may hand back something that is not an UpgradeObject, or null, so
            // it is called until one comes back.
            while (upgrade == null)
                upgrade = game.upgradeManager.CreateGameObject() as UpgradeObject;
            upgrade.Type = type;
            upgrade.Position = tank.Position;
            // Starts at the ship's position moving along +Y, so it reaches the ship.
            upgrade.Direction = new Microsoft.Xna.Framework.Vector2(0f, 1f);
            game.upgradeManager.DropUpgrade(upgrade);
            foreach (object step in run.Until(() => run.Screen<MessageBox>() != null, 120, "the tip")) yield return step;
            // While a tip is shown, the game screen is InputDisabled.
            Assert.Equal(ScreenState.InputDisabled, game.State);
            foreach (object step in run.Frames(30)) yield return step;
        }

        private static IEnumerable UpgradeTips(GameRun run)
        {
            foreach (object step in run.ToMainMenu()) yield return step;
            foreach (object step in run.ToLevel()) yield return step;
            GameScreen game = run.Screen<GameScreen>();

            foreach (object step in CatchUpgrade(run, game, UpgradeType.Missile)) yield return step;
            // OpenSound is cleared before A closes the box.
            run.Screen<MessageBox>().OpenSound = null; // closing plays the close sound
            foreach (object step in run.Press(Buttons.A)) yield return step;
            foreach (object step in run.Until(() => game.State == ScreenState.Active, 120, "play")) yield return step;
            // Answering with A keeps tips on; answering with X turns them off in the save data.
            Assert.True(run.AstroSmash.PreviousSaveGameData.ShowUpgradeTips);

            foreach (object step in CatchUpgrade(run, game, UpgradeType.Scope)) yield return step;
            foreach (object step in run.Press(Buttons.X)) yield return step;
            foreach (object step in run.Until(() => game.State == ScreenState.Active, 120, "play")) yield return step;
            Assert.False(run.AstroSmash.PreviousSaveGameData.ShowUpgradeTips);

            // the right stick aims the laser scope, brightest in its middle row
            LaserScopeManager scopes = GameRun.Get<LaserScopeManager>(game, "laserScopeManager");
            // Right stick Y (axis 3) pushed to -1 until the scope manager reports initialized,
            // then centred again.
            run.Axis(3, -1f);
            foreach (object step in run.Until(() => scopes.IsInitialized, 60, "the laser scope")) yield return step;
            run.Axis(3, 0f);
            // The beam texture is copied to an array row by row, so row r starts at index Width *
            // r. With Height 5, the middle row starts at Width * 2.
            Texture2D beam = GameRun.Get<LaserScopeObject>(game, "laserScope").Texture;
            Color[] colors = new Color[beam.Width * beam.Height];
            beam.GetData(colors);
            // The first pixel of the middle row is fully red (255). The first pixels of the last
            // and first rows share one red value.
            Assert.Equal(255, colors[beam.Width * (beam.Height / 2)].R);
            Assert.Equal(colors[0].R, colors[beam.Width * (beam.Height - 1)].R);
        }

        [Fact]
        public void TheFullVersionSavesOnLeavingAndLoadsAtTheNextStart()
        {
            // The three runs share one save folder through the XDG_DATA_HOME they inherit.
            // Deleting the file first makes the trial run's result mean something.
            if (File.Exists(GameRun.SaveFile))
                File.Delete(GameRun.SaveFile);
            // The order matters: trial writes nothing, the full version writes on exit, and the
            // third run reads what the second wrote.
            GameRun.Play(TrialSavesNothing);
            Assert.False(File.Exists(GameRun.SaveFile));
            GameRun.Play(FullVersionSavesAndExits);
            Assert.True(File.Exists(GameRun.SaveFile));
            GameRun.Play(FullVersionLoads);
        }

        private static IEnumerable TrialSavesNothing(GameRun run)
        {
            foreach (object step in run.ToMainMenu()) yield return step;
            // Sets a level in memory before leaving, so if the trial version did save on exit, a
            // file would appear.
            run.AstroSmash.PreviousSaveGameData.CurrentLevel = 3;
            foreach (object step in run.Choose(run.Screen<MainScreen>(), 3)) yield return step;
            foreach (object step in run.Until(() => run.Screen<MessageBox>() != null, 60, "the purchase box")) yield return step;
            foreach (object step in run.Frames(30)) yield return step;
            foreach (object step in run.Exits(run.Press(Buttons.A))) yield return step;
        }

        private static IEnumerable FullVersionSavesAndExits(GameRun run)
        {
            // Set before the main menu is reached, so the menu is built without the purchase item:
            // three items, not four.
            Guide.IsTrialMode = false;
            foreach (object step in run.ToMainMenu()) yield return step;
            Assert.Equal(3, MenuCount(run.Screen<MainScreen>()));
            foreach (object step in run.ToLevel()) yield return step;
            GameScreen game = run.Screen<GameScreen>();
            while (game.CurrentLevel.LevelNumber < 2)
                foreach (object step in EndWave(run, game)) yield return step;
            // Reaching level 2 stores 1 as the save's CurrentLevel. The sound level set in memory
            // next must also reach the file.
            Assert.Equal(1, run.AstroSmash.PreviousSaveGameData.CurrentLevel);
            run.AstroSmash.PreviousSaveGameData.SoundLevel = 2;

            foreach (object step in Pause(run)) yield return step;
            foreach (object step in Confirm(run, run.Screen<PauseScreen>(), 3)) yield return step;
            foreach (object step in run.Until(() => run.Screen<MainScreen>() != null, 300, "the main menu")) yield return step;
            // Moves to item 2 without selecting it; the A pressed under Exits selects it and the
            // game must exit by itself.
            foreach (object step in run.Choose(run.Screen<MainScreen>(), 2, false)) yield return step;
            foreach (object step in run.Exits(run.Press(Buttons.A))) yield return step;
        }

        private static IEnumerable FullVersionLoads(GameRun run)
        {
            // Each process starts in trial mode again, so the full version is switched on once
            // more.
            Guide.IsTrialMode = false;
            foreach (object step in run.ToMainMenu()) yield return step;
            // Values written by the previous run: level 1 and sound level 2.
            Assert.Equal(1, run.AstroSmash.PreviousSaveGameData.CurrentLevel);
            Assert.Equal(2, run.AstroSmash.SoundLevel);
            foreach (object step in run.Choose(run.Screen<MainScreen>(), 0)) yield return step;
            foreach (object step in run.Until(() => run.Screen<SelectLevelScreen>() != null, 200, "city select")) yield return step;
            SelectLevelScreen select = run.Screen<SelectLevelScreen>();
            // With level 1 saved, city 1 is enabled and selected on entry, and city 2 is not.
            Assert.True(Item(select, 1).IsEnabled);
            Assert.False(Item(select, 2).IsEnabled);
            Assert.Equal(1, GameRun.SelectedIndex(select));

            // a truncated save loads as a new one
            File.WriteAllText(GameRun.SaveFile, File.ReadAllText(GameRun.SaveFile).Substring(0, 60));
            run.AstroSmash.LoadGameData();
            Assert.Equal(0, run.AstroSmash.PreviousSaveGameData.CurrentLevel);
        }
    }
}
