/*
 * Abstract parser base that stores a document and its XML root path for subclasses, returns the
 * inherited synthesis object, and records errors by offsetting raw codes.
 */
using System;
using MEXE02CommonLib;

namespace PrintLib
{
    public abstract class BasicPrintDialogParserImpl : Parser2Impl, IDocumentSetter 
    {
        protected IDocument doc;    // 分析対象の文章群
#region IDocumentSetter メンバ
        public void SetDocument(IDocument doc)
        {
            this.doc = doc;
            // Read after doc is assigned, so a null document throws here with doc already set.
            xmlRootPath = doc.XmlRootPath;
        }
#endregion

        // ParseStatusImplから継承するメソッド
        public override Object GetParseSynsesisObject()
        { return synthesisObject; }

        // グローバルな状態を使うメソッド //////////////////////////////////////////
        private int GetLastError(int errorCode)
        {
            // Example: code 5 becomes 738197509.
            return (errorCode + 738197504);
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }   // class BasicPrintDialogParserImpl
}   // PrintLib
