/*
 * Implements a grid cell that shows and edits an int value as zero-padded hexadecimal text,
 * treating its bits as unsigned. BeginEdit places a TextBox over the current MSFlexGrid cell, and
 * Enter, Escape or loss of focus call the endEditCell callback. EndEdit parses the text, clamps it
 * to UintMin..UintMax, and writes it to the data manager in one SetValue call, together with a
 * related item if there is one. Update and IsDefault re-read the stored value through
 * UpdateViewText, which caches it in iDatas and viewText. ConvertToUint and ConvertToInt
 * reinterpret the bits between signed and unsigned, so values above int.MaxValue survive storage.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Text;
using System.Drawing;
using System.Windows.Forms;

using MEXE02CommonLib;
using AxMSFlexGridLib;
using System.Globalization;
using System.Drawing.Text;

namespace EditLib
{
    /// <summary>
    /// Hex テキストセルクラスです。
    /// </summary>
    public class HexCellInfo : ValueCellInfo, ICellDisplayDigits, IRelationCell
    {
        #region HexCellInfo メンバ変数

        /// <summary>
        /// 編集に使用するテキストボックスコントロール。
        /// </summary>
        protected TextBox textBox;

        /// <summary>
        /// 現在の数値データ（主にリレーション制御時に使用）。
        /// </summary>
        protected int iDatas = 0;

        /// <summary>
        /// 表示する桁数。
        /// </summary>
        protected int numDigits;

        /// <summary>
        /// 表示変換時に不正文字を受信したフラグ。
        /// </summary>
        protected bool hasIllegalChar;

        /// <summary>
        /// 丸め込みが必要なデータを受信したフラグ。
        /// </summary>
        protected bool isRoundingRequired;

        /// <summary>
        /// リレーション先データＩＤ。
        /// </summary>
        protected int relationId;

        /// <summary>
        /// リレーション先データＩＤの指定値。
        /// </summary>
        protected int relationValue;

        /// <summary>
        /// リレーションを制御するオブジェクト。
        /// </summary>
        protected RelationControllerImpl relCon;

        /// <summary>
        /// 表示データの初期値。
        /// </summary>
        protected string viewText = "";
        /// <summary>
        /// 表示データの初期値
        /// </summary>
        protected string defaultText = "";

        /// <summary>
        /// 使用するエンコード情報。
        /// </summary>
        protected System.Text.Encoding encoding = System.Text.Encoding.GetEncoding("utf-16");

        /// <summary>
        /// 符号なしデータコンバートフラグ
        /// </summary>
        protected bool isUintView;

        #endregion

        #region HexCellInfo コンストラクタ

        /// <summary>
        /// Hex テキストセルクラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="viewManagerName">擬似表示のマネージャ名。</param>
        /// <param name="editDataMan">データマネージャ。</param>
        /// <param name="rowCon">行見出し制御のマネージャ。</param>
        public HexCellInfo(string viewManagerName,
            IEditDataManager editDataMan, RowController rowCon)
            : base(viewManagerName, editDataMan, rowCon)
        {
            // One TextBox is created per cell and reused for every edit. Its handlers send Enter,
            // Escape and loss of focus to the end-edit callback.
            textBox = new TextBox();
            textBox.KeyDown += new KeyEventHandler(OnTextBoxKeyDown);
            textBox.Leave += new EventHandler(OnTextBoxLeave);
            textBox.AutoSize = false;
            textBox.TextAlign = HorizontalAlignment.Center;
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// 単位を取得・設定します。
        /// </summary>
        public override string UnitText
        {
            protected get
            {
                // A non-empty unit gets a leading space so it can be appended straight after a
                // number: a unit "V" is returned as " V". An empty unit adds nothing.
                if (unitText != "")
                {
                    return " " + unitText;
                }
                else
                {
                    return "";
                }
            }
            set
            {
                unitText = value;
            }
        }
        private DataItem GetRelationCellDataItemCore()
        {
            // Builds the item that sets the related data ID to relationValue. It does so only when
            // a relation controller is set and the stored value differs; otherwise it returns
            // null, so no extra write is made.
            if ((relCon != null) && (relationValue != editDataMan.GetValue(relationId)))
            {
                DataItem dataItem = new DataItem();
                dataItem.Gid = relationId;
                dataItem.Val = relationValue;
                return dataItem;
            }
            return null;
        }

        /// <summary>
        /// 表示する桁数を取得・設定します。
        /// </summary>
        /// <value>表示する桁数。最低でも１桁は必要です。</value>
        public int NumDigits
        {
            get
            {
                return numDigits;
            }
            set
            {
                // defaultText depends on numDigits, so it is derived again here. With defData
                // 0x1A, changing NumDigits from 2 to 4 turns "1A" into "001A".
                numDigits = value;
                //	NumDigits が変更された時に DefaultText も再変換する。
                defaultText = ConvertToViewData(defData);
            }
        }

        /// <summary>
        /// リレーション制御のＩＤを取得・設定します。
        /// </summary>
        public int RelationId
        {
            get
            {
                return relationId;
            }
            set
            {
                relationId = value;
            }
        }

        /// <summary>
        /// リレーション制御の値を取得・設定します。
        /// </summary>
        public int RelationValue
        {
            get
            {
                return relationValue;
            }
            set
            {
                relationValue = value;
            }
        }

        /// <summary>
        /// 指定リレーション先データＩＤのデータアイテムを取得します。
        /// </summary>
        /// <param name="value">データアイテムの値。</param>
        /// <returns>指定リレーション先データＩＤのデータアイテム。</returns>
        public DataItem GetRelationCellDataItem(int value)
        {
            // value is compared with iDatas, the value cached by the last UpdateViewText, so an
            // unchanged value produces no relation item.
            if ((relCon == null) || (iDatas == value))
            {
                return null;
            }
            return GetRelationCellDataItemCore();
        }

        /// <summary>
        /// 擬似表示のポインタをセルのポインタと同じに設定します。
        /// </summary>
        /// <param name="relCon">同じにしたい擬似表示のポインタ。</param>
        public void SetController(Object relCon)
        {
            // An object of any other type is ignored, and the existing controller is kept.
            if (relCon is RelationControllerImpl)
            {
                this.relCon = (RelationControllerImpl)relCon;
            }
        }

        /// <summary>
        /// 表示データの初期値を取得・設定します。
        /// </summary>
        /// <value>表示データの初期値。</value>
        public virtual string DefaultText
        {
            get
            {
                return defaultText;
            }
            set
            {
                // viewText is reset as well, so the next edit starts from this text until
                // UpdateViewText reads the stored value.
                defaultText = value;
                viewText = defaultText;
            }
        }
        /// <summary>データ初期値設定。</summary>
        public override int Defdata
        {
            get { return defData; }
            set
            {
                // Setting the initial value also sets the current data and derives defaultText
                // again with the current numDigits.
                defData = value; data = defData;
                defaultText = ConvertToViewData(defData);
            }
        }
        /// <summary>最小値設定。</summary>
        public override int Min { get; set; }
        /// <summary>最大値設定。</summary>
        public override int Max { get; set; }
        /// <summary>最大値</summary>
        public uint UintMax { get; set; }
        /// <summary>最小値</summary>
        public uint UintMin { get; set; }
        /// <summary>符号なしデータ初期値設定。</summary>
        public uint DefViewData
        {
            // Stores the unsigned initial value by reinterpreting its bits, so 0xFFFFFFFF becomes
            // -1. Unlike Defdata, this setter does not update data or defaultText.
            set { defData = ConvertToInt(value); }
            get { return unchecked(ConvertToUint(defData)); }
        }

        #endregion

        #region HexTextCellInfo メソッド

        /// <summary>
        /// CellInfoを訪問者に受け付けます。
        /// </summary>
        /// <param name="v">訪問する訪問者。</param>
        public override void Accept(ICellVisitor v)
        {
        }
        /// <summary>
        /// 表示制御としてアップダウンコントロールにフォーカスを設定します。
        /// </summary>
        public override void SetForcusToNumericUpDown()
        {
            // Focuses the hex TextBox, because this cell has no up-down control.
            textBox.Focus();
        }

        /// <summary>
        /// 編集を開始します。
        /// </summary>
        /// <param name="axMSFlexGrid">編集を行うイベントを発住させたグリッド。</param>
        /// <param name="endEditCell">編集終了時に呼ばれるメソッド。</param>
        /// <returns>編集を開始した場合はtrue。それ以外はfalse。</returns>
        public override bool BeginEdit(AxMSFlexGrid axMSFlexGrid, Keys key, EndEditCell endEditCell)
        {
            // editingFlg is set while the TextBox is being prepared and is cleared again on both
            // return paths.
            editingFlg = true;
            lastError = 0;
            this.axMSFlexGrid = axMSFlexGrid;
            this.endEditCell = endEditCell;
            try
            {
                // The edit starts from viewText, the last converted value, not from the grid's
                // cell text.
                textBox.Text = viewText;
                // The grid reports cell geometry in twips, so each size and position is converted
                // to pixels for the TextBox.
                textBox.Width = MSFlexGridUtil.ConvertToPixel(textBox, this.axMSFlexGrid.CellWidth);
                textBox.Height = MSFlexGridUtil.ConvertToPixel(textBox, this.axMSFlexGrid.CellHeight);
                
                // The TextBox is moved up and left by three border widths so that it sits over the
                // cell's frame.
                int borderSize = SystemInformation.BorderSize.Width * 3;
                
                textBox.Location = new Point(
                    MSFlexGridUtil.ConvertToPixel(textBox, this.axMSFlexGrid.CellLeft) - borderSize,
                    MSFlexGridUtil.ConvertToPixel(textBox, axMSFlexGrid.CellTop) - borderSize);
                textBox.Font = axMSFlexGrid.Font;
                // Adding the TextBox to the grid's Controls makes its location relative to the
                // grid.
                this.axMSFlexGrid.Controls.Add(textBox);
                textBox.Visible = true;
                textBox.Focus();
                // Only keys that can begin a hex value are forwarded as the first character: A to
                // F, top-row digits and keypad digits. Any other key just places the caret at the
                // start.
                if ((key >= Keys.A && key <= Keys.F) ||
                    (key >= Keys.D0 && key <= Keys.D9) ||
                    (key >= Keys.NumPad0 && key <= Keys.NumPad9))
                {
                    SendKeyToTextBox(key);
                }
                else
                {
                    textBox.Select(0, 0);
                }
            }
            catch
            {
                // Any failure while placing or showing the TextBox is reported as an enter error,
                // and the edit does not start.
                SetLastError((int)(ErrorType.HEXT_ERROR_ENTER));
                editingFlg = false;
                return false;
            }
            editingFlg = false;
            return true;
        }


        /// <summary>
        /// 表示データから実際の形式のデータに変換したものを返します。
        /// </summary>
        /// <param name="viewData">表示データ。</param>
        /// <returns>データ変換処理を実施した表示データ。</returns>
        public override int ConvertToDocData(string viewData)
        {
            lastError = 0;
            uint value;

            // Parses hexadecimal without a 0x prefix, in either letter case. "ff" gives 255, and
            // "FFFFFFFF" gives uint.MaxValue, which is returned as -1.
            if (!uint.TryParse(viewData, NumberStyles.AllowHexSpecifier, 
                NumberFormatInfo.CurrentInfo, out value))
            {
                // On failure value is 0, so 0 is returned. Callers must check hasIllegalChar or
                // lastError rather than the result.
                SetLastError((int)(ErrorType.HEXT_ERR_CHGDATA));
                hasIllegalChar = true;
            }
            return ConvertToInt(value);
        }

        /// <summary>
        /// 実際の形式のデータから表示データに変換したものを返します。
        /// </summary>
        /// <param name="docData">実際の形式のデータ。</param>
        /// <returns>データ変換処理を実施した実際の形式のデータ。</returns>
        public override string ConvertToViewData(int docData)
        {
            lastError = 0;
            // Negative ints print as their unsigned bits, so -1 becomes "FFFFFFFF".
            string hexStr = ConvertToUint(docData).ToString("X");
            // Text longer than numDigits only sets a warning. PadLeft never shortens a string, so
            // the full text is still returned. With numDigits 4, 0x1A gives "001A".
            if(hexStr.Length > numDigits){
                SetLastError((int)(ErrorType.HEX_WARN_OVERDIGIT));
            }
            return hexStr.PadLeft(numDigits, '0').ToUpper();
        }

        /// <summary>
        /// 置換文字列をセットした数値がデータの有効範囲かを評価し
        /// 有効範囲を超える場合は置換します。
        /// </summary>
        /// <param name="convertedData">置換文字列をセットした数値。</param>
        /// <returns>評価後のint32の範囲内のデータ。</returns>
        protected virtual int RoundingMinMax(int convertedData)
        {
            int retData = convertedData;
            // The comparison uses the unsigned value, so -1 (0xFFFFFFFF) counts as the largest
            // value. With UintMin 0x10 and UintMax 0xFF, it is clamped to 0xFF.
            uint retUintData = ConvertToUint(retData);
            if (retUintData < UintMin)
            {
                retUintData = UintMin;
            }
            else if (retUintData > UintMax)
            {
                retUintData = UintMax;
            }
            retData = ConvertToInt(retUintData);
            return retData;
        }

        /// <summary>
        /// 編集を終了します。
        /// </summary>
        /// <returns>編集を終了した場合はtrue。それ以外はfalse。</returns>
        public override bool EndEdit()
        {
            bool ret = false;
            // Without a grid, no edit was begun, so there is nothing to end.
            if (axMSFlexGrid == null)
            {
                return ret;
            }
            hasIllegalChar = false;
            isRoundingRequired = false;
            // The TextBox is hidden before layout is suspended. Every return after this point
            // resumes layout.
            textBox.Visible = false;
            viewController.SuspendLayout(false, false);
            if (isCancel == false)
            {
                if (textBox.Text != null)
                {
                    int iDat = ConvertToDocData(textBox.Text);
                    ret = true;
                    // Text that is not valid hex ends the edit with true and writes nothing, so
                    // the stored value is unchanged.
                    if (hasIllegalChar)
                    {
                        hasIllegalChar = false;
                        viewController.ResumeLayout();
                        return ret;
                    }
                    iDat = RoundingMinMax(iDat);
                    // The old value is recovered from viewText, the text shown when the edit
                    // began, so only a real change or the Override flag causes a write.
                    int oldIDat = ConvertToDocData(viewText);
                    if (Override || oldIDat != iDat)
                    {
                        // The cell's own item and any related item go into one list, so the data
                        // manager receives them in a single SetValue call.
                        ArrayList list = new ArrayList();
                        DataItem dataItem = new DataItem();
                        dataItem.Gid = gid;
                        dataItem.Val = iDat;
                        list.Add(dataItem);

                        DataItem dataItem2 = GetRelationCellDataItemCore();
                        if (dataItem2 != null)
                        {
                            list.Add(dataItem2);
                        }

                        ret = editDataMan.SetValue(list);
                        if (ret == false)
                        {
                            // The cast treats the data manager as a DataManagerBaseImpl in order
                            // to read its error code.
                            lastError = ((DataManagerBaseImpl)editDataMan).LastError;
                        }
                        else
                        {
                            // The value is read back from the manager instead of reusing iDat, so
                            // the grid shows what was actually stored.
                            data = editDataMan.GetValue(gid);
                            viewText = ConvertToViewData(data);
                            // Here lastError can come only from the view conversion, such as the
                            // over-digit warning. The cell is still updated, but the method
                            // reports false.
                            if (lastError != 0)
                            {
                                ret = false;
                            }
                            // Cell indices do not count fixed rows and columns, so the grid
                            // position adds FixedRows and FixedCols.
                            axMSFlexGrid.set_TextMatrix(row + axMSFlexGrid.FixedRows, col + axMSFlexGrid.FixedCols, viewText);
                            if (rowCon != null)
                            {
                                rowCon.UpdateIsDefault(row, col, IsDefault, axMSFlexGrid);
                            }
                            if (relCon != null)
                            {
                                // Lets the relation controller refresh the cells tied to
                                // relationId after the write.
                                relCon.UpdateRelateCell(relationId);
                            }
                        }
                        UpdateEditCellColor();
                    }
                }
                else
                {
                    ret = true;
                }
            }
            else
            {
                // Escape set isCancel. Clearing it here lets the next edit save normally.
                isCancel = false;
            }
            viewController.ResumeLayout();
            return ret;
        }

        /// <summary>
        /// セルの内容を書き直します。
        /// </summary>
        /// <param name="axMSFlexGrid">MSFlexGrid コントロール。</param>
        /// <returns>正常に終了した場合は true。それ以外は false。</returns>
        public override bool Update(AxMSFlexGrid axMSFlexGrid)
        {
            this.axMSFlexGrid = axMSFlexGrid;
            return Update();
        }

        /// <summary>
        /// セルの内容を書き直します。
        /// </summary>
        /// <returns>正常に終了した場合は true。それ以外は false。</returns>
        public override bool Update()
        {
            if (axMSFlexGrid == null)
            {
                SetLastError((int)(ErrorType.HEXT_ERROR_PRMERR));
                return false;
            }

            //MSFlexGridの表示を高速化させるため、非表示の場合は表示を更新しない。
            //非表示としている間がOverrideしていることがあるが、
            //ユーザーが表示しようとした際に表示を更新すればよい。
            if (isVisible == false)
            {
                return true;
            }

            // Re-reads the stored value. A conversion warning leaves lastError set, and the cell
            // is then blanked and false is returned.
            UpdateViewText();
            if (lastError != 0)
            {
                axMSFlexGrid.set_TextMatrix(
                    row + axMSFlexGrid.FixedRows,
                    col + axMSFlexGrid.FixedCols, "");
                return false;
            }
            axMSFlexGrid.set_TextMatrix(
                row + axMSFlexGrid.FixedRows,
                col + axMSFlexGrid.FixedCols, viewText);
            UpdateCellColor();

            return true;
        }

        /// <summary>
        /// 編集コントロールのフォントを設定・取得します。
        /// </summary>
        /// <value>フォント。nullは無効とする。</value>
        public override Font ControlFont
        {
            set
            {
                textBox.Font = value;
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
                return textBox.Height;
            }
        }

        /// <summary>
        /// 初期データであるかを取得します。
        /// </summary>
        /// <value>初期データである時にtrue。それ以外はfalse。</value>
        public override bool IsDefault
        {
            get
            {
                bool ret = true;
                // Reads the current stored value first, so the result compares the live value's
                // text with defaultText rather than a stale edit.
                UpdateViewText();
                if (viewText != defaultText)
                {
                    ret = false;
                }
                return ret;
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
            // The tip text is built once and cached in cellTipsStr. Later calls return it
            // unchanged, even if the limits change.
            if (cellTipsStr != "")
            {
                return cellTipsStr;
            }
            cellTipsStr += GetGidInfomationForDegugMode();

            // The limits come from UintMax and UintMin, reinterpreted as int so they can be
            // formatted like the other values.
            int tmpMax = ConvertToInt(UintMax);
            int tmpMin = ConvertToInt(UintMin);

            if (unitRangeLabel != "")
            {
                // The unit line shows how a value of one looks, formatted through the modifier if
                // one is set.
                string strUnit = ValueConvertToTipsDetailsText(1, modifierText);
                cellTipsStr += unitRangeLabel + strUnit + UnitText;
            }

            if (rangeLabel != "" && rangeMarkLabel != "")
            {
                string strMax = ValueConvertToTipsDetailsText(tmpMax, modifierText);
                string strMin = ValueConvertToTipsDetailsText(tmpMin, modifierText);
                Dictionary<int, int> rangeList = new Dictionary<int, int>();
                // rangeList maps each range's lower bound to its upper bound. It starts with the
                // single range from minimum to maximum.
                rangeList.Add(tmpMin, tmpMax);

                foreach (string tmpInvalidRange in invalidRangeList)
                {
                    int iMin = tmpMin;
                    int iMax = tmpMax;
                    // Each invalid range is text of the form "min-max". A part that does not parse
                    // becomes 0, because int.TryParse sets 0 on failure.
                    string[] tmpInvalidValues = tmpInvalidRange.Split('-');
                    string invalidMin = (tmpInvalidValues.Length >= 1) ? tmpInvalidValues[0] : "";
                    string invalidMax = (tmpInvalidValues.Length >= 2) ? tmpInvalidValues[1] : "";
                    int.TryParse(invalidMax, out iMax);
                    int.TryParse(invalidMin, out iMin);
                    Dictionary<int, int> tmpList = SplitValueRange(iMin, iMax, rangeList);
                    tmpList.Remove(iMin);

                    rangeList = tmpList;
                }

                if (strMax != "" || strMin != "")
                {
                    string strRange = "";
                    foreach (int tmpVal in rangeList.Keys)
                    {
                        // Ranges are joined with ", " after the range label. A range whose two
                        // bounds are equal is shown as one value; any other range is shown as min,
                        // range mark, max.
                        strRange = (strRange == "") ? ("\r\n" + rangeLabel) : (strRange + ", ");
                        strRange += ValueConvertToTipsDetailsText(tmpVal, modifierText);
                        strRange = (tmpVal == rangeList[tmpVal]) ? strRange : (strRange + rangeMarkLabel + ValueConvertToTipsDetailsText(rangeList[tmpVal], modifierText));
                        strRange += UnitText;
                    }
                    cellTipsStr += strRange;
                }

                // Supplement keys split the valid ranges further, so each range that has a
                // supplement gets its own entry.
                foreach (string inputValueRange in dataSupplementList.Keys)
                {
                    int iMin = tmpMin;
                    int iMax = tmpMax;
                    string[] inputValues = inputValueRange.Split('-');
                    string inputMin = (inputValues.Length >= 1) ? inputValues[0] : "";
                    string inputMax = (inputValues.Length >= 2) ? inputValues[1] : "";
                    int.TryParse(inputMax, out iMax);
                    int.TryParse(inputMin, out iMin);
                    Dictionary<int, int> tmpList = SplitValueRange(iMin, iMax, rangeList);

                    rangeList = tmpList;
                }
                string strLabel = "";
                List<int> sortList = new List<int>();
                foreach (int tmpVal in rangeList.Keys)
                {
                    sortList.Add(tmpVal);
                }
                // A Dictionary does not keep its keys sorted, so they are sorted here to list the
                // supplement lines in ascending order.
                sortList.Sort();
                for (int i = 0; i < sortList.Count; i++)
                {
                    string strMinValue = ValueConvertToTipsDetailsText(sortList[i], modifierText);
                    string strMaxValue = (rangeList[sortList[i]] == sortList[i]) ? "" : ValueConvertToTipsDetailsText(rangeList[sortList[i]], modifierText);
                    strLabel = (strLabel == "") ? strLabel : strLabel + "\r\n";
                    if (strMaxValue == "")
                    {
                        strLabel = strLabel + strMinValue + UnitText;
                    }
                    else
                    {
                        strLabel = strMinValue + rangeMarkLabel + strMaxValue + UnitText;
                    }
                    string strTmp = GetSupplementText(sortList[i]);
                    // An entry without supplement text clears strLabel, so only ranges that have
                    // supplement text are added to the tip.
                    strLabel = (strTmp == "") ? "" : strLabel + rangeSupplementMark + strTmp;
                    if (strLabel != "")
                    {
                        cellTipsStr += (strLabel == "") ? "" : "\r\n" + strLabel;
                    }
                }
            }
            if (initValueLabel != "")
            {
                // The initial-value line uses Defdata, followed by its supplement text after the
                // supplement mark if there is any.
                string strInitValue = ValueConvertToTipsDetailsText(Defdata, modifierText);
                string strTmp = GetSupplementText(Defdata);
                strInitValue = (strTmp == "") ? strInitValue : strInitValue + rangeSupplementMark + strTmp;
                if (!strInitValue.Equals(""))
                {
                    cellTipsStr += "\r\n" + initValueLabel + strInitValue + UnitText;
                }
            }
            return cellTipsStr;
        }
        /// <summary>
        /// 数値を変換してTipsの詳細で使用する文字列に変換して取得します。
        /// </summary>
        /// <param name="value">変換する数値。</param>
        /// <param name="valueModify">
        /// 数値の変更情報。
        /// 空ならば単純変換。それ以外なら、変更情報により変換。
        /// </param>
        /// <returns>Tipsの詳細で使用する文字列。</returns>
        public override string ValueConvertToTipsDetailsText(int value, string valueModify = "")
        {
            string strValue = "";
            if (valueModify == "")
            {
                strValue = ConvertToViewData(value);
            }
            else
            {
                // With a modifier, the value is inserted as decimal text in place of
                // VALUE_REPLACE_STRING, not as hex.
                strValue = valueModify.Replace(VALUE_REPLACE_STRING, value.ToString());
            }
            return strValue;
        }
        #endregion

        #region HexCellInfo イベント

        /// <summary>
        /// テキストボックスコントロール上でキーが押された時のイベント処理です。
        /// </summary>
        /// <param name="sender">イベントを発生させたオブジェクト。</param>
        /// <param name="e">発生したイベント情報。</param>
        protected virtual void OnTextBoxKeyDown(object sender, KeyEventArgs e)
        {
            // Keys that arrive before any BeginEdit are ignored.
            if (axMSFlexGrid == null)
            {
                return;
            }
            switch (e.KeyCode)
            {
                case Keys.Return:		//EnterKey
                    //イベント処理前にグリッドへFocusを戻す
                    axMSFlexGrid.Focus();
                    endEditCell(CellInfoResult.Enter);
                    break;
                case Keys.Escape:		//Escキー
                    // isCancel tells EndEdit to discard the text instead of saving it.
                    isCancel = true;
                    //イベント処理前にグリッドへFocusを戻す
                    axMSFlexGrid.Focus();
                    endEditCell(CellInfoResult.Cancel);
                    break;
            }
        }
        /// <summary>
        /// 数値テキストボックスコントロール上でキー押下した時のメソッド呼び出しです。
        /// </summary>
        /// <param name="key">押下したキー。</param>
        protected virtual void SendKeyToTextBox(Keys key)
        {
            //0～9
            if (key >= Keys.D0 && key <= Keys.D9)
            {
                // Top-row digit key codes equal their characters, so the cast yields "0" to "9".
                SendKeys.SendWait(((char)key).ToString());
            }
            //テンキー0～9
            else if (key >= Keys.NumPad0 && key <= Keys.NumPad9)
            {
                // Keypad codes sit 0x30 above the digit characters: NumPad0 (0x60) minus 0x30
                // gives '0'.
                SendKeys.SendWait(((char)(Convert.ToInt32(key) - 0x30)).ToString());
            }
            //.または、Delテンキー
            else if (key == Keys.OemPeriod || key == Keys.Decimal)
            {
                char[] decimalSymbol = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator.ToCharArray();
                // The culture's separator is wrapped in braces so that SendKeys types it literally
                // rather than as a special key.
                SendKeys.SendWait("{" + decimalSymbol[0] + "}");
            }
            //－または、-テンキー
            else if (key == Keys.OemMinus || key == Keys.Subtract)
            {
                char[] decimalSymbol = CultureInfo.CurrentCulture.NumberFormat.NegativeSign.ToCharArray();
                SendKeys.SendWait("{" + decimalSymbol[0] + "}");
            }
            //Hexの小文字
            else if (key >= Keys.A && key <= Keys.Z)
            {
                // Letter key codes equal the uppercase characters. Without Shift, 0x20 is added,
                // which turns A (0x41) into 'a' (0x61).
                bool shiftFlag = false;
                if ((Control.ModifierKeys & (Keys.Shift)) == Keys.Shift)
                {
                    shiftFlag = !shiftFlag;
                }
                if (!shiftFlag)
                {
                    key += 0x20;
                }
                SendKeys.SendWait(((char)key).ToString());
            }
        }
        /// <summary>
        /// テキストボックスコントロール上でフォーカスが失われた時のイベント処理です。
        /// </summary>
        /// <param name="sender">イベントを発生させたオブジェクト。</param>
        /// <param name="e">発生したイベント情報。</param>
        protected virtual void OnTextBoxLeave(object sender, EventArgs e)
        {
            // Reports Leave to the same callback used for Enter and Escape. It runs whenever focus
            // moves off the TextBox.
            endEditCell(CellInfoResult.Leave);
        }

        /// <summary>
        /// 表示データを更新します。
        /// </summary>
        protected virtual void UpdateViewText()
        {
            // Caches the stored value in iDatas, which GetRelationCellDataItem compares against,
            // and caches its hex text in viewText.
            iDatas = editDataMan.GetValue(gid);
            string ret = ConvertToViewData(iDatas);
            viewText = ret;
        }

        #endregion HexCellInfo イベント

        #region HexCellInfo エンコード

        /// <summary>
        /// 表示用文字データのエンコード形式を設定します。
        /// </summary>
        /// <param name="encodingCode">エンコード文字列。</param>
        /// <returns>正常に終了した場合はtrue。それ以外はfalse。</returns>
        /// <remarks>エンコード形式は現在サポートしておりません。</remarks>
        public virtual bool SetEncoding(string encodingCode)
        {
            try
            {
                // An unknown name throws. The previous encoding is then kept and false is
                // returned.
                encoding = System.Text.Encoding.GetEncoding(encodingCode);
                return true;
            }
            catch
            {
                SetLastError((int)(ErrorType.FUNC_XML_ERROR_NODEVALUE));
                return false;
            }
        }

        #endregion

        #region HexCellInfo Privateメソッド

        /// <summary>
        /// エラーコードを取得します。
        /// </summary>
        /// <param name="errorCode">発生したエラーのエラーコード。</param>
        /// <returns>エラーコード。</returns>
        private int GetLastError(int errorCode)
        {
            // Adds the error severity and the hex cell's module and function positions to the raw
            // code.
            int pos = (int)ModulePos.POS_EDITLIB + (int)FunctionPos.POS_HEXT_IF;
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

        /// <summary>
        /// int32 の数値をuint32 の数値に変換する。
        /// </summary>
        /// <param name="val">int32 の数値</param>
        /// <returns>uint32 の数値</returns>
        protected virtual uint ConvertToUint(int val)
        {
            // Reinterprets the bits without an overflow check, so -1 becomes 0xFFFFFFFF
            // (4294967295).
            return unchecked((uint)val);
        }

        /// <summary>
        /// uint32 の数値をint32 の数値に変換する。
        /// </summary>
        /// <param name="val">uint32 の数値</param>
        /// <returns>int32 の数値</returns>
        protected virtual int ConvertToInt(uint val)
        {
            // The reverse of ConvertToUint: 0x80000000 becomes int.MinValue.
            return unchecked((int)val);
        }
        #endregion HexCellInfo Privateメソッド
    }
}
