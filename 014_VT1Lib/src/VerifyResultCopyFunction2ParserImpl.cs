/*
 * Parses an element carrying keyname, linkfuncname and linksubfuncname into a
 * VerifyResultCopyFunction2Impl, registers it in the document under keyname, and then lets the
 * base dispatcher handle the children. SetDocument must come first, and the tag name itself is not
 * checked.
 */
using System;
using MEXE02CommonLib;
using System.Xml;

namespace VT1Lib
{
    public class VerifyResultCopyFunction2ParserImpl : Parser2Impl, IDocumentSetter
    {
        protected IDocument doc = null;

        //ドキュメントセット
        public void SetDocument(IDocument doc)
        {
            this.doc = doc;
            this.xmlRootPath = doc.XmlRootPath;
        }

        //合致したロジック取得IF
        public override object GetParseSynsesisObject()
        {
            return synthesisObject;
        }

        //パース
        public override bool Parse(XmlElement element)
        {
            lastError = (int)ParserMessages.NOT_ERROR;

            //属性読み取り
            string keyName = element.GetAttribute("keyname");
            string linkFuncName = element.GetAttribute("linkfuncname");
            string linkSubFuncName = element.GetAttribute("linksubfuncname");
            if ((keyName.Equals(""))
                || (linkFuncName.Equals(""))
                || (linkSubFuncName.Equals("")))
            {
                //属性が不正
                SetLastError((int)ParserMessages.ERROR_ATTRIBUTE);
                return false;
            }

            //機能実装作成、Documentにセット（同じ参照名で登録済みならセットはしない）
            synthesisObject = new VerifyResultCopyFunction2Impl(doc, linkFuncName, linkSubFuncName);
            // If keyname is already taken, the new object is not registered, yet it is still the
            // one GetParseSynsesisObject returns; the result of AddFunction isn't checked.
            if (doc.GetFunction(keyName) == null)
            {
                doc.AddFunction(keyName, (IFunction)synthesisObject);
            }

            #region ロジック作成＆登録
            util = new ParserUtil(doc);
            #endregion

            return base.Parse(element);
        }

        //エラーコード設定
        private int GetLastError(int errorCode)
        {
            // Adds this class's fixed offset, so its codes differ from the same local codes in the
            // other parsers here.
            return errorCode + 402653184 + 25362432;
        }
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
