/*
 * Turns one XML element into a backup dialog function and registers it in the document under its
 * keyname attribute. Parse finds the online-mode manager and the axis-bank manager in the
 * document, using a default name when the attribute is absent. It builds BackupDialogFunctionImpl
 * from them and adds it to the document before any child nodes are handled. "loadsubfunc" children
 * create an external parser through AssemblyManager and add that parser's result as a named
 * sub-function. A "view" child's result is handed to SetDialogView. SetDocument must be called
 * before Parse, because every step dereferences doc.
 */
using System;

using MEXE02CommonLib;

namespace VT1Lib
{
    #region BackupDialogFunctionParserImpl2
    public class BackupDialogFunctionParserImpl : Parser2Impl, IDocumentSetter
    {
        /// <summary>
        /// Document given by SetDocument. Parse and both child handlers read it, so it must be set
        /// before parsing starts.
        /// </summary>
        protected IDocument doc;

        /// <summary>
        /// Registers the handlers for the two child node names that this parser understands.
        /// </summary>
        public BackupDialogFunctionParserImpl()
        {
            parseElementTable.Add("loadsubfunc", new ParseElement(ParseLoadSubFunc));
            parseElementTable.Add("view", new ParseElement(ParseView));
        }

        public virtual void SetDocument(IDocument doc)
        {
            this.doc = doc;
            xmlRootPath = doc.XmlRootPath;
        }

        /// <summary>
        /// Returns the function created by the last Parse. Before Parse creates one, it returns
        /// whatever the inherited field holds.
        /// </summary>
        public override object GetParseSynsesisObject()
        {
            return synthesisObject;
        }

        public override bool Parse(System.Xml.XmlElement element)
        {
            // Clears the error first, so a successful parse reports 0.
            lastError = 0;

            string key = element.GetAttribute("keyname");
            // A missing keyname reads as an empty string. It fails with 0x122, which is stored as
            // 0x122 + 0x18000000 + 0x3AE0000 = 0x1BAE0122.
            if (key.Equals(""))
            {
                SetLastError(0x122);
                return false;
            }

            // onlinemodeマネージャを取得してFuncに渡す
            string onlineManName = element.GetAttribute("onlinemodemanname");
            // With no onlinemodemanname attribute, the lookup uses the name OnlineModeManager.
            string targetOnlineManName = (onlineManName.Equals("")) ? "OnlineModeManager" : onlineManName;
            IOnlineModeManager onlineMan = doc.GetProperty(targetOnlineManName) as IOnlineModeManager;

            // 軸銘板マネージャを取得してFuncに渡す
            string axisBankManName = element.GetAttribute("axisbankman");
            string targetAxisBankManName = (axisBankManName.Equals("")) ? "AxisBankInfoManager" : axisBankManName;
            AxisBankInfoManagerImpl axisBankMan = doc.GetProperty(targetAxisBankManName) as AxisBankInfoManagerImpl;

            // The "as" casts give null both for a missing property and for one of another type.
            // Either case fails with 0x189 before any function is created.
            if ((onlineMan == null) || (axisBankMan == null))
            {
                SetLastError(0x189);
                return false;
            }

            synthesisObject = new BackupDialogFunctionImpl(onlineMan, axisBankMan);

            if (!doc.AddFunction(key, (IFunction)synthesisObject))
            {
                // The document's own error code is passed through without the offset from
                // GetLastError.
                lastError = ((ILastError)doc).LastError;
                return false;
            }

            util = new ParserUtil(doc);

            // synthesisObject is already set at this point, and the child handlers cast it to
            // BackupDialogFunctionImpl and IAddSubFunc.
            if (!base.Parse(element))
            {
                return false;
            }

            // After the children are handled, the function validates the sub-functions it has
            // collected. A failure reports the function's own error code unchanged.
            if (!((IAddSubFunc)synthesisObject).CheckSetSubFunc())
            {
                lastError = ((ILastError)synthesisObject).LastError;
                return false;
            }

            return true;
        }

        /// <summary>
        /// viewノードで呼び出されるメソッドです。呼び出しに失敗した場合は、falseを返す必要があります。
        /// 成功した場合はtrueを返す必要があります。
        /// </summary>
        /// <param name="element">呼び出し元のXMLエレメント情報</param>
        /// <returns>true/false</returns>
        protected virtual bool ParseView(System.Xml.XmlElement element)
        {

            // These attributes are passed to CreateInstance as read. A null instance is reported
            // as 0x100.
            string assemblyName = element.GetAttribute("viewassembly");
            string className = element.GetAttribute("viewclass");


            object parserObj = null;

            // .Net構成情報からクラスの情報を取得して、インスタンスを作成
            object objInstance = AssemblyManager.GetInstance().CreateInstance(assemblyName, className);
            if (objInstance == null)
            {
                SetLastError(0x100);    // クラス作成失敗
                return false;
            }

            bool ret = true;

            // The casts inside this block throw when the created class lacks IParser or
            // ILastError, or when synthesisObject has another type. The catch reports any
            // exception as 0x123.
            try
            {
                // Only parsers that implement IDocumentSetter receive the document, and they
                // receive it before their Parse runs.
                if (objInstance is IDocumentSetter)
                {
                    ((IDocumentSetter)objInstance).SetDocument(doc);
                }

                // The view parser gets the same view element, so it reads its own attributes from
                // that node.
                if (!((IParser)objInstance).Parse(element))
                {
                    lastError = ((ILastError)objInstance).LastError;
                    return false;
                }

                // 作成されたクラスのインスタンスのParseメソッドを呼び出す
                parserObj = ((IParser)objInstance).GetParseSynsesisObject();
                // The handler returns SetDialogView's result. On failure, lastError is not updated
                // from the dialog function.
                ret = ((BackupDialogFunctionImpl)synthesisObject).SetDialogView(parserObj);

            }
            catch
            {
                SetLastError(0x123);   // メソッド呼び出し失敗
                ret = false;
            }

            return ret;
        }

        protected virtual bool ParseLoadSubFunc(System.Xml.XmlElement element)
        {
            // 外部パーサのアセンブリ名とクラス名の取得
            string assemblyName = element.GetAttribute("subfuncassembly");
            string className = element.GetAttribute("subfuncclass");
            // Both names are required. Either one being empty gives 0x122 before any instance is
            // created.
            if(assemblyName.Equals("")||className.Equals(""))
            {
                SetLastError(0x122);
                return false;
            }

            // .Net構成情報からクラスの情報を取得して、インスタンスを作成
            object objInstance = AssemblyManager.GetInstance().CreateInstance(assemblyName, className);
            if (objInstance == null)
            {
                SetLastError(0x100);    // クラス作成失敗
                return false;
            }

            object synObj = null; 
            try
            {
                if (objInstance is IDocumentSetter)
                {
                    ((IDocumentSetter)objInstance).SetDocument(doc);
                }
                if (!((IParser)objInstance).Parse(element))
                {
                    lastError = ((ILastError)objInstance).LastError;
                    return false;
                }
                // 作成されたクラスのインスタンスのParseメソッドを呼び出す
                synObj = ((IParser)objInstance).GetParseSynsesisObject();
            }
            catch
            {
                SetLastError(0x123);   // メソッド呼び出し失敗
                return false;
            }

            // xmlから停止フラグ情報を取得
            string breakOper = element.GetAttribute("breakoperation");

            if (synObj != null)
            {
                if (breakOper.Equals(""))
                {
                    // A missing breakoperation attribute counts as false. Any other value must
                    // parse as a Boolean, or 0x122 is reported.
                    breakOper = "false";
                }
                bool breakOperation;
                // Boolean.TryParse ignores case and surrounding white space, so "True" and " false
                // " both parse. A value such as "1" does not parse.
                if (!Boolean.TryParse(breakOper, out breakOperation))
                {
                    SetLastError(0x122);
                    return false;
                }
                ((IFunction)(ISubFunction)synObj).BreakOperation = breakOperation;
            }
            else    // ここに来たら実装の過程でミスっている
            {
                lastError = util.LastError;
                return false;
            }

            // This keyname is read from the loadsubfunc node itself. It is the alias of the
            // sub-function, not the dialog function's key.
            string alias = element.GetAttribute("keyname");
            if (alias.Equals(""))
            {
                SetLastError(0x122);
                return false;
            }

            // When the dialog function rejects the alias, its own error code is reported
            // unchanged.
            if (!((IAddSubFunc)synthesisObject).AddSubFunc(alias, (ISubFunction)synObj))
            {
                lastError = ((ILastError)synthesisObject).LastError;
                return false;
            }  

            return true;
        }


        #region Private Method
        /// <summary>
        /// パーサー内包機能のエラー情報を取得
        /// </summary>
        /// <param name="errorCode">	エラーコード</param>
        /// <returns></returns>
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }

        /// <summary>
        /// パーサー内包機能のエラー情報を取得
        /// </summary>
        /// <param name="errorCode">	エラーコード</param>
        /// <returns></returns>
        private int GetLastError(int errorCode)
        {
            // Every local code gets the same offset, for example 0x100 becomes 0x1BAE0100.
            return errorCode + 0x18000000 + 0x3AE0000;
        }
        #endregion
    }
    #endregion
}
