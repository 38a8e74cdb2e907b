/*
 * Forwards analytics calls to the Google Analytics EasyTracker. Each override then calls its base
 * method, so the wrapped engine receives the same call. The tracker and activity are static, so
 * all instances share them. StartSession must run first: it stores the activity and obtains the
 * tracker through Initialize. Until then _googleTacker is unset.
 */
using Google.Analytics.Tracking;
using Android.App;
using System;
using Android.Content;

namespace Picross.Libwp8.Services
{
    public class GoogleAnalyticsAndroid : BaseAnalyticsWrapper
    {
        /// <summary>
        /// Static and assigned only in Initialize, from the activity that StartSession stored.
        /// </summary>
        private static EasyTracker _googleTacker;
        private static Activity _activity;
        // Get an Analytics tracker to report app starts & uncaught exceptions etc.

        public GoogleAnalyticsAndroid(IAnalyticsEngine wrapped) : base(wrapped)
        {
        }

        /// <summary>
        /// Reads _activity, which StartSession sets just before calling this.
        /// </summary>
        public override void Initialize()
        {
            _googleTacker = EasyTracker.GetInstance(_activity);

            base.Initialize();
        }

        public override void StartSession(object activity)
        {
            _activity = (Activity)activity;
            Initialize();
            _googleTacker.ActivityStart(_activity);
            GAServiceManager.Instance.SetLocalDispatchPeriod(5);
            base.StartSession(activity);
        }

        public override void StopSession()
        {
            _googleTacker.ActivityStop(_activity);

            base.StopSession();
        }

        public override void LogException(Exception exception)
        {
            // Sends only the exception message with the fatal flag false. The stack trace is not
            // included.
            _googleTacker.Send(MapBuilder.CreateException(exception.Message, (Java.Lang.Boolean)false).Build());

            base.LogException(exception);
        }

        public override void SetUserType(string userType)
        {
            // Stored on the tracker as custom dimension 1. It is attached to hits sent afterwards
            // rather than sent by itself.
            _googleTacker.Set(Fields.CustomDimension(1), userType);

            base.SetUserType(userType);
        }

        public override void LogTransaction(string key, string guid, double price)
        {
            // The transaction hit uses the guid as its id, with zero tax and shipping, in USD. The
            // item hit that follows reuses the guid to link to it, with the key as SKU and
            // quantity 1. A price of 0.99 gives revenue 0.99 and one item at 0.99.
            _googleTacker.Send(MapBuilder.CreateTransaction(guid, "In-App Android Store", (Java.Lang.Double)price, (Java.Lang.Double)0.0, (Java.Lang.Double)0.0, "USD").Build());
            _googleTacker.Send(MapBuilder.CreateItem(guid, "Level Pack", key, "Packs", (Java.Lang.Double)price, (Java.Lang.Long)1L, "USD").Build());

            base.LogTransaction(key, guid, price);
        }

        public override void LogEvent(string analitycsEvent)
        {
            // Events are recorded as screen views, with the "&cd" screen-name parameter set to the
            // event name.
            _googleTacker.Send(MapBuilder.CreateAppView().Set("&cd", analitycsEvent).Build());

            base.LogEvent(analitycsEvent);
        }

        public override void LogStartTimedEvent(string analitycsEvent)
        {
            // Same hit as LogEvent. Duration reaches the tracker only through LogStopTimedEvent.
            _googleTacker.Send(MapBuilder.CreateAppView().Set("&cd", analitycsEvent).Build());
            base.LogStartTimedEvent(analitycsEvent);
        }

        public override void LogStopTimedEvent(string analitycsEvent, long time, string variable = "", string label = "")
        {
            _googleTacker.Send(MapBuilder.CreateTiming(analitycsEvent, (Java.Lang.Long)time, variable, label).Build());

            base.LogStopTimedEvent(analitycsEvent, time, variable, label);
        }

        public override void LogLevelSolved(string levelId)
        {
            // Category and action are fixed, the level id is the label, and no value is sent.
            _googleTacker.Send(MapBuilder.CreateEvent("Level action", "Solved", levelId, (Java.Lang.Long)null).Build());

            base.LogLevelSolved(levelId);
        }
    }
}
