/*
 * Writes history data as text lines, making one pass per view manager named in the base class's
 * list. Within each pass, every registered control name produces lines in registration order: a
 * plain name gives one line per value the control reports, and a name containing '|' gives a
 * single tab-joined line built from the first value of each listed control. All lines are first
 * written into a memory buffer with the configured encoding and then handed to the base WriteData
 * together with the target stream. Control names arrive only through AddControlName.
 */
using System;
using System.Collections;
using System.Text;

using System.IO;
using MEXE02CommonLib;

namespace FileLib
{
    /// <summary>
    /// 履歴ファイル履歴用のCSVファイルロジック
    /// </summary>
    public class HistoryCsvFileLogicImpl : CsvFileLogicImpl
    {
        /// <summary>
        /// Ordered and allows duplicates; each entry becomes one or more output lines, so its order
        /// is the order of lines in the file.
        /// </summary>
        private ArrayList controlNameList = new ArrayList();


        #region <<<<<<<<<<< コンストラクタ >>>>>>>>>>>
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="doc">ドキュメントインタフェース</param>
        public HistoryCsvFileLogicImpl(IDocument doc)
            : base(doc)
        {
        }
        #endregion


        #region <<<<<<<<<<< IFileLogic実装メソッド >>>>>>>>>>>
        /// <summary>
        /// ファイル保存処理を行う。
        /// </summary>
        /// <param name="fs">ファイルストリーム</param>
        /// <returns>保存処理が正常終了した場合はtrue、異常終了した場合はfalseを返す</returns>
        public override bool SaveFile(FileStream fs)
        {
            StreamWriter sw = null; ;
            MemoryStream ms = null;

            ArrayList strList = new ArrayList();
            try
            {
                Encoding enc;
                //画面データ情報の登録
                foreach (string key in viewManNameList)
                {
                    // The property is cast to IExportFileViewManager; a missing or differently
                    // typed property makes this step throw, and the failure is reported through
                    // the catch below.
                    IExportFileViewManager viewMan = (IExportFileViewManager)doc.GetProperty(key);
                    //プロパティ
                    foreach (string ctrlName in controlNameList)
                    {
                        if (ctrlName.IndexOf('|') == -1)
                        {
                            ArrayList retList = new ArrayList();
                            retList = viewMan.GetControlData(ctrlName);      // ※情報保存対象
                            // A control with no data still gets a line: the null entry is written
                            // as nothing followed by a newline, which keeps the later lines in
                            // their positions.
                            if (retList == null)
                            {
                                strList.Add(null);
                            }
                            else
                            {
                                foreach (string sign in retList)
                                {
                                    //改行コードを変換
                                    string ret = ConvertUtil.ConvertListSeparatorCode(sign);
                                    strList.Add(ret);
                                }
                            }
                        }
                        else
                        {
                            // Example: "a||c" splits into ["a", "", "c"]; the empty part is
                            // skipped but still gets its separator, giving first value of a, tab,
                            // tab, first value of c. A control that reports no values adds nothing
                            // between its tabs.
                            string[] ctrlNames = ctrlName.Split(('|'));
                            string ctrlNameAdd = "";

                            for (int i = 0; i < ctrlNames.Length; i++)
                            {
                                if (ctrlNames[i] != "")
                                {
                                    ArrayList partData = viewMan.GetControlData(ctrlNames[i]);
                                    if (partData != null && partData.Count > 0)
                                    {
                                        ctrlNameAdd = ctrlNameAdd + partData[0];
                                    }
                                }
                                if (i != ctrlNames.Length - 1)
                                {
                                    ctrlNameAdd = ctrlNameAdd + "\t";
                                }
                            }
                            //改行コードを変換
                            string ret = ConvertUtil.ConvertListSeparatorCode(ctrlNameAdd);
                            strList.Add(ret);
                        }
                    }
                }

                //ファイルデータ保存用
                ms = new MemoryStream();
                // An encoding name that GetEncoding does not know throws here and ends in the
                // catch, before anything reaches fs.
                enc = Encoding.GetEncoding(encodingCode);
                sw = new StreamWriter(ms, enc);

                // ファイル書き込み
                foreach (string ret in strList)
                {
                    // Every entry is followed by the writer's newline, so the last line is
                    // terminated as well.
                    sw.Write(ret);
                    sw.WriteLine();
                }

                // The writer must be flushed before WriteData reads the buffer; otherwise the last
                // characters could still be held inside the writer.
                sw.Flush();
                ms.Flush();

                //ファイルへ書き込み
                if (!WriteData(ms, fs))
                {
                    return false;
                }

                return true;
            }
            catch
            {
                // Every exception raised while gathering or buffering maps to this one code; a
                // false from WriteData keeps whatever code the base class set.
                SetLastError((int)H2012Filelib02ErrorCode.FL_CSV_SAVE_NORMAL_ERROR3);
                return false;
            }
            finally
            {
                // Closing the writer also closes the memory stream under it; this cleanup runs on
                // success and on failure alike.
                if (sw != null)
                {
                    sw.Close();
                    sw = null;
                }

                if (ms != null)
                {
                    ms.Close();
                    ms = null;
                }
            }
        } 
        #endregion


        #region <<<<<<<<<<< 実装メソッド >>>>>>>>>>>
        /// <summary>
        /// CONTROL_NAME要素の解析確認処理を行う。
        /// </summary>
        /// <param name="ctrlName">コントロール名</param>
        /// <returns>解析成功の場合true、失敗の場合false</returns>
        public virtual bool AddControlName(string ctrlName)
        {
            // Always succeeds; a name added twice is written twice.
            controlNameList.Add(ctrlName);

            return true;
        }
        #endregion


        #region <<<<<<<<<<< メンバ変数・メソッド >>>>>>>>>>>
        private int GetLastError(int errorCode)
        {
            // Same packing as the parsers, with HST_CSV_FILE_LOGIC as the component part.
            return errorCode + ((int)MEXE02Product.PRODUCT_FILELIB << 20) + ((int)H2012Filelib02ComponentCode.HST_CSV_FILE_LOGIC << 12);
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
        #endregion
    }
}
