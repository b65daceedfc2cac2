/*
 * Builds a StringCellInfo2 for each parsed element. The parser wires in the SetValueController it
 * holds and the document's default tooltip wrapper, then the base parser reads the element.
 */
using MEXE02CommonLib;
using System.Xml;
using System.Windows.Forms;

namespace EditLib
{
    public class StringCellInfo2ParserImpl : CellInfoParserBaseImpl
    {
        protected StringCellInfo2 stringCellInfo;
        protected SetValueController setValCon;

        public StringCellInfo2ParserImpl()
            : base()
        {
        }

        public override bool Parse(XmlElement element)
        {
            lastError = 0;

            // The controller is passed at construction, so SetValController must be called before
            // Parse; setting it later does not reach cells already built.
            stringCellInfo = new StringCellInfo2(viewManagerName, editDataMan, rowCon, setValCon);

            TextAutoWrapper autoWrapper = doc.GetProperty("DefaultToolTipAutoWrapper") as TextAutoWrapper;
            if (autoWrapper != null)
            {
                stringCellInfo.SetTextAutoWrapper(autoWrapper);
            }

            util = new ParserUtil(doc);
            return base.Parse(element);
        }

        public override object GetParseSynsesisObject()
        {
            return stringCellInfo;
        }

        #region セット系メソッド
        public void SetValController(SetValueController setValCon)
        {
            this.setValCon = setValCon;
        } 
        #endregion

        private int GetLastError(int errorCode)
        {
            return errorCode + 134217728 + 1769472;
        }
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
