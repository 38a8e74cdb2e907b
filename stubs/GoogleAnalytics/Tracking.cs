// Stand-in for the analytics service (Google.Analytics.Tracking) that GoogleAnalyticsAndroid reports to.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;

namespace Google.Analytics.Tracking
{
    /// <summary>
    /// The app's one tracker. Nothing is sent anywhere: every hit is printed as one line of
    /// measurement parameters.
    /// </summary>
    public class EasyTracker
    {
        private static readonly EasyTracker Instance = new EasyTracker();

        /// <summary>
        /// Parameters set once and sent with every later hit.
        /// </summary>
        private readonly Dictionary<string, string> _parameters = new Dictionary<string, string>();

        /// <summary>
        /// The context is ignored and no configuration is read. The library's EasyTracker uses that
        /// context to read its tracking id and settings from the app's resources.
        /// </summary>
        public static EasyTracker GetInstance(Context context)
        {
            return Instance;
        }

        public void ActivityStart(Activity activity)
        {
            Send(MapBuilder.CreateAppView().Set("&cd", activity.GetType().Name).Set("&sc", "start").Build());
        }

        public void ActivityStop(Activity activity)
        {
            Send(MapBuilder.CreateAppView().Set("&cd", activity.GetType().Name).Set("&sc", "end").Build());
        }

        public void Set(string key, string value)
        {
            _parameters[key] = value;
        }

        public void Send(IDictionary<string, string> hit)
        {
            var parameters = hit.Concat(_parameters.Where(item => !hit.ContainsKey(item.Key)));
            Console.WriteLine("Analytics hit: {0}", string.Join(" ", parameters.Select(item => item.Key + "=" + item.Value)));
        }
    }

    public class GAServiceManager
    {
        public static GAServiceManager Instance { get; } = new GAServiceManager();

        /// <summary>
        /// Hits are printed as they are sent, so there is no queue to dispatch.
        /// </summary>
        public void SetLocalDispatchPeriod(int dispatchPeriodInSeconds)
        {
        }
    }

    /// <summary>
    /// Builds one hit's parameters (measurement protocol names).
    /// </summary>
    public class MapBuilder
    {
        private readonly Dictionary<string, string> _map = new Dictionary<string, string>();

        public static MapBuilder CreateAppView()
        {
            return new MapBuilder().Set("&t", "appview");
        }

        public static MapBuilder CreateEvent(string category, string action, string label, Java.Lang.Long value)
        {
            return new MapBuilder().Set("&t", "event").Set("&ec", category).Set("&ea", action).Set("&el", label)
                .Set("&ev", Convert.ToString(value));
        }

        public static MapBuilder CreateException(string description, Java.Lang.Boolean fatal)
        {
            return new MapBuilder().Set("&t", "exception").Set("&exd", description).Set("&exf", Convert.ToString(fatal));
        }

        public static MapBuilder CreateTiming(string category, Java.Lang.Long intervalInMilliseconds, string name, string label)
        {
            return new MapBuilder().Set("&t", "timing").Set("&utc", category).Set("&utt", Convert.ToString(intervalInMilliseconds))
                .Set("&utv", name).Set("&utl", label);
        }

        public static MapBuilder CreateTransaction(string transactionId, string affiliation, Java.Lang.Double revenue,
            Java.Lang.Double tax, Java.Lang.Double shipping, string currencyCode)
        {
            return new MapBuilder().Set("&t", "transaction").Set("&ti", transactionId).Set("&ta", affiliation)
                .Set("&tr", Convert.ToString(revenue)).Set("&tt", Convert.ToString(tax)).Set("&ts", Convert.ToString(shipping))
                .Set("&cu", currencyCode);
        }

        public static MapBuilder CreateItem(string transactionId, string name, string sku, string category,
            Java.Lang.Double price, Java.Lang.Long quantity, string currencyCode)
        {
            return new MapBuilder().Set("&t", "item").Set("&ti", transactionId).Set("&in", name).Set("&ic", sku)
                .Set("&iv", category).Set("&ip", Convert.ToString(price)).Set("&iq", Convert.ToString(quantity))
                .Set("&cu", currencyCode);
        }

        public MapBuilder Set(string key, string value)
        {
            _map[key] = value;
            return this;
        }

        public IDictionary<string, string> Build()
        {
            return new Dictionary<string, string>(_map);
        }
    }

    public static class Fields
    {
        public static string CustomDimension(int index)
        {
            return "&cd" + index;
        }
    }
}
