/*
 * Defines the download contract and a base that adds a timeout to a subclass's engine request,
 * which the subclass drives through the _Internal and On hooks. Send records the real-time start
 * and calls OnSend. The timeout is checked only when isDone is read, which then calls OnAbort once
 * and latches _timedOut. From then on isError is true and error names the timeout.
 */
using System;
using UnityEngine;

namespace Brarator.Unity.SbWww
{
    /// <summary>
    /// A download made by <see cref="SbWebRequest" />, through WWW or UnityWebRequest.
    /// </summary>
    public interface ISbDownloadRequest : IDisposable
    {
        bool isDone { get; }
        bool isError { get; }
        string error { get; }
        void Send();
        void SetTimeout(float seconds);
        string GetText();
    }

    /// <summary>
    /// Sends, times out and reports a download whose engine request the subclass holds. A request
    /// still running when the timeout has passed since Send is aborted and reports an error.
    /// </summary>
    public abstract class SbWwwRequestBase : IDisposable
    {
        protected readonly string uri;
        /// <summary>
        /// MaxValue means no timeout until SetTimeout is called.
        /// </summary>
        private float _timeoutSeconds = float.MaxValue;
        private float _sendTime;
        private bool _timedOut;

        protected SbWwwRequestBase(string uri)
        {
            this.uri = uri;
        }

        public bool isDone
        {
            get
            {
                // Example: SetTimeout(10), Send at 5 s, isDone read at 15.5 s: 10.5 > 10, so the
                // request aborts; a request that is already done is never aborted.
                if (!_timedOut && !IsDone_Internal() && Time.realtimeSinceStartup - _sendTime > _timeoutSeconds)
                {
                    _timedOut = true;
                    OnAbort();
                }
                return _timedOut || IsDone_Internal();
            }
        }

        public bool isError
        {
            get
            {
                string message;
                return _timedOut || IsError_Internal(out message);
            }
        }

        public string error
        {
            get
            {
                if (_timedOut)
                {
                    return "Timed out after " + _timeoutSeconds + " seconds";
                }
                string message;
                IsError_Internal(out message);
                return message;
            }
        }

        public void SetTimeout(float seconds)
        {
            _timeoutSeconds = seconds;
        }

        public void Send()
        {
            // Clearing the flag lets a timed-out request be sent again with a fresh start time.
            _timedOut = false;
            _sendTime = Time.realtimeSinceStartup;
            OnSend();
        }

        public void Dispose()
        {
            Dispose(true);
        }

        protected abstract bool IsDone_Internal();
        protected abstract bool IsError_Internal(out string message);
        protected abstract void OnSend();
        protected abstract void OnAbort();
        protected abstract float Progress_Internal();
        protected abstract void Dispose(bool disposing);
    }
}
