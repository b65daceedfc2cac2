/*
 * Creates an empty backup dialog and lets the base parser fill it from the element's child
 * elements. Unlike the other parsers here, it checks no element name or attribute and registers
 * nothing, so the caller takes the result from GetParseSynsesisObject. SetDocument must run first
 * because the helper is built from doc.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace VT1Lib
{
    public class BackupDialogParserImpl : Parser2Impl , IDocumentSetter
    {
        protected IDocument doc;

        public BackupDialogParserImpl()
        {

        }

        //---------------------------------------------------------
        #region IParsable メンバ
        public void SetDocument(IDocument doc)
        {
            this.doc = doc;
            xmlRootPath = doc.XmlRootPath;
        }
        public override bool Parse(XmlElement element)
        {
            lastError = 0;

            // A new dialog is made on every call, replacing any earlier result.
            synthesisObject = new BackupDialog();

            // XMLパーサ補助クラスを生成し登録
            util = new ParserUtil(doc);

            // elementの子要素を解析する
            bool ret = base.Parse(element);

            return ret;
        }

        public override object GetParseSynsesisObject()
        {
            // 作成したオブジェクトの返却
            return synthesisObject;
        }
        #endregion

        //*************************************************************************
        //    機　能： ドキュメント固有のエラーコードを返す
        //    引　数： int        errorCode   ：エラーコード
        //    戻り値： エラーコード
        //*************************************************************************
        private int GetLastError(int errorCode)
        {
            // Codes set here become errorCode + 402653184 + 27525120.
            return errorCode + 402653184 + 27525120;
        }
        //*************************************************************************
        //    機　能： 最終エラーへの設定
        //    引　数： int        errorCode   ：エラーコード
        //    戻り値： 無し
        //*************************************************************************
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
