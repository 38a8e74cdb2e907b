// Stand-in for what Android does at launch: starts the game's main activity and calls its lifecycle.
using Android.App;

namespace AndroidHost
{
    public static class Program
    {
        public static void Main()
        {
            Activity activity = ActivityLauncher.CreateMainActivity();
            activity.ContentChanged += (sender, e) => ActivityLauncher.Attach(activity);

            // On the desktop the game's Run, called inside OnCreate, returns only when the window
            // closes; the activity is then stopped and destroyed.
            activity.PerformCreate(null);
            activity.PerformStop();
            activity.PerformDestroy();
        }
    }
}
