using System.Collections;
using System.Collections.ObjectModel;
using System.IO;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using TorvoDor.AstroSmash;
using TorvoDor.GameLibrary;
using TorvoDor.GameLibrary.Controls;
using Xunit;

namespace AstroSmash.Tests
{
    /// <summary>One test a job a player has, each played through the real game with a gamepad.</summary>
    public class JobTests
    {
        private static int MenuCount(Screen screen)
        {
            return GameRun.Get<Collection<MenuItem>>(GameRun.Get<Menu>(screen, "menu"), "items").Count;
        }

        private static MenuItem Item(Screen screen, int index)
        {
            return GameRun.Get<Collection<MenuItem>>(GameRun.Get<Menu>(screen, "menu"), "items")[index];
        }

        [Fact]
        public void StartShowsTheTitleThenPressStartSignsInToTheMainMenu()
        {
            GameRun.Play(StartAndSignIn);
        }

        private static IEnumerable StartAndSignIn(GameRun run)
        {
            foreach (object step in run.Until(() => run.Screen<MainScreen>() != null, 300, "the title screen")) yield return step;
            foreach (object step in run.Frames(30)) yield return step;
            Assert.NotNull(run.Screen<BackgroundScreen>());
            Assert.NotEmpty(GameRun.Get<AsteroidManager>(run.Screen<BackgroundScreen>(), "asteroidManager").GameObjects);
            Assert.Equal(1, MenuCount(run.Screen<MainScreen>()));
            Assert.False(run.AstroSmash.IsPlayerIndexSet);

            foreach (object step in run.ToMainMenu()) yield return step;
            Assert.Equal(Gamer.SignedInGamers[run.AstroSmash.PlayerIndex].Gamertag, run.AstroSmash.SignedInGamer.Gamertag);
            Assert.Equal(4, MenuCount(run.Screen<MainScreen>()));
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
            for (int time = 0; time < 2; time++)
            {
                foreach (object step in run.Choose(run.Screen<MainScreen>(), 0)) yield return step;
                foreach (object step in run.Until(() => run.Screen<SelectLevelScreen>() != null, 200, "city select")) yield return step;
                SelectLevelScreen select = run.Screen<SelectLevelScreen>();
                Assert.Null(run.Screen<MainScreen>());
                Assert.Equal(7, MenuCount(select));
                Assert.True(Item(select, 0).IsEnabled);
                Assert.False(Item(select, 1).IsEnabled);
                Assert.Equal(0, GameRun.SelectedIndex(select));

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

        private static IEnumerable PlayALevel(GameRun run)
        {
            foreach (object step in run.ToMainMenu()) yield return step;
            foreach (object step in run.ToLevel()) yield return step;
            GameScreen game = run.Screen<GameScreen>();
            TankObject tank = GameRun.Get<TankObject>(game, "tank");
            foreach (object step in run.Until(() => !GameRun.Get<bool>(game, "isReachSpaceAnimationRunning"), 600, "the ship in place")) yield return step;

            float x = tank.Position.X;
            foreach (object step in run.Steer(-1f, 20)) yield return step;
            Assert.True(tank.Position.X < x, "the left stick moves the ship left");
            x = tank.Position.X;
            foreach (object step in run.Steer(1f, 20)) yield return step;
            Assert.True(tank.Position.X > x, "and right");

            BulletManager bullets = GameRun.Get<BulletManager>(game, "bulletManager");
            Assert.Empty(bullets.GameObjects);
            run.Axis(5, 1f);
            foreach (object step in run.Until(() => bullets.GameObjects.Count > 0, 60, "a bullet")) yield return step;
            run.Axis(5, 0f);

            // shoot until a bullet hits: each hit scores and counts down the wave
            AsteroidManager asteroids = GameRun.Get<AsteroidManager>(game, "asteroidManager");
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
            run.Axis(0, 0f);
            Assert.True(game.AsteroidsRemaining < remaining);

            MissileManager missiles = GameRun.Get<MissileManager>(game, "missileManager");
            UpgradeManager upgrades = game.upgradeManager;
            upgrades.MissilesRemaining = 1;
            foreach (object step in run.Pull(4)) yield return step;
            Assert.Equal(0, upgrades.MissilesRemaining);
            Assert.Single(missiles.GameObjects);
            foreach (object step in run.Until(() => missiles.GameObjects.Count == 0, 300, "the missile gone")) yield return step;
            foreach (object step in run.Pull(4)) yield return step;
            Assert.Empty(missiles.GameObjects);

            // the last asteroid of the wave: the next wave begins
            game.AsteroidsRemaining = 0;
            foreach (object step in run.Until(() => game.CurrentLevel.CurrentWave.WaveNumber == 2, 60, "wave 2")) yield return step;
            Assert.Equal(35, game.AsteroidsRemaining);
        }
    }
}
