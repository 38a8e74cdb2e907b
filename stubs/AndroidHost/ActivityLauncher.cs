// Stand-in for what Android does at launch: starts the game's main activity and calls its lifecycle.
using System;
using System.Linq;
using System.Reflection;
using Android.App;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace AndroidHost
{
    /// <summary>
    /// Joins an activity to its game's loop: on the first update it calls OnStart and OnResume,
    /// as Android does once the activity is shown.
    /// </summary>
    public class ActivityLauncher : GameComponent
    {
        private readonly Activity _activity;

        private ActivityLauncher(Game game, Activity activity) : base(game)
        {
            _activity = activity;
        }

        /// <summary>
        /// Creates the activity marked MainLauncher in the game's assembly, as Android picks it
        /// from the manifest.
        /// </summary>
        public static Activity CreateMainActivity()
        {
            Type type = Assembly.Load("Picross").GetTypes()
                .Single(t => t.GetCustomAttributes<ActivityAttribute>().Any(attribute => attribute.MainLauncher));
            return (Activity)Activator.CreateInstance(type);
        }

        /// <summary>
        /// Call when the activity sets its content (its game exists, the loop has not run yet):
        /// sizes the back buffer to the display, as the phone's screen (a window the display's size:
        /// without a window manager a full-screen request keeps the desktop's default window), and adds the launcher to
        /// the activity's game, which it returns.
        /// </summary>
        public static Game Attach(Activity activity)
        {
            Game game = activity.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic)
                .Select(field => field.GetValue(activity)).OfType<Game>().Single();

            var graphics = (GraphicsDeviceManager)game.Services.GetService(typeof(IGraphicsDeviceManager));
            DisplayMode display = GraphicsAdapter.DefaultAdapter.CurrentDisplayMode;
            graphics.PreferredBackBufferWidth = display.Width;
            graphics.PreferredBackBufferHeight = display.Height;
            graphics.IsFullScreen = false;

            game.Components.Add(new ActivityLauncher(game, activity));
            return game;
        }

        public override void Update(GameTime gameTime)
        {
            Enabled = false;
            _activity.PerformStart();
            _activity.PerformResume();
        }
    }
}
