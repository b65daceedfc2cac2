/*
 * Builds a RemoteModeLogic from XML for the ProtocolManager held by the document. Parse requires a
 * non-empty keyname, then creates a fresh logic object and ParserUtil and lets the handler table
 * process the element. A data element loads another file whose root must be remotemodelgcdata and
 * parses it with the same table. Each generalcommand element goes to a VT1ParserUtil together with
 * the same protocol manager.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace VT1Lib {
  public class RemoteModeLogicParserImpl : ParserImpl, IDocumentSetter {
    protected IDocument doc;
    protected RemoteModeLogic remoteModeLgc;
    public RemoteModeLogicParserImpl() {
      parseElementTable.Add("data", new ParseElement(ParseData));
      parseElementTable.Add("generalcommand", new ParseElement(ParseGeneralCommand));
    }

    public void SetDocument(IDocument doc) {
      this.doc = doc;
      xmlRootPath = doc.XmlRootPath;
    }
    public override bool Parse(XmlElement element) {
      // keyname is only checked for presence; its value is not kept.
      string key = element.GetAttribute("keyname");
      if (key.Equals("")) {
        SetLastError((int)LocalErrRemoteModeLogicParserImpl.UnknownProperty);
        return false;
      }

      lastError = (int)ErrorCode.NORMAL;

      IProtocolManager pMan = (IProtocolManager)doc.GetProperty("ProtocolManager");

      // Each Parse call replaces the previous logic object, so GetParseSynsesisObject returns the
      // one from the latest call.
      remoteModeLgc = new RemoteModeLogic(pMan);
      util = new ParserUtil(doc);

      return base.Parse(element);
    }

    public override object GetParseSynsesisObject() {
      return remoteModeLgc;
    }

    protected virtual bool ParseData(XmlElement element) {
      string path = xmlRootPath + "\\" + element.GetAttribute("file");
      XmlDocument xmlDoc = new XmlDocument();
      xmlDoc.XmlResolver = null;
      try {
        xmlDoc.Load(path);
      }
      catch {
        SetLastError((int)LocalErrRemoteModeLogicParserImpl.FileLoadFail);
        return false;
      }

      if (xmlDoc.DocumentElement.Name != "remotemodelgcdata") {
        SetLastError((int)LocalErrRemoteModeLogicParserImpl.UnknownTag);
        return false;
      }

      // base.Parse bypasses this class's Parse, so the loaded root is not checked for keyname and
      // remoteModeLgc is not replaced.
      return base.Parse(xmlDoc.DocumentElement);
    }

    protected virtual bool ParseGeneralCommand(XmlElement element) {
      try {
        IProtocolManager pMan = (IProtocolManager)doc.GetProperty("ProtocolManager");
        VT1ParserUtil util = new VT1ParserUtil(doc);
        bool rt = util.ParseGeneralCommand(element, pMan);
        if (!rt)
          lastError = util.LastError;
        return rt;
      }
      catch {
        // Any exception in the block, such as the ProtocolManager property not being an
        // IProtocolManager, is reported as UnknownProperty.
        SetLastError((int)LocalErrRemoteModeLogicParserImpl.UnknownProperty);
        return false;
      }
    }

    private int GetLastError(int errorCode) {
      return errorCode + (int)ErrorType.VT1ParserLib + (int)ErrorLevel.Error + (int)LocalErrRemoteModeLogicParserImpl.ErrorOffset;
    }

    private void SetLastError(int errorCode) {
      lastError = GetLastError(errorCode);
    }
  }
}
