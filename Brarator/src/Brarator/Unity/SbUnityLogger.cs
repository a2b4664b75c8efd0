/*
 * Implements IBraratorLogger by building a "Tag.Method: text" line and sending it to Unity's Debug
 * log at the matching level. Overloads that take a sender object use its runtime type name as the
 * tag. When that sender is a Unity object, they also pass it as context so the console can point
 * at it. Overloads that take a string tag log without context. When SbLogHandler is installed as
 * Unity's handler, these calls land in its history.
 */
using System;
using NUtility.Shared.Logging;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Brarator.Unity
{
    /// <summary>
    /// Implementation of Unity logging object.
    /// </summary>
    public class SbUnityLogger : IBraratorLogger
    {
        public static string LogFormat(string message)
        {
            // The single argument becomes the tag with an empty message, so LogFormat("Net")
            // yields "[frame][Net]" with no trailing dash.
            return LogFormat(message, string.Empty);
        }

        public static string LogFormat(string tag, string message)
        {
            // At frame 120, tag Net and message hi give "[120][Net] - hi".
            return string.IsNullOrEmpty(message)
                       ? ("[" + Time.frameCount + "][" + tag + "]")
                       : ("[" + Time.frameCount + "][" + tag + "] - " + message);
        }

        public void I(object sender, string callerMethodName, string log)
        {
            // A null sender is tagged "?"; an instance of class Foo is tagged Foo, not with its
            // object name.
            string tag = (sender == null ? "?" : sender.GetType().Name);
            Object context = sender as Object;

            string msg = tag + "." + callerMethodName + ": " + log;

            // Unity's overloaded comparison treats a destroyed object as null, so logging from a
            // destroyed component falls back to the call without context.
            if (context != null)
            {
                Debug.Log(msg, context);
            }
            else
            {
                Debug.Log(msg);
            }
        }

        public void I(string senderTag, string callerMethodName, string log)
        {
            string msg = senderTag + "." + callerMethodName + ": " + log;
            Debug.Log(msg);
        }

        /// <summary>
        /// Produces the same output as I; both use Debug.Log, so debug and info lines share one
        /// level.
        /// </summary>
        public void D(object sender, string callerMethodName, string log)
        {
            string tag = (sender == null ? "?" : sender.GetType().Name);
            Object context = sender as Object;

            string msg = tag + "." + callerMethodName + ": " + log;

            if (context != null)
            {
                Debug.Log(msg, context);
            }
            else
            {
                Debug.Log(msg);
            }
        }

        public void D(string senderTag, string callerMethodName, string log)
        {
            string msg = senderTag + "." + callerMethodName + ": " + log;
            Debug.Log(msg);
        }

        public void W(object sender, string callerMethodName, string log)
        {
            string tag = (sender == null ? "?" : sender.GetType().Name);
            Object context = sender as Object;

            string msg = tag + "." + callerMethodName + ": " + log;

            if (context != null)
            {
                Debug.LogWarning(msg, context);
            }
            else
            {
                Debug.LogWarning(msg);
            }
        }

        public void W(string senderTag, string callerMethodName, string log)
        {
            string msg = senderTag + "." + callerMethodName + ": " + log;
            Debug.LogWarning(msg);
        }

        /// <summary>
        /// ex.ToString carries the exception type, message and stack trace, all sent as the log
        /// text.
        /// </summary>
        public void E(object sender, string callerMethodName, Exception ex, bool sendEmail = true)
        {
            E(sender, callerMethodName, ex.ToString(), sendEmail);
        }

        public void E(string senderTag, string callerMethodName, Exception ex, bool sendEmail = true)
        {
            E(senderTag, callerMethodName, ex.ToString(), sendEmail);
        }

        public void E(object sender, string callerMethodName, string log, bool sendEmail = true)
        {
            string tag = (sender == null ? "?" : sender.GetType().Name);
            Object context = sender as Object;

            // Logged as an error, so an installed SbLogHandler records it and forwards it to its
            // previous handler as an exception.
            string msg = tag + "." + callerMethodName + ": " + log;

            if (context != null)
            {
                Debug.LogError(msg, context);
            }
            else
            {
                Debug.LogError(msg);
            }
        }

        public void E(string senderTag, string callerMethodName, string log, bool sendEmail = true)
        {
            string msg = senderTag + "." + callerMethodName + ": " + log;
            Debug.LogError(msg);
        }

        /// <summary>
        /// Holds no resources, so there is nothing to release.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
