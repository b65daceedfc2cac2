/*
 * Builds a StringCellInfoRelationCellImpl for each parsed element. The new cell gets the parser's
 * view manager name, edit data manager and row controller, plus the document's default tooltip
 * wrapper if one is set. The base parser reads the rest of the element.
 */
using MEXE02CommonLib;
using System.Xml;
using System.Windows.Forms;
using System.Reflection;
using System.Resources;

namespace EditLib
{
    public class StringCellInfoRelationCellParserImpl : CellInfoParserBaseImpl
    {
        protected StringCellInfoRelationCellImpl stringCellInfoRel;

        public StringCellInfoRelationCellParserImpl()
            : base()
        {
        }

        public override bool Parse(XmlElement element)
        {
            lastError = 0;

            // No relation controller is set here; SetController must be called on the returned
            // cell for its edits to refresh the linked cell.
            stringCellInfoRel = new StringCellInfoRelationCellImpl(
                viewManagerName, editDataMan, rowCon);

            TextAutoWrapper autoWrapper = doc.GetProperty("DefaultToolTipAutoWrapper") as TextAutoWrapper;
            if (autoWrapper != null)
            {
                stringCellInfoRel.SetTextAutoWrapper(autoWrapper);
            }

            util = new ParserUtil(doc);
            return base.Parse(element);
        }

        public override object GetParseSynsesisObject()
        {
            return stringCellInfoRel;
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
