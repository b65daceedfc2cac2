/*
 * Implements a read-only grid cell that shows a network address memo text for a stored int value.
 * ConvertToViewData asks the NetworkAddressManager for the memo text, and ConvertToDocData asks it
 * to turn text back into a value, with -1 meaning no match. BeginEdit and EndEdit both return
 * false, so the cell is never edited in place. The manager must be assigned through
 * NetworkAddressMan before Defdata is set; otherwise defaultText keeps its earlier value.
 */
using System.Windows.Forms;

using MEXE02CommonLib;
using AxMSFlexGridLib;
using System.Drawing;

namespace EditLib
{
    /// <summary>
    /// Network アドレスメモセルクラスです。
    /// ※名前で判定できるのでセル編集不可扱い
    /// </summary>
    public class NetworkAddressMemoCellInfo : CellInfo
    {
        #region NetworkAddressMemoCellInfo メンバ

        /// <summary>最小値。</summary>
        protected int min;
        /// <summary>最大値。</summary>
        protected int max;
        /// <summary>コントロールフォント。</summary>
        protected Font controlFont;
        /// <summary>編集中なら true 、それ以外は false。</summary>
        protected bool editingFlg;
        // Network アドレスマネージャ。
        private NetworkAddressManager networkAddressMan;

        /// <summary>表示を初期化する時に使用する文字列。</summary>
        protected string defaultText = "";

        #endregion

        #region NetworkAddressMemoCellInfo コンストラクタ

        /// <summary>
        /// Network アドレスメモセルクラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="viewManagerName">擬似表示のマネージャ名。</param>
        /// <param name="editDataMan">データマネージャ。</param>
        /// <param name="rowCon">行見出し制御のマネージャ。</param>
        public NetworkAddressMemoCellInfo(string viewManagerName,
            IEditDataManager editDataMan, RowController rowCon)
            : base(viewManagerName, editDataMan, rowCon)
        {

        }

        #endregion

        #region NetworkAddressMemoCellInfo メソッド

        /// <summary>
        /// CellInfoを訪問者に受け付けます。
        /// </summary>
        /// <param name="v">訪問する訪問者。</param>
        public override void Accept(ICellVisitor v)
        {
        }


        /// <summary>
        /// 編集を開始します。
        /// </summary>
        /// <param name="axMSFlexGrid">編集を行うイベントを発住させたグリッド。</param>
        /// <param name="endEditCell">編集終了時に呼ばれるメソッド。</param>
        /// <returns>編集を開始した場合はtrue。それ以外はfalse。</returns>
        public override bool BeginEdit(AxMSFlexGrid axMSFlexGrid, Keys key, EndEditCell endEditCell)
        {
            //使用しないメソッド
            lastError = (int)(ErrorType.NAMEMEMOT_ERR_CONVERT);
            // Editing is refused: an error code is stored and false is returned, so no edit
            // control is shown.
            return false;
        }


        /// <summary>
        /// 表示データから実際の形式のデータに変換したものを返します。
        /// </summary>
        /// <param name="viewData">表示データ。</param>
        /// <returns>データ変換処理を実施した表示データ。</returns>
        public override int ConvertToDocData(string viewData)
        {
            lastError = 0;
            // Unlike ConvertToViewData, this has no fallback, so the manager must be assigned
            // before it is called.
            int docData = networkAddressMan.AnalysisMemorize(viewData);
            // -1 marks text the manager cannot match. It is still returned, together with the
            // error code.
            if (docData == -1)
            {
                SetLastError((int)(ErrorType.HEXT_ERR_CHGDATA));
            }
            return docData;
        }

        /// <summary>
        /// 実際の形式のデータから表示データに変換したものを返します。
        /// </summary>
        /// <param name="docData">実際の形式のデータ。</param>
        /// <returns>データ変換処理を実施した実際の形式のデータ。</returns>
        public override string ConvertToViewData(int docData)
        {
            lastError = 0;
            // Without a manager, the current defaultText is returned whatever docData is. That
            // text is empty until Defdata has been set while a manager is present.
            string retData = defaultText;
            if (networkAddressMan != null)
            {
                retData = networkAddressMan.GetTextMemorize(docData);
            }
            return retData;
        }


        /// <summary>
        /// 編集を終了します。
        /// </summary>
        /// <returns>編集を終了した場合はtrue。それ以外はfalse。</returns>
        public override bool EndEdit()
        {
            //使用しないメソッド
            return false;
        }

        /// <summary>
        /// 編集コントロールのフォントを設定・取得します。
        /// </summary>
        /// <value>フォント。nullは無効とする。</value>
        public override Font ControlFont
        {
            set
            {
                controlFont = value;
            }
        }
        /// <summary>
        /// 編集コントロールの高さを取得します。
        /// </summary>
        /// <value>編集コントロールの高さ。</value>
        public override int ControllHight
        {
            get
            {
                // Measures the height a NumericUpDown would have with a font 1.5 points larger
                // than controlFont, so ControlFont must be set before this is read. With a 9-point
                // font, the measurement uses 10.5 points.
                NumericUpDown numeric = new NumericUpDown();
                Font drawFont = new Font(controlFont.FontFamily, controlFont.Size + 1.5f, controlFont.Style);
                numeric.Font = drawFont;
                return numeric.Height;
            }
        }
        /// <summary>
        /// Tipsを表示する文字列を取得します。
        /// </summary>
        /// <param name="maxRenderingWidth">
        /// Tipsとして表示する文字列を折り返す横出力ピクセル数、
        /// 折り返しを行わない場合は0
        /// </param>
        /// <returns>Tipsを表示する文字列。</returns>
        public override string GetCellTips(int maxRenderingWidth)
        {
            // The tip is built once and cached, and it holds only the debug gid information.
            if (cellTipsStr != "")
            {
                return cellTipsStr;
            }
            cellTipsStr += GetGidInfomationForDegugMode();
            return cellTipsStr;
        }

        #endregion

        #region NetworkAddressMemoCellInfo プロパティ

        /// <summary>データ初期値設定。</summary>
        public override int Defdata
        {
            get { return defData; }
            set
            {
                defData = value;
                data = defData;
                // defaultText is derived through the manager, so it stays at its previous value if
                // NetworkAddressMan is not yet set.
                defaultText = ConvertToViewData(defData);
            }
        }

        /// <summary>
        /// 最小値を取得・設定します。
        /// </summary>
        public virtual int Min
        {
            get
            {
                return this.min;
            }
            set
            {
                min = value;
                // maxLengthString only grows. It is replaced when the decimal text of min is
                // longer, so Min -1000 gives "-1000".
                if (maxLengthString.Length < min.ToString().Length)
                {
                    maxLengthString = min.ToString();
                }
            }
        }

        /// <summary>
        /// 最大値を取得・設定します。
        /// </summary>
        public virtual int Max
        {
            get
            {
                return this.max;
            }
            set
            {
                max = value;
                // The same widening applies to max: Max 65535 replaces a shorter string with
                // "65535".
                if (maxLengthString.Length < max.ToString().Length)
                {
                    maxLengthString = max.ToString();
                }
            }
        }
        /// <summary>
        /// Write-only. The manager supplies every text conversion for this cell.
        /// </summary>
        public NetworkAddressManager NetworkAddressMan
        {
            set 
            {
                this.networkAddressMan = value;
            }
        }
        #endregion

        #region NetworkAddressMemoCellInfo Privateメソッド

        /// <summary>
        /// エラーコードを取得します。
        /// </summary>
        /// <param name="errorCode">発生したエラーのエラーコード。</param>
        /// <returns>エラーコード。</returns>
        private int GetLastError(int errorCode)
        {
            // Adds the error severity and this cell's module and function positions to the raw
            // code.
            int pos = (int)ModulePos.POS_EDITLIB + (int)FunctionPos.POS_NMEMO;
            return errorCode + ((int)SeverityPos.Error) + pos;
        }

        /// <summary>
        /// エラーコードを設定します。
        /// </summary>
        /// <param name="errorCode">発生したエラーのエラーコード。</param>
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
        #endregion
    }
}
