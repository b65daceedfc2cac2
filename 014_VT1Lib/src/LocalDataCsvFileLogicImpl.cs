/*
 * Writes the cell strings of an edit view to a file as text lines in a chosen encoding. The
 * constructor stores doc and the view-manager key, and AddEncodingCode sets the encoding name,
 * which the CSV parser's encodedef handler supplies. SaveFile looks up the view manager and writes
 * every string from GetCellDatas, each followed by a line break, into a memory buffer. It then
 * passes that buffer and the target stream to WriteData. OpenFile returns true without reading
 * anything, so opening such a file loads no data.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// DataManagerから値を取得して、csvファイルを作成するクラスです。
    /// </summary>
    public class LocalDataCsvFileLogicImpl : FileLogicImpl
    {
        private IDocument doc = null;
        private String encodingCode = "";
        protected string viewManName;

        /// <summary>
        /// ファイルを開きます。何も行わずにtrueを返却します。
        /// </summary>
        /// <param name="doc">Documentクラスのインスタンス</param>
        /// <param name="fs">FileStreamオブジェクト。</param>
        /// <returns>
        /// 常にtrueを返却します。
        /// </returns>
        public override bool OpenFile(IDocument doc, FileStream fs)
        {
            return true;
        }

        /// <summary>
        /// 保存アクションを行う。
        /// Viewのセルデータをcsvファイルとして保存します。
        /// </summary>
        /// <param name="fs">保存ファイルストリーム</param>
        /// <returns>
        /// 保存成功の場合はtrueを返却します。
        /// 失敗した場合はfalseを返します。
        /// </returns>
        public override bool SaveFile(FileStream fs)
        {
            MemoryStream memStrm = null;

            // EditViewManagerを取得
            IEditViewManager editViewMan = (IEditViewManager)doc.GetProperty(viewManName);

            try
            {
                // 一時保存用ストリーム生成
                memStrm = new MemoryStream();

                // ArrayListを取得
                ArrayList excelArray = editViewMan.GetCellDatas();

                // MemStreamを確保する
                memStrm = new MemoryStream();

                // 文字コードを取得する(ドットネットで取得できるコードしかダメ。)
                Encoding enc = Encoding.GetEncoding(encodingCode);

                // StreamWriterで文字列を書き込む
                StreamWriter sw = new StreamWriter(memStrm, enc);
                // Encoding.GetEncoding has already thrown for an unknown name, and the catch turns
                // that into 2753. Each element must be a string, or the foreach cast throws. Two
                // cells "a,b" and "c" become the lines a,b and c.
                foreach (string strData in excelArray)
                {
                    sw.Write(strData);
                    sw.WriteLine();
                }
                // Flushing the writer pushes its buffered characters into memStrm before memStrm
                // is handed to WriteData.
                sw.Flush();

                // 残っているバッファを読みこみます。
                memStrm.Flush();

                // 一時記碓領域に書き込みます。
                bool rtn = WriteData(memStrm, fs);

                // 残っているバッファを開放します。
                memStrm.Flush();

                // 書き込みが失敗した場合は、falseを返却します。
                if (rtn == false)
                {
                    return false;
                }

                // 書き込みが成功した場合は、trueを返却します。
                return rtn;
            }
            catch
            {
                // Stored as 2753 + 402653184 + 43843584 = 446499521.
                this.SetLastError(2753);
                return false;
            }
            finally
            {
                if (memStrm != null)
                {
                    memStrm.Close();
                    memStrm = null;
                }
            }
        }

        /// <summary>
        /// ファイルオブジェクトを構築します。
        /// </summary>
        /// <param name="doc">Documentのインスタンス。</param>
        public LocalDataCsvFileLogicImpl(IDocument doc, string viewManName)
        {
            this.doc = doc;
            this.viewManName = viewManName;
        }

        /// <summary>
        /// エンコード名を設定する。
        /// </summary>
        /// <param name="encodingCode">エンコード名</param>
        public void AddEncodingCode(string encodingCode)
        {
            this.encodingCode = encodingCode;
        }

        private int GetLastError(int errorCode)
        {
            return errorCode + 402653184 + 43843584;
        }

        private void SetLastError(int errorCode)
        {
            this.lastError = GetLastError(errorCode);
        }
    }
}
