/*
 * Builds a header/footer setup dialog bound to the document's PrintManager property, then parses
 * the XML element through the dialog parser base.
 */
using System.Windows.Forms;
using System.Xml;
using MEXE02CommonLib;

namespace PrintLib
{
  public class MEXE02HeaderFooterSetupDialogParserImpl : BasicPrintDialogParserImpl
  {
    public MEXE02HeaderFooterSetupDialogParserImpl()
    {
    }

    public override bool Parse(XmlElement element)
    {
      PrintManager pm = (PrintManager)doc.GetProperty("PrintManager");
      // Without a PrintManager the dialog cannot be built, so parsing stops with an error code and
      // returns false.
      if (pm == null)
      {
        SetLastError(393);
        return false;
      }

      synthesisObject = new PrintLib.MEXE02HeaderFooterSetupDialog(pm);
      util = new ParserUtil(doc);
      return base.Parse(element);
    }

    private int GetLastError(int errorCode)
    {
      return errorCode + 738197504 + 2228224;
    }

    private void SetLastError(int errorCode)
    {
      lastError = GetLastError(errorCode);
    }
  }
}
