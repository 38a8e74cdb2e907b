// Stand-in for the Android OS API (Android.App) that the game's Android files call.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;

namespace Android.App
{
    /// <summary>
    /// A screen of the app. The host calls its lifecycle through the Perform methods, in the order
    /// Android does.
    /// </summary>
    public class Activity : Context
    {
        /// <summary>
        /// Raised by SetContentView, right before the game's loop starts; the host hooks it there.
        /// </summary>
        public event EventHandler ContentChanged;

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnStart()
        {
        }

        protected virtual void OnResume()
        {
        }

        protected virtual void OnStop()
        {
        }

        protected virtual void OnDestroy()
        {
        }

        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
        }

        /// <summary>
        /// There is no view on the desktop (the game draws in its own window), so the view may be
        /// null.
        /// </summary>
        public void SetContentView(View view)
        {
            if (ContentChanged != null)
            {
                ContentChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Opens a screen that answers later through DispatchActivityResult.
        /// </summary>
        public void StartActivityForResult(Intent intent, int requestCode)
        {
            Console.WriteLine("StartActivityForResult {0}: {1}", requestCode, intent);
        }

        #region Host side

        public void PerformCreate(Bundle savedInstanceState)
        {
            OnCreate(savedInstanceState);
        }

        public void PerformStart()
        {
            OnStart();
        }

        public void PerformResume()
        {
            OnResume();
        }

        public void PerformStop()
        {
            OnStop();
        }

        public void PerformDestroy()
        {
            OnDestroy();
        }

        /// <summary>
        /// Hands a started screen's answer to OnActivityResult, as Android does when that screen
        /// closes.
        /// </summary>
        public void DispatchActivityResult(int requestCode, Result resultCode, Intent data)
        {
            OnActivityResult(requestCode, resultCode, data);
        }

        #endregion
    }

    /// <summary>
    /// The manifest entry of an activity; the host starts the one marked MainLauncher.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public string Icon { get; set; }
        public bool AlwaysRetainTaskState { get; set; }
        public LaunchMode LaunchMode { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
    }

    public class Application : Context
    {
        /// <summary>
        /// The context of the whole app.
        /// </summary>
        public static Context Context { get; } = new Application();
    }

    public enum Result
    {
        Canceled = 0,
        Ok = -1
    }

    public class AlertDialog
    {
        /// <summary>
        /// There is no screen for the dialog here: Show prints it, with its buttons, and nobody
        /// presses them.
        /// </summary>
        public class Builder
        {
            private readonly List<string> _buttons = new List<string>();
            private string _title;
            private string _message;

            public Builder(Context context)
            {
            }

            public Builder SetTitle(string title)
            {
                _title = title;
                return this;
            }

            public Builder SetMessage(string message)
            {
                _message = message;
                return this;
            }

            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                _buttons.Add(text);
                return this;
            }

            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                _buttons.Add(text);
                return this;
            }

            public void Show()
            {
                Console.WriteLine("AlertDialog: {0} | {1} | [{2}]", _title, _message, string.Join("] [", _buttons));
            }
        }
    }
}
