/*
 * Shows the values behind one of several commands in a grid. On each update it reads an index from
 * a NumericUpDown, sends the command key at that index with protMan.Write, then reads a value for
 * every grid row from the data manager and writes its converted text into the grid. The parser
 * fills the command key list, the per-row coordinate lists and the swap tables before use. The
 * data manager, the in and out controls and the edit view manager are looked up on first use and
 * cached. Each item's position in a row's list must line up with its command key's position in
 * cmdkeyList.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MEXE02CommonLib;
using VTCommonLib;
using System.Threading;
using System.Windows.Forms;

namespace VT1Lib
{
    public class GetCmdDataToMsFlexGridLogicImpl : GetIdDataLogicBaseImpl
    {
        /// <summary>
        /// Backed by fv rather than a field of its own, so reads and writes here and through
        /// LastError share one value.
        /// </summary>
        protected int lastError { get { return fv; } set { fv = value; } }

        protected IDocument doc;
        protected string datamanName;

        protected IProtocolManager protMan;
        protected CmdDataManager2Impl dataMan;
        protected ControlOperationUtil util = new ControlOperationUtil();

        /// <summary>
        /// Command keys in registration order; the selected index picks one of them.
        /// </summary>
        protected List<string> cmdkeyList = new List<string>();
        /// <summary>
        /// Signalled by OnCommunicationResponse on the first error, or when count reaches the
        /// number of command keys; UpdateControl resets it.
        /// </summary>
        protected ManualResetEvent manualResetEvent = new ManualResetEvent(false);

        private int count = 0;
        /// <summary>
        /// Added to the raw index only while swapIndTable is empty.
        /// </summary>
        protected int offset = 0;

        /// <summary>
        /// Maps a raw index, written as a decimal string, to the index to use instead.
        /// </summary>
        protected Dictionary<string, int> swapIndTable = new Dictionary<string, int>();
        /// <summary>
        /// Maps converted display text to the text actually shown.
        /// </summary>
        protected Dictionary<string, string> swapOutTable = new Dictionary<string, string>();

        /// <summary>
        /// Keyed by grid row. Example: a setcommand with row 2, col 3, topid 100, amount 4 and step
        /// 10 gives row 2 items with gid 100, 110, 120 and 130, all at cell (2,3), so index 2 shows
        /// the value for gid 120.
        /// </summary>
        protected Dictionary<int, List<CoodinateItem>> coodinateTable = new Dictionary<int, List<CoodinateItem>>();
        /// <summary>
        /// One grid cell, the gid used to find its cell format, and the address index passed to the
        /// data manager; Value holds the last value read for it.
        /// </summary>
        protected class CoodinateItem
        {
            protected int row;
            public int Row { get { return row; } }
            protected int col;
            public int Col { get { return col; } }
            protected int gid;
            public int Gid { get { return gid; } }
            protected int addridx;
            public int AddresItemIndex { get { return addridx; } }
            public CoodinateItem(int row, int col, int gid, int addridx)
            {
                this.row = row;
                this.col = col;
                this.gid = gid;
                this.addridx = addridx;
            }
            public int Value
            {
                get;
                set;
            }
        }


        // コンストラクタ　複数オブジェクト化
        public GetCmdDataToMsFlexGridLogicImpl(IDocument doc, IProtocolManager protMan, IViewManager viewMan, string datamanName)
            : base(viewMan)
        {
            this.datamanName = datamanName;
            this.doc = doc;
            this.protMan = protMan;
        }

        /// <summary>
        /// Records a non-success result and releases the event at once; successes are counted until
        /// they match the number of command keys.
        /// </summary>
        public virtual void OnCommunicationResponse(int result)
        {
            if (result != (int)MEXE02ErrorCode.Success)
            {
                lastError = result;
                manualResetEvent.Set();
                return;
            }

            count++;
            if (count == cmdkeyList.Count)
            {
                manualResetEvent.Set();
            }
        }
        protected override bool UpdateControl(Control control)
        {
            lastError = 0;

            manualResetEvent.Reset();

            // Looked up by name on first use and cached. A null result fails with ERROR_LV_17 and
            // is tried again on the next update.
            if (dataMan == null)
            {
                dataMan = (CmdDataManager2Impl)doc.GetProperty(datamanName);
                if (dataMan == null)
                {
                    // ここで不正の場合はエラー
                    SetLastError(ErrorLevel.ERROR_LV_17);
                    return false;
                }
            }

            // 変更コントロールならびに参照する情報取得コントロールの特定
            if (inctl == null || outctl == null)
            {
                // Both controls are found by name with SearchControlParent. The input must be a
                // NumericUpDown and the output an IGridView, otherwise the call fails with
                // ERROR_LV_90; once both are found, they are not searched for again.
                inctl = util.SearchControlParent(control, inControlName);
                outctl = util.SearchControlParent(control, outControlName);
                if (inctl == null || outctl == null || (!(outctl is IGridView)) || (!(inctl is NumericUpDown)))
                {
                    // エラー・・変更コントロールかフィードバック用コントロールか判別つかず
                    SetLastError(ErrorLevel.ERROR_LV_90);
                    return false;
                }
            }

            // 変更コントロールからデバイス変更指定用情報の取得
            int inIdx = SwapIndex((NumericUpDown)inctl);

            // ComSendCommand()発行の際に必要な情報を先に抜き出しておく
            string cmdky = cmdkeyList[inIdx];

            // 明示的なコマンド発行
            int result = protMan.Write(cmdky);
            // A non-success result from Write becomes lastError, and no cell is updated.
            if (result != (int)MEXE02ErrorCode.Success)
            {
                lastError = result;
                return false;
            }

            // 情報検索
            foreach (List<CoodinateItem> list in coodinateTable.Values)
            {
                // inIdx must be valid both for cmdkeyList, used above, and for every row list
                // here, or the list indexer throws.
                CoodinateItem item = list[inIdx];
                int addIndex = item.AddresItemIndex;
                // The value read with the item's address index and the sent key is kept on the
                // item before conversion.
                item.Value = dataMan.GetValue(addIndex, cmdky);
                string sData = ConvertToViewData(item.Gid, item.Value);
                // A failed conversion stops the loop, so rows handled earlier keep their new text
                // and later rows keep their old text.
                if (sData == null) {
                    return false;
                }
                ((IGridView)outctl).SetTextMatrix(item.Row, item.Col, sData);
            }
            return true;
        }

        // 生データ→文字列データ変換    add_20160928
        protected virtual string ConvertToViewData(int gid, int data) {
            // デフォルトはint型へキャスト
            string sData = data.ToString();

            // The edit view manager comes from the view manager on first use. If it cannot be
            // found, the call fails with ERROR_LV_18 and returns null.
            if (editViewMan == null) {
                editViewMan = GetViewManager().GetEditViewManager();
                if (editViewMan == null) {
                    // ここで不正の場合はエラー
                    SetLastError(ErrorLevel.ERROR_LV_18);        // add_20160928
                    return null;
                }
            }

            ICellInfo cellInfo = editViewMan.GetCellInfo(gid);
            sData = cellInfo.ConvertToViewData(data);
            // The cell's LastError decides success, so a conversion error returns null and
            // UpdateControl stops.
            if (((ILastError)cellInfo).LastError != (int)MEXE02ErrorCode.Success) {
                lastError = ((ILastError)cellInfo).LastError;
                return null;
            }

            // 最後の値のswap
            if (swapOutTable.ContainsKey(sData)) {
                sData = swapOutTable[sData];
            }
            return sData;
        }

        // 選択されているIndex変更
        protected virtual int SwapIndex(NumericUpDown numericUpDown)
        {
            // The value is scaled to an integer by its decimal places, and the fraction is
            // truncated. Example: Value 1.5 with DecimalPlaces 1 gives 15.
            int tmpIdx = (int)(numericUpDown.Value * (int)Math.Pow(10d, numericUpDown.DecimalPlaces));

            // With any swap entries present, only matching values are remapped and the rest are
            // used as they are, with no offset. With an empty table, the offset is always added,
            // e.g. 15 plus an offset of 2 gives 17.
            if (swapIndTable.Count != 0)
            {
                // オフセット値ではなく、対応したキーがある場合その値に変更
                if (swapIndTable.ContainsKey(tmpIdx.ToString()))
                {
                    tmpIdx = swapIndTable[tmpIdx.ToString()];
                }

            }
            else
            {
                // オフセット値を足す。
                tmpIdx += offset;
            }

            return tmpIdx;
        }


        /// <summary>
        /// 出力のswap
        /// </summary>
        /// <param name="before">もとの文字</param>
        /// <returns>swapした後の文字</returns>
        protected virtual string SwapOutput(string before)
        {
            // Returns the mapped text for an exact match, otherwise the input unchanged.
            string after = before;
            if (swapOutTable.ContainsKey(before))
            {
                after = swapOutTable[before];
            }
            return after;
        }

        /// <summary>
        /// Appends to the row's list, creating the list on first use, so items take positions in
        /// the order they are added for that row.
        /// </summary>
        public virtual bool AddCoodinateInfo(int addridx, int row, int col, int gid)
        {
            List<CoodinateItem> list;
            if (coodinateTable.ContainsKey(row))
            {
                list = coodinateTable[row];
            }
            else
            {
                list = new List<CoodinateItem>();
                coodinateTable.Add(row, list);
            }
            list.Add(new CoodinateItem(row, col, gid, addridx));
            return true;
        }
        public virtual bool AddCommandKey(string cmdKey)
        {
            cmdkeyList.Add(cmdKey);
            return true;
        }
        public virtual bool SetOffset(int offset)
        {
            this.offset = offset;
            return true;
        }
        /// <summary>
        /// Keys are compared as strings, so "015" never matches the raw index 15. A duplicate key
        /// fails with ERROR_LV_51 and keeps the first mapping.
        /// </summary>
        public virtual bool SetSwapIndexValue(string before, int after)
        {
            if (swapIndTable.ContainsKey(before))
            {
                //既に存在する場合、エラー
                SetLastError(ErrorLevel.ERROR_LV_51);
                return false;
            }
            // ディクショナリーにキーと中身(入力値はint型)、table追加  2014-02-12
            swapIndTable.Add(before, after);

            return true;
        }
        /// <summary>
        /// A duplicate before-text fails with ERROR_LV_51 and keeps the first mapping.
        /// </summary>
        public virtual bool SetSwapOutputValue(string before, string after)
        {
            if (swapOutTable.ContainsKey(before))
            {
                //既に存在する場合、エラー
                SetLastError(ErrorLevel.ERROR_LV_51);
                return false;
            }
            // ディクショナリーにキーと中身、table追加  2014-02-12
            swapOutTable.Add(before, after);
            return true;
        }
        #region "Error管理"
        // プロパティ
        public int LastError { get { return lastError; } }

        private int GetLastError(int errorCode)
        {
            // e.g. code 1 gives 0x18000000 + 0x3280000 + 1 = 0x1B280001.
            int level = 0x18000000;
            int constWord = 0x3280000;

            return (errorCode + level + constWord);
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
        #endregion
    }
}
