/*
 * Lets callers append text lines to a log file without waiting on disk I/O. Write adds each line
 * to a shared list under a lock and signals an AutoResetEvent. A background thread started by the
 * constructor wakes on that signal and swaps the shared list for a spare one. It then writes the
 * batch in chunks of about 10K characters and, after enough lines, checks whether the file has
 * grown past ArchiveFileSize and moves it to a time-prefixed name. Dispose clears the running flag
 * and signals the event so the thread leaves its loop.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;

namespace NUtility.Shared.Logging
{
    /// <summary>
    /// Fails silently if writes fail. Do not use for any mission-critical data.
    /// </summary>
    public class SbAsyncLineWriter : IDisposable
    {
        public readonly string FolderName;
        public readonly string FileName;
        public readonly string FilePath;
        public readonly int ArchiveFileSize;

        /// <summary>
        /// Guards only the Add in Write and the list swap in Run, so the lock is held very briefly.
        /// </summary>
        readonly object _listLock = new object();
        /// <summary>
        /// Several Set calls before the thread waits collapse into one wake-up, which loses no
        /// lines because each wake-up takes the whole pending list.
        /// </summary>
        readonly AutoResetEvent _ewh = new AutoResetEvent(false);

        /// <summary>
        /// Replaced on every swap, so it must only be read or written inside the _listLock block.
        /// </summary>
        List<string> _lines = new List<string>();

        bool _running = true;


        public SbAsyncLineWriter(string folderName, string fileName, int archiveFileSize = 20971520 /* 20MB */)
        {
            ArchiveFileSize = archiveFileSize;

            FolderName = folderName.ToLower().Trim();
            FileName = fileName.ToLower().Trim();
            // Combines the arguments as given and only then lowercases and trims the result, e.g.
            // "Logs" and "Game.log " give "logs" joined with "game.log".
            FilePath = Path.Combine(folderName, fileName).ToLower().Trim();

            // A background thread does not keep the process alive on its own.
            var thread = new Thread(Run) {IsBackground = true};
            thread.Start();
        }

        /// <summary>
        /// Write text line to the end of the target file.
        /// </summary>
        public void Write(string line)
        {
            lock (_listLock)
            {
                _lines.Add(line);
            }
            _ewh.Set();
        }

        void Run()
        {
            var spareLines = new List<string>();
            var sb = new StringBuilder(1024 * 10);
            var countUnarchived = 0;
            while (_running)
            {
                _ewh.WaitOne();
                // Dispose sets _running to false before signalling, so this check stops a final
                // pass after shutdown.
                if (!_running)
                    return;

                List<string> tmp;
                lock (_listLock)
                {
                    // The two lists alternate: Write keeps filling the other list while this batch
                    // is written without holding the lock.
                    tmp = _lines;
                    _lines = spareLines;
                }
                spareLines = tmp;

                // Counts lines rather than wake-ups, so one batch of 60 lines triggers a check at
                // once, and three batches of 20 trigger it on the third.
                countUnarchived += spareLines.Count; // Only archive every 50 writes
                foreach (var line in spareLines)
                {
                    sb.AppendLine(line);
                    // A 25K-character batch is saved as roughly two 10K chunks inside the loop,
                    // with the remainder saved by the call after it.
                    if (sb.Length >= 1024 * 10) // Save in 10K chunks
                        SaveToFile(sb);
                }
                SaveToFile(sb);
                spareLines.Clear();

                if (countUnarchived >= 50)
                {
                    countUnarchived = 0; // Only every 50 writes
                    TryArchive();
                }
            }
        }

        void SaveToFile(StringBuilder sb)
        {
            // Skips directory checks and empty appends when a chunk boundary already flushed
            // everything.
            if (sb.Length == 0)
                return;
            try
            {
                if(!Directory.Exists(FolderName))
                    Directory.CreateDirectory(FolderName);
                NFileHelper.TryAppendFile(null, FilePath, sb.ToString(), false);
            }
            catch (Exception ex)
            {
                try
                {
                    // On failure the error text goes to a sibling file whose name adds "_ERROR" to
                    // FilePath, and if that also throws, both exceptions go to the console.
                    NFileHelper.TrySaveFile(null, FilePath + "_ERROR", "Cannot write log file: " + ex.Message + " " + ex.StackTrace, false);
                }
                catch (Exception ex2)
                {
                    Console.WriteLine(ex);
                    Console.WriteLine(ex2);
                }
            }
            finally
            {
                // Runs even on failure, so a chunk that could not be written is dropped rather
                // than retried.
                sb.Length = 0;
            }
        }

        void TryArchive()
        {
            try
            {
                if (!File.Exists(FilePath))
                    return;

                var fi = new FileInfo(FilePath);
                // With the default of 20971520 bytes, a file is moved once it reaches 20MB.
                if (fi.Length < ArchiveFileSize)
                    return;

                var timeString = TimeHelper.GetFileNameTime(DateTime.UtcNow.Ticks);
                var archFileName = timeString + "_" + FileName;
                var newFile = Path.Combine(FolderName, archFileName);
                NFileHelper.TryMoveFile(null, FilePath, newFile, false);
            }
            catch (Exception ex)
            {
                try
                {
                    NFileHelper.TrySaveFile(null, FilePath + "_ERROR", "Cannot write archive file: " + ex.Message + " " + ex.StackTrace, false);
                }
                catch (Exception ex2)
                {
                    Console.WriteLine(ex);
                    Console.WriteLine(ex2);
                }
            }
        }

        public void Dispose()
        {
            // Any lines still queued when the thread sees the flag are not written.
            _running = false;
            try
            {
                _ewh.Set();
            }
            catch
            {
            }
        }
    }
}
