/*
 * Writes log lines straight to the console, one per call, each holding the header, a level word,
 * the current time, the tag and method, and the message. Each sender overload reduces to the tag
 * overload by using the sender's type name. Each exception overload reduces to the string
 * overload, with the message and stack trace joined by a newline.
 */
using System;

namespace NUtility.Shared.Logging
{
    /// <summary>Console-only logging. Does not require a connection and can be run for standalone local tests or
    /// unit tests.</summary>
    public class SbMockLogger : IBraratorLogger
    {
        public readonly string Header;

        public SbMockLogger(string header)
        {
            Header = header;
        }

        /// <summary>
        /// The logger holds no resources, so disposing it does nothing and it can still be used
        /// afterwards.
        /// </summary>
        public void Dispose()
        {
            // No-op
        }

        public void I(object sender, string callerMethodName, string log)
        {
            // The type name gets a trailing space, so output reads "TypeName .Method". A null
            // sender throws at GetType.
            I(sender.GetType().Name + " ", callerMethodName, log);
        }

        public void I(string tag, string callerMethodName, string log)
        {
            Console.WriteLine(Header + " I: " + TimeHelper.Now + " -- " + tag + "." + callerMethodName + " -- " + log);
        }

        public void D(object sender, string callerMethodName, string log)
        {
            D(sender.GetType().Name + " ", callerMethodName, log);
        }

        public void D(string tag, string callerMethodName, string log)
        {
            Console.WriteLine(Header + " D: " + TimeHelper.Now + " -- " + tag + "." + callerMethodName + " -- " + log);
        }

        public void W(object sender, string callerMethodName, string log)
        {
            W(sender.GetType().Name + " ", callerMethodName, log);
        }

        public void W(string tag, string callerMethodName, string log)
        {
            Console.WriteLine(Header + " WARNING: " + TimeHelper.Now + " -- " + tag + "." + callerMethodName + " -- " +
                              log);
        }

        public void E(object sender, string callerMethodName, string log, bool sendEmail = true)
        {
            E(sender.GetType().Name + " ", callerMethodName, log, sendEmail);
        }

        /// <summary>
        /// sendEmail is accepted but not read, so the output is the same for either value.
        /// </summary>
        public void E(string tag, string callerMethodName, string log, bool sendEmail = true)
        {
            Console.WriteLine(Header + " ERROR: " + TimeHelper.Now + " -- " + tag + "." + callerMethodName + " -- " +
                              log);
        }

        public void E(object sender, string callerMethodName, Exception ex, bool sendEmail = true)
        {
            E(sender.GetType().Name + " ", callerMethodName, ex.Message + "\n" + ex.StackTrace, sendEmail);
        }

        /// <summary>
        /// A null exception throws when its Message is read.
        /// </summary>
        public void E(string tag, string callerMethodName, Exception ex, bool sendEmail = true)
        {
            E(tag, callerMethodName, ex.Message + "\n" + ex.StackTrace, sendEmail);
        }
    }
}
