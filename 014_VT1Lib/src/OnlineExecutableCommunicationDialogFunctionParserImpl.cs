/*
 * Builds an OnlineExecutableCommunicationDialogFunctionImpl from XML. Parse looks up the online
 * mode manager named by the element, then creates and registers the function and runs the base
 * parse. ParseView and ParseLoadSubFunc, registered in the constructor under view and loadsubfunc,
 * load a view or a sub-function by assembly and class name. Each loaded object receives the
 * document if it accepts one, parses the same element, and returns its result, which is then
 * attached to the function. Parse finally requires both the dialog check and the logic check to
 * pass.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// 実行可能通信ダイアログクラスパーサ
    /// </summary>
    public class OnlineExecutableCommunicationDialogFunctionParserImpl : Parser2Impl, IDocumentSetter  
    {
        /// <summary>
        /// ドキュメント
        /// </summary>
        protected IDocument doc;

        /// <summary>
        /// OnlineExecutableCommunicationDialogFunctionParserImpl クラスのコンストラクタ
        /// </summary>
        public OnlineExecutableCommunicationDialogFunctionParserImpl()
        {
            // Handlers are keyed by the names view and loadsubfunc in the inherited
            // parseElementTable. Each takes an XmlElement and returns whether it succeeded.
            parseElementTable.Add("view", new ParseElement(this.ParseView));
            parseElementTable.Add("loadsubfunc", new ParseElement(this.ParseLoadSubFunc));
        }

        /// <summary>
        /// Document set Method
        /// </summary>
        /// <param name="doc">doc</param>
        public virtual void SetDocument(IDocument doc)
        {
            this.doc = doc;
            // The document's root path is copied into the inherited xmlRootPath.
            xmlRootPath = doc.XmlRootPath;
        }

        /// <summary>
        /// 構文解析オブジェクトの取得。 generatorクラスで定義したメソッドと同様のことを行う。
        /// </summary>
        /// <returns>解析の結果オブジェクト</returns>
        public override object GetParseSynsesisObject()
        {
            return this.synthesisObject;
        }

        /// <summary>
        /// パース関数(主にノードの種類を判別して適宜対応したメソッドを実行)
        /// </summary>
        /// <returns>処理結果</returns>
        public override bool Parse(XmlElement element)
        {
            String funcId = element.GetAttribute("keyname");

            String onlineModeManName = element.GetAttribute("onlinemodemanname");
            // The onlinemodemanname attribute names a document property. A missing property, or
            // one of another type, yields null through as and fails with 393, stored as 0x1B970000
            // + 0x189 = 0x1B970189.
            IOnlineModeManager onlineModeMan = doc.GetProperty(onlineModeManName) as IOnlineModeManager;
            if (onlineModeMan == null)
            {
                SetLastError(393);
                return (false);
            }

            synthesisObject = new OnlineExecutableCommunicationDialogFunctionImpl(onlineModeMan);
            doc.AddFunction(funcId, (IFunction)synthesisObject);
            util = new ParserUtil(doc);
            if (!base.Parse(element))
            {
                return (false);
            }
            // Both checks are evaluated before their results are combined. On failure, the
            // function's LastError is copied.
            bool rtnDlgFlg = ((CommunicationDialogFunctionImpl)synthesisObject).CheckSetDialog();
            bool rtnLgcFlg = ((CommunicationDialogFunctionImpl)synthesisObject).CheckSetLogic();
            if (!(rtnDlgFlg & rtnLgcFlg))
            {
                lastError = ((ILastError)synthesisObject).LastError;
                return (false);
            }
            return (true);
        }

        /// <summary>
        /// viewの解析
        /// 
        /// ダイアログの表示を行うview用オブジェクトの作成と、
        /// その解析の結果解釈されたオブジェクトを、実際の処理
        /// を行うoperationクラスにセットします。
        /// </summary>
        /// <param name="element">XmlElement型 element</param>
        /// <returns>解析処理の成否</returns>
        public virtual bool ParseView(XmlElement element)
        {
            String viewAssembly = element.GetAttribute("viewassembly");
            String viewClass = element.GetAttribute("viewclass");
            object viewObject = null;

            // The view is created by assembly and class name. A null result fails with 256, stored
            // as 0x1B970100.
            object obj = AssemblyManager.GetInstance().CreateInstance(viewAssembly, viewClass);
            if (obj == null)
            {
                SetLastError(256);
                return (false);
            }

            bool rtnFlg = true;
            try
            {
                // The document is handed over before Parse, so a view parser that needs it has it
                // while parsing.
                if (obj is IDocumentSetter)
                {
                    ((IDocumentSetter)obj).SetDocument(doc);
                }
                // The view's parser reads the same element as this handler. If it fails, its own
                // LastError is kept.
                if (!((IParser)obj).Parse(element))
                {
                    lastError = ((ILastError)(IParser)obj).LastError;
                    return (false);
                }
                viewObject = ((IParser)obj).GetParseSynsesisObject();
                rtnFlg = ((CommunicationDialogFunctionImpl)synthesisObject).SetDialogView(viewObject);
            }
            catch
            {
                // Any exception in the block, including InvalidCastException when the created
                // object is not an IParser or ILastError, becomes error 291.
                SetLastError(291);
                rtnFlg = false;
            }
            return (rtnFlg);
        }

        /// <summary>
        /// loadsubfuncの解析 XMLの
        /// 
        /// xmlからサブ関数の情報を取得し、サブ関数用クラスを
        /// 扱うためのキープロパティを作成する。
        /// </summary>
        /// <param name="element">XmlElement型 element</param>
        /// <returns>解析処理の成否</returns>
        public virtual bool ParseLoadSubFunc(XmlElement element)
        {
            String subFuncAssembly = element.GetAttribute("subfuncassembly");
            String subFuncClass = element.GetAttribute("subfuncclass");
            // Both attributes are required. Empty values fail with 290 before any assembly is
            // loaded.
            if (subFuncAssembly.Equals("") || subFuncClass.Equals(""))
            {
                SetLastError(290);
                return (false);
            }

            object subFuncObject = AssemblyManager.GetInstance().CreateInstance(subFuncAssembly, subFuncClass);
            if (subFuncObject == null)
            {
                SetLastError(256);
                return (false);
            }

            object obj = null;
            try
            {
                if (subFuncObject is IDocumentSetter)
                {
                    ((IDocumentSetter)subFuncObject).SetDocument(doc);
                }
                // Same pattern as ParseView: the object gets the document first, then parses this
                // element and returns its result.
                if (!((IParser)subFuncObject).Parse(element))
                {
                    lastError = ((ILastError)(IParser)subFuncObject).LastError;
                    return (false);
                }
                obj = ((IParser)subFuncObject).GetParseSynsesisObject();

            }
            catch
            {
                SetLastError(291);
                return (false);
            }

            // A missing breakoperation attribute means false; any text other than true or false
            // is reported as error 290.
            String breakOperation = element.GetAttribute("breakoperation");
            // A null result takes util.LastError, where util is the ParserUtil created in Parse.
            if (obj != null)
            {
                if (breakOperation.Equals(""))
                {
                    breakOperation = "false";
                }
                bool bBreakOperation;
                // Boolean.TryParse ignores case and surrounding whitespace, so "TRUE" is accepted.
                // The casts that follow are outside the try, so a result that is not both an
                // ISubFunction and an IFunction throws InvalidCastException instead of giving 291.
                if (!Boolean.TryParse(breakOperation, out bBreakOperation))
                {
                    SetLastError(290);
                    return false;
                }
                ((IFunction)(ISubFunction)obj).BreakOperation = bBreakOperation;
            }
            else
            {
                lastError = util.LastError;
                return (false);
            }

            String keyName = element.GetAttribute("keyname");
            String subFuncKind = element.GetAttribute("range");
            int range;
            // keyname must be non-empty and range must parse as an int. For example, range="2"
            // passes, while range="" or range="a" fails with 290.
            if (keyName.Equals("") || (!int.TryParse(subFuncKind, out range)))
            {
                SetLastError(290);
                return (false);
            }

            // The function decides whether the key and range are accepted. If it refuses, its
            // LastError is copied.
            if (!((CommunicationDialogFunctionImpl)synthesisObject).AddSubFunction(keyName,range,
                                  (ISubFunction)obj))
            {
                lastError = ((ILastError)synthesisObject).LastError;
                return (false);
            }
            return (true);
        }

        /// <summary>
        /// エラーコード取得
        /// </summary>
        /// <param name="errorCode">error code</param>
        /// <returns>outputError</returns>
        int GetLastError(int errorCode)
        {
            int outputError = errorCode;
            // The prefix 0x18 << 24 plus 0x397 << 16 is 0x1B970000, so 290 becomes 0x1B970122. The
            // dialog function class uses 0x396 instead.
            outputError += (0x18 << 24) + (0x397 << 16);
            return (outputError);
        }

        /// <summary>
        /// エラーコードのセット
        /// </summary>
        /// <param name="errorCode">error code</param>
        void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }

    }
}
