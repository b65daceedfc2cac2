/*
 * Builds a RemoteDrivingLogic from XML. Parse needs a keyname attribute, installs a ParserUtil and
 * lets the handler table walk the element. A data element loads a separate file, whose
 * remotedrivelgcdata root is parsed with the same table. The first generalcommand creates the
 * logic object from its commandky, so loadlogic and setstopcnt elements, which add to that object,
 * expect a generalcommand before them.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace VT1Lib {
  public class RemoteDrivingLogicParserImpl : ParserImpl, IDocumentSetter {
    protected IDocument doc;
    protected RemoteDrivingLogic remoteDrivingLgc;
    protected string keyname;

    public RemoteDrivingLogicParserImpl() {
      parseElementTable.Add("data", new ParseElement(ParseData));
      parseElementTable.Add("generalcommand", new ParseElement(ParseGeneralCommand));
      parseElementTable.Add("loadlogic", new ParseElement(ParseLoadLogic));

      parseElementTable.Add("setstopcnt", new ParseElement(ParseSetStopCnt));
    }
    public void SetDocument(IDocument doc) {
      this.doc = doc;
      xmlRootPath = doc.XmlRootPath;
    }
    public override bool Parse(XmlElement element) {
      keyname = element.GetAttribute("keyname");
      if (keyname.Equals("")) {
        SetLastError((int)LocalErrRemoteDrivingLogicParserImpl.UnknownProperty);
        return false;
      }

      lastError = (int)ErrorCode.NORMAL;
      // The field util stays a ParserUtil for ParseLoadLogic; ParseGeneralCommand creates its own
      // VT1ParserUtil instead.
      util = new ParserUtil(doc);

      return base.Parse(element);
    }

    public override object GetParseSynsesisObject() {
      return remoteDrivingLgc;
    }

    protected virtual bool ParseData(XmlElement element) {
      // The file attribute is taken relative to xmlRootPath. For example, a root of C:\cfg and a
      // file of drive.xml give C:\cfg\drive.xml.
      string path = xmlRootPath + "\\" + element.GetAttribute("file");
      XmlDocument xmlDoc = new XmlDocument();
      // With no resolver, external DTDs or entities referenced by the file are not fetched while
      // loading.
      xmlDoc.XmlResolver = null;
      try {
        xmlDoc.Load(path);
      }
      catch {
        // Any load exception, such as a missing file or malformed XML, is reported as
        // FileLoadFail.
        SetLastError((int)LocalErrRemoteDrivingLogicParserImpl.FileLoadFail);
        return false;
      }

      if (xmlDoc.DocumentElement.Name != "remotedrivelgcdata") {
        SetLastError((int)LocalErrRemoteDrivingLogicParserImpl.UnknownTag);
        return false;
      }

      // Calling base.Parse bypasses this class's Parse, so the loaded root needs no keyname and
      // util is not recreated.
      return base.Parse(xmlDoc.DocumentElement);
    }
    protected virtual bool ParseGeneralCommand(XmlElement element) {
      try {
        IProtocolManager pMan = (IProtocolManager)doc.GetProperty("ProtocolManager");
        // Only the first generalcommand creates the logic object and must carry commandky; later
        // ones reuse that object and their commandky is not read.
        if (remoteDrivingLgc == null) {
          string ky = element.GetAttribute("commandky");
          if (ky.Equals("")) {
            SetLastError((int)LocalErrRemoteDrivingLogicParserImpl.UnknownProperty);
            return false;
          }

          remoteDrivingLgc = new RemoteDrivingLogic(pMan, ky);
        }
        VT1ParserUtil util = new VT1ParserUtil(doc);
        bool rt = util.ParseGeneralCommand(element, pMan);
        if (!rt)
          lastError = util.LastError;
        return rt;
      }
      catch {
        SetLastError((int)LocalErrRemoteDrivingLogicParserImpl.UnknownProperty);
        return false;
      }
    }

    protected virtual bool ParseLoadLogic(XmlElement element) {

      string ky = element.GetAttribute("keyname");

      if (ky.Equals("")) {
        SetLastError((int)LocalErrRemoteDrivingLogicParserImpl.UnknownProperty);
        return false;
      }

      object syn = util.LoadLogic(element);
      if (syn == null) {
        lastError = util.LastError;
        return false;
      }

      // Relies on the remoteDrivingLgc created by an earlier generalcommand. If the logic refuses
      // the key, its own error code is passed through.
      if (!remoteDrivingLgc.AddLogic(ky, syn)) {
        lastError = remoteDrivingLgc.LastError;
        return false;
      }
      return true;
    }

    protected virtual bool ParseSetStopCnt(XmlElement element) {
      try {
        string setval = element.GetAttribute("setmaxcnt");
        if (setval.Equals("")) {
          SetLastError((int)LocalErrRemoteDrivingLogicParserImpl.UnknownProperty);
          return false;
        }

        // A non-numeric or out-of-range setmaxcnt makes int.Parse throw, and the catch reports
        // that as FileReadFail.
        remoteDrivingLgc.SetStopCheckCountMax(int.Parse(setval));

        return true;
      }
      catch {
        SetLastError((int)LocalErrRemoteDrivingLogicParserImpl.FileReadFail);
        return false;
      }

    }

    private int GetLastError(int errorCode) {
      return errorCode + (int)ErrorType.VT1ParserLib + (int)ErrorLevel.Error + (int)LocalErrRemoteDrivingLogicParserImpl.ErrorOffset;
    }

    private void SetLastError(int errorCode) {
      lastError = GetLastError(errorCode);
    }
  }
}
