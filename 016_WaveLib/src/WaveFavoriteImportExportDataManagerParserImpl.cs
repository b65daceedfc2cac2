/*
 * Builds a WaveFavoriteImportExportDataManager from a "dataman" XML element and registers it in
 * the application under the element's keyname. SetApplication must be called before Parse, because
 * Parse passes app to the manager and stores the object through it. Parse checks the element name
 * and its two attributes, then hands the rest of the element to the base parser.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace WaveLib
{
	/// <summary>
	/// WaveFavoriteImportExportDataManagerをＸＭＬから作成するクラスの実装
	/// </summary>
	public class WaveFavoriteImportExportDataManagerParserImpl : Parser2Impl,IApplicationSetter
	{
		// アプリケーション
		protected IApplication app;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public WaveFavoriteImportExportDataManagerParserImpl()
		{
		}

		/// <summary>
		/// IApplicationのプロパティセット
		/// </summary>
		/// <param name="app">IApplication</param>
		public void SetApplication(IApplication app)
		{
			this.app = app;
			// The XML root path is taken from the application here.
			this.xmlRootPath = app.XmlRootPath;
		}

		/// <summary>
		/// 解析する
		/// </summary>
		/// <param name="element">解析対象のXML要素</param>
		/// <returns>成功：true 失敗：false</returns>
		public override bool Parse(XmlElement element)
		{
			// XML要素の名前の確認
			if (element.Name != "dataman") {
				// XML要素の名称不正
				SetLastError(289);
				return false;
			}
			string keyname = element.GetAttribute("keyname");
			string viewmanname = element.GetAttribute("viewman");

			// 不正な値チェック
			if (keyname.Equals("") || viewmanname.Equals(""))
			{
				// XML記述不正
				SetLastError(290);
				return false;
			}

			// Created only after the element passes its checks. GetParseSynsesisObject returns
			// this object.
			this.synthesisObject = new WaveFavoriteImportExportDataManager(app);
			((DataManagerBaseImpl)this.synthesisObject).SetViewManagerName(viewmanname);

			// 各属性の登録
			if (!app.SetProperty(keyname, (object)this.synthesisObject))
			{
				// Registration failure stops parsing. The manager has already been created at this
				// point.
				SetLastError(362);
				return false;
			}

			this.util = new ParserUtil(app);

			// The base parser runs only after the manager is registered.
			return base.Parse(element);
		}

		/// <summary>
		/// 解析処理で、生成したオブジェクトを返す
		/// </summary>
		/// <returns>成功：オブジェクト　失敗：null</returns>
		public override object GetParseSynsesisObject()
		{
			return this.synthesisObject;
		}

		/// <summary>
		/// エラーコードの作成
		/// </summary>
		private int GetLastError(int errorCode)
		{
			return errorCode + 268435456 + 13107200;
		}

		/// <summary>
		/// 最新エラーコードの保持
		/// </summary>
		private void SetLastError(int errorCode)
		{
			this.lastError = this.GetLastError(errorCode);
		}
	}
}
