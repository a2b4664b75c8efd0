/*
 * Disposable logging contract in which every method comes in two forms, one keyed by the sending
 * object and one by a string tag. Each form also takes the calling method's name. I, D and W take
 * a text message. E takes either an exception or a text message, plus a sendEmail flag that
 * defaults to true.
 */
using System;

namespace NUtility.Shared.Logging
{
    /// <summary>
    /// Specifies a common methods for application logging.
    /// </summary>
    public interface IBraratorLogger : IDisposable
    {
        void I(object sender, string callerMethodName, string log);
        void I(string tag, string callerMethodName, string log);
        void D(object sender, string callerMethodName, string log);
        void D(string tag, string callerMethodName, string log);
        void W(object sender, string callerMethodName, string log);
        void W(string tag, string callerMethodName, string log);
        void E(object sender, string callerMethodName, Exception ex, bool sendEmail = true);
        void E(string tag, string callerMethodName, Exception ex, bool sendEmail = true);
        void E(object sender, string callerMethodName, string log, bool sendEmail = true);
        void E(string tag, string callerMethodName, string log, bool sendEmail = true);
    }
}
