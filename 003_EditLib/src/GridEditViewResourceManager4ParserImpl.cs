/*
 * Extends the grid resource parser with markup for fixed row and column header text and for row,
 * column and per-cell tooltips. Parse checks the keyname and vdataman attributes, creates a
 * GridEditViewResourceManager4, registers it in the document under keyname and passes the element
 * to the inherited Parse. The handlers registered in the constructor then fill that manager,
 * chosen by element name. The fixed header handlers share two counters keyed by column or row
 * number, so the order of the fixed elements decides each entry's position. Failures return false
 * and leave an offset error code in lastError.
 */
using System;
using System.Collections.Generic;
using System.Security;
using System.Xml;
using MEXE02CommonLib;

namespace EditLib
{
    /// <summary>
    /// Parserに、グリッドの固定行列およびtipsの書式設定として構文要素を追加するクラス。
    /// </summary>
    public class GridEditViewResourceManager4ParserImpl : GridEditViewResourceManagerBaseParserImpl
    {
        // 固定行・列用
        /// <summary>
        /// 行カウントアップ数リスト
        /// </summary>
        protected Dictionary<int, int> rowCountupList = new Dictionary<int, int>();
        /// <summary>
        /// 列カウントアップ数リスト
        /// </summary>
        protected Dictionary<int, int> colCountupList = new Dictionary<int, int>();

        /// <summary>
        /// GridEditViewResourceManager4ParserImplクラスのデフォルトコンストラクタ。
        /// </summary>
        public GridEditViewResourceManager4ParserImpl()
        {
            // Element names are the keys for choosing a handler. None of these names matches one
            // added by the base constructor, which matters because Dictionary.Add throws on a
            // duplicate key.
            parseElementTable.Add("fixedcol", new ParseElement(ParseFixedCol));
            parseElementTable.Add("fixedrow", new ParseElement(ParseFixedRow));
            parseElementTable.Add("coltips", new ParseElement(ParseColTips));
            parseElementTable.Add("rowtips", new ParseElement(ParseRowTips));
            parseElementTable.Add("rowcoltips", new ParseElement(ParseRowColTips));
            parseElementTable.Add("fixedcolserial", new ParseElement(ParseFixedColSerial));
            parseElementTable.Add("fixedrowserial", new ParseElement(ParseFixedRowSerial));
        }

        /// <summary>
        /// 指定されたマークアップ要素を構文解析して、必要なオブジェクトを生成。
        /// </summary>
        /// <param name="element">構文解析する要素</param>
        /// <returns>構文解析処理に成功すればTrue、失敗すればFalse</returns>
        public override bool Parse(XmlElement element)
        {
            // Clears any earlier error, so a successful parse reports 0.
            lastError = 0;

            // keynameのチェック
            string keyName = element.GetAttribute("keyname");
            string vDataMan = element.GetAttribute("vdataman");
            // Both attributes are required. GetAttribute returns an empty string for a missing
            // attribute, so a missing value and an empty value both fail with code 290.
            if (keyName.Equals("") || vDataMan.Equals(""))
            {
                SetLastError(290);
                return false;
            }
            // vdataman is only stored by the manager; the document lookup for it happens when tips
            // are first requested.
            synthesisObject = new GridEditViewResourceManager4(doc, vDataMan);
            // When the document refuses the key, its own last error is copied, which needs the
            // document to implement ILastError.
            bool result = doc.SetProperty(keyName, synthesisObject);
            if (result == false)
            {
                this.lastError = ((ILastError)doc).LastError;
                return result;
            }
            // A document-wide default wrapper is applied here. A textwrapper element handled later
            // calls SetTextAutoWrapper again with its own wrapper.
            TextAutoWrapper toolTipTextAutoWrapper = doc.GetProperty("DefaultToolTipAutoWrapper") as TextAutoWrapper;
            if (toolTipTextAutoWrapper != null)
            {
                ((ITextAutoWrapperSettable)this.synthesisObject).SetTextAutoWrapper(toolTipTextAutoWrapper);
            }

            // util must exist before base.Parse runs, because the tips handlers pass content and
            // supplement text through it.
            util = new ParserUtil(doc);
            result = base.Parse(element);

            return result;
        }

        /// <summary>
        /// 構文解析結果を格納した結果オブジェクトを取得。
        /// </summary>
        /// <returns>構文解析結果を格納した結果オブジェクト</returns>
        public override object GetParseSynsesisObject()
        {
            // Returns the manager created by the most recent Parse call.
            return this.synthesisObject;
        }


        /// <summary>
        /// RowColTipsをパースする。
        /// </summary>
        /// <param name="element">RowColTips要素</param>
        /// <returns>パース処理に成功したかどうか。</returns>
        protected virtual bool ParseRowColTips(XmlElement element)
        {
            string row = element.GetAttribute("row");
            string col = element.GetAttribute("col");
            string content = element.GetAttribute("content");
            string reflection = element.GetAttribute("reflection");
            string supplement = element.GetAttribute("supplement");
            int columnID = 0;
            int rowID = 0;
            // row, col and content are required, and both indices must parse as integers.
            // reflection and supplement may be left out.
            if (row.Equals("") || col.Equals("") || content.Equals("") || !(int.TryParse(row, out rowID)) || !(int.TryParse(col, out columnID)))
            {
                SetLastError(290);
                return false;
            }

            GridEditViewResourceManager4 vrm4 = (GridEditViewResourceManager4)this.synthesisObject;
            // Supplement and reflection are stored only after the main tip is accepted. Reflection
            // skips ConvertDecimalPoint, and a missing reflection attribute stores an empty string
            // for this cell, which hides row and column reflection text there.
            bool result = vrm4.AddRowColTips(Convert.ToInt32(columnID), Convert.ToInt32(rowID), util.ConvertDecimalPoint(content));
            if (result)
            {
                vrm4.AddRowColTipsSupplement(Convert.ToInt32(columnID), Convert.ToInt32(rowID), util.ConvertDecimalPoint(supplement));
                vrm4.AddRowColTipsReflection(Convert.ToInt32(columnID), Convert.ToInt32(rowID), reflection);
            }
            return result;
        }

        /// <summary>
        /// ColTipsをパースする。
        /// </summary>
        /// <param name="element">ColTips要素</param>
        /// <returns>パース処理に成功したかどうか。</returns>
        protected virtual bool ParseColTips(XmlElement element)
        {
            string content = element.GetAttribute("content");
            string col = element.GetAttribute("col");
            string reflection = element.GetAttribute("reflection");
            string supplement = element.GetAttribute("supplement");

            int columnID = 0;
            // col is parsed only to check it. AddColTips and the column supplement and reflection
            // lists take entries in element order, so coltips elements must come in column order
            // starting at 0.
            if (content.Equals("") || col.Equals("") || !(int.TryParse(col, out columnID)))
            {
                SetLastError(290);
                return false;
            }

            GridEditViewResourceManager4 vrm4 = (GridEditViewResourceManager4)this.synthesisObject;
            // The supplement and reflection lists grow only when the main tip is accepted, which
            // keeps all three lists at the same positions.
            bool result = vrm4.AddColTips(util.ConvertDecimalPoint(content));
            if (result)
            {
                vrm4.AddColTipsSupplement(util.ConvertDecimalPoint(supplement));
                vrm4.AddColTipsReflection(reflection);
            }
            return result;
        }
        /// <summary>
        /// RowTipsをパースする。
        /// </summary>
        /// <param name="element">RowTips要素</param>
        /// <returns>パース処理に成功したかどうか。</returns>
        protected virtual bool ParseRowTips(XmlElement element)
        {
            string content = element.GetAttribute("content");
            string row = element.GetAttribute("row");
            string reflection = element.GetAttribute("reflection");
            string supplement = element.GetAttribute("supplement");

            int rowID = 0;
            // Like coltips, the row value is only checked. Entries go to the lists in element
            // order, so rowtips elements must come in row order starting at 0.
            if (content.Equals("") || row.Equals("") || !(int.TryParse(row, out rowID)))
            {
                SetLastError(290);
                return false;
            }
            GridEditViewResourceManager4 vrm4 = (GridEditViewResourceManager4)this.synthesisObject;
            // An accepted tip always also adds a supplement and a reflection entry, even an empty
            // one, so an empty entry at a row's position stops the lookup from falling back to
            // column text.
            bool result = vrm4.AddRowTips(util.ConvertDecimalPoint(content));
            if (result)
            {
                vrm4.AddRowTipsSupplement(util.ConvertDecimalPoint(supplement));
                vrm4.AddRowTipsReflection(reflection);
            }
            return result;
        }

        /// <summary>
        /// FixedColumnをパースする。
        /// </summary>
        /// <param name="element">FixedColumn要素</param>
        /// <returns>パース処理に成功したかどうか。</returns>
        protected virtual bool ParseFixedCol(XmlElement element)
        {
            // 要求された文字列を、引数として呼び出す
            string row = element.GetAttribute("text");
            // The variable row holds the header text from the text attribute; it and an integer
            // col are both required.
            string col = element.GetAttribute("col");
            string unit = element.GetAttribute("unittxt");
            string visible = element.GetAttribute("visible");

            int colNumber = 0;
            if (row.Equals("") || col.Equals("") || !(int.TryParse(col, out colNumber)))
            {
                SetLastError(290);
                return false;
            }

            bool result = true;
            GridEditViewResourceManager4 vrm4 = (GridEditViewResourceManager4)this.synthesisObject;
            // A unit is added after a space, between the resource table's UnitTextLeftMark and
            // UnitTextRightMark: text "Weight" with unit "kg" gives "Weight " + left mark + "kg" +
            // right mark. Any exception from that lookup fails the element with code 290.
            if (!string.IsNullOrEmpty(unit))
            {
                try
                {
                    row = row + " " + vrm4.ResourceTable["UnitTextLeftMark"] + unit + vrm4.ResourceTable["UnitTextRightMark"];
                }
                catch (Exception)
                {
                    SetLastError(290);
                    return false;
                }
            }

            // colによるカウントアップ
            if (!this.rowCountupList.ContainsKey(colNumber))
            {
                // Each column number has its own counter starting at 0. The first fixedcol for col
                // 2 gets position 0, the next gets 1, and fixedcolserial continues the same count.
                this.rowCountupList.Add(colNumber, 0);
            }
            int countup = this.rowCountupList[colNumber];

            // With no visible attribute, the overload without visibility is called. Otherwise
            // Convert.ToBoolean reads it, accepting "true" or "false" in any letter case and
            // throwing on anything else.
            if (visible == "")
            {
                vrm4.AddFixedCol((countup).ToString(), colNumber.ToString(), row);
            }
            else
            {
                bool v = Convert.ToBoolean(visible);
                vrm4.AddFixedCol((countup).ToString(), colNumber.ToString(), row, v);
            }

            // The counter moves on after the add, so the position stored is the value before the
            // increment.
            this.rowCountupList[colNumber]++;

            if (result == false)
            {
                this.SetLastError(4113);
            }

            return result;
        }

        /// <summary>
        /// FixedRowをパースする。
        /// </summary>
        /// <param name="element">FixedRow要素</param>
        /// <returns>パース処理に成功したかどうか。</returns>
        protected virtual bool ParseFixedRow(XmlElement element)
        {
            // 要求された文字列を、引数として呼び出す
            string col = element.GetAttribute("text");
            string row = element.GetAttribute("row");
            string visible = element.GetAttribute("visible");
            string unit = element.GetAttribute("unittxt");

            int rowNumber = 0;
            // Mirror of ParseFixedCol with rows and columns swapped: the variable col holds the
            // text, and colCountupList keeps one counter per row number.
            if (col.Equals("") || row.Equals("") || !(int.TryParse(row, out rowNumber)))
            {
                SetLastError(290);
                return false;
            }

            bool result = true;

            GridEditViewResourceManager4 vrm4 = (GridEditViewResourceManager4)this.synthesisObject;
            if (!string.IsNullOrEmpty(unit))
            {
                try
                {
                    col = col + " " + vrm4.ResourceTable["UnitTextLeftMark"] + unit + vrm4.ResourceTable["UnitTextRightMark"];
                }
                catch (Exception)
                {
                    SetLastError(290);
                    return false;
                }
            }

            // rowによるカウントアップ
            if (!this.colCountupList.ContainsKey(rowNumber))
            {
                this.colCountupList.Add(rowNumber, 0);
            }
            int countup = this.colCountupList[rowNumber];

            if (visible == "")
            {
                // Argument order differs from ParseFixedCol: here the row number comes first and
                // the counter second, whereas AddFixedCol gets the counter first and the column
                // number second.
                vrm4.AddFixedRow(rowNumber.ToString(), countup.ToString(), col);
            }
            else
            {
                bool v = Convert.ToBoolean(visible);
                vrm4.AddFixedRow(rowNumber.ToString(), countup.ToString(), col, v);
            }

            // Each row number's counter is shared with fixedrowserial, so mixed elements for one
            // row take consecutive positions.
            this.colCountupList[rowNumber]++;

            if (result == false)
            {
                this.SetLastError(4113);
            }

            return result;
        }

        /// <summary>
        /// FixedColumnSerialをパースする。
        /// </summary>
        /// <param name="element">FixedColumnSerial要素</param>
        /// <returns>パース処理に成功したかどうか。</returns>
        protected virtual bool ParseFixedColSerial(XmlElement element)
        {
            string col = element.GetAttribute("col");
            string leftTxt = element.GetAttribute("lefttext");
            string rightTxt = element.GetAttribute("righttext");
            string numericRange = element.GetAttribute("numericrange");
            string unit = element.GetAttribute("unittxt");
            string visible = element.GetAttribute("visible");

            int colNumber = 0;
            // col and numericrange are required; lefttext and righttext may be left out and then
            // add nothing to the labels.
            if (col.Equals("") || numericRange.Equals("") || !(int.TryParse(col, out colNumber)))
            {
                SetLastError(290);
                return false;
            }

            bool result = true;
            GridEditViewResourceManager4 vrm4 = (GridEditViewResourceManager4)this.synthesisObject;
            if (!string.IsNullOrEmpty(unit))
            {
                try
                {
                    // The unit suffix is built once here, starting with a space, and added to
                    // every label made in the loop.
                    unit = " " + vrm4.ResourceTable["UnitTextLeftMark"] + unit + vrm4.ResourceTable["UnitTextRightMark"];
                }
                catch (Exception)
                {
                    SetLastError(290);
                    return false;
                }
            }

            // MakeArray records its own error code, so a null result here only returns false.
            int[] numbers = this.MakeArray(numericRange);
            if (numbers == null)
            {
                return false;
            }
            // Both ends are included. numericrange "1-3" with lefttext "No." and no unit gives
            // "No.1", "No.2" and "No.3" at this column's next three counter positions. A start
            // above the end adds nothing and still succeeds.
            for (int i = numbers[0]; i <= numbers[1]; i++)
            {
                if (!rowCountupList.ContainsKey(colNumber))
                {
                    rowCountupList.Add(colNumber, 0);
                }
                int countup = rowCountupList[colNumber];

                string label = leftTxt + i + rightTxt + unit;
                if (visible == "")
                {
                    vrm4.AddFixedCol((countup).ToString(), colNumber.ToString(), label);
                }
                else
                {
                    bool v = Convert.ToBoolean(visible);
                    // visible is read again for each label, with the same true or false rules as
                    // in ParseFixedCol.
                    vrm4.AddFixedCol((countup).ToString(), colNumber.ToString(), label, v);
                }

                rowCountupList[colNumber]++;
            }


            if (result == false)
            {
                this.SetLastError(4113);
            }

            return result;
        }

        /// <summary>
        /// FixedRowSerialをパースする。
        /// </summary>
        /// <param name="element">FixedRowSerial要素</param>
        /// <returns>パース処理に成功したかどうか。</returns>
        protected virtual bool ParseFixedRowSerial(XmlElement element)
        {
            string row = element.GetAttribute("row");
            string leftTxt = element.GetAttribute("lefttext");
            string rightTxt = element.GetAttribute("righttext");
            string numericRange = element.GetAttribute("numericrange");
            string unit = element.GetAttribute("unittxt");

            string visible = element.GetAttribute("visible");

            int rowNumber = 0;
            if (row.Equals("") || numericRange.Equals("") || !(int.TryParse(row, out rowNumber)))
            {
                SetLastError(290);
                return false;
            }

            bool result = true;

            GridEditViewResourceManager4 vrm4 = (GridEditViewResourceManager4)this.synthesisObject;
            if (!string.IsNullOrEmpty(unit))
            {
                try
                {
                    unit = " " + vrm4.ResourceTable["UnitTextLeftMark"] + unit + vrm4.ResourceTable["UnitTextRightMark"];
                }
                catch (Exception)
                {
                    SetLastError(290);
                    return false;
                }
            }


            // Same range handling as the column version; each label takes the next counter
            // position for this row.
            int[] numbers = this.MakeArray(numericRange);
            if (numbers == null)
            {
                return false;
            }
            for (int i = numbers[0]; i <= numbers[1]; i++)
            {

                if (!colCountupList.ContainsKey(rowNumber))
                {
                    colCountupList.Add(rowNumber, 0);
                }
                int countup = colCountupList[rowNumber];
                string label = leftTxt + i + rightTxt + unit;

                if (visible == "")
                {
                    // Row number first and counter second, matching ParseFixedRow.
                    vrm4.AddFixedRow(rowNumber.ToString(), countup.ToString(), label);
                }
                else
                {
                    bool v = Convert.ToBoolean(visible);
                    vrm4.AddFixedRow(rowNumber.ToString(), countup.ToString(), label, v);
                }
                this.colCountupList[rowNumber]++;
            }


            if (result == false)
            {
                this.SetLastError(4113);
            }

            return result;
        }

        /// <summary>
        /// Array作成用ヘルパー
        /// </summary>
        /// <param name="data">作成するデータ</param>
        /// <returns>データの配列</returns>
        public virtual int[] MakeArray(string data)
        {
            try
            {
                // Exactly one hyphen is allowed, so a negative bound such as "-1-3" splits into
                // three parts and is rejected with 290.
                string[] strArray = data.Split('-');
                if (strArray.Length != 2)
                {
                    SetLastError(290);
                    return (null);
                }
                // Non-numeric or overflowing bounds, or an empty side as in "1-", make
                // Convert.ToInt32 throw, which is caught below as code 864. The order of the
                // bounds is not checked.
                int start = Convert.ToInt32(strArray[0]);
                int end = Convert.ToInt32(strArray[1]);
                return (new int[] { start, end });
            }
            catch
            {
                SetLastError(864);
                return (null);
            }
        }


        /// <summary>
        /// Same scheme as the manager's helper, with multiplier 83: 290 becomes 139657506.
        /// </summary>
        private int GetLastError(int errorCode)
        {
            return errorCode + (134217728 + 65536 * 83);
        }

        private void SetLastError(int errorCode)
        {
            // Each class in this hierarchy has its own private copy, so codes set here carry this
            // class's offset.
            this.lastError = GetLastError(errorCode);
        }


    }
}
