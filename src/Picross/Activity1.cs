/*
 * Runs the game on Android. On creation it installs the analytics and pack licensing singletons,
 * builds the game, gives it saved state and shows its view. OnStart and OnStop open and close the
 * analytics session, and each stop also stores a snapshot of the game's state in isolated storage.
 * OnDestroy clears that snapshot and disconnects billing. Purchase results that come back to the
 * activity go to the billing handler and the licensing service, but only while the billing
 * connection is up.
 */
using System.Collections.Generic;
using Picross.Libwp8.Services;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.OS;
using Google.Analytics;
using Xamarin.InAppBilling;

namespace Picross
{
    [Activity(Label = "Picross", Theme = "@style/Theme.Splash", MainLauncher = true, Icon = "@drawable/icon", AlwaysRetainTaskState = true, LaunchMode = Android.Content.PM.LaunchMode.SingleInstance, ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize | Android.Content.PM.ConfigChanges.Keyboard | Android.Content.PM.ConfigChanges.KeyboardHidden)]
    public class Activity1 : Microsoft.Xna.Framework.AndroidGameActivity
    {
        /// <summary>
        /// Assigned in OnEnter, so it is set by the time OnResume and OnStop run after OnCreate.
        /// </summary>
        private PicrossWP8.Game1 _game;
       
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            OnEnter();
        }

        private void OnEnter(bool isRestart = false)
        {
            // Must be assigned here because OnStart, which follows OnCreate, calls StartSession on
            // this instance.
            Analytics.Instance = new TryCatchAnalyticsWrapper(new GoogleAnalyticsAndroid(new NullAnalytics()));

            // OnDestroy and OnActivityResult cast this singleton back to
            // PackLicensingServiceAndroid, so it must stay that type.
            Singletons.PackLicensingService = new PackLicensingServiceAndroid(this);

            MobilePlatformSpecific.Constants.Init("com.solbevoapps.picrossmania", this);

            _game = new PicrossWP8.Game1();

            Dictionary<string, object> thombstoneData;

            // A restart reads back the state that OnStop stored. Otherwise the game starts from an
            // empty dictionary.
            if (isRestart)
            {
                thombstoneData = Singletons.IsolatedStorage.ThombstoneStateDataGet();
            }
            else
            {
                thombstoneData = new Dictionary<string, object>();
            }

            _game.SetThombstoneData(thombstoneData);

            // The game exposes its Android view through its service container. That view must
            // become the content before Run starts the game.
            Android.Views.View view = (Android.Views.View)_game.Services.GetService(typeof(Android.Views.View));

            this.SetContentView(view);
            _game.Run();
        }

       

        protected override void OnDestroy()
        {
            base.OnDestroy();

            // Removes the state saved by OnStop.
            Singletons.IsolatedStorage.ThombstoneStateDataClear();
            (Singletons.PackLicensingService as PackLicensingServiceAndroid).Disconnect();
        }

        protected override void OnStart()
        {
            base.OnStart();

            Analytics.Instance.StartSession(this);
        }

        protected override void OnStop()
        {
            base.OnStop();
            Analytics.Instance.StopSession();
            // The game fills a new dictionary, which is then added to isolated storage as the
            // latest snapshot.
            if (_game != null)
            {
                Dictionary<string, object> thombstoneData = new Dictionary<string, object>();

                _game.Thombstone(thombstoneData);

                Singletons.IsolatedStorage.ThombstoneStateDataAdd(thombstoneData);
            }
        }

        protected override void OnResume()
        {
            base.OnResume();

            _game.ResetActivityDetected(10);
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            // The result reaches the billing handler and the licensing service only when a
            // connection exists and is connected. The base call runs in every case.
            PackLicensingServiceAndroid androidService = Singletons.PackLicensingService as PackLicensingServiceAndroid;

            InAppBillingServiceConnection serviceConnection = androidService.ServiceConnection;

            if (serviceConnection != null)
            {
                if (serviceConnection.Connected)
                {
                    serviceConnection.BillingHandler.HandleActivityResult(requestCode, resultCode, data);
                    androidService.OnActivityResult(data);
                }
            }

            base.OnActivityResult(requestCode, resultCode, data); 
        }

    }
}
