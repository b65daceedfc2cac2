/*
 * Creates a fresh EditInitializeAllLogic on each Parse and hands it out through
 * GetParseSynsesisObject, without registering it in the document. SetDocument must come first,
 * because the logic reads DataManager from doc when it is constructed.
 */
using System.Xml;
using MEXE02CommonLib;


namespace VT1Lib
{
	public class EditInitializeAllLogicParserImpl : ParserImpl, IDocumentSetter
	{
		protected IDocument doc;
		protected EditInitializeAllLogic initLgc;

		public EditInitializeAllLogicParserImpl()
		{
		}

		// IDocumentSetter
		public void SetDocument(IDocument doc)
		{
			this.doc = doc;
			base.xmlRootPath = doc.XmlRootPath;
		}

		// ParserImpl
		public override bool Parse(XmlElement element)
		{
			lastError = 0;

			// 生成
			this.initLgc = new EditInitializeAllLogic(doc);

			// ParseUtil初期化
			this.util = new ParserUtil(doc);

			// 子の処理を追加
			return base.Parse(element);
		}

		public override object GetParseSynsesisObject()
		{
			return this.initLgc;
		}



		private int GetLastError(int errorCode)
		{
			return errorCode + (int)0x18000000 + 0xB40000;
		}


		#region エラー管理
		private void SetLastError(int errorCode)
		{
			this.lastError = GetLastError(errorCode);
		}

		#endregion
	}
}
