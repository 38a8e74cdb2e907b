// Stand-in for the Android OS API (Android.Content) that the game's Android files call.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.Content.PM;
using Uri = Android.Net.Uri;

namespace Android.Content
{
    /// <summary>
    /// The app's access to the device. The app's package is the program that was started.
    /// </summary>
    public class Context
    {
        public const string ConnectivityService = "connectivity";

        public string PackageName
        {
            get { return Assembly.GetEntryAssembly().GetName().Name; }
        }

        public PackageManager PackageManager
        {
            get { return new PackageManager(); }
        }

        /// <summary>
        /// Only the connectivity service is asked for; any other name gives null.
        /// </summary>
        public object GetSystemService(string name)
        {
            return name == ConnectivityService ? new Android.Net.ConnectivityManager() : null;
        }

        /// <summary>
        /// There is no browser, store or mail app here, so the intent is printed.
        /// </summary>
        public void StartActivity(Intent intent)
        {
            Console.WriteLine("StartActivity: {0}", intent);
        }
    }

    /// <summary>
    /// A request to open some screen: an action, its data and named extras.
    /// </summary>
    public class Intent
    {
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionSend = "android.intent.action.SEND";
        public const string ActionSendto = "android.intent.action.SENDTO";
        public const string ExtraSubject = "android.intent.extra.SUBJECT";
        public const string ExtraText = "android.intent.extra.TEXT";

        private readonly Dictionary<string, object> _extras = new Dictionary<string, object>();

        public Intent()
        {
        }

        public Intent(string action)
        {
            Action = action;
        }

        public Intent(string action, Uri uri)
        {
            Action = action;
            Data = uri;
        }

        public string Action { get; private set; }

        public Uri Data { get; private set; }

        public Intent PutExtra(string name, string value)
        {
            _extras[name] = value;
            return this;
        }

        public Intent PutExtra(string name, int value)
        {
            _extras[name] = value;
            return this;
        }

        public int GetIntExtra(string name, int defaultValue)
        {
            object value;
            return _extras.TryGetValue(name, out value) && value is int ? (int)value : defaultValue;
        }

        public string GetStringExtra(string name)
        {
            object value;
            _extras.TryGetValue(name, out value);
            return value as string;
        }

        public override string ToString()
        {
            return Action + (Data == null ? "" : " " + Data) + " {"
                + string.Join(", ", _extras.Select(extra => extra.Key + "=" + extra.Value)) + "}";
        }
    }

    public class DialogClickEventArgs : EventArgs
    {
    }
}
