/*
 * Parses a vdataman element. It wraps the data manager named by the dataman attribute in a view
 * data manager and registers that in the document under keyname. It then installs
 * VT1ParserRegexUtil and hands the element to the tag handlers of
 * RegexMonitorViewDataManagerBaseParserImpl.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace VT1Lib {
  public class RegexMonitorViewDataManagerParserImpl : RegexMonitorViewDataManagerBaseParserImpl, IDocumentSetter {
    protected IDocument doc;
    public RegexMonitorViewDataManagerParserImpl() {
    }

    /// <summary>
    /// Must run before Parse, which uses doc for the property lookup, the registration and the
    /// util.
    /// </summary>
    public void SetDocument(IDocument doc) {
      this.doc = doc;
      this.xmlRootPath = doc.XmlRootPath;
    }

    public override bool Parse(XmlElement element) {

      lastError = (int)ErrorCode.NORMAL;

      if (element.Name != "vdataman") {
        SetLastError((int)LocalErrRegexMonitorViewDataManagerParserImpl.UnknownTag);
        return false;
      }

      string key = element.GetAttribute("keyname");
      string name = element.GetAttribute("dataman");
      if (key.Equals("") || name.Equals("")) {
        SetLastError((int)LocalErrRegexMonitorViewDataManagerParserImpl.UnknownProperty);
        return false;
      }

      dataMan = (CmdDataManagerImpl)doc.GetProperty(name);
      vdataMan = new CmdViewDataManagerForIPartsView2(dataMan);

      bool rt = doc.SetProperty(key, vdataMan);
      if (!rt) {
        lastError = doc.LastError;
        return rt;
      }

      // Assigned before base.Parse because each handler casts util to VT1ParserRegexUtil and
      // passes in the vdataMan and dataMan set just above.
      this.util = new VT1ParserRegexUtil(doc);
      rt =  base.Parse(element);

      return rt;
    }

    #region error def

    private int GetLastError(int errorCode) {
      return errorCode + (int)ErrorType.VT1ParserLib + (int)ErrorLevel.Error + (int)LocalErrRegexMonitorViewDataManagerParserImpl.ErrorOffset;
    }

    private void SetLastError(int errorCode) {
      lastError = GetLastError(errorCode);
    }
    #endregion

  }
}
