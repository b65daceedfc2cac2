/*
 * Shared base for print-logic parsers: a stored document feeds parsing, and subclasses fill lgc,
 * which GetParseSynsesisObject returns as the result.
 */
using System.Xml;
using MEXE02CommonLib;

namespace PrintLib
{
  public abstract class BasicPrintLogicParserImpl : ParserImpl ,IDocumentSetter
  {
    protected IDocument doc = null;
    protected IPrintLogic lgc = null;

    public BasicPrintLogicParserImpl()
    {
    }

    public void SetDocument(IDocument doc)
    {
      this.doc = doc;
      this.xmlRootPath = doc.XmlRootPath;
    }

    public override bool Parse(XmlElement element)
    {
      // SetDocument must run first, because the util is built from doc on every parse.
      util = new ParserUtil(doc);
      return base.Parse(element);
    }

    public override object GetParseSynsesisObject()
    {
      return lgc;
    }
    private int GetLastError(int errorCode)
    {
      return errorCode + 738197504 + 196608;
    }

    private void SetLastError(int errorCode)
    {
      lastError = GetLastError(errorCode);
    }
  }
}
