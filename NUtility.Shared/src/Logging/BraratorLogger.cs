/*
 * Formats log entries into single text lines for levels I, D, W and E and passes each line to a
 * subclass's Write. A line is built as TimeHelper.Now, the level marker, then tag.method: message,
 * in a StringBuilder borrowed from StringBuilderPool and returned in a finally block. Overloads
 * taking an object sender reduce it to a tag and forward to the string-tag versions. The exception
 * overload reduces the exception to text and forwards to the string E, which can also email the
 * line.
 */
namespace NUtility.Shared.Logging
{
    using System;
    using System.Text;

    public abstract class BraratorLogger : IBraratorLogger, IDisposable
    {
        /// <summary>
        /// May be null; E then only writes the line.
        /// </summary>
        private readonly IEmailSender _emailSender;

        /// <summary>
        /// Receives each finished line on the thread that made the logging call; the subclass
        /// decides where it goes.
        /// </summary>
        protected abstract void Write(string line);

        protected BraratorLogger(IEmailSender emailSender)
        {
            _emailSender = emailSender;
        }

        #region IBraratorLogger Members

        /// <summary>
        /// The tag is the sender's runtime type name, or '?' when sender is null; the other
        /// object-sender overloads map it the same way.
        /// </summary>
        public void I(object sender, string callerMethodName, string log)
        {
            I(sender == null ? "?" : sender.GetType().Name, callerMethodName, log);
        }   
        public void D(object sender, string callerMethodName, string log)
        {
            D(sender == null ? "?" : sender.GetType().Name, callerMethodName, log);
        }

        public void W(object sender, string callerMethodName, string log)
        {
            W(sender == null ? "?" : sender.GetType().Name, callerMethodName, log);
        }

        public void E(object sender, string callerMethodName, Exception ex, bool sendEmail = true)
        {
            E(sender == null ? "?" : sender.GetType().Name, callerMethodName, ex, sendEmail);
        }

        public void E(object sender, string callerMethodName, string log, bool sendEmail = true)
        {
            E(sender == null ? "?" : sender.GetType().Name, callerMethodName, log, sendEmail);
        }

        /// <summary>
        /// Builds the text from the exception. Both message and stack trace give them joined by a
        /// newline, a message alone gives only the message, and a trace alone gives only the trace.
        /// When both are empty it logs a fixed notice. A null ex throws NullReferenceException.
        /// </summary>
        public void E(string tag, string callerMethodName, Exception ex, bool sendEmail = true)
        {
            string message = ex.Message;
            string stackTrace = ex.StackTrace;

            if (!string.IsNullOrEmpty(message))
            {
                if (!string.IsNullOrEmpty(stackTrace))
                {
                    E(tag, callerMethodName, message + "\n" + stackTrace, sendEmail);
                    return;
                }
                E(tag, callerMethodName, message, sendEmail);
                return;
            }
            //no message
            if (string.IsNullOrEmpty(stackTrace))
            {
                E(tag, callerMethodName, "Exception! (No error message provided)", sendEmail);
                return;
            }
            E(tag, callerMethodName, stackTrace, sendEmail);
        }
        /// <summary>
        /// Example: tag 'Cache', method 'Load' and log 'miss' give the TimeHelper.Now text followed
        /// by ' I-- Cache.Load: miss'. The capacity of 256 is only a starting size, and longer
        /// messages grow the builder.
        /// </summary>
        public void I(string tag, string callerMethodName, string log)
        {
            StringBuilder sb = StringBuilderPool.Pop(256);
            try
            {
                sb.Append(TimeHelper.Now);
                sb.Append(" I-- ");
                sb.Append(tag);
                sb.Append(".");
                sb.Append(callerMethodName);
                sb.Append(": ");
                sb.Append(log);
                Write(sb.ToString());
            }
            finally
            {
                StringBuilderPool.Recycle(sb);
            }
        }
        public void D(string tag, string callerMethodName, string log)
        {
            StringBuilder sb = StringBuilderPool.Pop(256);
            try
            {
                sb.Append(TimeHelper.Now);
                sb.Append(" D-- ");
                sb.Append(tag);
                sb.Append(".");
                sb.Append(callerMethodName);
                sb.Append(": ");
                sb.Append(log);
                Write(sb.ToString());
            }
            finally
            {
                StringBuilderPool.Recycle(sb);
            }
        }
        public void W(string tag, string callerMethodName, string log)
        {
            StringBuilder sb = StringBuilderPool.Pop(256);
            try
            {
                sb.Append(TimeHelper.Now);
                sb.Append(" W-- ");
                sb.Append(tag);
                sb.Append(".");
                sb.Append(callerMethodName);
                sb.Append(": ");
                sb.Append(log);
                Write(sb.ToString());
            }
            finally
            {
                StringBuilderPool.Recycle(sb);
            }
        }
        /// <summary>
        /// The emailed body is the same formatted line that was written, and it is sent only when
        /// sendEmail is true and an email sender was supplied.
        /// </summary>
        public void E(string tag, string callerMethodName, string log, bool sendEmail = true)
        {
            StringBuilder sb = StringBuilderPool.Pop(256);
            try
            {
                sb.Append(TimeHelper.Now);
                sb.Append(" E-- ");
                sb.Append(tag);
                sb.Append(".");
                sb.Append(callerMethodName);
                sb.Append(": ");
                sb.Append(log);
                Write(sb.ToString());
                // Write runs first, so the line is recorded even if sending throws; the finally
                // block still returns the builder to the pool.
                if (sendEmail && _emailSender != null)
                    _emailSender.Send(sb.ToString());
            }
            finally
            {
                StringBuilderPool.Recycle(sb);
            }
        }

        #endregion

        /// <summary>
        /// Does nothing here; a subclass that owns resources overrides it and calls this.
        /// </summary>
        public virtual void Dispose()
        {
        }
    }
}
