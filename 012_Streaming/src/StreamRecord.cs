using System;
using System.IO;

namespace Streaming
{
    /// <summary>
    /// One recording: a temporary CSV file written while streaming runs, limited to a maximum
    /// size, saved afterwards to the user's folder as "header_start_end.csv".
    /// </summary>
    internal class StreamRecord
    {
        private readonly string path;
        private readonly long maxFileSize;
        private FileStream stream;
        private long writtenSize;

        public event Action<Message> MessageOccured;
        public event Action FileSizeOverFlow;

        public StreamRecord(string path, long maxFileSize)
        {
            this.path = path;
            this.maxFileSize = maxFileSize;
        }

        public string Path { get { return path; } }
        public DateTime StartTime { get; private set; }
        public DateTime EndTime { get; private set; }

        /// <summary>
        /// Creates the empty temporary file.
        /// </summary>
        public void Initialize()
        {
            try
            {
                File.Create(path).Dispose();
                writtenSize = 0;
                StartTime = EndTime = DateTime.Now;
            }
            catch (Exception)
            {
                RaiseMessage(new Message(12975, false));
            }
        }

        public void StartRecord()
        {
            if (stream != null)
            {
                return;
            }
            try
            {
                stream = new FileStream(path, FileMode.Append, FileAccess.Write);
                StartTime = DateTime.Now;
            }
            catch (Exception)
            {
                RaiseMessage(new Message(12975, false));
            }
        }

        /// <summary>
        /// Closes the file; a second call does nothing.
        /// </summary>
        public void StopRecord()
        {
            if (stream == null)
            {
                return;
            }
            EndTime = DateTime.Now;
            stream.Close();
            stream = null;
        }

        /// <summary>
        /// Appends the bytes unless they would pass the size limit; then FileSizeOverFlow is raised
        /// and nothing is written.
        /// </summary>
        public void Write(byte[] data)
        {
            if (stream == null)
            {
                return;
            }
            if (writtenSize + data.Length > maxFileSize)
            {
                if (FileSizeOverFlow != null)
                {
                    FileSizeOverFlow();
                }
                return;
            }
            stream.Write(data, 0, data.Length);
            writtenSize += data.Length;
        }

        /// <summary>
        /// Copies the record into the directory as one CSV file named by the header and the start
        /// and end times; with move the temporary file is removed afterwards.
        /// </summary>
        public void SaveAsOneFile(string directory, string nameHeader, bool move)
        {
            string fileName = string.Format("{0}_{1:yyyyMMddHHmmss}_{2:yyyyMMddHHmmss}.csv", nameHeader, StartTime, EndTime);
            try
            {
                string destination = System.IO.Path.Combine(directory, fileName);
                if (move)
                {
                    File.Move(path, destination);
                }
                else
                {
                    File.Copy(path, destination, true);
                }
            }
            catch (PathTooLongException)
            {
                RaiseMessage(new Message(12802, false));
            }
            catch (UnauthorizedAccessException)
            {
                RaiseMessage(new Message(12978, false));
            }
            catch (Exception)
            {
                RaiseMessage(new Message(12975, false));
            }
        }

        public void Delete()
        {
            StopRecord();
            if (File.Exists(path))
            {
                File.Delete(path);
            }
        }

        private void RaiseMessage(Message message)
        {
            if (MessageOccured != null)
            {
                MessageOccured(message);
            }
        }
    }
}
