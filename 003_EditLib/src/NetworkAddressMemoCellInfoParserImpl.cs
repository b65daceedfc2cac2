/*
 * Builds a NetworkAddressMemoCellInfo from an XML element. Each Parse creates a fresh cell bound
 * to the parser's view manager name, edit data manager and row controller. It attaches the
 * document's default tooltip wrapper when that property holds one, then lets the base parser fill
 * the cell in. GetParseSynsesisObject hands back the cell from the latest call.
 */
using MEXE02CommonLib;
using System.Xml;
using System.Windows.Forms;

namespace EditLib
{
    public class NetworkAddressMemoCellInfoParserImpl : CellInfoParserBaseImpl
    {
        protected NetworkAddressMemoCellInfo netAddrMemoCellInfo;

        public NetworkAddressMemoCellInfoParserImpl()
            : base()
        {
        }

        public override bool Parse(XmlElement element)
        {
            lastError = 0;

            netAddrMemoCellInfo = new NetworkAddressMemoCellInfo(
                viewManagerName, editDataMan, rowCon);

            TextAutoWrapper autoWrapper = doc.GetProperty("DefaultToolTipAutoWrapper") as TextAutoWrapper;
            if (autoWrapper != null)
            {
                netAddrMemoCellInfo.SetTextAutoWrapper(autoWrapper);
            }

            util = new ParserUtil(doc);
            return base.Parse(element);
        }

        public override object GetParseSynsesisObject()
        {
            return netAddrMemoCellInfo;
        }

        private int GetLastError(int errorCode)
        {
            // Example: an error code of 1 would be stored as 1 + 134217728 + 4259840 = 138477569.
            return errorCode + 134217728 + 4259840;
        }
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
