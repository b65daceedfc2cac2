/*
 * Writes text lines to the record through RecordManager and relays its overflow and message events
 * as FileSizeOverFlow and ErrorOccured. Each line is joined with the current UI culture's list
 * separator, ended with the environment newline, encoded in that culture's ANSI code page, and
 * then handed to recMan.WriteStream. Initialize resets the remaining size and creates a new
 * record. Start and Stop only forward to the record manager.
 */
using System;
using System.Globalization;
using System.Text;

namespace Streaming
{
    /// <summary>
    /// ローカル（ローカルor他人のパソコンの共有）への書き込みを管理するクラス。
    /// </summary>
    class LocalStorage
    {
        public event Action<Message> ErrorOccured;

        public event Action FileSizeOverFlow;

        /// <summary>
        /// 記録管理クラス
        /// </summary>
        readonly RecordManager recMan;

        /// <summary>
        /// 残り記録ファイルサイズ
        /// </summary>
        long remainFileSize;

        /// <summary>
        /// 列区切り
        /// </summary>
        string separator;
        /// <summary>
        /// 改行コード
        /// </summary>
        string newLine;
        /// <summary>
        /// エンコード
        /// </summary>
        Encoding enc;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public LocalStorage(RecordManager recMan)
        {
            this.recMan = recMan;

            // Both AddTextLine and AddColumnLine end every written line with this platform
            // newline, which is CR LF on Windows.
            this.newLine = System.Environment.NewLine;

            //ここで列区切り文字とエンコードを取得
            //リスト区切り記号
            this.separator = CultureInfo.CurrentUICulture.TextInfo.ListSeparator;
            //ANSIコードページ取得
            this.enc = Encoding.GetEncoding(CultureInfo.CurrentUICulture.TextInfo.ANSICodePage);

            //伝達用イベント登録
            recMan.FileSizeOverFlow += new Action(RaiseFileSizeOverFlow);
            // Subscribed once per instance in the constructor. A message raised while ErrorOccured
            // has no handlers is ignored by the null check in RaiseMessageOccured.
            recMan.MessegaOccured += new Action<Message>(RaiseMessageOccured);
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public void Initialize()
        {
            // Reset to the configured maximum before each new record is created.
            this.remainFileSize = recMan.MaxFileSize.ByteSize;

            //ファイルの作成
            recMan.CreateNewRecord();
        }

        /// <summary>
        /// エラー発生時
        /// </summary>
        /// <param name="msg"></param>
        private void RaiseMessageOccured(Message msg)
        {
            if (ErrorOccured != null)
            {
                ErrorOccured(msg);
            }
        }

        /// <summary>
        /// サイズオーバー発生時
        /// </summary>
        private void RaiseFileSizeOverFlow()
        {
            if (FileSizeOverFlow != null)
            {
                FileSizeOverFlow();
            }
        }

        /// <summary>
        /// 一行のテキストを書き出し
        /// </summary>
        /// <param name="lineText"></param>
        internal void AddTextLine(string lineText)
        {
            // Characters the ANSI code page cannot represent are replaced by the encoder's
            // fallback character, usually '?'.
            byte[] data = this.enc.GetBytes(lineText + newLine);

            WriteStream(data);
        }

        /// <summary>
        /// 一行に配列データを区切り文字で並べて書き出し
        /// </summary>
        /// <param name="texts"></param>
        internal void AddColumnLine(string[] texts)
        {
            // Example: with separator "," the texts {"1","2"} become "1,2" followed by the
            // newline; an empty array produces just the newline.
            string lineText = String.Join(this.separator, texts) + this.newLine;
            byte[] data = this.enc.GetBytes(lineText);

            WriteStream(data);
        }

        /// <summary>
        /// ストリームに書き込み
        /// </summary>
        /// <param name="data"></param>
        private void WriteStream(byte[] data)
        {
            recMan.WriteStream(data);
        }

        /// <summary>
        /// 接続できているか
        /// </summary>
        /// <returns></returns>
        public bool CheckConnection()
        {
            //普通に記録する場合常時接続している。
            return true;
        }

        /// <summary>
        /// 記録
        /// </summary>
        internal void Start()
        {
            // Forwards to the record manager without checking whether Initialize was called first.
            recMan.StartRecord();
        }

        /// <summary>
        /// 停止
        /// </summary>
        internal void Stop()
        {
            recMan.StopRecord();
        }
    }
}
