using System;

namespace Picross.Libwp8.Services
{
    /// <summary>
    /// An analytics service: sessions, events, timed events, purchases and errors.
    /// </summary>
    public interface IAnalyticsEngine
    {
        void Initialize();

        /// <summary>
        /// The argument is the platform's activity the session belongs to.
        /// </summary>
        void StartSession(object activity);

        void StopSession();

        void LogException(Exception exception);

        void SetUserType(string userType);

        void LogTransaction(string key, string guid, double price);

        void LogEvent(string analitycsEvent);

        void LogStartTimedEvent(string analitycsEvent);

        void LogStopTimedEvent(string analitycsEvent, long time, string variable = "", string label = "");

        void LogLevelSolved(string levelId);
    }
}
