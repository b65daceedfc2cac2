/*
 * Builds a WizardFunction from an XML element. It reads keyname, creates the function on the
 * stored document, registers it under that key, and then passes the element to the base parser.
 * SetDocument must run before Parse, because Parse uses the document and the root path taken from
 * it.
 */
using System.Xml;
using MEXE02CommonLib;
using MEXE02CommonLib.STD;

namespace WizardLib.Function
{
    public class WizardFunctionParser : Parser2Impl, IDocumentSetter
    {
        protected IDocument doc;

        public WizardFunctionParser()
        {
        }

        public void SetDocument(IDocument doc) 
        {
            this.doc = doc;
            // The root path is copied for use by the base parser.
            this.xmlRootPath = doc.XmlRootPath;
        }

        public override bool Parse(XmlElement element)
        {
            // 属性情報の取得
            string keyname = element.GetAttribute("keyname");

            // 属性情報(keyname)が未記入はエラー
            if (string.IsNullOrEmpty(keyname))
            {
                // A missing or empty keyname records code 290 plus the library and class offsets.
                SetLastError(290);
                return false;
            }

            // オブジェクトを生成
            this.synthesisObject = new WizardFunction(doc);

            // ファンクションの登録
            if (!this.doc.AddFunction(keyname, (IFunction)this.synthesisObject))
            {
                // When registration fails, the document's own error code is kept.
                lastError = ((ILastError)this.doc).LastError;
                return false;
            }

            // パーサのインスタンス生成
            this.util = new ParserUtil(this.doc);

            return base.Parse(element);
        }

        public override object GetParseSynsesisObject()
        {
            return this.synthesisObject;
        }

        #region Error

        #region GetLastError

        private static int GetLastError(int errorCode)
        {
            // Worked example: 290 (0x122) + 0x48000000 + 0x080000 gives 0x48080122.
            return errorCode + (int)LibraryCode.WIZARDLIB_DLL + (int)ClassCode.WIZARDFUNCTIONPARSER;
        }

        #endregion

        #region SetLastError

        /// 最新のエラーコードを設定する。
        /// エラーコード
        private void SetLastError(int errorCode)
        {
            this.lastError = GetLastError(errorCode);
        }

        #endregion

        #endregion Error
    }
}
