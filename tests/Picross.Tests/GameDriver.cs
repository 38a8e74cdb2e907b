using System;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Reflection;
using Android.App;
using AndroidHost;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;
using Picross.Libwp8.Services;
using Picross.Screens;
using PicrossWP8;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Picross.Tests
{
    /// <summary>
    /// Starts the game as the host does (the main activity, its wiring and Game1), from empty
    /// storage, and steps it frame by frame, feeding touches through the InputManager.
    /// </summary>
    public sealed class GameDriver : IDisposable
    {
        private int _touchId;

        public Activity Activity { get; private set; }
        public Game1 Game { get; private set; }

        public ScreenManager ScreenManager
        {
            get { return Game.Components.OfType<ScreenManager>().Single(); }
        }

        public GameScreen Top
        {
            get { return ScreenManager.GetScreens().Last(); }
        }

        public static GameDriver Start(bool clearStorage = true)
        {
            if (clearStorage)
            {
                ClearStorage();
            }
            else
            {
                ReadStorage();
            }
            // What a new process starts without.
            Singletons.LastPlayedLevel = null;
            Singletons.PreviousScreen = Singletons.LastBoughtPack = string.Empty;
            var driver = new GameDriver { Activity = ActivityLauncher.CreateMainActivity() };
            driver.Activity.ContentChanged += (s, e) =>
            {
                driver.Game = (Game1)ActivityLauncher.Attach(driver.Activity);
                // Run then returns after the first frame; the test steps the rest.
                driver.Game.Exit();
            };
            driver.Activity.PerformCreate(null);
            // One update a frame, so a fed touch is seen exactly once.
            driver.Game.IsFixedTimeStep = false;
            driver.Frames(5);
            return driver;
        }

        /// <summary>
        /// Empties isolated storage and has the game's stored state read anew, as on a fresh install.
        /// </summary>
        public static void ClearStorage()
        {
            IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication();
            foreach (string file in store.GetFileNames())
            {
                store.DeleteFile(file);
            }
            foreach (string dir in store.GetDirectoryNames())
            {
                foreach (string file in store.GetFileNames(dir + "/*"))
                {
                    store.DeleteFile(dir + "/" + file);
                }
            }
            ReadStorage();
        }

        /// <summary>
        /// Has the game's stored state read anew from storage, as a new process does.
        /// </summary>
        public static void ReadStorage()
        {
            foreach (string name in new[] { "IsolatedStorage", "UserSetting", "UserGameProgressRepository", "UserProgressRepository", "NewPacksInfo", "OpenedScreens" })
            {
                object value = typeof(Singletons).GetField(name).GetValue(null);
                value.GetType().GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes).Invoke(value, null);
            }
        }

        public void Frames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                Game.RunOneFrame();
            }
        }

        /// <summary>
        /// Steps frames until the condition holds; fails after about five seconds of frames.
        /// </summary>
        public void Until(Func<bool> condition)
        {
            for (int i = 0; i < 300 && !condition(); i++)
            {
                Frames(1);
            }
            Assert.True(condition());
        }

        /// <summary>
        /// Waits until the top screen is of this type and its transition is over.
        /// </summary>
        public T Screen<T>() where T : GameScreen
        {
            Until(() => Top is T && Top.ScreenState == ScreenState.Active);
            return (T)Top;
        }

        /// <summary>
        /// Feeds one touch state for one frame, at a point of the 480x800 screen.
        /// </summary>
        public void Touch(TouchLocationState state, Vector2 position)
        {
            if (state == TouchLocationState.Pressed)
            {
                _touchId++;
            }
            // While the game locks input it reads no touches (a pack's opening), so none is fed.
            if (!(bool)typeof(ScreenManager).GetField("_lockInput", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(ScreenManager))
            {
                ScreenManager.InputManager.ReadInput(new TouchCollection(new[] { new TouchLocation(_touchId, state, position) }));
            }
            Frames(1);
        }

        public void Tap(Vector2 position)
        {
            Touch(TouchLocationState.Pressed, position);
            Touch(TouchLocationState.Released, position);
            Frames(2);
        }

        public void Drag(Vector2 from, Vector2 to, int steps = 8)
        {
            Touch(TouchLocationState.Pressed, from);
            for (int i = 1; i <= steps; i++)
            {
                Touch(TouchLocationState.Moved, Vector2.Lerp(from, to, i / (float)steps));
            }
            Touch(TouchLocationState.Released, to);
        }

        public void Back()
        {
            ScreenManager.InputManager.ReadInput(new TouchCollection(), true);
            Frames(1);
        }

        /// <summary>
        /// Closes the app as the host does when the window closes: OnStop, then OnDestroy.
        /// </summary>
        public void Dispose()
        {
            Activity.PerformStop();
            Activity.PerformDestroy();
            // A game whose Run ended by Exit may not be disposed or finalized: that quits SDL, and the
            // next game's window then crashes the process. Only its graphics device is freed.
            Game.Content.Unload();
            Game.GraphicsDevice.Dispose();
            GC.SuppressFinalize(Game);
            GC.SuppressFinalize(typeof(Game).GetField("Platform", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Game));
            GC.SuppressFinalize(Game.Window);
        }
    }
}
