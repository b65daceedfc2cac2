/*
 * Creates a RemoteModeStartFunctionImpl for the data manager named by the dataman attribute and
 * runs the inherited Parse over the element. It then requires CheckSetLogic to pass, so a
 * definition without a RemoteModeLogic fails with that object's error.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace VT1Lib {
  public class RemoteModeStartFunctionParserImpl : Parser2Impl, IDocumentSetter {
    protected IDocument doc;
    public RemoteModeStartFunctionParserImpl() {
    }

    public void SetDocument(IDocument doc) {
      this.doc = doc;
      xmlRootPath = doc.XmlRootPath;
    }

    public override bool Parse(XmlElement element) {
      string dataMan = element.GetAttribute("dataman");
      if (dataMan.Equals("")) {
        SetLastError((int)LocalErrRemoteModeStartFunctionParserImpl.UnknownProperty);
        return false;
      }

      lastError = (int)ErrorCode.NORMAL;

      // The property named by dataman must be a BasicDataManager; otherwise the cast throws.
      BasicDataManager dMan = (BasicDataManager)doc.GetProperty(dataMan);
      synthesisObject = new RemoteModeStartFunctionImpl(dMan);

      util = new ParserUtil(doc);

      bool rt = base.Parse(element);
      if (rt) {
        // Checked only after a successful base.Parse, so a parse error keeps its own code rather
        // than LogicInitFail.
        rt = ((IFunction)synthesisObject).CheckSetLogic();
        if (!rt) {
          lastError = ((IFunction)synthesisObject).LastError;
        }
      }

      return rt;
    }

    public override object GetParseSynsesisObject() {
      return synthesisObject;
    }

    private int GetLastError(int errorCode) {
      return errorCode + (int)ErrorType.VT1Lib + (int)ErrorLevel.Error + (int)LocalErrRemoteModeStartFunctionParserImpl.ErrorOffset;
    }

    private void SetLastError(int errorCode) {
      lastError = GetLastError(errorCode);
    }
  }
}
