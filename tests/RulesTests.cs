/*
 * Checks rules the game depends on against its real objects while it runs. Each scenario is an
 * iterator passed to GameRun.Play. Its yields let the game advance before the next assertion.
 * GameRun.Get reads private fields by name so the test can reach managers and collections the
 * screens do not expose. Test state that is changed mid-scenario, such as screen states, models,
 * stick axes and held keys, is put back before the scenario moves on. The random-sign test is the
 * only one that runs without a game.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.IO;
using System.Linq;
using System.Collections.ObjectModel;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Input;
using TorvoDor.AstroSmash;
using TorvoDor.GameLibrary;
using TorvoDor.GameLibrary.Controls;
using Xunit;

namespace AstroSmash.Tests
{
    /// <summary>The rules the jobs rest on, on the game's own objects in a running game.</summary>
    public class RulesTests
    {
        [Fact]
        public void CollisionsBetween2DAnd3DObjects()
        {
            GameRun.Play(Collisions);
        }

        private static IEnumerable Collisions(GameRun run)
        {
            foreach (object step in run.ToMainMenu()) yield return step;
            foreach (object step in run.ToLevel()) yield return step;
            GameScreen game = run.Screen<GameScreen>();
            AsteroidManager asteroids = GameRun.Get<AsteroidManager>(game, "asteroidManager");
            // Two asteroids are needed, one as the subject and one as the thing it hits, so the
            // test waits for the manager to spawn them, giving up after the limit with the quoted
            // label.
            foreach (object step in run.Until(() => asteroids.GameObjects.Count >= 2, 600, "two asteroids")) yield return step;

            // the first asteroid alone in the middle, the others far away: it collides with none, nor with itself
            for (int i = 0; i < asteroids.GameObjects.Count; i++)
                ((AsteroidObject)asteroids.GameObjects[i]).Position = new Vector3(i == 0 ? 0 : 3000 + 500 * i, 0, 0);
            // Every asteroid has just been placed at x = 3000 + 500·i, except index 0 at the
            // origin, so the second sits at 3500 and nothing overlaps the first.
            AsteroidObject first = (AsteroidObject)asteroids.GameObjects[0], second = (AsteroidObject)asteroids.GameObjects[1];
            GameObject3D hit;
            // The first asteroid is itself in the list being searched, so this proves IsCollision
            // skips the object it is given.
            Assert.False(asteroids.IsCollision(first, out hit));
            // An offset of about 7 units along the diagonal puts the two spheres well inside each
            // other.
            second.Position = first.Position + new Vector3(5, 5, 0);
            Assert.True(asteroids.IsCollision(first, out hit), "two asteroids together");
            Assert.Same(second, hit);
            // The helper's sphere test must agree with the manager on the same pair.
            Assert.True(Helpers.AreObjectsCollided(first, second), "their spheres");

            // a bullet over an asteroid hits it; away from it, nothing
            BulletManager bullets = GameRun.Get<BulletManager>(game, "bulletManager");
            BulletObject bullet = bullets.CreateGameObject() as BulletObject;
            // The second asteroid is moved off to x = 3000 so a bullet at the origin can only hit
            // the first.
            second.Position = new Vector3(3000, 0, 0);
            // The bullet is a 2D object, so it is placed on the first asteroid's projected
            // Position2D rather than its 3D position.
            bullet.Position = first.Position2D;
            Assert.True(asteroids.IsCollision(bullet, out hit), "a bullet on an asteroid");
            Assert.Same(first, hit);
            bullet.Position = first.Position2D + new Vector2(300, 0);
            Assert.False(asteroids.IsCollision(bullet));

            // an acid drop on the middle of the ship: the 2D manager finds it, and not once it is away
            TankManager tanks = GameRun.Get<TankManager>(game, "tankManager");
            // The tank is read from its own private field, and the assertion below requires the
            // manager to report that same instance.
            TankObject tank = GameRun.Get<TankObject>(game, "tank");
            AcidDropObject drop = game.acidDropManager.CreateGameObject() as AcidDropObject;
            GameObject2D tankHit;
            // An offset of (45, 10) from the ship's position is meant to land on its body.
            drop.Position = tank.Position + new Vector2(45, 10);
            Assert.True(tanks.IsCollision(drop, out tankHit), "an acid drop on the ship");
            Assert.Same(tank, tankHit);
            // Moving 400 up and left puts the drop clear of the ship.
            drop.Position = tank.Position - new Vector2(400, 400);
            Assert.False(tanks.IsCollision(drop));

            // a model whose mesh lies off its origin: the object's sphere is the mesh's alone
            Model model = first.Model;
            // The mesh has no parts, only a sphere of radius 10 centred at x = 100, away from the
            // model's origin.
            ModelMesh mesh = new ModelMesh(run.AstroSmash.GraphicsDevice, new List<ModelMeshPart>());
            mesh.BoundingSphere = new BoundingSphere(new Vector3(100, 0, 0), 10);
            first.Model = new Model(run.AstroSmash.GraphicsDevice, new List<ModelBone> { new ModelBone() }, new List<ModelMesh> { mesh });
            BoundingSphere merged = first.UntransformedMergedBoundingSphere;
            first.Model = model;
            // With a single mesh, the merge must return that sphere unchanged, not one grown to
            // include the origin.
            Assert.Equal(mesh.BoundingSphere, merged);
        }

        [Fact]
        public void ScreenStatesDecideDrawingUpdatingMenusSkipDisabledItemsAndHeldKeysActOnce()
        {
            GameRun.Play(ScreenStates);
        }

        private static IEnumerable ScreenStates(GameRun run)
        {
            // Start held down on the title screen signs the player in as one press, not one a frame
            foreach (object step in run.Until(() => run.Screen<MainScreen>() != null, 300, "the title screen")) yield return step;
            MainScreen title = run.Screen<MainScreen>();
            // InputDisabled keeps the title screen from acting on Start itself (its CanUpdate is
            // false, as checked below), so only InputHelper's edge detection is tested.
            title.State = ScreenState.InputDisabled;
            foreach (object step in run.Hold(Buttons.Start, true)) yield return step;
            Assert.True(InputHelper.IsGamePadStartPressed);
            yield return null;
            // Start is still held one frame later, yet it no longer counts as pressed.
            Assert.False(InputHelper.IsGamePadStartPressed, "Start held is pressed once");
            foreach (object step in run.Hold(Buttons.Start, false)) yield return step;
            title.State = ScreenState.Active;

            foreach (object step in run.ToMainMenu()) yield return step;
            MainScreen main = run.Screen<MainScreen>();
            // These two states draw the screen but take no input.
            foreach (ScreenState state in new[] { ScreenState.InputDisabled, ScreenState.TransitionOn })
            {
                main.State = state;
                Assert.True(main.CanDraw && !main.CanUpdate, state + " draws and takes no input");
            }
            foreach (ScreenState state in new[] { ScreenState.Hidden, ScreenState.TransitionOff, ScreenState.Paused })
            {
                main.State = state;
                Assert.False(main.CanDraw || main.CanUpdate, state + " neither draws nor updates");
            }
            main.State = ScreenState.Active;

            // a disabled item is passed over going up and down
            foreach (object step in run.Choose(main, 3, false)) yield return step;
            // Disabling index 2 through the menu's private item list leaves it between the
            // selected item 3 and item 1.
            GameRun.Get<Collection<MenuItem>>(GameRun.Get<Menu>(main, "menu"), "items")[2].IsEnabled = false;
            foreach (object step in run.Press(Buttons.DPadUp)) yield return step;
            // Going up from 3 passes over the disabled 2 and lands on 1. Going down from 1 passes
            // over it again to 3.
            Assert.Equal(1, GameRun.SelectedIndex(main));
            foreach (object step in run.Press(Buttons.DPadDown)) yield return step;
            Assert.Equal(3, GameRun.SelectedIndex(main));

            // an item added after one is removed takes the next place below the others
            Menu menu = new Menu(run.AstroSmash);
            Assert.Null(menu.SelectedItem);
            menu.Position = new Vector2(500, 500);
            for (int i = 0; i < 3; i++)
                menu.Add(new MenuItem(run.AstroSmash, "Images/MenuItemOptionsSelected", "Images/MenuItemOptions", null));
            Collection<MenuItem> items = GameRun.Get<Collection<MenuItem>>(menu, "items");
            float spacing = items[1].Position.Y - items[0].Position.Y;
            // Removing the last item leaves two. The new item must then go one spacing below
            // items[1]: with items at Y and Y + s, it lands at Y + 2s.
            menu.Remove(items[2]);
            menu.Add(new MenuItem(run.AstroSmash, "Images/MenuItemOptionsSelected", "Images/MenuItemOptions", null));
            Assert.Equal(items[1].Position.Y + spacing, items[2].Position.Y);

            // the right stick pushed straight up is active
            run.Axis(3, -1f);
            foreach (object step in run.Until(() => GamePad.GetState(PlayerIndex.One).ThumbSticks.Right.Y > 0.5f, 60, "the right stick")) yield return step;
            // One more frame lets InputHelper take in the new stick state.
            yield return null;
            Assert.True(InputHelper.IsGamePadRightTSActive);
            run.Axis(3, 0f);

            // Alt+Enter held for several frames toggles full screen once, and again once pressed anew
            List<Keys> keys = (List<Keys>)typeof(Keyboard).GetField("_keys", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            keys.AddRange(new[] { Keys.LeftAlt, Keys.Enter });
            Assert.True(InputHelper.IsFullScreenTogglePressed);
            // Both reads happen while Alt+Enter is still held, and each must be false after the
            // first true.
            Assert.False(InputHelper.IsFullScreenTogglePressed || InputHelper.IsFullScreenTogglePressed);
            keys.Remove(Keys.Enter);
            // Reading once with Enter released re-arms the toggle, so pressing Enter again reports
            // true.
            Assert.False(InputHelper.IsFullScreenTogglePressed);
            keys.Add(Keys.Enter);
            Assert.True(InputHelper.IsFullScreenTogglePressed);
            // The list is static, so clearing it keeps these keys from staying held for the rest
            // of the game.
            keys.Clear();

            // a closed screen is dropped by the screen manager and unloaded by the game
            main.Close();
            // One frame is needed before the manager drops the closed screen and the game clears
            // its mainScreen field.
            yield return null;
            Assert.False(run.AstroSmash.ScreenManager.Exists(main));
            Assert.Null(GameRun.Get<MainScreen>(run.AstroSmash, "mainScreen"));
        }

        [Fact]
        public void RandomSignsAreEvenlySplit()
        {
            int negatives = 0, negativeTypes = 0;
            for (int i = 0; i < 1000000; i++)
            {
                negatives += RandomizationHelper.GetRandomSign() < 0 ? 1 : 0;
                negativeTypes += RandomizationHelper.GetRandomSignType() == SignType.Negative ? 1 : 0;
            }
            // With a million fair draws the standard deviation is 500, so ±5000 around 500000 is
            // ten deviations wide.
            Assert.InRange(negatives, 495000, 505000);
            Assert.InRange(negativeTypes, 495000, 505000);
        }

        [Fact]
        public void TheChosenCityFeedsItsLevelAndFirstWaveToTheGameScreen()
        {
            GameRun.Play(LevelData);
        }

        private static IEnumerable LevelData(GameRun run)
        {
            foreach (object step in run.ToMainMenu()) yield return step;
            // Save level 2 is the third level, so its LevelNumber is 3.
            run.AstroSmash.PreviousSaveGameData.CurrentLevel = 2;
            foreach (object step in run.ToLevel(2)) yield return step;
            GameScreen game = run.Screen<GameScreen>();
            Assert.Equal(3, game.CurrentLevel.LevelNumber);
            Assert.Equal("New York", game.CurrentLevel.LevelName);
            Assert.Equal(1, game.CurrentLevel.CurrentWave.WaveNumber);
            Assert.Equal(WaveType.Space, game.CurrentLevel.CurrentWave.Type);
            // The remaining count starts at the first wave's criteria.
            Assert.Equal(game.CurrentLevel.CurrentWave.Criteria, game.AsteroidsRemaining);
            // The content manager caches loaded assets, so loading the wave's texture name again
            // must give the very instance the screen holds.
            Assert.Same(run.AstroSmash.Content.Load<Texture2D>(game.CurrentLevel.CurrentWave.TextureName), GameRun.Get<Texture2D>(game, "gameScreenBackgroundTexture"));
            Assert.Equal(game.CurrentLevel.MaxMissiles, game.upgradeManager.MaxMissiles);
            Assert.Equal(game.CurrentLevel.LevelName, GameRun.Get<SafeAreaObject>(game, "cityNameSafeAreaObject").Text);
        }

        [Fact]
        public void EveryAssetOfTheContentProjectLoads()
        {
            GameRun.Play(Content);
        }

        private static IEnumerable Content(GameRun run)
        {
            // One yield lets the running game exist before assets are loaded through it.
            yield return null;
            // Four levels up from the build output lead back to the project folder that holds the
            // content project.
            string project = Path.Combine(AppContext.BaseDirectory, "..", "..", "..", "..", "Content", "Content.mgcb");
            int count = 0;
            foreach (string line in File.ReadAllLines(project))
            {
                // Only /build: and /copy: lines name assets. Every other line is a setting.
                if (!line.StartsWith("/build:") && !line.StartsWith("/copy:"))
                    continue;
                // When a line holds "source;link", the part after the last semicolon is the asset
                // path. A single path is used as is.
                string asset = line.Substring(line.IndexOf(':') + 1).Split(';').Last();
                // Dropping the extension gives the name that Content.Load expects.
                string name = Path.ChangeExtension(asset, null);
                switch (Path.GetExtension(asset))
                {
                    case ".png": run.AstroSmash.Content.Load<Texture2D>(name); break;
                    case ".spritefont": run.AstroSmash.Content.Load<SpriteFont>(name); break;
                    case ".wav": run.AstroSmash.Content.Load<SoundEffect>(name); break;
                    case ".ogg": run.AstroSmash.Content.Load<Song>(name); break;
                    // A loaded model must have at least one mesh.
                    case ".obj": Assert.NotEmpty(run.AstroSmash.Content.Load<Model>(name).Meshes); break;
                    case ".xnb":
                        // Every effect in the project must expose both the BackGround and
                        // Intensity parameters.
                        Effect effect = run.AstroSmash.Content.Load<Effect>(name);
                        Assert.NotNull(effect.Parameters["BackGround"]);
                        Assert.NotNull(effect.Parameters["Intensity"]);
                        break;
                    // An unknown extension fails the test and names the asset, so new asset kinds
                    // must be added to this switch.
                    default: throw new InvalidDataException(asset);
                }
                count++;
            }
            // The expected count must change whenever assets are added to or removed from the
            // content project.
            Assert.Equal(148, count);
        }
    }
}
