/*
 * Parses the element that defines the go-online function. It reads the function's key and the name
 * of an online mode manager already stored in the document, and builds an OnlineModeFunctionImpl
 * around that manager. It then lets the base parser handle child elements and registers the
 * function in the document under the key. SetDocument must run first.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace VT1Lib
{
	public class OnlineModeFunctionParserImpl :Parser2Impl,IDocumentSetter
	{
		protected IDocument doc;

		public OnlineModeFunctionParserImpl() {}

        /// <summary>
        /// 解析オブジェクトの全てを管理している、ドキュメントをセットする
        /// </summary>
        /// <param name="doc"></param>
        public void SetDocument(IDocument doc) 
        {
			this.doc=doc;
            this.xmlRootPath = doc.XmlRootPath;
		}

        /// <summary>
        /// XML要素を解析し、OnlineModeFunctionImplインスタンスを作成してドキュメントへ登録します
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public override bool Parse(XmlElement element)
        {
            this.lastError = 0;
            string key = element.GetAttribute("keyname");
            string onlinemodemanname = element.GetAttribute("onlinemodemanname");
            if (key.Equals("") || onlinemodemanname.Equals(""))
            {
                SetLastError(ErrorMessageManager.ERR_NOTNAME);
                return false;
            }
            // The manager is looked up by name, so it must be stored in the document before this
            // element is parsed.
            IOnlineModeManager onlineModeMan = (IOnlineModeManager)doc.GetProperty(onlinemodemanname);
            this.synthesisObject = new OnlineModeFunctionImpl(onlineModeMan);

            util = new ParserUtil(doc);
            bool valid = base.Parse(element);
            if (valid)
            {
                // Checks the required logic after the children are parsed, and for this function
                // the check always passes.
                valid = ((IAddLogic)(IFunction)synthesisObject).CheckSetLogic();
                if (!valid)
                {
                    this.lastError = ((IFunction)synthesisObject).LastError;
                    return valid;
                }
                // Registration happens only after a successful parse, so a failed element leaves
                // no function under the key.
                valid = doc.AddFunction(key, (IFunction)synthesisObject);
                if (!valid)
                {
                    this.lastError = doc.LastError;
                }
            }
            return valid;
        }

        /// <summary>
        /// OnlineModeFunctionImplインスタンスを戻します
        /// </summary>
        /// <returns></returns>
        public override object GetParseSynsesisObject()
        {
            return this.synthesisObject;
        }

        //***************************
        //共通メソッド
        private int GetLastError(int errorCode)
        {
            return errorCode + (int)ModuleNumber.BROWSER + (int)LogicType.ONLINE_PARSER;
        }

        private void SetLastError(int errorCode)
        {
            this.lastError = GetLastError(errorCode);
        }
        //***************************
    }
}
