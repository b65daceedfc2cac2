using System;
using System.Collections;
using System.IO;

namespace MEXE02CommonLib
{
    /// <summary>
    /// ファイル入出力ロジックの基底。ダイアログのフィルタ（"説明|*.ext"）と拡張子、
    /// ヘッダの読み込み、ストリームへの書き出しを持ちます。
    /// </summary>
    public abstract class FileLogicImpl : IFileLogic, ILastError
    {
        protected int lastError = 0;

        protected ArrayList filterList = new ArrayList();

        public FileLogicImpl()
        {
        }

        public abstract bool SaveFile(FileStream fs);

        public abstract bool OpenFile(IDocument doc, FileStream fs);

        /// <summary>
        /// フィルタ（"説明|*.ext"）を追加します。
        /// </summary>
        public virtual void AddFilter(string filter)
        {
            filterList.Add(filter);
        }

        /// <summary>
        /// ファイルダイアログ用フィルタ文字列
        /// </summary>
        public virtual string Filter
        {
            get { return string.Join("|", (string[])filterList.ToArray(typeof(string))); }
        }

        /// <summary>
        /// 拡張子（先頭のフィルタのパターンから、小文字、"." 付き）
        /// </summary>
        public virtual string Extension
        {
            get
            {
                if (filterList.Count == 0)
                {
                    return "";
                }
                string[] parts = ((string)filterList[0]).Split('|');
                string pattern = parts[parts.Length - 1].Split(';')[0].Trim();
                return Path.GetExtension(pattern).ToLower();
            }
        }

        /// <summary>
        /// ファイル先頭のヘッダ（アプリケーション名、PID、SID、リビジョン）を読み、
        /// ストリームをヘッダの後ろに置きます。読めなければ null。
        /// </summary>
        public virtual HeaderItem GetHeaderItem(FileStream fs)
        {
            lastError = 0;
            try
            {
                fs.Seek(0, SeekOrigin.Begin);
                // The reader is not disposed: that would close the caller's stream.
                BinaryReader br = new BinaryReader(fs);
                string applicationName = br.ReadString();
                uint pid = br.ReadUInt32();
                uint sid = br.ReadUInt32();
                char[] revision = br.ReadChars(HeaderItem.REVISION_LENGTH);
                if (revision.Length != HeaderItem.REVISION_LENGTH)
                {
                    SetLastError(0x101);
                    return null;
                }
                return new HeaderItem(applicationName, pid, sid, new string(revision).TrimEnd('\0'));
            }
            catch (Exception)
            {
                SetLastError(0x101);
                return null;
            }
        }

        /// <summary>
        /// メモリ上のデータをファイルの先頭から書き、ファイルをその長さにします。
        /// </summary>
        protected bool WriteData(MemoryStream src, FileStream dst)
        {
            lastError = 0;
            try
            {
                dst.Seek(0, SeekOrigin.Begin);
                src.WriteTo(dst);
                dst.SetLength(src.Length);
                dst.Flush();
                return true;
            }
            catch (Exception)
            {
                SetLastError(0x124);
                return false;
            }
        }

        public virtual int LastError
        {
            get { return lastError; }
        }

        private int GetLastError(int errorCode)
        {
            return errorCode + 0x7D0000;
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
