/*
 * Owns the single current StreamRecord and two directories. New records are created in a temporary
 * directory read from the registry, each under a random .tmp name. The user directory starts as
 * the Personal folder and can be changed, together with the file name header. CreateNewRecord must
 * run before StartRecord, StopRecord or WriteStream, which act on that record. Messages and size
 * overflows from the record are forwarded through this class's own events, and failed directory or
 * header changes are reported as numbered Message objects instead of exceptions.
 */
using MEXE02CommonLib;
using System;
using System.Collections.Generic;
using System.IO;

namespace Streaming
{
    internal class RecordManager
    {

        // <summary>
        // 記録ファイルに保存する際に使用するディレクトリパス
        // ここから、保存したいファイルの場所にコピー＆リネームして成形される
        // deleteするとこいつだけが消える
        // ユーザーが直接指定できないディレクトリであること
        // </summary>
        DirectoryInfo tempDirectoryInfo;

        /// <summary>
        /// テンポラリファイル名
        /// </summary>
        string tempFileNameHeader = "";

        /// <summary>
        /// テンポラリファイル名フォーマット
        /// </summary>
        string tempFileNameFormat = "{0}.tmp";

        // <summary>
        // 記録時に保存するディレクトリパス
        // ユーザーが直接指定できるディレクトリ
        // </summary>
        DirectoryInfo userDirectoryInfo;

        string fileNameHeader = "data";
        /// <summary>
        /// The yyyyMMddHHmmss parts are literal text to string.Format and only {0} is replaced, so
        /// header "data" gives "data_yyyyMMddHHmmss_yyyyMMddHHmmss.csv", a name used here to test
        /// path length.
        /// </summary>
        string fileNameFormat = "{0}_yyyyMMddHHmmss_yyyyMMddHHmmss.csv";

        StreamRecord record;

        /// <summary>
        /// The temporary directory comes from the registry value TempFolder under Application, and
        /// the user directory from the Personal special folder.
        /// </summary>
        public RecordManager(FileSize maxFileSize)
        {
            this.MaxFileSize = maxFileSize;
            string recorderdataTempFolder = RegistryManager.GetRegistryManager().GetRegistryValue("Application", "TempFolder");
            tempDirectoryInfo = new DirectoryInfo(recorderdataTempFolder);

            string templeDate = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            userDirectoryInfo = new DirectoryInfo(templeDate);

        }

        public FileSize MaxFileSize { get; private set; }
        public string SaveDirectoryName { get { return userDirectoryInfo.FullName; } }
        public string FileNameHeader
        {
            get
            {
                return fileNameHeader;
            }
            private set
            {
                // Listeners are notified only when the header actually changes; assigning the same
                // value raises nothing.
                if (!fileNameHeader.Equals(value))
                {
                    this.fileNameHeader = value;
                    if (this.FileNameHeaderUpdated != null)
                    {
                        FileNameHeaderUpdated();
                    }
                }
            }
        }

        public event Action UserDirectoryUpdated;
        public event Action FileNameHeaderUpdated;
        public event Action FileSizeOverFlow;
        public event Action RecordsUpdated;
        public event Action<Message> MessegaOccured;

        public string GetTempDirectoryPath()
        {
            // Rereads the registry on each call and replaces the cached temporary directory, so a
            // changed value is used by the next CreateNewRecord.
            string recorderdataTempFolder = RegistryManager.GetRegistryManager().GetRegistryValue("Application", "TempFolder");
            this.tempDirectoryInfo = new DirectoryInfo(recorderdataTempFolder);
            return tempDirectoryInfo.FullName;

        }

        internal bool CheckPathLength()
        {
            // Builds a sample file path from the current directory and header; the FileInfo
            // constructor throws PathTooLongException when it is too long, and that becomes false.
            string filePath = Path.Combine(userDirectoryInfo.FullName, string.Format(fileNameFormat, this.FileNameHeader));
            try
            {
                FileInfo info = new FileInfo(filePath);

            }
            catch (PathTooLongException ex)
            {
                return false;
            }
            return true;
        }

        internal string GetUserDirectoryPath()
        {
            return userDirectoryInfo.FullName;
        }

        public void ChangeUserDirectory(string path)
        {
            try
            {

                // ディレクトリが存在するかどうかはチェック
                DirectoryInfo check = new DirectoryInfo(path);
                // Creating a subdirectory named d serves as the check that the path is usable; any
                // exception leaves the current user directory unchanged.
                check.CreateSubdirectory("d");
            }
            catch (PathTooLongException ex)
            {
                this.RaiseMassageOccur(new Message(12973, false));
                return;
            }
            catch (UnauthorizedAccessException ex)
            {
                this.RaiseMassageOccur(new Message(12978, false));
                return;
            }
            catch (Exception ex)
            {
                this.RaiseMassageOccur(new Message(12975, false));
                return;
            }

            // The new directory is stored and announced before the file name length is checked, so
            // a too-long result is only reported, not undone.
            userDirectoryInfo = new DirectoryInfo(path);
            if (this.UserDirectoryUpdated != null) { UserDirectoryUpdated(); }

            try
            {
                FileInfo checkInfo = new FileInfo(Path.Combine(userDirectoryInfo.FullName, string.Format(fileNameFormat, FileNameHeader)));

            }
            catch (PathTooLongException ex)
            {
                this.RaiseMassageOccur(new Message(12802, false));
            }

        }
        public void ChangeFileNameHeader(string name)
        {
            try
            {

                // Rejects the header when the formatted file name by itself is longer than 260
                // characters, before any directory is involved.
                if (string.Format(fileNameFormat, name).Length > 260)
                {
                    this.RaiseMassageOccur(new Message(12976, false));

                    return;
                }
                FileInfo checkInfo = new FileInfo(Path.Combine(userDirectoryInfo.FullName, string.Format(fileNameFormat, name)));

            }
            catch (PathTooLongException ex)
            {
                // A too-long full path is reported but, unlike the other failures, does not
                // return, so the header is still applied below.
                this.RaiseMassageOccur(new Message(12802, false));
            }
            catch (Exception ex)
            {
                this.RaiseMassageOccur(new Message(12977, false));

                return;
            }

            this.FileNameHeader = name;


        }

        public void MoveRecordToUserDirectory()
        {
            // Passes the current directory and header to the record, which writes itself out as
            // one file.
            record.SaveAsOneFile(userDirectoryInfo.FullName, fileNameHeader, true);
        }

        internal void Delete()
        {
            if (record == null)
            {
                return;
            }
            record.Delete();
            // Clearing the field makes a second Delete a no-op and leaves Enumerate yielding null.
            record = null;
        }

        public void Load()
        {
            throw new NotSupportedException();
        }

        public IEnumerable<StreamRecord> Enumerate()
        {
            // Always yields exactly one element, the current record, which is null before
            // CreateNewRecord or after Delete.
            yield return record;
        }


        internal void CreateNewRecord()
        {

            string containerDir = tempDirectoryInfo.FullName;

            // The temporary directory is created on demand, so a missing folder does not stop a
            // new record.
            if (!tempDirectoryInfo.Exists)
            {
                tempDirectoryInfo.Create();
            }


            this.tempFileNameHeader = Path.GetRandomFileName();
            string fileName = string.Format(tempFileNameFormat, tempFileNameHeader);


            string path = Path.Combine(containerDir, fileName);


            // Handlers are detached from the previous record before it is replaced, so it can no
            // longer raise events through this manager.
            if (record != null)
            {
                record.MessageOccured -= RaiseMassageOccur;
                record.FileSizeOverFlow -= RaiseFileSizeOverFlow;
            }
            record = new StreamRecord(path, MaxFileSize.ByteSize);
            record.Initialize();
            record.MessageOccured += RaiseMassageOccur;
            record.FileSizeOverFlow += RaiseFileSizeOverFlow;


        }

        internal void StartRecord()
        {
            // Starting or stopping without a record from CreateNewRecord throws
            // InvalidOperationException.
            if (record == null) {
                throw new InvalidOperationException();
            }

            this.record.StartRecord();
        }

        internal void StopRecord()
        {
            if (record == null)
            {
                throw new InvalidOperationException();
            }

            this.record.StopRecord();
        }

        private void RaiseMassageOccur(Message msg)
        {
            if (this.MessegaOccured != null)
            {
                MessegaOccured(msg);
            }
        }

        private void RaiseFileSizeOverFlow()
        {
            if (this.FileSizeOverFlow != null) { FileSizeOverFlow(); }
        }

        internal void WriteStream(byte[] datas)
        {
            // There is no null check, so CreateNewRecord must have run first.
            this.record.Write(datas);
        }
    }
}
