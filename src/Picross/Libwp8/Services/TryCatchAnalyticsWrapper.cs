/*
 * Reports any exception from a wrapped call through LogException and then swallows it, so
 * analytics failures do not reach the caller.
 */
using System;

namespace Picross.Libwp8.Services
{
    public class TryCatchAnalyticsWrapper : InterceptionWrapper
    {
        public TryCatchAnalyticsWrapper(IAnalyticsEngine wrapped) : base(wrapped)
        {
        }

        protected override bool OnException(Exception exception)
        {
            LogException(exception);
            return false;
        }
    }
}
