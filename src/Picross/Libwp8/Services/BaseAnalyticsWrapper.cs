/*
 * Decorates an IAnalyticsEngine by forwarding each call, with its arguments unchanged, to the
 * engine given to the constructor. Every member is virtual, so a subclass can override only the
 * calls it wants to change and call base to keep the forwarding. It adds no hooks or exception
 * handling, so anything the wrapped engine throws reaches the caller.
 */
using System;

namespace Picross.Libwp8.Services
{
    public class BaseAnalyticsWrapper : IAnalyticsEngine
    {
	    private readonly IAnalyticsEngine _wrapped;

	    /// <summary>
	    /// The engine is stored without a check, so a null engine fails on the first forwarded
	    /// call.
	    /// </summary>
	    public BaseAnalyticsWrapper(IAnalyticsEngine wrapped)
	    {
		    _wrapped = wrapped;
	    }

	    public virtual void Initialize()
        {
            _wrapped.Initialize();
        }

	    public virtual void StartSession(object activity)
	    {
		    _wrapped.StartSession(activity);
	    }
		public virtual void StopSession()
	    {
		    _wrapped.StopSession();
	    }

		public virtual void LogException(Exception exception)
	    {
		    _wrapped.LogException(exception);
	    }

	    public virtual void SetUserType(string userType)
	    {
		    _wrapped.SetUserType(userType);
	    }

		public virtual void LogTransaction(string key, string guid, double price)
	    {
		    _wrapped.LogTransaction(key, guid, price);
	    }


	    public virtual void LogEvent(string analitycsEvent)
	    {
		    _wrapped.LogEvent(analitycsEvent);
	    }

	    public virtual void LogStartTimedEvent(string analitycsEvent)
	    {
		    _wrapped.LogStartTimedEvent(analitycsEvent);
	    }

	    public virtual void LogStopTimedEvent(string analitycsEvent, long time, string variable = "", string label = "")
	    {
		    _wrapped.LogStopTimedEvent(analitycsEvent, time, variable, label);
	    }

	    public virtual void LogLevelSolved(string levelId)
	    {
		    _wrapped.LogLevelSolved(levelId);
	    }
    }
}
