/*
 * Edits a stored integer shown in an MSFlexGrid cell as a scaled decimal number, using a
 * NumericUpDown laid over the cell. Stored integers carry decimalPlaces implied decimals:
 * ConvertToViewData divides and formats, while ConvertToDocData parses, multiplies, rounds and
 * then rejects values listed in invalidRangeList. BeginEdit builds the control on first use from
 * min, max, decimalPlaces and controlFont, the key and Leave handlers report to the endEditCell
 * delegate, and EndEdit writes the converted value for gid through editDataMan.SetValue.
 * GetCellTips builds cached tooltip text from the unit, range, invalid-range and supplement
 * settings, splitting ranges with SplitValueRange.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using AxMSFlexGridLib;
using MEXE02CommonLib;


namespace EditLib
{
    /// <summary>
    /// Value入力用クラスです。
    /// </summary>
    public class ValueCellInfo : CellInfo
    {
        //******************************************************************************************
        #region フィールド
        //==========================================================================================
        /// <summary>
        /// NumericUpDownのインスタンス
        /// </summary>
        protected NumericUpDown numericUpDown;
        /// <summary>
        /// 小数点表示桁数
        /// </summary>
        protected int decimalPlaces;
        /// <summary>
        /// 最小値
        /// </summary>
        protected int min;
        /// <summary>
        /// 最大値
        /// </summary>
        protected int max;
        /// <summary>
        /// コントローラのフォント
        /// </summary>
        protected System.Drawing.Font controlFont;
        /// <summary>
        /// 入力中フラグ
        /// </summary>
        protected bool editingFlg;
        /// <summary>
        /// 単位の文字列
        /// </summary>
        protected string unitText = "";
        /// <summary>
        /// 単位の左側マーク
        /// </summary>
        protected string unitMarkLeft = "";
        /// <summary>
        /// 単位の右側マーク
        /// </summary>
        protected string unitMarkRight = "";
        /// <summary>
        /// 単位表示のラベル
        /// </summary>
        protected string unitRangeLabel = "";
        /// <summary>
        /// 単位の文字列
        /// </summary>
        protected string modifierText = "";
        /// <summary>
        /// 範囲マークのラベル
        /// </summary>
        protected string rangeMarkLabel = "";
        /// <summary>
        /// 範囲補足のマーク
        /// </summary>
        protected string rangeSupplementMark = "";
        /// <summary>
        /// 範囲設定外の設定リスト
        /// </summary>
        protected List<string> invalidRangeList = new List<string>();
        /// <summary>
        /// 範囲補足設備のリスト
        /// </summary>
        protected Dictionary<string,string> dataSupplementList = new Dictionary<string, string>();
        #endregion

        #region コンストラクタ
        //==========================================================================================
        /// <summary>
        /// コンストラクタ。
        /// </summary>
        /// <param name="viewManagerName">View管理ディクショナリへのアクセスウーを示す文字列</param>
        /// <param name="editDataMan">編集データ管理クラスのインスタンス</param>
        /// <param name="rowCon">行コントローラ、行単位のコントロールを行う場合使用する。</param>
        public ValueCellInfo(string viewManagerName, IEditDataManager editDataMan, RowController rowCon)
            : base(viewManagerName, editDataMan, rowCon)
        {
        }
        #endregion

        #region プロパティ
        //==========================================================================================
        /// <summary>
        /// 単位のテキスト設定
        /// </summary>
        public virtual string UnitText
        {
            // Returns the unit wrapped in its marks with a leading space, so unit "V" with marks
            // "[" and "]" gives " [V]". An empty unit gives "" even when marks are set.
            protected get
            {
                if (unitText == "") return "";
                else return " " + unitMarkLeft + unitText + unitMarkRight;
            }
            set { unitText = value; }
        }
        /// <summary>
        /// 単位の左側マーク
        /// </summary>
        public string UnitMarkLeft
        {
            set { unitMarkLeft = value; }
        }
        /// <summary>
        /// 単位の右側マーク
        /// </summary>
        public string UnitMarkRight
        {
            set { unitMarkRight = value; }
        }
        /// <summary>
        /// 単位表示テキストラベル設定
        /// </summary>
        public string UnitRangeLabel { set { unitRangeLabel = value; } }
        /// <summary>
        /// 単位の文字列
        /// </summary>
        public string ModifierText
        {
            set { modifierText = value; }
        }
        /// <summary>
        /// 範囲マークテキストラベル設定
        /// </summary>
        public string RangeMarkLabel { set { rangeMarkLabel = value; } }


        /// <summary>
        /// 範囲補足データを設定する
        /// </summary>
        public string DataSupplement
        {
            set
            {
                // Parses "key:text" pairs separated by '|'. Entries without a colon are skipped,
                // text after a second colon is dropped, and a single-value key becomes a range, so
                // "5" becomes "5-5". A key with a leading minus, such as "-5", already contains
                // '-' and is kept unchanged; GetSupplementText still reads it as -5. Each set adds
                // to the dictionary, and a repeated key makes Add throw.
                string[] supplementList = value.Split('|');
                foreach (string set in supplementList)
                {
                    string[] setData = set.Split(':');
                    if (setData.Length <= 1) continue;
                    string setKey = setData[0].Contains("-") ? setData[0] : setData[0] + "-" + setData[0];
                    dataSupplementList.Add(setKey, setData[1]);
                }
            }
        }
        /// <summary>
        /// 設定範囲外時補足メッセージ表示文字列
        /// </summary>
        public string InvalidRange
        {
            set
            {
                // Entries separated by '|' are appended, empty ones are skipped, and single values
                // are expanded, so "3|10-20" adds "3-3" and "10-20".
                string[] invalidRangeList = value.Split('|');
                foreach (string invalidRange in invalidRangeList)
                {
                    if (invalidRange == "") continue;
                    string invalidKey = invalidRange.Contains("-") ? invalidRange : invalidRange + "-" + invalidRange;
                    this.invalidRangeList.Add(invalidKey);
                }
            }
        }
        /// <summary>
        /// 範囲補足文字列設定
        /// </summary>
        public string RangeSupplementMark { set { rangeSupplementMark = value; } }


        /// <summary>
        /// 小数点表示桁数
        /// </summary>
        public virtual int DecimalPlaces
        {
            get { return decimalPlaces; }
            // CreateControl copies this value into the control on the first BeginEdit, and the
            // scaling in both conversion methods uses it, so it must be set before editing starts.
            set { decimalPlaces = value; }
        }
        #endregion

        /// <summary>
        /// 各セルの処理（セルコントロールクラスも含む）を訪問者クラスに移譲する
        /// </summary>
        /// <param name="cellInfoVisitor">訪問者クラス</param>
        public override void Accept(ICellVisitor v)
        {
        }

        /// <summary>
        /// 編集セルがクリックされたら、そのセル位置にコントロールを表示します。
        /// </summary>
        /// <param name="axMSFlexGrid"></param>
        /// <param name="key">押されたキー</param>
        /// <param name="endEditCell">編集終了</param>
        public override bool BeginEdit(AxMSFlexGrid axMSFlexGrid, Keys key, EndEditCell endEditCell)
        {
            // editingFlg keeps SendKeyMessage in its wait loop until the control is placed and
            // focused.
            editingFlg = true;
            lastError = 0;

            this.axMSFlexGrid = axMSFlexGrid;
            this.endEditCell = endEditCell;

            // The control is built only once, so later changes to min, max, decimalPlaces or the
            // font do not reach it. This call sits outside the try block, so its exceptions reach
            // the caller instead of becoming an error code.
            if (numericUpDown == null)
            {
                CreateControl();
            }

            try
            {
                // Stored data outside min..max converts to "", and the default is shown instead;
                // data 1234 with two decimal places gives "12.34" and then 12.34m. If the default
                // is also out of range, the empty text fails in Convert.ToDecimal and the catch
                // records an error; a value outside the control's bounds also ends up there.
                string viewText = ConvertToViewData(data);
                if (viewText == "")
                {
                    viewText = ConvertToViewData(defData);
                }
                Decimal number = Convert.ToDecimal(viewText);
                numericUpDown.Value = number;

                numericUpDown.Width = MSFlexGridUtil.ConvertToPixel(numericUpDown, this.axMSFlexGrid.CellWidth);
                // Placed the same way as the text cell: moved up and left by three system border
                // widths.
                int borderSiz = SystemInformation.BorderSize.Width * 3;
                numericUpDown.Location = new System.Drawing.Point(
                    MSFlexGridUtil.ConvertToPixel(numericUpDown, this.axMSFlexGrid.CellLeft) - borderSiz, 
                    MSFlexGridUtil.ConvertToPixel(numericUpDown, axMSFlexGrid.CellTop) - borderSiz);

                numericUpDown.Visible = true;
                this.axMSFlexGrid.Controls.Add(numericUpDown);

                numericUpDown.Focus();

                SendKeyToNumericUpDown(key);
            }
            catch
            {
                this.SetLastError(0xA02);
                editingFlg = false;
                return false;
            }

            editingFlg = false;
            return true;
        }

        /// <summary>
        /// NumericUpDownにKey指示を発行します。
        /// （Beginedit()の中ではまだコントロールが作られていないので、NumericUpDownにKey指指示できない。）
        /// </summary>
        /// <param name="key">押されたキー</param>
        public virtual void SendKeyMessage(Keys key)
        {
            // Waits, processing messages, while BeginEdit is still in progress, then focuses the
            // control. Return is sent as a carriage-return character; other keys go through
            // SendKeyToNumericUpDown.
            while (editingFlg)
            {
                Application.DoEvents();
            }

            numericUpDown.Focus();
            if (key == Keys.Return)
            {
                SendKeys.SendWait(((char)key).ToString());
            }
            else
            {
                SendKeyToNumericUpDown(key);
            }
        }
        
        /// <summary>
        /// NumericUpDownにKey指示を発行します。
        /// （Beginedit()の中ではまだコントロールが作られていないので、NumericUpDownにKey指指示できない。）
        /// </summary>
        /// <param name="key">押されたキー</param>
        protected virtual void SendKeyToNumericUpDown(Keys key)
        {
            if ((int)key >= 48 && (int)key <= 57)
            {
                // Selects from the start a span of Value's text length plus decimalPlaces plus
                // one, so the typed character replaces the displayed number. Value 12.34 with two
                // places selects 5 + 2 + 1 = 8 characters.
                numericUpDown.Select(0, numericUpDown.Value.ToString().Length + decimalPlaces + 1);
                SendKeys.SendWait(((char)key).ToString());
                return;
            }
            if ((int)key >= 96 && (int)key <= 105)
            {
                numericUpDown.Select(0, numericUpDown.Value.ToString().Length + decimalPlaces + 1);
                // Keypad digits 96 to 105 are shifted down by 48 to the digit characters, so
                // NumPad3 (99) gives '3'.
                SendKeys.SendWait(((char)(Convert.ToInt32(key) - 48)).ToString());
                return;
            }
            if (key == Keys.Decimal || key == Keys.OemPeriod)
            {
                numericUpDown.Select(0, numericUpDown.Value.ToString().Length + decimalPlaces + 1);
                char[] sep = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator.ToCharArray();
                // The culture's separator and negative sign are sent in braces so that SendKeys
                // treats them literally. Keys other than digits, the separator and minus,
                // including letters, are not forwarded.
                SendKeys.SendWait("{" + sep[0] + "}");
                return;
            }
            if (key == Keys.Subtract || key == Keys.OemMinus)
            {
                numericUpDown.Select(0, numericUpDown.Value.ToString().Length + decimalPlaces + 1);
                char[] sep = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NegativeSign.ToCharArray();
                SendKeys.SendWait("{" + sep[0] + "}");
                return;
            }
        }

        /// <summary>
        /// NumericUpDownにフォーカスを設定します。
        /// </summary>
        public virtual void SetForcusToNumericUpDown()
        {
            numericUpDown.Focus();
        }

        /// <summary>
        /// 入力表示用のデータ値をdata値に変換する
        /// </summary>
        /// <param name="viewData">入力表示用データ値</param>
        /// <returns>Document用データ値</returns>
        public override int ConvertToDocData(string viewData)
        {
            this.lastError = 0;

            // Every failure returns 0, which is also a valid result, so callers must check
            // lastError. Empty text is rejected with 4262.
            if (viewData.Equals(""))
            {
                this.SetLastError(4262);
                return 0;
            }

            string sep = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            string neg = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NegativeSign;
            char[] dotArray = sep.ToCharArray();
            char[] minusArray = neg.ToCharArray();

            // Plus signs become spaces and are then trimmed, so "+1.5" is accepted as "1.5", while
            // "1+2" keeps an inner space and is rejected below.
            viewData = viewData.Replace("+", " ");
            viewData = viewData.Trim();
            char[] ch = viewData.ToCharArray();
            for (int i = 0; i < ch.Length; i++)
            {
                char c = ch[i];
                // Only digits and the first characters of the culture's decimal separator and
                // negative sign may appear; group separators and spaces fail with 4262.
                if (!char.IsDigit(c) && c != dotArray[0] && c != minusArray[0])
                {
                    this.SetLastError(4262);
                    return 0;
                }
            }
            int ans = 0;
            try
            {
                // Scales by 10^decimalPlaces and rounds half away from zero: "12.345" with two
                // places gives 1234.5 and then 1235, and "-0.005" gives -1. Malformed numbers such
                // as "1-2", and results beyond the int range, throw and become 4262. Nothing here
                // checks the value against min or max.
                decimal val = Convert.ToDecimal(Math.Pow(10.0, (double)decimalPlaces));
                decimal m = (Convert.ToDecimal(viewData) * val);
                ans = (int)Math.Round(m, MidpointRounding.AwayFromZero);
            }
            catch
            {
                this.SetLastError(4262);
                return 0;
            }
            // Each invalid entry is compared in scaled units, so with one decimal place "100-200"
            // rejects inputs from 10.0 to 20.0 with 4263. An entry that does not split into
            // exactly two parts fails with 0x122; "-10--5", for example, splits into four.
            foreach (string invalidRange in invalidRangeList)
            {
                try
                {
                    int iValue, sValue;
                    string[] split = invalidRange.Split('-');
                    if (split.Length != 2)
                    {
                        this.SetLastError(0x122);
                        return 0;
                    }
                    var sInvalidValue = (split.Length >= 1 ) ? split[0] : "";
                    var lInvalidValue = (split.Length >= 2) ? split[1] : "";
                    // A leading minus leaves the first part empty, so the whole entry is used for
                    // both bounds and "-5" gives the single value -5.
                    if (sInvalidValue.Equals("") && !lInvalidValue.Equals(""))
                    {
                        sInvalidValue = invalidRange;
                        lInvalidValue = invalidRange;
                    }
                    int.TryParse(lInvalidValue, out sValue);
                    int.TryParse(sInvalidValue, out iValue);

                    if (!sInvalidValue.Equals("") && !lInvalidValue.Equals("") && ans >= iValue && ans <= sValue)
                    {
                        this.SetLastError(4263);
                        return 0;
                    }
                }
                catch
                {
                    this.SetLastError(0x360);
                    return 0;
                }

            }

            return ans;
        }

        /// <summary>
        /// data値を入力表示用のデータ値に変換する
        /// </summary>
        /// <param name="docData">Document用データ値</param>
        /// <returns>入力表示用データ値</returns>
        public override string ConvertToViewData(int docData)
        {
            this.lastError = 0;

            // Values outside min..max return "" and record 0x10A2; BeginEdit relies on the empty
            // result to fall back to the default.
            if (docData < min || docData > max)
            {
                this.SetLastError(0x10A2);
                return "";
            }

            string ret = "";
            if (decimalPlaces > 0)
            {
                // Divides by 10^decimalPlaces and formats with exactly that many decimals in the
                // current culture, so 1234 with two places gives "12.34" and -5 with one place
                // gives "-0.5".
                double real = ((double)(docData)) / Math.Pow(10.0, (double)decimalPlaces);
                string format = "F" + decimalPlaces.ToString();
                ret = real.ToString(format);
            }
            else
            {
                ret = docData.ToString();
            }
            return ret;
        }

        /// <summary>
        /// 編集を終了する
        /// </summary>
        public override bool EndEdit()
        {
            bool ret = false;
            if (axMSFlexGrid == null) return ret;

            numericUpDown.Visible = false;
            this.viewController.SuspendLayout(false, false);

            // Value is formatted in the current culture and then parsed back by ConvertToDocData,
            // so the separator matches what that method accepts; 12.34 becomes "12.34" and then
            // 1234.
            string fmt = "F" + decimalPlaces.ToString();
            string txt = numericUpDown.Value.ToString(fmt);

            if (isCancel == false)
            {
                int docData = this.ConvertToDocData(txt);
                ret = true; 
                // A conversion error ends the edit with false and writes nothing. Otherwise a
                // write happens only when Override is set or the value differs from data.
                if (this.lastError != 0)
                {
                    ret = false;
                }
                else if (Override || data != docData)
                {
                    //編集管理テーブル（観測側と制御側と2つ保持するのを）に保存し、
                    //ビュー側作活性化を通知する
                    ret = editDataMan.SetValue(gid, docData);
                    if (ret == false)
                    {
                        this.lastError = ((DataManagerBaseImpl)(object)editDataMan).LastError;
                    }
                    else
                    {
                        // data is read again from the manager after the write so the cell shows
                        // the stored value; row and col are offset past the fixed rows and
                        // columns.
                        data = editDataMan.GetValue(gid);
                        txt = this.ConvertToViewData(data);
                        axMSFlexGrid.set_TextMatrix(this.row + axMSFlexGrid.FixedRows, col + axMSFlexGrid.FixedCols,
                                                    txt);

                        if (rowCon != null)
                        {
                            rowCon.UpdateIsDefault(this.row, this.col, this.IsDefault, axMSFlexGrid);
                        }
                    }

                    // The cell colour is refreshed only when a write was attempted.
                    UpdateEditCellColor();
                }
            }
            else
            {
                // Consumes the cancel flag set by the Escape handler; ret stays false.
                isCancel = false;
            }
            this.viewController.ResumeLayout();
            return ret;
        }

        /// <summary>
        /// フォント設定
        /// </summary>
        public override System.Drawing.Font ControlFont { set { controlFont = value; } }

        /// <summary>
        /// コントローラの高さ
        /// </summary>
        public override int ControllHight 
        { 
            get {
                // Measures a throwaway control that carries the same enlarged font as
                // CreateControl, so controlFont must already be set.
                NumericUpDown numericUpDown = new NumericUpDown();
                System.Drawing.Font f = new System.Drawing.Font(controlFont.FontFamily

                                        , controlFont.Size + 1.5f, controlFont.Style);

                numericUpDown.Font = f; 
                return numericUpDown.Height; 
            } 
        }

        /// <summary>
        /// セルのヒント文字列を取得する
        /// </summary>
        public override string GetCellTips(int maxRenderingWidth)
        {
            // The tip text is built once into cellTipsStr and returned as it is on later calls.
            // Its sections, in order, are the unit step, the valid ranges, the supplement lines
            // and the initial value.
            if (cellTipsStr != "") return cellTipsStr;

            cellTipsStr += GetGidInfomationForDegugMode();
            if (unitRangeLabel != "")
            {
                // Shows the size of one stored step followed by the unit; without a modifier,
                // value 1 with two decimal places formats as "0.01".
                string strUnitText = ValueConvertToTipsDetailsText(1, modifierText);
                cellTipsStr += unitRangeLabel + strUnitText + this.UnitText;
            }
            if (rangeLabel != "" && rangeMarkLabel != "")
            {
                string maxValue = ValueConvertToTipsDetailsText(Max, modifierText);
                string minValue = ValueConvertToTipsDetailsText(Min, modifierText);

                // Maps each range start to its end, beginning with Min..Max. Each invalid entry
                // splits a range, and the piece that starts at the invalid start is removed,
                // leaving only the valid ranges. Min 0, Max 100 and "10-20" give {0:9, 10:20,
                // 21:100} and then {0:9, 21:100}.
                Dictionary<int, int> rangeDictionary = new Dictionary<int, int>();
                rangeDictionary.Add(Min, Max);

                foreach (string setInvalifRangeString in invalidRangeList)
                {
                    int setMin = Min;
                    int setMax = Max;
                    string[] setInvalidRange = setInvalifRangeString.Split('-');
                    var iStr = (setInvalidRange.Length >= 1) ? setInvalidRange[0] : "";
                    var sStr = (setInvalidRange.Length >= 2) ? setInvalidRange[1] : "";
                    // Uses the same leading-minus rule as ConvertToDocData, so "-5" becomes the
                    // single value -5; values that fail to parse become 0.
                    if (setInvalidRange.Length == 2 && iStr.Equals("") && !sStr.Equals(""))
                    {
                        iStr = setInvalifRangeString;
                        sStr = setInvalifRangeString;
                    }
                    int.TryParse(sStr, out setMax);
                    int.TryParse(iStr, out setMin);
                    rangeDictionary = SplitValueRange(setMin, setMax, rangeDictionary);
                    rangeDictionary.Remove(setMin);
                }
                if (!maxValue.Equals("") || !minValue.Equals(""))
                {
                    string invalidRangeStr = "";
                    // Valid ranges are listed in the dictionary's enumeration order, without
                    // sorting. The first follows a new line and rangeLabel, the rest follow ", ",
                    // and a single-value range shows only its start.
                    foreach (int calcMin in rangeDictionary.Keys)
                    {                        
                        invalidRangeStr += ((invalidRangeStr == "") ? "\r\n" + rangeLabel : ", ");
                        invalidRangeStr += ValueConvertToTipsDetailsText(calcMin, modifierText);
                        invalidRangeStr += (calcMin == rangeDictionary[calcMin]) ? "" :
                                            rangeMarkLabel + ValueConvertToTipsDetailsText(rangeDictionary[calcMin], modifierText);
                        invalidRangeStr += this.UnitText;

                    }

                    cellTipsStr += invalidRangeStr;
                }

                // Supplement keys split the valid ranges further without removing anything, so
                // each supplemented span becomes its own entry. Continuing the example, "50:x"
                // turns {21:100} into {21:49, 50:50, 51:100}.
                foreach (string setSupplementRangeString in dataSupplementList.Keys)
                {
                    int setMin = Min;
                    int setMax = Max;
                    // The pattern splits only at a '-' that follows a digit, so "10-20" gives "10"
                    // and "-20", and "-5--1" gives "-5" and "--1"; Substring(1) then drops the
                    // separating minus.
                    string[] setSupplementRange = System.Text.RegularExpressions.Regex.Split(setSupplementRangeString, "(?=-)(?<=\\d)");

                    string sStr = null;
                    string lStr = null;

                    if (setSupplementRange.Length == 1)
                    {
                        sStr = setSupplementRange[0];
                        lStr = sStr;
                    }
                    else if (setSupplementRange.Length == 2)
                    {
                        sStr = setSupplementRange[0];
                        lStr = setSupplementRange[1].Substring(1);
                    }

                    int.TryParse(lStr, out setMax);
                    int.TryParse(sStr, out setMin);

                    rangeDictionary = SplitValueRange(setMin, setMax, rangeDictionary);
                }
                string supplementRangeStr = "";
                List<int> targetKeyList = new List<int>();
                foreach (int targetMinValueSetKey in rangeDictionary.Keys)
                {
                    targetKeyList.Add(targetMinValueSetKey);
                }
                // Sorted in ascending order so the supplement lines appear in numeric order.
                targetKeyList.Sort();
                for (int dictionaryIndex = 0; dictionaryIndex < targetKeyList.Count; dictionaryIndex++)
                {
                    string setSupplementRange = "";
                    string minString = ValueConvertToTipsDetailsText(targetKeyList[dictionaryIndex], modifierText);
                    string maxString = (rangeDictionary[targetKeyList[dictionaryIndex]] == targetKeyList[dictionaryIndex])?"" :ValueConvertToTipsDetailsText(rangeDictionary[targetKeyList[dictionaryIndex]], modifierText);
                    if (maxString == "")
                    {
                        setSupplementRange += minString + this.UnitText;
                    }
                    else
                    {
                        setSupplementRange += minString + rangeMarkLabel + maxString + this.UnitText;
                    }

                    // Only ranges whose start has a supplement text are printed, each on its own
                    // line as range, unit, mark and text.
                    string supplementText = GetSupplementText(targetKeyList[dictionaryIndex]);
                    if (!supplementText.Equals(""))
                    {                       
                        setSupplementRange += rangeSupplementMark + supplementText;
                        supplementRangeStr += (supplementRangeStr == "") ? setSupplementRange 
                                                                        : "\r\n" + setSupplementRange;
                    }
                }

                cellTipsStr += ((supplementRangeStr == "") ? "" :  "\r\n" + supplementRangeStr);

            }

            if (initValueLabel != "")
            {
                // The default value line appends any supplement text for that value in
                // parentheses.
                string strDefValue = ValueConvertToTipsDetailsText(Defdata, modifierText);
                string supplementText = GetSupplementText(Defdata);
                strDefValue =  (supplementText == "") ?  strDefValue : strDefValue + "(" + supplementText + ")";

                if (!strDefValue.Equals(""))
                {
                    cellTipsStr += "\r\n" + initValueLabel + strDefValue + this.UnitText;
                }
            }
            return cellTipsStr;
        }

        /// <summary>
        /// 指定範囲をスプリットする
        /// </summary>
        /// <returns></returns>
        protected Dictionary<int, int> SplitValueRange(int splitMin, int splitMax, Dictionary<int, int> rangeList)
        {
            // Works on a copy and splits only the first range that contains splitMin..splitMax.
            // That range's start now ends at splitMin - 1, splitMin..splitMax becomes its own
            // entry, and splitMax + 1 up to the old end is added. Ranges that do not fully contain
            // the span are left unchanged.
            Dictionary<int, int> calcRangeList = new Dictionary<int, int>(rangeList);
            foreach (KeyValuePair<int, int> rangePair in rangeList)
            {
                if (rangePair.Key <= splitMin && rangePair.Value >= splitMax)
                {
                    // When the span starts at the range start, key1 equals splitMin and key2 then
                    // overwrites that entry, so range 0..100 split by 0..5 gives {0:5, 6:100}.
                    int key1 = (rangePair.Key > (splitMin - 1)) ? splitMin : splitMin - 1;
                    int value1 = splitMin;
                    int key2 = splitMin;
                    int value2 = splitMax;
                    int key3 = (rangePair.Value > (splitMax + 1)) ? splitMax + 1 : splitMax;
                    int value3 = rangePair.Value;

                    calcRangeList[rangePair.Key] = key1;
                    if (!calcRangeList.ContainsKey(key2))
                    {
                        calcRangeList.Add(key2, value2);
                    }
                    else
                    {
                        calcRangeList[key2] = value2;
                    }
                    // No tail is added when splitMax is the range end, because key3 then equals
                    // value2; range 0..100 split by 95..100 gives {0:94, 95:100}.
                    if (calcRangeList.ContainsKey(key3) || (key3 == value2))
                    {
                        break;
                    }
                    calcRangeList.Add(key3, value3);
                    break;
                }
            }
            return calcRangeList;
        }

        /// <summary>
        /// 設定値から補足文字列を取得する。
        /// </summary>
        /// <param name="targetValue"></param>
        /// <returns></returns>
        protected string GetSupplementText(int targetValue)
        {
            string supplementText = "";
            // Returns the text of the first key, in dictionary order, whose parsed range contains
            // the value. Keys that fail to parse are skipped, and no match gives "".
            foreach (string setSupplementRange in dataSupplementList.Keys)
            {
                int setMin = 0;
                int setMax = 0;
                string[] splitRanget = System.Text.RegularExpressions.Regex.Split(setSupplementRange, "(?=-)(?<=\\d)");
                string sStr = null;
                string lStr = null;
                if (splitRanget.Length == 1)
                {
                    sStr = splitRanget[0];
                    lStr = sStr;
                }
                else if (splitRanget.Length == 2)
                {
                    sStr = splitRanget[0];
                    lStr = splitRanget[1].Substring(1);
                }
                if (int.TryParse(sStr , out setMin) && int.TryParse(lStr, out setMax) && setMin <= targetValue && targetValue <= setMax)
                {
                    supplementText = dataSupplementList[setSupplementRange];
                    break;
                }
            }
            return supplementText;
        }


        /// <summary>
        /// 数値を表示する時の文字列を生成する。
        /// アサイン対象はCellInfo派生クラス
        /// </summary>
        /// <param name="value">数値化範囲修飾子の直前のデータ値</param>
        /// <param name="valueModify">数値化範囲修飾子</param>
        /// <returns>表示したい文字列</returns>
        public override string ValueConvertToTipsDetailsText(int value, string valueModify = "")
        {
            string ret = "";
            // With a modifier, the base formatting is used. Otherwise the value is scaled by
            // decimalPlaces and passed through StringToValueFormat with "N", so 123456 with two
            // places becomes "1,234.56" in a culture that groups with commas.
            if (modifierText != "")
            {
                ret = base.ValueConvertToTipsDetailsText(value, valueModify);
            }
            else
            {

                 if (decimalPlaces > 0)
                 {
                    double real = ((double)(value)) / Math.Pow(10.0, (double)decimalPlaces);
                    string format = "F" + decimalPlaces.ToString();
                    ret = real.ToString(format);
                 }
                 else
                 {
                     ret = value.ToString();
                 }
                ret = StringToValueFormat(ret, "N");
            }
            return ret;
        }

        /// <summary>
        /// 文字列を特定の表示形式に変更する。
        /// </summary>
        /// <param name="valueStr">変更文字列</param>
        /// <param name="format">表示形式</param>
        /// <returns>整形文字列</returns>
        protected virtual string StringToValueFormat(string valueStr , string format = "N")
        {
            // Text that cannot be parsed returns "". The fraction digits are counted by splitting
            // on the culture's decimal separator and used as the N precision, which adds grouping
            // without changing the decimals. In a comma-grouping culture, "1234.50" gives N2 and
            // "1,234.50", and "1000" gives N0 and "1,000".
            decimal value = 0m;
            if (!decimal.TryParse(valueStr , out value))
            {
                return "";
            }
            string sep = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            string stringValue = value.ToString();
            string[] splitValue = stringValue.Split(new string[]{sep}, StringSplitOptions.RemoveEmptyEntries);
            if (splitValue.Length == 2)
            {
                stringValue =  splitValue[1];
            }
            else if (splitValue.Length == 1)
            {
                stringValue =  "";
            }
            else
            {
                return stringValue;
            }
            if (format != null)
            {
                return value.ToString(format + stringValue.Length.ToString());
            }
            return value.ToString();
        }


        /// <summary>
        /// 最小値
        /// </summary>
        public virtual int Min 
        { 
            get { return min; } 
            set 
            { 
                min = value;
                // maxLengthString grows to the longer of the digit strings seen, minus sign
                // included, so Min -500 gives "-500".
                if (maxLengthString.Length < min.ToString().Length)
                {
                    maxLengthString = min.ToString();
                }
            } 
        }
        /// <summary>
        /// 最大値
        /// </summary>
        public virtual int Max 
        { 
            get { return max; } 
            set 
            {
                max = value;
                if (maxLengthString.Length < max.ToString().Length)
                {
                    maxLengthString = max.ToString();
                }
            } 
        }
        /// <summary>
        /// NumericUpDownのKeyDownイベントです。
        /// </summary>
        /// <param name="sender">イベントを発生させたオブジェクト</param>
        /// <param name="e">イベント発生時の状態情報</param>
        protected virtual void OnNumericUpDownKeyDown(object sender, KeyEventArgs e)
        {
            // Handles Return and Escape the same way as the text cell: focus goes back to the
            // grid, and Escape sets isCancel before reporting.
            if (axMSFlexGrid == null) return;
            switch (e.KeyCode)
            {
                case Keys.Return:
                    axMSFlexGrid.Focus();
                    endEditCell(CellInfoResult.Enter);
                    break;
                case Keys.Escape:
                    isCancel = true;
                    axMSFlexGrid.Focus();
                    endEditCell(CellInfoResult.Cancel);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// NumericUpDownのKeyPressイベントです。
        /// </summary>
        /// <param name="sender">イベントを発生させたオブジェクト</param>
        /// <param name="e">イベント発生時の状態情報</param>
        protected virtual void OnNumericUpDownKeyPress(object sender, KeyPressEventArgs e)
        {
            if (axMSFlexGrid == null) return;
            char[] sep = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator.ToCharArray();
            // When the culture's separator is not '.', a typed '.' is replaced by the separator
            // and the original key press is suppressed, for example in cultures that use ','.
            if (e.KeyChar == '.' && e.KeyChar != sep[0])
            {
                SendKeys.SendWait("{" + sep[0] + "}");
                e.Handled = true;
            }
        }

        /// <summary>
        /// NumericUpDownのLeaveイベントです
        /// </summary>
        /// <param name="sender">イベントを発生させたオブジェクト</param>
        /// <param name="e">イベント発生時の状態情報</param>
        protected virtual void OnNumericUpDownLeave(object sender, EventArgs e)
        {
            // Leave reports without setting isCancel, so the value is committed.
            endEditCell(CellInfoResult.Leave);
        }

        /// <summary>
        /// コントロールを作る。
        /// </summary>
        protected virtual void CreateControl()
        {
            numericUpDown = new NumericUpDown();
            numericUpDown.KeyDown += new KeyEventHandler(OnNumericUpDownKeyDown);
            numericUpDown.Leave += new EventHandler(OnNumericUpDownLeave);
            numericUpDown.KeyPress += new KeyPressEventHandler(OnNumericUpDownKeyPress);
            numericUpDown.TextAlign = HorizontalAlignment.Center;
            // Bounds and step are converted to display units: min 0, max 1000 and one decimal
            // place give Minimum 0, Maximum 100.0 and Increment 0.1.
            decimal tempMin = Convert.ToDecimal(min) / Convert.ToDecimal(Math.Pow(10.0, (double)decimalPlaces));
            numericUpDown.Minimum = tempMin;
            decimal tempMax = Convert.ToDecimal(max) / Convert.ToDecimal(Math.Pow(10.0, (double)decimalPlaces));
            numericUpDown.Maximum = tempMax;
            numericUpDown.DecimalPlaces = decimalPlaces;
            decimal tempInc = 1 / Convert.ToDecimal(Math.Pow(10.0, (double)decimalPlaces));
            numericUpDown.Increment = tempInc;

            // The font is enlarged by 1.5 in its own size unit; ControllHight measures with the
            // same font.
            System.Drawing.Font f = new System.Drawing.Font(controlFont.FontFamily, controlFont.Size + 1.5f, controlFont.Style);

            numericUpDown.Font = f;
        }

        #region エラーＩＤ処理
        /// <summary>
        /// 編集コントロール用クラスエラーコードに置き換える
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        /// <returns>変換エラーコード</returns>
        private int GetLastError(int errorCode)
        {
            // Raw code plus library base plus this class's base.
            return (errorCode
                    + (int)MEXE02ErrorType.MEXE02EditLib
                    + (int)EditLibErrorCode.ValueCellInfo);
        }

        /// <summary>
        /// エラーを設定する
        /// </summary>
        /// <param name="errorCode">
        /// エラーコード
        /// </param>
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
        #endregion

    }
}
