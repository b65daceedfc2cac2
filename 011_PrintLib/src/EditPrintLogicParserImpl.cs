/*
 * Parser that creates an EditPrintLogicImpl for the document before each parse, so every call
 * hands the base class a fresh logic object.
 */
using System.Xml;

namespace PrintLib
{
  public class EditPrintLogicParserImpl : BasicPrintLogicParserImpl
  {
    public EditPrintLogicParserImpl()
    {
    }

    public override bool Parse(XmlElement element)
    {
        lgc = new EditPrintLogicImpl(doc);
      return base.Parse(element);
    }
    private int GetLastError(int errorCode)
    {
      return errorCode + 738197504 + 327680;
    }

    private void SetLastError(int errorCode)
    {
      lastError = GetLastError(errorCode);
    }
  }
}
