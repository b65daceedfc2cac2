/*
 * Builds a WaveUploadLogic2Impl from XML. Parse reads samplecycle and waittimer from the element
 * and creates the logic with the document's ProtocolManager. base.Parse then calls the handlers
 * for child elements: data loads a separate file whose root is parsed the same way, and logicdata
 * registers a cycle count for a command key. SetDocument must be called before Parse, because doc
 * and xmlRootPath both come from it.
 */
using System;
using System.Xml;
using MEXE02CommonLib;
using VT1Lib;

namespace VT1Lib
{
	/// <summary>
	/// VT1波形アップロードロジックv2のパーサクラス
	/// </summary>
	public class WaveUploadLogic2ParserImpl : ParserImpl , IDocumentSetter
	{
		#region メンバー
		/// <summary>
		/// ドキュメント
		/// </summary>
		protected IDocument doc;
		/// <summary>
		/// 波形アップロードロジック
		/// </summary>
		protected WaveUploadLogic2Impl waveUploadLgc;
		#endregion

		#region コンストラクタ
		/// <summary>
		/// WaveUploadLogic2ParserImplのコンストラクタです。
		/// </summary>
		public WaveUploadLogic2ParserImpl() : base()
		{
			this.parseElementTable.Add("data", new ParseElement(this.ParseData));
			this.parseElementTable.Add("logicdata", new ParseElement(this.ParseLogicData));
		}
		#endregion
		#region publicメソッド
		/// <summary>
		/// ドキュメントをセットする
		/// </summary>
		/// <param name="doc">ドキュメント</param>
		public void SetDocument(IDocument doc)
		{
			this.doc = doc;
			this.xmlRootPath = doc.XmlRootPath;
		}
		/// <summary>
		/// 解析を行います。
		/// </summary>
		/// <param name="element">解析する要素</param>
		/// <returns>処理結果</returns>
		public override bool Parse(System.Xml.XmlElement element)
		{
			try
			{
				string keyName = element.GetAttribute("keyname");
				string sampleCycle = element.GetAttribute("samplecycle");
				string waitTimer = element.GetAttribute("waittimer");

				if(keyName.Equals("")
					|| sampleCycle.Equals("")
					|| waitTimer.Equals(""))
				{
					this.SetLastError(VT1ErrorCode.XmlDataError);
					return false;
				}

				// Cleared only after the attribute check, so a missing attribute keeps
				// XmlDataError.
				this.lastError = 0;

				// Non-numeric or out-of-range text throws here, and the catch reports it as
				// BugParserError.
				int cycle = System.Convert.ToInt32(sampleCycle);
				int timer = System.Convert.ToInt32(waitTimer);

				IProtocolManager protocolMan = (IProtocolManager)this.doc.GetProperty("ProtocolManager");

				this.waveUploadLgc = new WaveUploadLogic2Impl(cycle, timer, protocolMan);

				this.util = new ParserUtil(this.doc);

				return base.Parse(element);
			}
			catch
			{
				this.SetLastError(VT1ErrorCode.BugParserError);
				return false;
			}
		}
		/// <summary>
		/// 解析で作成した合成オブジェクトを取得します。
		/// </summary>
		/// <returns>合成オブジェクト</returns>
		public override object GetParseSynsesisObject()
		{
			return this.waveUploadLgc;
		}
		/// <summary>
		/// 波形アップロードロジックのデータが書いてあるファイルを
		/// 解析するための要素の解析を行います。
		/// </summary>
		/// <param name="element">解析する要素</param>
		/// <returns>処理結果</returns>
		protected virtual bool ParseData(XmlElement element)
		{
			// The file attribute is resolved relative to the document's root path.
			string dataFilePath = this.xmlRootPath + "\\" + element.GetAttribute("file");

			// ファイルロード
			XmlDocument xmlDoc = new XmlDocument();
			try
			{
				xmlDoc.Load(dataFilePath);
			}
			catch
			{
				// Any failure of Load, including a malformed file, is reported with this one code.
				this.SetLastError(VT1ErrorCode.XmlFileNotFoundException);
				return false;
			}

			// ルート要素の解析。
			if(xmlDoc.DocumentElement.Name != "waveuploadlogicdata")
			{
				this.SetLastError(VT1ErrorCode.XmlFormatError);
				return false;
			}

			// Calls base.Parse, not Parse, so the loaded root's children go to the same handlers
			// without creating a new logic or needing the root attributes.
			return base.Parse(xmlDoc.DocumentElement);
		}
		/// <summary>
		/// 波形アップロードロジックのデータを設定する要素を解析します。
		/// </summary>
		/// <param name="element">解析する要素</param>
		/// <returns>処理結果</returns>
		protected virtual bool ParseLogicData(System.Xml.XmlElement element)
		{
			try
			{
				string cmdKey = element.GetAttribute("key");
				string cyclecount = element.GetAttribute("data");

				if(cmdKey.Equals("") || cyclecount.Equals(""))
				{
					this.SetLastError(VT1ErrorCode.XmlDataError);
					return false;
				}

				int withValueCount = System.Convert.ToInt32(cyclecount);
				// A key that is already registered keeps its first count.
				this.waveUploadLgc.AddCycleCount(cmdKey, withValueCount);

				return true;
			}
			catch
			{
				// This also covers a call before Parse has created waveUploadLgc.
				this.SetLastError(VT1ErrorCode.BugParserError);
				return false;
			}
		}
		#endregion

		#region privateメソッド

		/// <summary>
		/// エラーコードから、出力エラーコードを求める。
		/// </summary>
		/// <param name="errorCode">エラーコード</param>
		/// <returns>出力エラーコード</returns>
		private int GetLastError(int errorCode)
		{
			// Example: errorCode 1 gives 427425793.
			return (errorCode + 402653184 + 24772608);
		}
		
		/// <summary>
		/// エラーコードから、出力エラーコードを生成して、内部エラーコードに設定する。
		/// </summary>
		/// <param name="errorCode">エラーコード</param>
		private void SetLastError(int errorCode)
		{
			this.lastError = this.GetLastError(errorCode);
		}
		#endregion
	}
}
