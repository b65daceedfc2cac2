namespace VT1Lib
{
	using System;
	using System.Xml;
	using MEXE02CommonLib;

	public class MonitorInformationExportDataManagerParserImpl : Parser2Impl, IDocumentSetter
	{
		/// <summary>
		/// ドキュメント
		/// </summary>
		protected IDocument doc = null;

		/// <summary>
		/// 登録モニタ書出しデータ格納クラス処理
		/// </summary>
		private MonitorInformationExportDataManager monInfoDataMan;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public MonitorInformationExportDataManagerParserImpl()
		{
			this.parseElementTable.Add("monitorname", new ParseElement(this.ParseMonitorName));
		}

		/// <summary>
		/// ドキュメントから各クラスの実体を受けとる
		/// </summary>
		/// <param name="doc">ドキュメント</param>
		public virtual void SetDocument(IDocument doc)
		{
			this.doc = doc;
		}

		/// <summary>
		/// dataman要素を解析し、登録モニタ書出しデータ格納クラスを生成する
		/// </summary>
		/// <param name="element">解析する要素</param>
		/// <returns>成功：true、失敗：false</returns>
		public override bool Parse(XmlElement element)
		{
			if (element.Name != "dataman")
			{
				this.SetLastError(289);
				return false;
			}

			string keyName = element.GetAttribute("keyname");
			string viewMan = element.GetAttribute("viewman");
			if (keyName.Equals(string.Empty) || viewMan.Equals(string.Empty))
			{
				this.SetLastError(290);
				return false;
			}

			// SetDocument must be called before Parse, because the manager and later lookups use
			// this.doc.
			this.monInfoDataMan = new MonitorInformationExportDataManager(this.doc);
			this.monInfoDataMan.SetViewManagerName(viewMan);

			// ドキュメントにセット
			if (!this.doc.SetProperty(keyName, this.monInfoDataMan))
			{
				this.SetLastError(362);
				return false;
			}

			this.util = new ParserUtil(this.doc);
			return base.Parse(element);
		}

		/// <summary>
		/// monitorname要素を解析する
		/// </summary>
		/// <param name="element">解析する要素</param>
		/// <returns>成功：true、失敗：false</returns>
		protected virtual bool ParseMonitorName(XmlElement element)
		{
			string topViewManName = element.GetAttribute("topviewmanname");
			string viewMan = element.GetAttribute("viewman");

			if (topViewManName.Equals(string.Empty))
			{
				this.SetLastError(290);
				return false;
			}

			// The result is ignored, so a rejected duplicate topviewmanname still returns true. An
			// empty viewman is allowed here.
			this.monInfoDataMan.AddTopViewManName(topViewManName, viewMan);

			return true;
		}

		/// <summary>
		/// SynthesisObjectを返す。
		/// </summary>
		/// <returns>登録モニタ書出しデータ格納クラス</returns>
		public override object GetParseSynsesisObject()
		{
			return this.monInfoDataMan;
		}

		/// <summary>
		/// エラーコード取得インターフェース
		/// </summary>
		/// <param name="errorCode">サブシステムのエラーコード</param>
		/// <returns>共通ライブラリのエラーコード</returns>
		private int GetLastError(int errorCode)
		{
			// Error codes are offset into this class's range, e.g. 290 becomes 0x58000000 +
			// 0xE0000 + 290.
			return errorCode + 0x58000000 + 0xE0000;
		}

		/// <summary>
		/// 最終のエラーコードを設定する
		/// </summary>
		/// <param name="errorCode">エラーコード</param>
		private void SetLastError(int errorCode)
		{
			this.lastError = this.GetLastError(errorCode);
		}
	}
}
