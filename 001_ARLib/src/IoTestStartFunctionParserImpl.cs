/*
 * Parses an XML element describing an IO test start function. It checks the required attributes,
 * creates an IoTestStartFunctionImpl bound to the named data manager, and lets the base parser
 * finish. It then checks that the needed logic has been set. SetDocument must be called before
 * Parse, because Parse reads properties from the document.
 */
using System;
using System.Xml;
using MEXE02CommonLib;
using VT1Lib;

namespace ARLib
{
	/// <summary>
	/// IOテスト開始シーケンスパーサのクラス
	/// </summary>
	public class IoTestStartFunctionParserImpl:Parser2Impl,IDocumentSetter
	{
		protected IDocument doc = null;

		/// <summary>
		/// IOテスト開始シーケンスパーサのデフォルトコンストラクタ
		/// </summary>
		public IoTestStartFunctionParserImpl()
		{
		}

		/// <summary>
		/// Documentをセットする
		/// </summary>
		/// <param name="doc">Document</param>
		public void SetDocument(IDocument doc)
		{
			this.doc = doc;
			this.xmlRootPath = doc.XmlRootPath;
		}

		/// <summary>
		/// Xmlのパースを行う
		/// </summary>
		/// <param name="element">Xmlのエレメントオブジェクト</param>
		/// <returns>成功:true 失敗;false</returns>
		public override bool Parse(XmlElement element)
		{
			lastError = 0;
			string keyname = element.GetAttribute("keyname");
			string dataMan = element.GetAttribute("dataman");
			// An empty or missing keyname or dataman fails with code 290, which becomes 0x20000000
			// + 0x40000 + 0x122 = 0x20040122.
			if( keyname.Equals("") || dataMan.Equals("") )
			{
				SetLastError(290);
				return false;
			}
			// The dataman value names a document property, which is cast to BasicDataManager.
			BasicDataManager dataManager = (BasicDataManager)doc.GetProperty(dataMan);
			this.synthesisObject = new IoTestStartFunctionImpl(dataManager);
			util = new ParserUtil(doc);

			bool f = base.Parse(element);
			if(f)
			{
				IAddLogic logic = (IAddLogic)synthesisObject;
				// Runs only after the base parse succeeds; if the logic check fails, the error
				// code is read from the function object.
				f = logic.CheckSetLogic();
				if( !f )
				{
					lastError = ((IFunction)synthesisObject).LastError;
				}
			}
			
			return f;
		}

		/// <summary>
		/// 合成されたオブジェクトを取得する
		/// </summary>
		/// <returns>合成されたオブジェクト</returns>
		public override object GetParseSynsesisObject()
		{
			return this.synthesisObject;
		}

		// last errorを得る
		private int GetLastError(int errorCode)
		{
			return (0x20000000 + 
					0x40000 +
					errorCode);
		}

		// last errorを設定する
		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
