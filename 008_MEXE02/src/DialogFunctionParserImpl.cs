/*
 * Parses a dialog function element. Each 'dialog' child must hold a 'view' child with a keyname.
 * That view is loaded through util and added to the synthesis object under the keyname. The
 * abstract base registers the handler and clears the error code. DocDialogFunctionParserImpl
 * creates a fresh DialogFunctionImpl and a document-bound ParserUtil before delegating, and after
 * a successful parse asks that object to confirm its logic through CheckSetLogic. SetDocument must
 * be called before Parse, because Parse builds its ParserUtil from doc.
 */
using System;
using System.Xml;

using MEXE02CommonLib;

namespace MEXE02
{
    /// <summary>
    /// DialogFunctionImpl へダイアログViewをセットするファンクション
    /// </summary>
    public abstract class DialogFunctionParserImpl : Parser2Impl
    {
        public DialogFunctionParserImpl()
            : base()
        {
            parseElementTable.Add("dialog", new ParseElement(ParseDialog));
        }

        /// <summary>
        /// Parse処理をOverrideし、Parse時に必ず実行しなければならない共通処理を実装
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public override bool Parse(XmlElement element)
        {
            // Cleared first so a failure left from an earlier parse is not reported for this one.
            lastError = 0;

            return base.Parse(element);
        }

        /// <summary>
        /// parserクラスから合成Objectを返す
        /// </summary>
        /// <returns></returns>
        public override object GetParseSynsesisObject()
        {
            return this.synthesisObject;
        }


        /// <summary>
        /// 構成ファンクションタグの解析
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        protected virtual bool ParseDialog(XmlElement element)
        {
            //子要素は「view」のはず
            if (element.FirstChild.Name != "view")
            {
                SetLastError((int)TMEXE02ClientGUIErrorCode.NOTECKNIZE);
                return false;
            }
            // KeyName取得
            string keyName = ((XmlElement)element.FirstChild).GetAttribute("keyname");
            // GetAttribute returns an empty string when keyname is absent, so a missing attribute
            // and an empty one are refused alike.
            if (keyName.Equals(""))
            {
                SetLastError((int)TMEXE02ClientGUIErrorCode.NOTECKNIZE);
                return false;
            }

            // Only the first child is loaded. On a null result the loader's own error code is
            // passed up as it is, not wrapped by SetLastError.
            object dialog = util.LoadView((XmlElement)element.FirstChild);

            if (dialog == null)
            {
                lastError = util.LastError;
                return false;
            }

            return ((IAddLogic)synthesisObject).AddLogic(keyName, dialog);
        }

        private int GetLastError(int errorCode)
        {
            // Example: NOTECKNIZE becomes NOTECKNIZE + MEXE02ClientGUI + 0x00080000. Errors raised
            // in ParseDialog keep this offset even when the object is a
            // DocDialogFunctionParserImpl, since private methods are not overridden.
            return errorCode + (int)TMachineFunctionErrorCode.MEXE02ClientGUI
                + 0x00080000;
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }

    public class DocDialogFunctionParserImpl : DialogFunctionParserImpl , IDocumentSetter
    {
        protected IDocument doc;

        public DocDialogFunctionParserImpl()
            : base()
        {
        }

        public void SetDocument(IDocument doc)
        {
            this.doc = doc;
            this.xmlRootPath = doc.XmlRootPath;
        }

        /// <summary>
        /// Parse 処理を Override し，外枠の共通処理を実装
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public override bool Parse(XmlElement element)
        {
            //インタープリタの作るObjectをDocumentに特定させない
            synthesisObject = new DialogFunctionImpl();
         
            //util作成
            this.util = new ParserUtil((IDocument)doc);

            // base.Parse here is DialogFunctionParserImpl.Parse, which clears lastError and runs
            // the dialog handlers. synthesisObject and util must be set before it, because
            // ParseDialog uses both.
            bool result = base.Parse(element);

            //機能設定
            if (result == true)
            {
                // Asks the assembled DialogFunctionImpl whether its logic is complete; on refusal
                // its own LastError is reported.
                result = ((IAddLogic)synthesisObject).CheckSetLogic();
                if (result == false)
                {
                    lastError = ((ILastError)synthesisObject).LastError;
                }
            }

            return result;
        }

        private int GetLastError(int errorCode)
        {
            return errorCode + (int)TMachineFunctionErrorCode.MEXE02ClientGUI
                + 0x00090000;
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
