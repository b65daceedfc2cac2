/*
 * Builds and configures an ExTriggerDrawViewLogicImpl from XML. SetDocument must run first,
 * because Parse reads a document property and ParseResource needs the root folder that SetDocument
 * copies. Parse creates the drawing logic for the named view-data manager and then passes the
 * element to the base parser. The constructor registers the "resource" and "logicdata" handlers
 * with that parser. A resource loads an external file whose root goes through the same base
 * parsing, and each logicdata element adds one status label.
 */
using System;
using System.Windows.Forms;
using System.Xml;

using MEXE02CommonLib;
using WaveLib;


namespace WaveLib
{
	public class ExTriggerDrawViewLogicParserImpl : ParserImpl, IDocumentSetter
	{
		protected IDocument doc;
		protected ExTriggerDrawViewLogicImpl triggerDrawViewLgc;
		
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public ExTriggerDrawViewLogicParserImpl() : base()
		{
			parseElementTable.Add("resource", new ParseElement(ParseResource));
			parseElementTable.Add("logicdata", new ParseElement(ParseLogicData));
		}

		/// <summary>
		/// ドキュメントのセッター
		/// </summary>
		/// <param name="doc">ドキュメントの参照</param>
		public void SetDocument(IDocument doc)
		{
			this.doc = doc;
			this.xmlRootPath = doc.XmlRootPath;
		}

		/// <summary>
		/// Parseを行う
		/// </summary>
		/// <param name="element">パースを行うエレメント</param>
		/// <returns>パースの成否</returns>
		public override bool Parse(XmlElement element)
		{
			lastError = 0;

			// Both attributes are required, or Parse fails with code 290. The viewdata value names
			// the document property that holds the WaveViewDataManager.
			string resourceKeyName = element.GetAttribute("keyname");
			string viewdataKeyName = element.GetAttribute("viewdata");

			// 必須属性のチェック
			if (resourceKeyName.Equals("") || viewdataKeyName.Equals(""))
			{
				SetLastError(290);
				return false;
			}

			WaveViewDataManager vdataMan = (WaveViewDataManager) doc.GetProperty(viewdataKeyName);
			IColorManager colorManager = ColorManager2.GetInstance();
			// The logic object exists before base.Parse runs, so the logicdata handlers have a
			// target. Until then, GetParseSynsesisObject returns null.
			triggerDrawViewLgc = new ExTriggerDrawViewLogicImpl (vdataMan, colorManager);

			this.util = new ParserUtil(doc);

			return base.Parse(element);
		}

		/// <summary>
		/// ParseSynthesisされたオブジェクトを取得する
		/// </summary>
		/// <returns>取得したオブジェクト</returns>
		public override object GetParseSynsesisObject()
		{
			return triggerDrawViewLgc;
		}

		/// <summary>
		/// リソースのパース
		/// </summary>
		/// <param name="element">パースするエレメント</param>
		/// <returns>パースの成否</returns>
		protected virtual bool ParseResource(XmlElement element)
		{
			// The file attribute is joined to the document's XML root folder with a backslash.
			string embedFilePath = xmlRootPath + "\\" + element.GetAttribute("file");
			XmlDocument embedDoc = new XmlDocument();
			// A null XmlResolver stops Load from fetching external DTDs or entities.
			embedDoc.XmlResolver = null;
			try
			{
				embedDoc.Load(embedFilePath);
			}
			catch
			{
				// Any load failure, such as a missing file or malformed XML, becomes code 288. A
				// root element other than triggerdrawlogicdata gives 289.
				SetLastError(288);
				return false;
			}

			if (embedDoc.DocumentElement.Name != "triggerdrawlogicdata")
			{
				SetLastError(289);
				return false;
			}

			return base.Parse(embedDoc.DocumentElement);
		}

		/// <summary>
		/// ロジックデータのパース
		/// </summary>
		/// <param name="element">パースするエレメント</param>
		/// <returns>パースの成否</returns>
		protected virtual bool ParseLogicData(XmlElement element)
		{
			try
			{
				string key = element.GetAttribute("key");
				string text = element.GetAttribute("text");
				
				// 必須属性のチェック
				if (key.Equals("") || text.Equals(""))
				{
					SetLastError(290);
					return false;
				}

				// A non-numeric or out-of-range key makes Convert.ToInt32 throw, and the catch
				// reports that as 864. A rejected SetTriggerStatus gives 302.
				int id = Convert.ToInt32(key);

				if (triggerDrawViewLgc.SetTriggerStatus (id, text) == false)
				{
					SetLastError(302);
					return false;
				}
				return true;
			}
			catch
			{
				SetLastError(864);
				return false;
			}
		}

		#region エラー処理

		/// <summary>
		/// 実際のエラーコードを返す
		/// </summary>
		/// <param name="errorCode">各クラスで設定したエラーコード</param>
		/// <returns>返すエラーコード</returns>
		private int GetLastError ( int errorCode )
		{
			// For example, 290 (0x122) becomes 0x10720122.
			return errorCode + 0x10000000 + 0x00720000;
		}

		/// <summary>
		/// 最後に処理したエラーコードを設定する
		/// </summary>
		/// <param name="errorCode">エラーコード</param>
		private void SetLastError ( int errorCode )
		{
			lastError = GetLastError (errorCode);
		}

		#endregion エラー処理

	}
}
