/*
 * Provides the markup handlers shared by grid resource parsers: cell, row and column resources,
 * single-row and single-column cell ranges, and the settings inside them. Those settings are label
 * text, colours, a system icon image, sizes, tooltip wrap width and text wrapper. Handlers are
 * registered by element name, and each one ends by passing the same element to the inherited
 * Parse. Container handlers set currentCellResource, currentRowResource or currentColResource and
 * register it with the manager in synthesisObject. The setting handlers add to whichever resource
 * was set last, so a matching container must be handled first.
 */
using System;
using System.Security;
using System.Xml;
using System.Drawing;
using MEXE02CommonLib;

namespace EditLib
{
    /// <summary>
    ///  Parserに、グリッドの書式設定として構文要素を追加するベースクラス。
    /// </summary>
    public class GridEditViewResourceManagerBaseParserImpl : Parser2Impl, IDocumentSetter
    {
        /// <summary>
        /// 構文解析中のグリッドセルリソース。
        /// </summary>
        private CellResource currentCellResource = null;
        /// <summary>
        /// 構文解析中のグリッド行リソース。
        /// </summary>
        private RowResource currentRowResource = null;
        /// <summary>
        /// 構文解析中のグリッド列リソース。
        /// </summary>
        private ColResource currentColResource = null;

        /// <summary>
        /// ドキュメント
        /// </summary>
        protected IDocument doc = null;

        /// <summary>
        /// GridEditViewResourceManagerBaseParserImplクラスのデフォルトコンストラクタ。
        /// </summary>
        public GridEditViewResourceManagerBaseParserImpl()
        {
            // The element name chooses the handler. Subclasses add further names to the same table
            // in their own constructors.
            parseElementTable.Add("cellresource", new ParseElement(ParseCellResource));
            parseElementTable.Add("rowresource", new ParseElement(ParseRowResource));
            parseElementTable.Add("colresource", new ParseElement(ParseColResource));
            parseElementTable.Add("horizontalcellresource", new ParseElement(ParseHorizontalCellResource));
            parseElementTable.Add("verticalcellresource", new ParseElement(ParseVerticalCellResource));
            parseElementTable.Add("label", new ParseElement(ParseLabel));
            parseElementTable.Add("forecolor", new ParseElement(ParseForeColor));
            parseElementTable.Add("backcolor", new ParseElement(ParseBackColor));
            parseElementTable.Add("backgroundimage", new ParseElement(ParseBackgroundImage));
            parseElementTable.Add("height", new ParseElement(ParseHeight));
            parseElementTable.Add("width", new ParseElement(ParseWidth));
            parseElementTable.Add("tipswidth", new ParseElement(ParseTipsWidth));
            parseElementTable.Add("textwrapper", new ParseElement(ParseTextWrapper));
        }

        // ==================== about IDocumentSetter ====================
        /// <summary>
        /// ドキュメントをセットします。
        /// </summary>
        /// <param name="doc">ドキュメント</param>
        public void SetDocument(IDocument doc)
        {
            // Must run before parsing. The textwrapper handler and subclasses read doc, and
            // xmlRootPath is copied from it here.
            this.doc = doc;
            xmlRootPath = doc.XmlRootPath;
        }

        // ==================== 構文解析処理メソッド ====================

        /// <summary>
        /// TipsWidthをパースする。
        /// </summary>
        /// <param name="element">TipsWidth要素</param>
        /// <returns>パース処理に成功したかどうか</returns>
        protected virtual bool ParseTipsWidth(XmlElement element)
        {

            string pixelAttName = "pixel";

            // 存在チェック。
            if (!(element.HasAttribute(pixelAttName)))
            {
                this.SetLastError(257);
                return false;
            }


            // 設定属性名/pixelのチェック。
            int i;
            // pixel must be an integer of at least 1. A missing, non-numeric, zero or negative
            // value fails with 257.
            if (!(int.TryParse(element.GetAttribute(pixelAttName), out i)) || i < 1)
            {
                this.SetLastError(257);
                return false;
            }


            // construct
            ((ResourceManager)this.synthesisObject).SetAutoWrapLength(i);


            // As in every handler here, the same element goes on to the inherited Parse after the
            // setting is applied.
            return base.Parse(element);
        }

        /// <summary>
        /// TextWrapperをパースする。
        /// </summary>
        /// <param name="element">TextWrapper要素</param>
        /// <returns>パース処理に成功したかどうか</returns>
        protected virtual bool ParseTextWrapper(XmlElement element)
        {

            string nameAttName = "name";

            // 存在チェック。
            if (!(element.HasAttribute(nameAttName)))
            {
                // A missing name attribute fails before any document lookup.
                this.SetLastError(290);
                return false;
            }


            // 設定属性名/nameのチェック。
            string twName = element.GetAttribute(nameAttName);
            if (twName.Equals(""))
            {
                this.SetLastError(290);
            }

            // name must refer to a TextAutoWrapper already stored as a document property. Any
            // other object, or no property at all, fails with 393.
            TextAutoWrapper tw = doc.GetProperty(twName) as TextAutoWrapper;
            if (tw == null)
            {
                this.SetLastError(393);
                return false;
            }

            ((ITextAutoWrapperSettable)this.synthesisObject).SetTextAutoWrapper(tw);


            return base.Parse(element);
        }

        /// <summary>
        /// BackgroundImageをパースする。
        /// </summary>
        /// <param name="element">BackgroundImage要素</param>
        /// <returns>パース処理に成功したかどうか</returns>
        protected bool ParseBackgroundImage(XmlElement element)
        {
            // Only the listed SystemIcons names are accepted, matched exactly. Anything else,
            // including a missing attribute, fails with 290.
            string iconType = element.GetAttribute("systemicon");
            Icon systemIcon;

            switch (iconType)
            {
                case "Application":
                    systemIcon = SystemIcons.Application;
                    break;
                case "Asterisk":
                    systemIcon = SystemIcons.Asterisk;
                    break;
                case "Error":
                    systemIcon = SystemIcons.Error;
                    break;
                case "Exclamation":
                    systemIcon = SystemIcons.Exclamation;
                    break;
                case "Hand":
                    systemIcon = SystemIcons.Hand;
                    break;
                case "Information":
                    systemIcon = SystemIcons.Information;
                    break;
                case "Question":
                    systemIcon = SystemIcons.Question;
                    break;
                case "Shield":
                    systemIcon = SystemIcons.Shield;
                    break;
                case "Warning":
                    systemIcon = SystemIcons.Warning;
                    break;
                case "WinLogo":
                    systemIcon = SystemIcons.WinLogo;
                    break;
                default:
                    SetLastError(290);
                    return false;
            }

            // Added to the cell resource set most recently by cellresource, horizontalcellresource
            // or verticalcellresource.
            CellBackgroundImageReosurce bgResource = new CellBackgroundImageReosurce(new Picture(systemIcon));

            if (!(this.currentCellResource.AddResource(bgResource)))
            {
                // On refusal, the cell resource's own error code is passed on unchanged, with no
                // offset from this class.
                this.lastError = this.currentCellResource.LastError;
                return (false);
            }

            return base.Parse(element);
        }

        /// <summary>
        /// ColumnResourceをパースする。
        /// </summary>
        /// <param name="element">ColumnResource要素</param>
        /// <returns>パース処理に成功したかどうか</returns>
        protected bool ParseColResource(XmlElement element)
        {

            // リソースの適用対象を準備する。
            int intID;

            // col must parse as an integer. The new column resource becomes the target for width
            // elements handled afterwards.
            if (!(int.TryParse(element.GetAttribute("col"), out intID)))
            {
                this.SetLastError(290);
                return false;
            }

            Col col = new Col(intID);
            this.currentColResource = new ColResource(col);

            // 適用対象を登録する
            if (!(((GridEditViewResourceManager)this.synthesisObject).AddColResource(this.currentColResource)))
            {
                // On refusal, the manager's error is copied, which needs the manager to implement
                // ILastError.
                this.lastError = ((ILastError)this.synthesisObject).LastError;
                return (false);
            }

            return base.Parse(element);
        }

        /// <summary>
        /// ColumnResource内で使用するWidthタグの構文解析を行います。
        /// </summary>
        /// <param name="element">Width要素または子要素</param>
        /// <returns>構文解析処理の結果。</returns>
        protected bool ParseWidth(XmlElement element)
        {
            int size;

            // point must be an integer. It becomes a Scale with 72 as the second argument; heights
            // are built the same way.
            if (!(int.TryParse(element.GetAttribute("point"), out size)))
            {
                this.SetLastError(290);
                return false;
            }

            ColWidthtResource widResource = new ColWidthtResource(new Scale(size, 72));

            // Writes to currentColResource, so a colresource must have been handled before this
            // element.
            if (!(this.currentColResource.AddResource(widResource)))
            {
                this.lastError = this.currentColResource.LastError;
                return (false);
            }

            return base.Parse(element);
        }

        /// <summary>
        /// RowResourceをパースする。
        /// </summary>
        /// <param name="element">RowResource要素</param>
        /// <returns>パース処理に成功したかどうか</returns>
        protected bool ParseRowResource(XmlElement element)
        {
            // リソースの適用対象を準備する。
            int intID;

            // row must parse as an integer. The new row resource becomes the target for height
            // elements handled afterwards.
            if (!(int.TryParse(element.GetAttribute("row"), out intID)))
            {
                this.SetLastError(290);
                return false;
            }

            Row row = new Row(intID);
            this.currentRowResource = new RowResource(row);

            // 適用対象を登録する
            if (!(((GridEditViewResourceManager)this.synthesisObject).AddRowResource(this.currentRowResource)))
            {
                this.lastError = ((ILastError)this.synthesisObject).LastError;
                return (false);
            }

            return base.Parse(element);
        }

        /// <summary>
        /// RowResource内で使用するHeightタグの構文解析を行います。
        /// </summary>
        /// <param name="element">Height要素または子要素</param>
        /// <returns>構文解析処理の結果。</returns>
        protected bool ParseHeight(XmlElement element)
        {
            int size;

            if (!(int.TryParse(element.GetAttribute("point"), out size)))
            {
                this.SetLastError(290);
                return false;
            }

            RowHeightResource heiResource = new RowHeightResource(new Scale(size, 72));

            // Writes to currentRowResource, so a rowresource must have been handled before this
            // element.
            if (!(this.currentRowResource.AddResource(heiResource)))
            {
                this.lastError = this.currentRowResource.LastError;
                return (false);
            }

            return base.Parse(element);
        }

        /// <summary>
        /// CellResourceをパースする。
        /// </summary>
        /// <param name="element">CellResource要素</param>
        /// <returns>パース処理に成功したかどうか</returns>
        protected bool ParseCellResource(XmlElement element)
        {

            // リソースの適用対象を準備する。
            string strRow = element.GetAttribute("row");
            string strCol = element.GetAttribute("col");

            int intRow;
            bool aRowResult = int.TryParse(strRow, out intRow);
            int intCol;
            bool aColResult = int.TryParse(strCol, out intCol);

            // Both row and col must be integers; neither is range-checked.
            if (!aRowResult || !aColResult)
            {
                this.SetLastError(290);
                return false;
            }

            Row row = new Row(intRow);
            Col col = new Col(intCol);
            Coordinate location = new Coordinate(row, col);
            this.currentCellResource = new CellResource(location);

            ((GridEditViewResourceManager)this.synthesisObject).AddCellResource(this.currentCellResource); // AddCellResourceメソッドにはResult戻り値ないで、判定しない。

            // The inherited Parse runs after currentCellResource points at this cell.
            return base.Parse(element);
        }

        /// <summary>
        /// VerticalCellResourceをパースする。
        /// </summary>
        /// <param name="element">VerticalCellResource要素</param>
        /// <returns>パース処理に成功したかどうか</returns>
        protected bool ParseVerticalCellResource(XmlElement element)
        {

            // リソースの適用対象(単セル用)を準備する。
            string strCol = element.GetAttribute("col");
            string strStartRow = element.GetAttribute("startrow");
            string strEndRow = element.GetAttribute("endrow");

            int intCol;
            bool Result = int.TryParse(strCol, out intCol);
            int intStartRow;
            bool aStartRowResult = int.TryParse(strStartRow, out intStartRow);
            int intEndRow;
            bool aEndRowResult = int.TryParse(strEndRow, out intEndRow);

            // All three attributes are required integers.
            if (!Result || !aStartRowResult || !aEndRowResult)
            {
                this.SetLastError(290);
                return false;
            }

            Col col = new Col(intCol);

            // One cell resource per row, both ends included: startrow 2 and endrow 4 give cells at
            // rows 2, 3 and 4 in this column. A start above the end adds none and returns true.
            for (int i = intStartRow; i <= intEndRow; i++)
            {
                Row row = new Row(i);
                Coordinate location = new Coordinate(row, col);
                this.currentCellResource = new CellResource(location);

                ((GridEditViewResourceManager)this.synthesisObject).AddCellResource(this.currentCellResource); // AddCellResourceメソッドにはResult戻り値ないで、判定しない。

                // The same element is parsed again for each cell, with currentCellResource
                // pointing at that cell. The first failure stops the loop, and cells already added
                // stay in the manager.
                if (!(base.Parse(element)))
                {
                    return false;
                }

            }

            return true;
        }

        /// <summary>
        /// HorizontalCellResourceをパースする。
        /// </summary>
        /// <param name="element">HorizontalCellResource要素</param>
        /// <returns>パース処理に成功したかどうか</returns>
        protected bool ParseHorizontalCellResource(XmlElement element)
        {

            // リソースの適用対象(単セル用)を準備する。
            string strRow = element.GetAttribute("row");
            string strStartCol = element.GetAttribute("startcol");
            string strEndCol = element.GetAttribute("endcol");

            int intRow;
            bool Result = int.TryParse(strRow, out intRow);
            int intStartCol;
            bool aStartColResult = int.TryParse(strStartCol, out intStartCol);
            int intEndCol;
            bool aEndColResult = int.TryParse(strEndCol, out intEndCol);

            if (!Result || !aStartColResult || !aEndColResult)
            {
                this.SetLastError(290);
                return false;
            }

            Row row = new Row(intRow);

            // One cell resource per column, both ends included: startcol 0 and endcol 1 give two
            // cells in this row.
            for (int i = intStartCol; i <= intEndCol; i++)
            {
                Col col = new Col(i);
                Coordinate location = new Coordinate(row, col);
                this.currentCellResource = new CellResource(location);

                ((GridEditViewResourceManager)this.synthesisObject).AddCellResource(this.currentCellResource); // AddCellResourceメソッドにはResult戻り値ないで、判定しない。

                // As in the vertical case, the element is parsed again per cell, and earlier cells
                // stay registered when a later one fails.
                if (!(base.Parse(element)))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Labelをパースする。
        /// </summary>
        /// <param name="element">Label要素</param>
        /// <returns>パース処理に成功したかどうか</returns>
        protected bool ParseLabel(XmlElement element)
        {
            // text is required but may be empty. HasAttribute separates a missing attribute from
            // an empty one.
            if (!(element.HasAttribute("text")))
            {
                SetLastError(290);
                return false;
            }
            CellTextResource txResource = new CellTextResource(element.GetAttribute("text"));

            if (!(this.currentCellResource.AddResource(txResource)))
            {
                this.lastError = this.currentCellResource.LastError;
                return (false);
            }

            return base.Parse(element);
        }

        /// <summary>
        /// ForeColorをパースする。
        /// </summary>
        /// <param name="element">ForeColor要素</param>
        /// <returns>パース処理に成功したかどうか</returns>
        protected bool ParseForeColor(XmlElement element)
        {
            System.Drawing.KnownColor mycolor;
            // color must name a KnownColor member, matched case-sensitively: "Red" gives
            // Color.FromKnownColor(KnownColor.Red).
            if (!(Enum.TryParse<System.Drawing.KnownColor>(element.GetAttribute("color"), out mycolor)))
            {
                this.SetLastError(290);
                return false;
            }

            CellForeColorResource fRColRescource = new CellForeColorResource(Color.FromKnownColor(mycolor));

            if (!(this.currentCellResource.AddResource(fRColRescource)))
            {
                this.lastError = this.currentCellResource.LastError;
                return (false);
            }

            return base.Parse(element);
        }

        /// <summary>
        /// BackColorをパースする。
        /// </summary>
        /// <param name="element">BackColor要素</param>
        /// <returns>パース処理に成功したかどうか</returns>
        protected bool ParseBackColor(XmlElement element)
        {
            System.Drawing.KnownColor mycolor;
            // Same KnownColor rule as the foreground colour; the result goes to the current cell's
            // background.
            if (!(Enum.TryParse<System.Drawing.KnownColor>(element.GetAttribute("color"), out mycolor)))
            {
                this.SetLastError(290);
                return false;
            }
            CellBackColorResource bRColRescource = new CellBackColorResource(Color.FromKnownColor(mycolor));

            if (!(this.currentCellResource.AddResource(bRColRescource)))
            {
                this.lastError = this.currentCellResource.LastError;
                return (false);
            }

            return base.Parse(element);
        }


        /// <summary>
        /// Records the offset code in lastError for this class's own checks.
        /// </summary>
        private void SetLastError(int errorCode)
        {
            this.lastError = GetLastError(errorCode);
        }

        private int GetLastError(int errorCode)
        {
            // Multiplier 101 gives this class its own offset: 290 becomes 290 + 134217728 +
            // 6619136 = 140837154.
            return errorCode + (134217728 + 65536 * 101);
        }
    }
}
