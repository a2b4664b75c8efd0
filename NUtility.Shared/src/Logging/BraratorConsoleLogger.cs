/*
 * Prints log lines produced by the base logger on one background thread, so a caller's Write only
 * appends to a list under a lock and signals. Run swaps the filled list for an empty one under the
 * same lock and writes the lines to the console outside it.
 */
namespace NUtility.Shared.Logging
{
    using System;
    using System.Collections.Generic;
    using System.Threading;

    public class BraratorConsoleLogger : BraratorLogger
    {
        private readonly object _listLock = new object();
        private readonly AutoResetEvent _ewh = new AutoResetEvent(false);
        private List<string> _lines = new List<string>();

        public BraratorConsoleLogger(IEmailSender email) : base(email)
        {
            Thread thread = new Thread(Run) { IsBackground = true };
            thread.Start();
        }

        protected override void Write(string line)
        {
            lock (_listLock)
            {
                _lines.Add(line);
            }
            _ewh.Set();
        }

        private void Run()
        {
            List<string> localLines = new List<string>();
            while (true)
            {
                // Several Set calls before this wakes collapse into one signal. Nothing is lost,
                // because the swap below takes every line queued so far; a later wake may find an
                // empty list.
                _ewh.WaitOne();
                List<string> temp;
                lock (_listLock)
                {
                    temp = _lines;
                    _lines = localLines;
                }
                localLines = temp;
                //write all lines here
                int count = localLines.Count;
                for (int i = 0; i < count; i++)
                    Console.WriteLine(localLines[i]);
                localLines.Clear();
            }
        }
    }
}
