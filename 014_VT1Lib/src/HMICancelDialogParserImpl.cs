/*
 * Parses a configuration element into a new HMICancelDialog, which GetParseSynsesisObject then
 * returns. SetDocument must run before Parse, because Parse builds its ParserUtil from the stored
 * document and SetDocument copies the document's XML root path. Child elements are handled
 * entirely by the base Parse.
 */
using System.Xml;
using System.Windows.Forms;
using MEXE02CommonLib;

namespace VT1Lib
{
	//-----------------------*
	// HMICancelDialog定義	 *
	//-----------------------*
	public class HMICancelDialogParserImpl : Parser2Impl, IDocumentSetter
	{
		protected IDocument			doc;
		public HMICancelDialogParserImpl() : base()
		{
		}
		public void SetDocument(IDocument doc)
		{
			this.doc = doc;
			xmlRootPath = doc.XmlRootPath;
		}
		public override bool Parse(XmlElement element)
		{
			lastError  = 0;
			synthesisObject = new HMICancelDialog();
			util =new ParserUtil(doc);
			
			return base.Parse(element);
		}

		// パース結果のオブジェクトを返す
		public override object GetParseSynsesisObject()
		{
			return synthesisObject;	
		}

		//--------------------------*
		//	エラー処理（private）	*
		//--------------------------*
		private int GetLastError( int errorCode )
		{
			// Error codes are a fixed base plus this class's offset plus the local code; for
			// example, code 5 gives 402653184 + 27983872 + 5 = 430637061.
			return 402653184 + errorCode + 27983872;
		}
		private void SetLastError(int errorCode)
		{
			this.lastError = GetLastError(errorCode);
		}
	}
}
