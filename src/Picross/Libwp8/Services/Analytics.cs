namespace Picross.Libwp8.Services
{
    /// <summary>
    /// Holds the analytics engine the app reports to; nothing is reported until the platform sets
    /// a real one.
    /// </summary>
    public static class Analytics
    {
        public static IAnalyticsEngine Instance = new NullAnalytics();
    }
}
