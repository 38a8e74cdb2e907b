/*
 * Wraps an IAnalyticsEngine so that each forwarded call runs through three overridable hooks.
 * Every member follows the same sequence. OnBefore decides whether the wrapped call happens at
 * all, OnCompleted runs only after that call returns normally, and OnException decides whether a
 * thrown exception is rethrown (true) or swallowed (false). Subclasses change behaviour by
 * overriding only these hooks. Each member passes an empty string to the hooks as the member name.
 */
using System;

namespace Picross.Libwp8.Services
{
	public abstract class InterceptionWrapper : IAnalyticsEngine
	{
		private readonly IAnalyticsEngine _wrapped;

		protected InterceptionWrapper(IAnalyticsEngine wrapped)
		{
			_wrapped = wrapped;
		}

		public virtual void Initialize()
		{
			try
			{
				// When OnBefore returns false, the call is skipped silently and OnCompleted does
				// not run. An exception thrown by OnBefore or OnCompleted also goes to
				// OnException.
				if (!OnBefore("")) return;
				_wrapped.Initialize();
				OnCompleted("");
			}
			catch (Exception ex)
			{
				if (OnException(ex)) throw;
			}
		}

		public virtual void StartSession(object activity)
		{
			try
			{
				if (!OnBefore("")) return;
				_wrapped.StartSession(activity);
				OnCompleted("");
			}
			catch (Exception ex)
			{
				if (OnException(ex)) throw;
			}
		}

		public virtual void StopSession()
		{
			try
			{
				if (!OnBefore("")) return;
				_wrapped.StopSession();
				OnCompleted("");
			}
			catch (Exception ex)
			{
				if (OnException(ex)) throw;
			}
		}

		/// <summary>
		/// Not virtual. Unlike the other members, it swallows every exception without consulting
		/// OnException, so an OnException override that calls LogException cannot loop back into
		/// the hook.
		/// </summary>
		public void LogException(Exception exception)
		{
			try
			{
				if (!OnBefore("")) return;
				_wrapped.LogException(exception);
				OnCompleted("");
			}
			catch (Exception)
			{
			}
		}

		public virtual void SetUserType(string userType)
		{
			try
			{
				if (!OnBefore("")) return;
				_wrapped.SetUserType(userType);
				OnCompleted("");
			}
			catch (Exception ex)
			{
				if (OnException(ex)) throw;
			}
		}

		public virtual void LogTransaction(string key, string guid, double price)
		{
			try
			{
				if (!OnBefore("")) return;
				_wrapped.LogTransaction(key,guid,price);
				OnCompleted("");
			}
			catch (Exception ex)
			{
				if (OnException(ex)) throw;
			}
		}

		public virtual void LogEvent(string analitycsEvent)
		{
			try 
			{
				if (!OnBefore("")) return;
				_wrapped.LogEvent(analitycsEvent);
				OnCompleted("");
			}
			catch(Exception ex)
			{
				if(OnException(ex)) throw;
			}
		}

		public virtual void LogStartTimedEvent(string analitycsEvent)
		{
			try 
			{
				if (!OnBefore("")) return;
				_wrapped.LogStartTimedEvent(analitycsEvent);
				OnCompleted("");
			}
			catch(Exception ex)
			{
				if(OnException(ex)) throw;
			}
		}

		public virtual void LogStopTimedEvent(string analitycsEvent, long time, string variable = "", string label = "")
		{
			try 
			{
				if (!OnBefore("")) return;
				_wrapped.LogStopTimedEvent(analitycsEvent, time, variable, label);
				OnCompleted("");
			}
			catch(Exception ex)
			{
				if(OnException(ex)) throw;
			}
		}

		public virtual void LogLevelSolved(string levelId)
		{
			try 
			{
				if (!OnBefore("")) return;
				_wrapped.LogLevelSolved(levelId);
				OnCompleted("");
			}
			catch(Exception ex)
			{
				if(OnException(ex)) throw;
			}
		}

		/// <summary>
		/// Returns a value that indicates if the execution should proceed.
		/// </summary>
		protected virtual bool OnBefore(string memberName = "")
		{
			return true;
		}

		protected virtual void OnCompleted(string memberName = "")
		{

		}

		protected virtual bool OnException(Exception exception)
		{
			return true;
		}
	}
}
