/*
 * Captures Unity log output into an in-memory history that can be written to a file, and exposes a
 * shared logger. SbLogManager is a scene singleton that builds an SbLogHandler on awake, outside
 * the editor or inside it when useSbLogHandlerInEditor is set. That handler installs itself as
 * Unity's log handler and keeps the handler it replaced. It records each message as an SbLogEntry
 * and passes errors and exceptions on to the replaced handler. The history is trimmed from its
 * oldest end at the cap, and DumpToFile writes it under the persistent data path.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NUtility.Shared.Logging;
using UnityEngine;

namespace Brarator.Unity
{
    /// <summary>
    /// Manages in-game logs and forwards them to <see cref="SbLogHandler"/> instance.
    /// </summary>
    public class SbLogManager : SbManager<SbLogManager>
    {
        /// <summary>
        /// Copied into SbLogHandler.maxLogHistory once, on awake, so changing it later does not
        /// affect an existing handler.
        /// </summary>
        public int logHistorySize;              // size of the log history stack
        public bool useSbLogHandlerInEditor;    // when true, will use our LogHandler in editor, otherwise, we don't writhe anything in editor
        /// <summary>
        /// Relative to Application.persistentDataPath; left empty, dumps go directly there.
        /// </summary>
        public string logFileSubFolder;         // if set, we will store the log file in this subfolder.

        /// <summary>
        /// Created on every awake whether or not a handler is built, so GetLogger returns it
        /// whenever an instance exists.
        /// </summary>
        private IBraratorLogger _logger;
        /// <summary>
        /// Stays null in the editor unless useSbLogHandlerInEditor is set; Entries and
        /// DumpLogToFile then return null.
        /// </summary>
        private SbLogHandler _logHandler;

        /// <summary>
        /// Exposes the handler's live list rather than a snapshot; enumerating it while a log call
        /// adds an entry throws, so SbLogHandler.GetLogEntries is the copy to iterate.
        /// </summary>
        public IEnumerable<SbLogEntry> Entries
        {
            get { return _logHandler == null ? null : _logHandler.Entries; }
        }


        protected override void OnManagerAwake()
        {
            // we don't want this in editor unless in some very specific occasions
            if (!Application.isEditor || useSbLogHandlerInEditor)
            {
                _logHandler = new SbLogHandler { maxLogHistory = logHistorySize };
                if (!string.IsNullOrEmpty(logFileSubFolder))
                    _logHandler.logFilePath = logFileSubFolder;
            }
            _logger = new SbUnityLogger();
        }

        protected override void OnManagerStart()
        {
        }

        public string DumpLogToFile()
        {
            return _logHandler == null ? null : _logHandler.DumpToFile();
        }

        protected override void OnManagerDestroy()
        {
        }

        protected override void OnManagerUpdate()
        {
        }

        private void HandleApplicationLog(string logString, string stackTrace, LogType type)
        {
            switch (type)
            {
                case LogType.Assert:
                case LogType.Log:
                    Debug.Log(logString);
                    break;
                
                case LogType.Warning:
                    Debug.LogWarning(logString);
                    break;
                
                case LogType.Error:
                case LogType.Exception:
                    Debug.LogError(string.Format("{0}\n{1}", logString, stackTrace));
                    break;
            }
        }

        /// <summary>
        /// Returns null until some SbLogManager has run Awake, and again after that instance is
        /// destroyed.
        /// </summary>
        public static IBraratorLogger GetLogger()
        {
            return Instance == null ? null : Instance._logger;
        }
    }


    /// <summary>
    /// Handles unity log messages including errors and exceptions and keeps logs in memory.
    /// </summary>
    public class SbLogHandler : ILogHandler
    {
        // the path of log file relative to persistent data-path.
        public string logFilePath;

        public int maxLogHistory = 5000;

        private readonly List<SbLogEntry> _logHistory = new List<SbLogEntry>();
        
        /// <summary>
        /// Field initializers run before the constructor body, so this captures the handler in
        /// place before the constructor replaces it.
        /// </summary>
        private readonly ILogHandler _defaultLogHandler = Debug.logger.logHandler;

        public SbLogHandler()
        {
            Debug.logger.logHandler = this;
        }

        public int logHistoryCount
        {
            get { return _logHistory.Count; }
        }

        public IEnumerable<SbLogEntry> Entries
        {
            get { return _logHistory; }
        }

        /// <summary>
        /// Returns a copy, so callers can enumerate it while new messages keep arriving.
        /// </summary>
        public IEnumerable<SbLogEntry> GetLogEntries()
        {
            List<SbLogEntry> list = new List<SbLogEntry>(_logHistory);
            return list.AsEnumerable();
        }

        /// <summary>
        /// Every message becomes an entry, but only Error and Exception types reach the previous
        /// handler; Log, Warning and Assert stay in the history only.
        /// </summary>
        public void LogFormat(LogType logType, Object context, string format, params object[] args)
        {
            // deal with log history
            Prune();

            // string.Format runs here, so a format whose braces do not match args throws
            // FormatException before anything is recorded.
            SbLogEntry entry = new SbLogEntry(logType, format, args);
            _logHistory.Add(entry);
            
            // log friends
            if (logType == LogType.Exception || logType == LogType.Error)
            {
                // see if some real exceptions were passed here
                System.Exception[] exceptions = args != null ? args.OfType<System.Exception>().ToArray() : null;
                // Exception objects among args are forwarded one by one with their own stack
                // traces; otherwise the formatted message is wrapped in a new Exception so the
                // previous handler still gets one.
                if (exceptions != null && exceptions.Length > 0)
                {
                    foreach (System.Exception e in exceptions)
                        _defaultLogHandler.LogException(e, context);
                }
                else
                {
                    // if not, create new exception using log info
                    _defaultLogHandler.LogException(new System.Exception(entry.message), context);
                }
            }
        }

        public void LogException(System.Exception exception, Object context)
        {
            // deal with log history
            Prune();
            _logHistory.Add(new SbLogEntry(exception));

            _defaultLogHandler.LogException(exception, context);
        }

        public string DumpToFile()
        {
            // Timestamp
            System.DateTime now = System.DateTime.Now;
            // Fields are not zero-padded: hour 9, minute 7, second 2 becomes T972.
            string identifier = string.Format("{0}{1}{2}T{3}{4}{5}.log", now.Year, now.Month, now.Day, now.Hour, now.Minute, now.Second);

            // Construct a log filename
            string filename = string.IsNullOrEmpty(logFilePath)
                ? Application.persistentDataPath + "/" + identifier
                : Application.persistentDataPath + "/" + logFilePath + "/" + identifier;

            // is there a local directory?
            string dir = Path.GetDirectoryName(filename);
            // Creates the logFilePath subfolder on the first dump that needs it.
            if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir))
                Directory.CreateDirectory(dir);

            // FileMode.Create replaces an existing file of the same name, such as one from an
            // earlier dump in the same second.
            using (FileStream fileStream = new FileStream(filename, FileMode.Create))
            {
                using (StreamWriter writer = new StreamWriter(fileStream))
                {
                    foreach (SbLogEntry entry in _logHistory)
                    {
                        writer.WriteLine(entry.ToString());
                    }
                }
            }

            return filename;
        }

        private void Prune()
        {
            if (_logHistory.Count < maxLogHistory) return;

            const double pruneRatio = 0.1;          // prune 10% of the log history
            // Removes a tenth of the cap, at least one and never more than exist: cap 5000 drops
            // the 500 oldest, cap 5 drops one.
            int numToPrune = Mathf.Min(_logHistory.Count, Mathf.Max(1, (int)(maxLogHistory * pruneRatio)));
            _logHistory.RemoveRange(0, numToPrune);
        }
    }

    /// <summary>
    /// Represents a log message in log history.
    /// </summary>
    public class SbLogEntry
    {
        public SbLogEntry(LogType logType, string format, params object[] args)
        {
            timeStamp = System.DateTime.Now;
            this.logType = logType;
            message = string.Format(format, args);
        }

        /// <summary>
        /// Exception entries are always typed Error, with the exception's message and stack trace.
        /// </summary>
        public SbLogEntry(System.Exception ex)
        {
            timeStamp = System.DateTime.Now;
            logType = LogType.Error;
            message = ex.Message;
            stackTrace = ex.StackTrace;
        }

        public System.DateTime timeStamp { get; private set; }
        public int frameCount { get; private set; }
        public LogType logType { get; private set; }
        public string message { get; private set; }
        public string stackTrace { get; private set; }

        // don't one to be changed externally
        public SbLogEntry CreateCopy()
        {
            // A shallow copy is enough because every field is a value type or an immutable string.
            return (SbLogEntry) MemberwiseClone();
        }

        public override string ToString()
        {
            string baseMsg = string.Format("[{0}:{1}][{2}] {3}", timeStamp, frameCount, logType, message);
            // Produces "[timestamp:frame][type] message", followed by the stack trace on the
            // following lines when there is one.
            return string.IsNullOrEmpty(stackTrace) ? baseMsg : baseMsg + "\n" + stackTrace;
        }
    }
}
