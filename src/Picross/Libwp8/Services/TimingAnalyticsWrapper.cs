/*
 * Times each forwarded analytics call with one shared Stopwatch: OnBefore restarts it, and
 * OnCompleted stops it and passes it to LogTime.
 */
using System.Diagnostics;

namespace Picross.Libwp8.Services
{
	public class TimingAnalyticsWrapper : InterceptionWrapper
    {
        Stopwatch _sw = new Stopwatch();

        public TimingAnalyticsWrapper(IAnalyticsEngine wrapped) :
            base(wrapped)
        { }

        protected override bool OnBefore(string memberName = "")
        {
            _sw.Reset();
            _sw.Start();
            return true;
        }

        protected override void OnCompleted(string memberName = "")
        {
            // Skipped when the wrapped call throws; the next OnBefore resets the stopwatch that
            // was left running.
            _sw.Stop();
            LogTime(_sw, memberName);
        }

        void LogTime(Stopwatch sw, string memberName)
        {
        }
    }
}
