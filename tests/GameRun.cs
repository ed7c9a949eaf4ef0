using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Threading.Tasks;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using TorvoDor.AstroSmash;
using TorvoDor.GameLibrary;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AstroSmash.Tests
{
    /// <summary>
    /// Runs the real AstroSmashGame as Program.Main does (new, Run, Dispose) and plays a script in it,
    /// one step a frame, through an SDL virtual game controller that the game reads as a gamepad.
    /// </summary>
    public sealed class GameRun : GameComponent
    {
        public readonly AstroSmashGame AstroSmash;
        private readonly IEnumerator script;
        private IntPtr joystick;
        private bool finished, exitExpected;
        private Exception failure;
        private int frame;
        /// <summary>
        /// Reaching this limit exits the game with finished false. Main then reports a failure
        /// unless an exit was expected.
        /// </summary>
        private const int FrameLimit = 20000;

        /// <summary>
        /// The marker check keeps a game process from replacing its parent's folder with one named
        /// by its own process id. The process id gives each test run its own folder.
        /// </summary>
        static GameRun()
        {
            // the storage stand-in keeps its containers under the local application data: a folder of the tests'
            // (the test run's own, which the games' processes inherit)
            if (!(Environment.GetEnvironmentVariable("XDG_DATA_HOME") ?? "").Contains("astrosmash-tests"))
                Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Path.GetTempPath(), "astrosmash-tests-" + Environment.ProcessId));
        }

        /// <summary>The save file the storage stand-in writes.</summary>
        public static string SaveFile
        {
            // On Linux, .NET resolves LocalApplicationData from XDG_DATA_HOME, which the static
            // constructor has set.
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "AstroSmash", "HighScores", "HighScore"); }
        }

        private GameRun(AstroSmashGame game, Func<GameRun, IEnumerable> script)
            : base(game)
        {
            AstroSmash = game;
            // The script runs lazily, one step per Update call.
            this.script = script(this).GetEnumerator();
        }

        /// <summary>Starts the game and plays the script, in a process of its own as the program has it
        /// (MonoGame runs one game a process); fails with what failed in it.</summary>
        public static void Play(Func<GameRun, IEnumerable> script)
        {
            ProcessStartInfo start = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, RedirectStandardError = true };
            // Only the script's type and method names reach the child process. The script must
            // therefore be a static method found by name, and any state it captured is lost.
            start.ArgumentList.Add(typeof(GameRun).Assembly.Location);
            start.ArgumentList.Add(script.Method.DeclaringType.FullName);
            start.ArgumentList.Add(script.Method.Name);
            using (Process process = Process.Start(start))
            {
                // Both streams are read before waiting, so a full pipe cannot stall the child.
                Task<string> error = process.StandardError.ReadToEndAsync();
                Task<string> output = process.StandardOutput.ReadToEndAsync();
                // The timeout is 300000 ms, or five minutes. After Kill, the second wait ensures
                // the exit code is available.
                if (!process.WaitForExit(300000))
                    process.Kill();
                process.WaitForExit();
                Assert.True(process.ExitCode == 0, output.Result + error.Result);
            }
        }

        /// <summary>The game's process: plays the script named on the command line, on the main thread.</summary>
        public static int Main(string[] args)
        {
            MethodInfo method = typeof(GameRun).Assembly.GetType(args[0]).GetMethod(args[1], BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public);
            using (AstroSmashGame game = new AstroSmashGame())
            {
                GameRun run = new GameRun(game, method.CreateDelegate<Func<GameRun, IEnumerable>>());
                game.Components.Add(run);
                // Run blocks until Game.Exit is called. The outcome of the run is read afterwards.
                game.Run();
                if (run.failure != null)
                {
                    Console.Error.WriteLine("failed at frame " + run.frame + ": " + run.failure);
                    return 1;
                }
                // An early end of the game passes only if Exits flagged it beforehand.
                if (!run.finished && !run.exitExpected)
                {
                    Console.Error.WriteLine("the game ended at frame " + run.frame + " before the script did");
                    return 1;
                }
            }
            return 0;
        }

        public override void Update(GameTime gameTime)
        {
            try
            {
                // The pad is attached on the first Update, once the game has loaded SDL, which
                // VirtualPad looks up in the process.
                if (joystick == IntPtr.Zero)
                    joystick = VirtualPad.Attach();
                // The frame count is raised before the script is advanced. At the limit, the
                // script gets no further step.
                if (++frame >= FrameLimit || !script.MoveNext())
                {
                    // finished is true only if the script ended below the limit.
                    finished = frame < FrameLimit;
                    Game.Exit();
                }
            }
            catch (Exception e)
            {
                // Exceptions are kept rather than thrown out of the game loop. Main reports them
                // after Run returns.
                failure = e;
                Game.Exit();
            }
        }

        #region What the game shows

        public List<Screen> ActiveScreens
        {
            get { return AstroSmash.ScreenManager.ActiveScreens; }
        }

        public T Screen<T>() where T : Screen
        {
            return ActiveScreens.OfType<T>().FirstOrDefault();
        }

        public static T Get<T>(object owner, string field)
        {
            // GetField does not return private fields declared on base classes, so each base type
            // is searched in turn.
            for (Type type = owner.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo info = type.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (info != null)
                    return (T)info.GetValue(owner);
            }
            throw new MissingFieldException(owner.GetType().Name, field);
        }

        public static void Set(object owner, string field, object value)
        {
            // Unlike Get, this looks only at the runtime type, so a private field of a base class
            // is not found.
            owner.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(owner, value);
        }

        /// <summary>The selected menu item's index on an active screen.</summary>
        public static int SelectedIndex(Screen screen)
        {
            return Get<TorvoDor.GameLibrary.Controls.Menu>(screen, "menu").SelectedIndex;
        }

        #endregion

        #region Playing

        /// <summary>Waits up to the given frames until the condition holds; fails past them.</summary>
        public IEnumerable Until(Func<bool> condition, int frames = 600, string what = "condition")
        {
            // The condition is checked before each frame. If it already holds, no frame passes. It
            // fails after frames + 1 checks.
            for (int i = 0; !condition(); i++)
            {
                if (i >= frames)
                    throw new TimeoutException("waited " + frames + " frames for " + what);
                yield return null;
            }
        }

        private static GamePadState Pad
        {
            get { return GamePad.GetState(PlayerIndex.One); }
        }

        private static float Trigger(int axis)
        {
            // Any axis other than 4 reads the right trigger.
            return axis == 4 ? Pad.Triggers.Left : Pad.Triggers.Right;
        }

        /// <summary>Waits until the gamepad reports the change (events are pumped once a tick, and a tick may run
        /// several updates), then lets the game update on it for a few frames.</summary>
        private IEnumerable Seen(Func<bool> change)
        {
            foreach (object step in Until(change, 60, "the gamepad")) yield return step;
            foreach (object step in Frames(3)) yield return step;
        }

        /// <summary>From this action on, the game is to exit by itself, within the given frames.</summary>
        public IEnumerable Exits(IEnumerable action, int frames = 300)
        {
            // The flag is set before the action runs, so an exit during the action also counts as
            // expected.
            exitExpected = true;
            foreach (object step in action) yield return step;
            foreach (object step in Frames(frames)) yield return step;
            // This is reached only if the game is still running after the given frames.
            throw new TimeoutException("the game did not exit");
        }

        public IEnumerable Frames(int frames)
        {
            for (int i = 0; i < frames; i++)
                yield return null;
        }

        /// <summary>Holds a button for a few frames, then releases it for a few.</summary>
        public IEnumerable Press(Buttons button)
        {
            VirtualPad.Button(joystick, button, true);
            foreach (object step in Seen(() => Pad.IsButtonDown(button))) yield return step;
            VirtualPad.Button(joystick, button, false);
            foreach (object step in Seen(() => Pad.IsButtonUp(button))) yield return step;
        }

        /// <summary>Holds a button down, or lets it go, and waits until the gamepad reports it.</summary>
        public IEnumerable Hold(Buttons button, bool down)
        {
            VirtualPad.Button(joystick, button, down);
            // Unlike Press, no extra frames follow once the change is seen.
            return Until(() => Pad.IsButtonDown(button) == down, 60, "the gamepad");
        }

        /// <summary>Pulls a trigger (axis 4 left, 5 right) and lets it go.</summary>
        public IEnumerable Pull(int trigger)
        {
            Axis(trigger, 1f);
            foreach (object step in Seen(() => Trigger(trigger) > 0.5f)) yield return step;
            Axis(trigger, 0f);
            foreach (object step in Seen(() => Trigger(trigger) < 0.5f)) yield return step;
        }

        /// <summary>Holds the left stick to one side (-1 left, 1 right) for the given frames once the game sees it.</summary>
        public IEnumerable Steer(float x, int frames)
        {
            Axis(0, x);
            // The product exceeds 0.5 only on the side of x. An x of 0 never satisfies it, and the
            // wait times out.
            foreach (object step in Seen(() => Pad.ThumbSticks.Left.X * x > 0.5f)) yield return step;
            foreach (object step in Frames(frames)) yield return step;
            Axis(0, 0f);
            foreach (object step in Seen(() => Pad.ThumbSticks.Left.X == 0f)) yield return step;
        }

        /// <summary>Sets an axis: 0 left stick X, 1 left stick Y, 3 right stick Y, 4 left trigger, 5 right trigger; value -1..1.</summary>
        public void Axis(int axis, float value)
        {
            VirtualPad.Axis(joystick, axis, value);
        }

        /// <summary>Presses Start on the title screen and waits for the main menu (the stand-in signs the player in).</summary>
        public IEnumerable ToMainMenu()
        {
            foreach (object step in Until(() => Screen<MainScreen>() != null, 300, "the title screen")) yield return step;
            foreach (object step in Press(Buttons.Start)) yield return step;
            foreach (object step in Until(() => !Get<bool>(Screen<MainScreen>(), "isInitializingStep"), 120, "the main menu")) yield return step;
        }

        /// <summary>Moves a menu to an item and selects it with A (unless told not to).</summary>
        public IEnumerable Choose(Screen screen, int index, bool select = true)
        {
            foreach (object step in Frames(10)) yield return step;
            // Up to nine presses are allowed before this fails.
            for (int presses = 0; SelectedIndex(screen) != index; presses++)
            {
                if (presses > 8)
                    throw new TimeoutException("the menu did not reach item " + index);
                foreach (object step in Press(SelectedIndex(screen) < index ? Buttons.DPadDown : Buttons.DPadUp)) yield return step;
            }
            if (select)
                foreach (object step in Press(Buttons.A)) yield return step;
        }

        /// <summary>From the main menu: New Game, the city at the given index, and the level's first wave begun with A.</summary>
        public IEnumerable ToLevel(int city = 0)
        {
            foreach (object step in Choose(Screen<MainScreen>(), 0)) yield return step;
            foreach (object step in Until(() => Screen<SelectLevelScreen>() != null, 200, "city select")) yield return step;
            foreach (object step in Choose(Screen<SelectLevelScreen>(), city)) yield return step;
            foreach (object step in Until(() => Screen<GameScreen>() != null, 200, "the game screen")) yield return step;
            foreach (object step in BeginLevel()) yield return step;
        }

        /// <summary>Begins the level on the game screen with A, and waits for the ship in place.</summary>
        public IEnumerable BeginLevel()
        {
            foreach (object step in Frames(10)) yield return step;
            foreach (object step in Press(Buttons.A)) yield return step;
            foreach (object step in Until(() => Phase(Screen<GameScreen>()) == "Space", 900, "the first wave")) yield return step;
            foreach (object step in Until(() => !Get<bool>(Screen<GameScreen>(), "isReachSpaceAnimationRunning"), 600, "the ship in place")) yield return step;
        }

        public static string Phase(GameScreen screen)
        {
            // The phase is compared by its name as text.
            return Get<object>(screen, "gamePhase").ToString();
        }

        #endregion
    }

    /// <summary>An SDL virtual game controller, in the SDL library that MonoGame has loaded.</summary>
    internal static class VirtualPad
    {
        /// <summary>
        /// These signatures mirror the SDL2 virtual joystick functions they are bound to.
        /// </summary>
        private delegate int AttachVirtual(int type, int axes, int buttons, int hats);
        private delegate IntPtr Open(int index);
        private delegate int SetButton(IntPtr joystick, int button, byte value);
        private delegate int SetAxis(IntPtr joystick, int axis, short value);

        private static IntPtr sdl;

        private static T Function<T>(string name)
        {
            if (sdl == IntPtr.Zero)
            {
                // This reads the Linux process map, whose last field per line is the mapped file.
                // It takes the first libSDL2 entry and throws if SDL is not loaded yet.
                string path = File.ReadAllLines("/proc/self/maps").Select(line => line.Split(' ').Last())
                    .First(file => file.Contains("libSDL2"));
                sdl = NativeLibrary.Load(path);
            }
            return Marshal.GetDelegateForFunctionPointer<T>(NativeLibrary.GetExport(sdl, name));
        }

        public static IntPtr Attach()
        {
            // Type 1 is SDL's game-controller type. It has 6 axes, 15 buttons (matching Order) and
            // no hats.
            int index = Function<AttachVirtual>("SDL_JoystickAttachVirtual")(1, 6, 15, 0);
            return Function<Open>("SDL_JoystickOpen")(index);
        }

        /// <summary>
        /// A button's position in this array is its SDL button index. Array.IndexOf gives -1 for a
        /// button not listed.
        /// </summary>
        private static readonly Buttons[] Order =
        {
            Buttons.A, Buttons.B, Buttons.X, Buttons.Y, Buttons.Back, Buttons.BigButton, Buttons.Start,
            Buttons.LeftStick, Buttons.RightStick, Buttons.LeftShoulder, Buttons.RightShoulder,
            Buttons.DPadUp, Buttons.DPadDown, Buttons.DPadLeft, Buttons.DPadRight
        };

        public static void Button(IntPtr joystick, Buttons button, bool down)
        {
            Function<SetButton>("SDL_JoystickSetVirtualButton")(joystick, Array.IndexOf(Order, button), (byte)(down ? 1 : 0));
        }

        public static void Axis(IntPtr joystick, int axis, float value)
        {
            // Maps -1..1 onto the short range. For example, 1 gives 32767 and -1 gives -32767, and
            // the clamp keeps out-of-range values within a short.
            Function<SetAxis>("SDL_JoystickSetVirtualAxis")(joystick, axis, (short)Math.Clamp(value * 32767, -32768, 32767));
        }
    }
}
