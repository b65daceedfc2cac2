/*
 * Builds a StringCellInfo from an XML element. Each Parse replaces the held cell with a new one
 * and gives it the document's default tooltip wrapper when that property holds a TextAutoWrapper.
 * The base parser handles the rest of the element.
 */
using MEXE02CommonLib;
using System.Xml;
using System.Windows.Forms;

namespace EditLib
{
    public class StringCellInfoParserImpl : CellInfoParserBaseImpl
    {
        protected StringCellInfo stringCellInfo;

        public StringCellInfoParserImpl()
            : base()
        {
        }

        public override bool Parse(XmlElement element)
        {
            lastError = 0;

            stringCellInfo = new StringCellInfo(
                viewManagerName, editDataMan, rowCon);

            TextAutoWrapper autoWrapper = doc.GetProperty("DefaultToolTipAutoWrapper") as TextAutoWrapper;
            if (autoWrapper != null)
            {
                stringCellInfo.SetTextAutoWrapper(autoWrapper);
            }

            util = new ParserUtil(doc);
            return base.Parse(element);
        }

        /// <summary>
        /// Null until Parse has run; afterwards, the cell from the latest call.
        /// </summary>
        public override object GetParseSynsesisObject()
        {
            return stringCellInfo;
        }

        private int GetLastError(int errorCode)
        {
            return errorCode + 134217728 + 917504;
        }
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }

    }
}
