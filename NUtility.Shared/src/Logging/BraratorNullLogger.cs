/*
 * Implements the logger interface with members that all do nothing, so every entry is discarded.
 * Unlike the base logger, it formats no text, uses no pool and sends no email. The exception
 * overloads never read the exception, so a null one is accepted.
 */
using System;

namespace NUtility.Shared.Logging
{
    public class BraratorNullLogger : IBraratorLogger, IDisposable
    {
        #region IBraratorLogger Members

        public void I(object sender, string callerMethodName, string log)
        {
        }

        public void I(string tag, string callerMethodName, string log)
        {
        }

        public void D(object sender, string callerMethodName, string log)
        {
        }

        public void D(string tag, string callerMethodName, string log)
        {
        }

        public void W(object sender, string callerMethodName, string log)
        {
        }

        public void W(string tag, string callerMethodName, string log)
        {
        }

        public void E(object sender, string callerMethodName, Exception ex, bool sendEmail = true)
        {
        }

        public void E(string tag, string callerMethodName, Exception ex, bool sendEmail = true)
        {
        }

        public void E(object sender, string callerMethodName, string log, bool sendEmail = true)
        {
        }

        public void E(string tag, string callerMethodName, string log, bool sendEmail = true)
        {
        }

        public void Dispose()
        {
        }

        #endregion
    }
}
