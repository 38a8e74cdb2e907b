/*
 * Implements every IAnalyticsEngine member with an empty body, so it accepts any call, including
 * null arguments, and records nothing. It can serve wherever an IAnalyticsEngine is required, for
 * example as the engine passed to one of the wrapper constructors.
 */
#region

using System;

#endregion

namespace Picross.Libwp8.Services
{
    /// <summary>
    /// An empty, NullObject Analytics engine
    /// </summary>
    public class NullAnalytics : IAnalyticsEngine
    {
        public void Initialize()
        {
        }

	    public void StartSession(object activity)
	    {
	    }
        public void StopSession()
        {
        }

        public void LogException(Exception exception)
        {
        }

        public void SetUserType(string userType)
        {
        }

	    public void LogTransaction(string key, string guid, double price)
	    {
	    }

        public void LogEvent(string analitycsEvent)
	    {
	    }

	    public void LogStartTimedEvent(string analitycsEvent)
	    {
	    }

	    public void LogStopTimedEvent(string analitycsEvent, long time, string variable = "", string label = "")
	    {
	    }

	    public void LogLevelSolved(string levelId)
	    {
	    }
    }
}
