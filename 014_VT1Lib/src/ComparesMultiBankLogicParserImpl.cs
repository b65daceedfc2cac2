/*
 * Parser that builds a new ComparesMultiBankLogicImpl on each Parse call and then lets Parser2Impl
 * handle the element. SetDocument stores the document and its XML root path. Parse passes that
 * document to ParserUtil, so SetDocument is expected to be called before Parse.
 * GetParseSynsesisObject returns the object built by the latest Parse.
 */
using System.Xml;
using MEXE02CommonLib;
using VTCommonLib;

namespace VT1Lib
{
	public class ComparesMultiBankLogicParserImpl : Parser2Impl ,IDocumentSetter
	{
        protected IDocument doc = null;
        //*******************************************************
		//				IDocumentSetterメソッド
		//*******************************************************

		public virtual void SetDocument( IDocument doc )
		{
            this.doc = doc;
            xmlRootPath = doc.XmlRootPath;
		}

        //***********************************************
        //			IFactoryメソッド
        //***********************************************
        public override object GetParseSynsesisObject()
		{
            return synthesisObject;
		}
		public override bool Parse( XmlElement element )
		{
			lastError = 0;
            
            // A fresh object on every parse keeps one element's results separate from the next.
            synthesisObject = new ComparesMultiBankLogicImpl();
            util = new ParserUtil(doc);

			return base.Parse( element );
		}
        
        //*******************************
        //     エラーコード登録
        //*******************************
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError( errorCode );
        }
        //*******************************
        //     コマンドエラーコード算出
        //*******************************
        private int GetLastError(int errorCode)
        {
            // The base here is 0x1B7C0000, so code 1 becomes 0x1B7C0001.
            return errorCode + 0x18000000 + 0x037C0000;
        }
    }
}
