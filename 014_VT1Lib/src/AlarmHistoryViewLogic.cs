/*
 * Fills an MSFlexGrid alarm-history view from device values read through dataMan. Callers first
 * register command keys with a grid row and column through the Add methods. History entries also
 * carry a decimal-places count, a format and a data type, while code-message entries carry only a
 * position. Initialize and Update walk both tables and read each key's current value. History
 * values become text through ConvertToViewData and message codes become text through codeMan; each
 * result goes to its cell and is also recorded in vdataMan. The first failure stops the pass,
 * leaves the error in LastError and returns false.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Windows.Forms;
using MEXE02CommonLib;
using AxMSFlexGridLib;
using VTCommonLib;

namespace VT1Lib
{
    /// <summary>
    /// AlarmHistoryViewLogic の概要の説明です。
    /// </summary>
    public class AlarmHistoryViewLogic : IInitializeLogic, ILastError, IUpdateLogic
    {
        /// <summary>
        /// Key prefixes that Update tests with IndexOf(...) == 0. A command key starting with
        /// "PhysicalIO" has its raw value recorded as a direct I/O history entry, and one starting
        /// with "NetIO" as a network I/O entry.
        /// </summary>
        const string DIRECTIO = "PhysicalIO";
        const string NETIO    = "NetIO";
        protected CmdDataManagerImpl dataMan;
        protected HistoryViewDataManager vdataMan;
        protected CodeManager codeMan;
        /// <summary>
        /// 0 after a successful Initialize or Update. Otherwise it holds either a dataMan error
        /// copied as is or a local code offset by GetLastError.
        /// </summary>
        protected int lastError;

        /// <summary>
        /// RowColInfo構造体を格納するHashtable(CommandKeyがHashtableのキーに対応)
        /// (データを16進数で表示する場合)
        /// </summary>
        protected Hashtable historyTbl	   = new Hashtable();

        /// <summary>
        /// RowColInfo構造体を格納するHashtable(CommandKeyがHashtableのキーに対応)
        /// (コードをメッセージに変換する場合)
        /// </summary>
        protected Hashtable codeMessageTbl = new Hashtable();

        protected Hashtable subCodeMessageTbl = new Hashtable();


        /// <summary>
        /// The tables start empty. If nothing has been added, Initialize and Update write no cells
        /// and return true.
        /// </summary>
        public AlarmHistoryViewLogic(CmdDataManagerImpl dataMan, CodeManager codeMan, HistoryViewDataManager vdataMan)
        {
            this.dataMan  = dataMan;
            this.vdataMan = vdataMan;
            this.codeMan  = codeMan;
        }

        /// <summary>
        /// (アラーム履歴表示の画面で実行する)
        /// テーブルに登録されているデバイスの現在値の読み出し。
        /// 読み出した情報の画面の表示。
        /// </summary>
        /// <param name="ctrl">コントロールオブジェクト</param>
        /// <returns></returns>
        public virtual bool Initialize(Control ctrl)
        {
            // Cleared first because ConvertToViewData reports failure only through lastError, so
            // an error left by an earlier call would look like a new one.
            lastError = 0;
            // history
            foreach (string cmdkey in historyTbl.Keys)
            {
                // RowColInfo is a struct, so each cast unboxes a copy of the stored entry;
                // changing a field of that copy would not change the table.
                int row = ((RowColInfo)historyTbl[cmdkey]).row;
                int col = ((RowColInfo)historyTbl[cmdkey]).col;
                int decimalplaces = ((RowColInfo)historyTbl[cmdkey]).decimalplaces;
                string format     = ((RowColInfo)historyTbl[cmdkey]).format;
                string type       = ((RowColInfo)historyTbl[cmdkey]).type;
                // A read error stops the loop at once. Cells already written in this call keep
                // their new text, and because Hashtable order is unspecified, which cells those
                // are is not fixed.
                int val = dataMan.GetValue(cmdkey);
                if (dataMan.LastError != 0)
                {
                    this.lastError = dataMan.LastError;
                    return false;
                }
                string viewData = ConvertToViewData(val, decimalplaces, format, type);
                // ConvertToViewData returns whatever text it built before failing, so the error is
                // checked before the cell is written.
                if (this.lastError != 0)
                {
                    return false;
                }
                ((AxMSFlexGrid)ctrl).set_TextMatrix(row, col, viewData);
            }
            // message
            foreach (string cmdkey in codeMessageTbl.Keys)
            {
                int row = ((RowColInfo)codeMessageTbl[cmdkey]).row;
                int col = ((RowColInfo)codeMessageTbl[cmdkey]).col;
                int val = dataMan.GetValue(cmdkey);
                if (dataMan.LastError != 0)
                {
                    this.lastError = dataMan.LastError;
                    return false;
                }
                // The code item is recorded in vdataMan for this row even when the lookup gives
                // null, and in that case the cell is blanked.
                CodeItem code = codeMan.GetCodeItem(val);
                vdataMan.AddHistoryCodeItem(row, code);
                if (code != null)
                {
                    ((AxMSFlexGrid)ctrl).set_TextMatrix(row, col, code.Message);
                }
                else
                {
                    ((AxMSFlexGrid)ctrl).set_TextMatrix(row, col, "");
                }
            }

            return true;
        }

        /// <summary>
        /// Does no work and always reports success.
        /// </summary>
        public bool Finalize()
        {
            return true;
        }

        // アラーム履歴０ラベルの設定 Start
        [Conditional("TEST")]
        protected void SetTestInfo(Control ctrl, string cmdkey)
        {
            // Because of Conditional("TEST"), calls to this method are left out of any build that
            // does not define TEST. It only writes the entry's row and column and the grid's fixed
            // row and column counts to debug output.
            AxMSFlexGrid fg = ctrl as AxMSFlexGrid;
            RowColInfo rowColInfo = (RowColInfo)historyTbl[cmdkey];
            
            int fixrow = fg.FixedRows;
            int fixcol = fg.FixedCols;

            Debug.WriteLine("Row=" + rowColInfo.row + " Col=" + rowColInfo.col + " CRow=" + fixrow + " CCol=" + fixcol);
        }
        // アラーム履歴０ラベルの設定 End

        public virtual bool Update(object ctrl)
        {
            // Same pass as Initialize, with two additions: raw history values are recorded in
            // vdataMan by key prefix, and the grid selection is reset at the end.
            lastError = 0;
            // history
            foreach (string cmdkey in historyTbl.Keys)
            {
                int row = ((RowColInfo)historyTbl[cmdkey]).row;
                int col = ((RowColInfo)historyTbl[cmdkey]).col;
                int decimalplaces = ((RowColInfo)historyTbl[cmdkey]).decimalplaces;
                string format     = ((RowColInfo)historyTbl[cmdkey]).format;
                string type       = ((RowColInfo)historyTbl[cmdkey]).type;
                int val = dataMan.GetValue(cmdkey);
                if (dataMan.LastError != 0)
                {
                    this.lastError = dataMan.LastError;
                    return false;
                }

                string viewData = ConvertToViewData(val, decimalplaces, format, type);
				
                if (this.lastError != 0)
                {
                    return false;
                }

                // A key matching neither prefix is shown in the grid but not recorded as an I/O
                // history value.
                if (cmdkey.IndexOf(DIRECTIO) == 0)
                {
                    vdataMan.AddHistoryDirectIo(row, val);
                }
                else if (cmdkey.IndexOf(NETIO) == 0)
                {
                    vdataMan.AddHistoryNetIo(row, val);
                }

                ((AxMSFlexGrid)ctrl).set_TextMatrix(row, col, viewData);
            }

            // message
            foreach (string cmdkey in codeMessageTbl.Keys)
            {
                int row = ((RowColInfo)codeMessageTbl[cmdkey]).row;
                int col = ((RowColInfo)codeMessageTbl[cmdkey]).col;
                int val = dataMan.GetValue(cmdkey);
                if (dataMan.LastError != 0)
                {
                    this.lastError = dataMan.LastError;
                    return false;
                }
                CodeItem code = codeMan.GetCodeItem(val);

                vdataMan.AddHistoryCodeItem(row, code);

                if (code != null)
                {
                    ((AxMSFlexGrid)ctrl).set_TextMatrix(row, col, code.Message);
                }
                else
                {
                    ((AxMSFlexGrid)ctrl).set_TextMatrix(row, col, "");
                }
            }

            // With Redraw off, the selection is moved to row 1. If row 1 is already current, row 2
            // is set first, so setting row 1 is always a change from another row; in that case the
            // grid needs a row 2. ColSel then stretches the selection to the last column, so the
            // whole of row 1 ends up selected.
            int curRow = ((AxMSFlexGrid)ctrl).Row;
            ((AxMSFlexGrid)ctrl).Redraw = false;
            if (curRow == 1)
            {
                ((AxMSFlexGrid)ctrl).Row = 2;
            }
            ((AxMSFlexGrid)ctrl).Row = 1;
            ((AxMSFlexGrid)ctrl).ColSel = ((AxMSFlexGrid)ctrl).Cols - 1;
            ((AxMSFlexGrid)ctrl).Redraw = true;

            return true;
        }

        public int LastError
        {
            get{return this.lastError;}
        }


        /// <summary>
        /// 履歴をファイル保存するためのテール設定
        /// ※HistoryTableはひとつ追加
        /// </summary>
        /// <param name="cmdKey"></param>
        /// <param name="row"></param>
        /// <param name="col"></param>
        /// <param name="decimalplaces"></param>
        /// <param name="format"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public virtual bool AddHistoryTable(string cmdKey, int row, int col, int decimalplaces, string format, string type)
        {
			// The entry is built before the duplicate check. On a duplicate key nothing is added,
			// lastError gets local code 833 and false is returned. A successful add does not clear
			// an earlier lastError.
			RowColInfo rowColInfo;
			rowColInfo = new RowColInfo();

            rowColInfo.row				= row;
            rowColInfo.col				= col;
            rowColInfo.decimalplaces	= decimalplaces;
            rowColInfo.format			= format;
            rowColInfo.type				= type;
            if (historyTbl.Contains(cmdKey))
            {
                SetLastError(833); // Hashtable Duplicate
                return false;
            }

            this.historyTbl.Add(cmdKey, rowColInfo);
            return true;
        }

        /// <summary>
        /// Only row and col are set and the other fields keep their defaults, which is enough
        /// because the message pass reads only row and col.
        /// </summary>
        public virtual bool AddCodeMessageTable(string cmdKey, int row, int col)
        {
            if (codeMessageTbl.Contains(cmdKey))
            {
                SetLastError(833); // Hashtable Duplicate
                return false;
            }
            RowColInfo rowColInfo;
			rowColInfo = new RowColInfo();

            rowColInfo.row				= row;
            rowColInfo.col				= col;
            this.codeMessageTbl.Add(cmdKey, rowColInfo);
            return true;
        }

        /// <summary>
        /// Same duplicate rule in a separate table, so one command key can be registered both here
        /// and in the other tables.
        /// </summary>
        public virtual bool AddSubCodeMessageTable(string cmdKey, int row, int col)
        {
            if (subCodeMessageTbl.Contains(cmdKey))
            {
                SetLastError(833); // Hashtable Duplicate
                return false;
            }
            RowColInfo rowColInfo;
			rowColInfo = new RowColInfo();

            rowColInfo.row				= row;
            rowColInfo.col				= col;
            this.subCodeMessageTbl.Add(cmdKey, rowColInfo);
            return true;
        }

        /// <summary>
        /// 設定された小数点以下を無視し、数値を文字列に変換して返します。
        /// </summary>
        /// <param name="val">入力する数値</param>
        /// <param name="decimalplaces">小数点以下を無視する桁数</param>
        /// <param name="format">
        /// データ表記の設定(ダウンロードの場合"")
        ///	XX ---> 10進数表示
        ///	00 ---> 頭に0を付けて表示します
        ///	+XX ---> 正の数にプラス符号を付けて表示
        ///	0XXXX ---> 16進数表示(頭に0を付けて5桁で表示)
        ///	X.XX ---> 小数点表示
        ///	DHM ---> 時分秒表示(単位:min(数値0~1439))
        ///	HMS ---> 時分秒ミリ秒表示(単位:ms(数値0~86399999))
        ///	</param>
        /// <param name="type">
        /// "UINT08"
        /// "SINT08"
        /// "UINT16"
        /// "SINT16"
        /// "UINT32"
        /// "SINT32"
        /// </param>
        protected virtual string ConvertToViewData(int val, int decimalplaces, string format, string type)
        {
            // An unknown type leaves tmp at 0, so the cell shows 0 in the chosen format instead of
            // the read value.
            string tmpString = "";
            long tmp = 0;

            // 取得データの型に合わせて型変換を行う
            switch(type)
            {
                // The int is cut to the device width and widened back, signed or unsigned. In the
                // default unchecked context, -1 read as UINT16 becomes 65535 and 300 read as
                // UINT08 becomes 44. UINT32 turns -1 into 4294967295, which is why tmp is a long.
                case "UINT08":
                    tmp = (byte)val;
                    break;
                case "SINT08":
                    tmp = (sbyte)val;
                    break;
                case "UINT16":
                    tmp = (ushort)val;
                    break;
                case "SINT16":
                    tmp = (short)val;
                    break;
                case "UINT32":
                    tmp = (uint)val;
                    break;
                case "SINT32":
                    tmp = (int)val;
                    break;
            }

            // 小数点以下を切り捨てて数値を文字列に変換する
            try
            {
                // divid is 10 to the power decimalplaces, so 0 gives 1 and 2 gives 100. It scales
                // the plain decimal output, and for HMS it splits off the sub-second digits.
                double divid = Math.Pow(10, decimalplaces);

                // 書式設定を行う
                if (format != "")
                {
                    int dd = 0, hh = 0, mm = 0, ss = 0;

                    long min = 0;
                    long ms = 0;
                    int usec = 0;
					
                    switch(format)
                    {
                        // Minutes split into days, hours and minutes; the h and m in the format
                        // strings are copied as literal text. Example: 1500 gives 1 day with 60
                        // left, then 1 hour and 0 minutes, which is shown as "1day 01h00m".
                        case "DHM":
                            min = (long)tmp;
                            dd = (int)(min/1440);
                            min = min % 1440;
                            hh = (int)(min / 60);
                            min = min % 60;
                            tmpString = dd.ToString() + "day " + hh.ToString("00h") + min.ToString("00m");
                            break;
                        // The low decimalplaces digits become the fraction and the rest are
                        // seconds. Example with decimalplaces 3 and value 3723456: the fraction is
                        // 456 and the seconds are 3723, giving 1 hour, 2 minutes and 3 seconds,
                        // shown as "01h02m03.456s". Hours are not wrapped at 24.
                        case "HMS":
                            ms = (long)tmp;

                            usec = (int)(ms % divid);
                            ms = (int)((ms - usec) / divid);

                            hh = (int)(ms / 3600);
                            ms = ms % 3600;
                            min = ms / 60;
                            ms = ms % 60;
                            ss = (int)ms;
                            tmpString = hh.ToString("00h") + min.ToString("00m") + ss.ToString("00")+"."+usec.ToString("000s");
                            break;
                        // Any other format string is handed to long.ToString, so "00000" turns 42
                        // into "00042". A format that .NET rejects throws FormatException, which
                        // is caught below.
                        default:
                            if (format != "")
                            {
                                tmpString = tmp.ToString(format);
                            }
                            break;
                    }
                }
                else
                {
                    // With no format, the value is divided by divid as a double and printed with
                    // exactly decimalplaces decimals, so 1234 with 2 places gives "12.34".
                    double viledata = tmp / divid;
                    tmpString = viledata.ToString("F" + decimalplaces.ToString());
                }
            }
            catch
            {
                // Any exception while formatting becomes local code 2562. The method still returns
                // the text built so far, which is empty if the throw came before the assignment.
                SetLastError(2562);
            }

            return tmpString;
        }


        /// <summary>
        /// A value type, so the tables hold boxed copies; an entry can only be changed by storing a
        /// new one under its key.
        /// </summary>
        protected struct RowColInfo
        {
            public int row;												// 行
            public int col;												// 列
            public int decimalplaces;									// 小数点以下桁数
            /// <summary>
            /// データ表記の設定
            ///		XX ---> 10進数表示
            ///		00 ---> 頭に0を付けて表示します
            ///		+XX ---> 正の数にプラス符号を付けて表示
            ///		0XXXX ---> 16進数表示(頭に0を付けて5桁で表示)
            ///		X.XX ---> 小数点表示
            ///		DHM ---> 時分秒表示(単位:min(数値0~1439))
            ///		HMS ---> 時分秒ミリ秒表示(単位:ms(数値0~86399999))
            /// </summary>
            public string format;										// データ表記の設定
            public string type;											// データ型
        }


        #region errCode
        /// <summary>
        /// Turns a local code into this class's error number by adding fixed offsets; the offsets
        /// differ from class to class in this library.
        /// </summary>
        private int GetLastError(int errorCode)
        {
            return errorCode + 402653184 + 31326208;
        }

        private void SetLastError(int errorCode)
        {
            this.lastError = GetLastError(errorCode);
        }
        #endregion

    }
}
