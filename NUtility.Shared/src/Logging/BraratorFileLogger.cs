/*
 * Sends each formatted log line to an SbAsyncLineWriter created for the given folder and file, and
 * exposes that writer's folder, file name, path and archive size as read-only properties.
 */
namespace NUtility.Shared.Logging
{
    public class BraratorFileLogger : BraratorLogger
    {
        private readonly SbAsyncLineWriter _writer;
        public string FolderName
        {
            get { return _writer.FolderName; }
        }
        public string FileName
        {
            get { return _writer.FileName; }
        }
        public string FilePath
        {
            get { return _writer.FilePath; }
        }
        public int ArchiveFileSize
        {
            get { return _writer.ArchiveFileSize; }
        }

        public BraratorFileLogger(IEmailSender email, string folderName, string fileName) : base(email)
        {
            _writer = new SbAsyncLineWriter(folderName, fileName, 20971520);
        }

        protected override void Write(string line)
        {
            _writer.Write(line);
        }

        /// <summary>
        /// Disposes the writer first, then runs the base logger's Dispose.
        /// </summary>
        public override void Dispose()
        {
            _writer.Dispose();
            base.Dispose();
        }
    }
}
