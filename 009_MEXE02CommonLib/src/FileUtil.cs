using System;
using System.IO;

namespace MEXE02CommonLib
{
    /// <summary>
    /// ファイル操作の共通処理
    /// </summary>
    public static class FileUtil
    {
        private static int lastError = 0;

        public static int LastError
        {
            get { return lastError; }
        }

        /// <summary>
        /// ファイルストリームを作ります。失敗時は null。
        /// </summary>
        public static FileStream CreateFileStream(string path, FileMode mode, FileAccess access)
        {
            lastError = 0;
            try
            {
                return new FileStream(path, mode, access, FileShare.Read);
            }
            catch (Exception)
            {
                SetLastError(0x120);
                return null;
            }
        }

        /// <summary>
        /// パス名として使えるか（空でなく、使えない文字を含まない）
        /// </summary>
        public static bool CheckFilePathName(string path)
        {
            lastError = 0;
            if (string.IsNullOrEmpty(path)
                || path.IndexOfAny(Path.GetInvalidPathChars()) >= 0
                || Path.GetFileName(path).IndexOfAny(Path.GetInvalidFileNameChars()) >= 0
                || Path.GetFileName(path).Equals(""))
            {
                SetLastError(0x200);
                return false;
            }
            return true;
        }

        /// <summary>
        /// ファイルを削除します（無いファイルは成功）。
        /// </summary>
        public static bool DeleteFile(string path)
        {
            lastError = 0;
            try
            {
                if (File.Exists(path))
                {
                    File.Delete(path);
                }
                return true;
            }
            catch (Exception)
            {
                SetLastError(0x201);
                return false;
            }
        }

        /// <summary>
        /// 同じファイル名のドキュメントが開いているか
        /// </summary>
        public static bool IsOpenFileName(IApplication app, string fileName)
        {
            return IsOpenFileName(app, null, fileName);
        }

        /// <summary>
        /// except 以外に同じファイル名のドキュメントが開いているか
        /// </summary>
        public static bool IsOpenFileName(IApplication app, IDocument except, string fileName)
        {
            foreach (ISeries series in app.GetSeries())
            {
                foreach (IDocument doc in series.GetDocumentList())
                {
                    if (doc != except && string.Equals(doc.FileName, fileName, StringComparison.OrdinalIgnoreCase))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        private static void SetLastError(int errorCode)
        {
            lastError = errorCode + 0x7E0000;
        }
    }
}
