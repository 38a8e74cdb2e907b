// Working replacement for the platform helpers (MobilePlatformSpecific) that the game's screens call, on the Android stand-in.
using System;
using System.Globalization;
using Android.App;
using Android.Content;
using Uri = Android.Net.Uri;

namespace MobilePlatformSpecific
{
    /// <summary>
    /// The app's package id and the activity that the helpers start their intents from.
    /// </summary>
    public static class Constants
    {
        public static string AppId { get; private set; }

        public static Activity Activity { get; private set; }

        public static string TwitterKey { get; set; }

        public static string TwitterSecret { get; set; }

        public static string TwitterCallbackUrl { get; set; }

        public static void Init(string appId, Activity activity)
        {
            AppId = appId;
            Activity = activity;
        }
    }

    public static class Globalization
    {
        /// <summary>
        /// The device's UI language, e.g. "ru-RU"; on the desktop the process's UI culture (LANG).
        /// </summary>
        public static string GetLanguage()
        {
            return CultureInfo.CurrentUICulture.Name;
        }
    }

    /// <summary>
    /// Creating it opens the app's page in the store.
    /// </summary>
    public class RateApp
    {
        public RateApp()
        {
            Constants.Activity.StartActivity(new Intent(Intent.ActionView, Uri.Parse("market://details?id=" + Constants.AppId)));
        }
    }

    public class Email
    {
        /// <summary>
        /// Opens a new mail whose subject names the app.
        /// </summary>
        public void SendFeedback(string appName)
        {
            Constants.Activity.StartActivity(new Intent(Intent.ActionSendto, Uri.Parse("mailto:"))
                .PutExtra(Intent.ExtraSubject, appName + " feedback"));
        }
    }

    /// <summary>
    /// Shares a message through the device's share screen (the stand-in for signing in to
    /// Twitter and posting there).
    /// </summary>
    public class SocialShare
    {
        private readonly Action<bool> _onCompleted;

        public SocialShare(Action<bool> onCompleted)
        {
            _onCompleted = onCompleted;
        }

        /// <summary>
        /// Whether the last share went out; read by a screen rebuilt after sharing.
        /// </summary>
        public static bool SharingSucceed { get; private set; }

        public void Twitter(string title, string message, string url)
        {
            try
            {
                Constants.Activity.StartActivity(new Intent(Intent.ActionSend)
                    .PutExtra(Intent.ExtraSubject, title)
                    .PutExtra(Intent.ExtraText, message + " " + url));
                SharingSucceed = true;
            }
            catch (Exception)
            {
                SharingSucceed = false;
            }

            _onCompleted(SharingSucceed);
        }
    }
}

namespace MobilePlatformSpecific.Social
{
    public class Facebook
    {
        public void OpenFacebookPage(string pageId)
        {
            Constants.Activity.StartActivity(new Intent(Intent.ActionView, Uri.Parse("https://www.facebook.com/" + pageId)));
        }
    }
}
