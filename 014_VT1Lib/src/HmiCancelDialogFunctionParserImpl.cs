/*
 * Parses a function element into an HmiCancelDialogFunctionImpl and registers it in the shared
 * IDocument under its keyname. SetDocument must run first, since both parse methods use the stored
 * document. Parse creates the function, hands the element to the base parser, then requires the
 * function's logic and subfunctions to be set. For each loadsubfunc child, ParseLoadSubFunc
 * creates a parser named by assembly and class, lets it build a subfunction, sets that
 * subfunction's BreakOperation flag and adds it to the function under the child's own keyname.
 */
using MEXE02CommonLib;
using System;
using System.Xml;

namespace VT1Lib {
    public class HmiCancelDialogFunctionParserImpl : Parser2Impl, IDocumentSetter {

        protected IDocument doc;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public HmiCancelDialogFunctionParserImpl() {
            // Maps the loadsubfunc element name to ParseLoadSubFunc in the element table inherited
            // from Parser2Impl.
            parseElementTable.Add("loadsubfunc", new ParseElement(ParseLoadSubFunc));
        }

        #region <IDocumentSetter>メンバ

        /// <summary>
        /// IDocumentを設定する
        /// </summary>
        /// <param name="doc"></param>
        public void SetDocument(IDocument doc) {
            this.doc = doc;
            xmlRootPath = doc.XmlRootPath;
        }

        #endregion

        #region <IParser>メンバ

        /// <summary>
        /// 変換オブジェクトを返す。
        /// </summary>
        /// <returns></returns>
        public override object GetParseSynsesisObject() {
            return synthesisObject;
        }

        /// <summary>
        /// XmlElementからパースして、IFunctionを生成して返す。
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public override bool Parse(XmlElement element) {
            lastError = 0;
            synthesisObject = new HmiCancelDialogFunctionImpl();

            string keyName = element.GetAttribute("keyname");
            if (keyName.Equals("")) {
                SetLastError(0x122);
                return false;
            }
            // If the document rejects the function, the error code comes from the document itself
            // rather than from SetLastError.
            if (!doc.AddFunction(keyName, synthesisObject as IFunction)) {
                lastError = doc.LastError;
                return false;
            }

            // util is set here, before base.Parse, and ParseLoadSubFunc reads util.LastError when
            // a created parser yields no object.
            util = new ParserUtil(doc);
            if (!base.Parse(element)) {
                return false;
            }

            // These checks run after base.Parse, and logic is checked before subfunctions, so when
            // both are unset the logic error is the one reported.
            if (!(synthesisObject as IAddLogic).CheckSetLogic()) {
                lastError = (synthesisObject as ILastError).LastError;
                return false;
            }

            if (!(synthesisObject as IAddSubFunc).CheckSetSubFunc()) {
                lastError = (synthesisObject as ILastError).LastError;
                return false;
            }

            return true;
        }
        #endregion

        #region <protectedメンバ>

        /// <summary>
        /// 「loadsubfunc」要素のパースを行う
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        protected virtual bool ParseLoadSubFunc(XmlElement element) {
            string assembly = element.GetAttribute("subfuncassembly");
            string className = element.GetAttribute("subfuncclass");
            if (assembly.Equals("") || className.Equals("")) {
                SetLastError(0x122);
                return false;
            }

            // The parser class is created at run time from the two names; a null instance is
            // reported as 0x100.
            object createObject = AssemblyManager.GetInstance().CreateInstance(assembly, className);
            if (createObject == null) {
                SetLastError(0x100);
                return false;
            }

            object parseSynsesisObject = null;
            // Any exception here, such as an InvalidCastException when the created object is not
            // an IParser, becomes 0x123; a parser returning false passes on its own code.
            try {
                if (createObject is IDocumentSetter) {
                    ((IDocumentSetter)createObject).SetDocument(doc);
                }
                if(!((IParser)createObject).Parse(element)) {
                    lastError = ((IParser)createObject).LastError;
                    return false;
                }
                parseSynsesisObject = ((IParser)createObject).GetParseSynsesisObject();
            }
            catch {
                SetLastError(0x123);
                return false;
            }

            string bo = element.GetAttribute("breakoperation");
            if (parseSynsesisObject != null) {
                if (bo.Equals("")) {
                    // A missing breakoperation attribute means false; any value other than true or
                    // false is reported as 0x122.
                    bo = "false";
                }
                bool breakOperation;
                if (!bool.TryParse(bo, out breakOperation)) {
                    SetLastError(0x122);
                    return false;
                }
                (((IFunction)(((ISubFunction)parseSynsesisObject)))).BreakOperation = breakOperation;
            }
            else {
                lastError = util.LastError;
                return false;
            }

            string keyName = element.GetAttribute("keyname");
            if (keyName.Equals("")) {
                SetLastError(0x122);
                return false;
            }
            if (!(synthesisObject as IAddSubFunc).AddSubFunc(keyName, parseSynsesisObject as ISubFunction)) {
                lastError = (synthesisObject as ILastError).LastError;
                return false;
            }

            return true;
        }
        #endregion

        #region <private>
        private void SetLastError(int errorCode) {
            lastError = GetLastError(errorCode);
        }

        private int GetLastError(int errorCode) {
            // Adds a fixed offset specific to this parser to a local code, so 0x122 here, for
            // example, yields a different stored value than 0x122 in the other parsers.
            return errorCode + 402653184 + 61079552;
        }
        #endregion

    }
}
