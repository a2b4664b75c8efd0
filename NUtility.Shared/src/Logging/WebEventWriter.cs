using System;

namespace NUtility.Shared.Logging
{
    /// <summary>
    /// An asynchronous writer for web event statistics.
    /// Prefixes DateTime.UtcNow.
    /// </summary>
    public class WebEventWriter
    {
        readonly SbAsyncLineWriter _writer; 

        public WebEventWriter(SbAsyncLineWriter writer)
        {
            _writer = writer;
        }

        public void Write(string line)
        {
            // Fixed-width UTC stamp such as "20240101120000 " is placed before the line, so lines
            // sort by time as text.
            _writer.Write(DateTime.UtcNow.ToString("yyyyMMddHHmmss") + " " + line);
        }
    }
}
