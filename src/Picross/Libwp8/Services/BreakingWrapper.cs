/*
 * Adds nothing to InterceptionWrapper: OnBefore still always proceeds, and wrapped exceptions are
 * rethrown.
 */
namespace Picross.Libwp8.Services
{
    public class BreakingWrapper : InterceptionWrapper
    {
        public BreakingWrapper(IAnalyticsEngine wrapped) : base(wrapped)
        {
        }

        protected override bool OnBefore(string memberName = "")
        {
            return true;
        }
    }
}
