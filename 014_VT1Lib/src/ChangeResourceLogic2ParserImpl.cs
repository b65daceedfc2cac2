/*
 * Builds a ChangeResourceLogic2Impl from an XML element. Parse requires the vdataman, resman and
 * commandkey attributes. It looks up the view data manager and the difference resource manager by
 * those names in the document and creates the logic object with the document already set. It then
 * lets the base parser handle the element, and each swapdata child goes to ParseSwapData, which
 * registers one value mapping. SetDocument must run before Parse, because Parse reads doc.
 */
using System;
using MEXE02CommonLib;
using System.Xml;
namespace VT1Lib
{
	/// <summary>
	/// ChangeResourceLogic2ParserImplクラスです。
	/// </summary>
	public class ChangeResourceLogic2ParserImpl : Parser2Impl, IDocumentSetter
	{
		#region フィールド

		/// <summary>
		/// ドキュメントオブジェクトです
		/// </summary>
		protected IDocument doc;

		#endregion

		#region コンストラクタ

		/// <summary>
		/// ChangeResourceLogic2ParserImplクラスの新しいインスタンスを初期化します。
		/// </summary>
		public ChangeResourceLogic2ParserImpl()
		{
			// パース要素ハンドラ登録
			parseElementTable.Add("swapdata", new ParseElement(ParseSwapData));
		}

		#endregion

		#region メソッド //[通常]

		#region IDocumentSetterメンバ

		/// <summary>
		/// ドキュメントクラスのセットを行う
		/// </summary>
		/// <param name="doc">ドキュメントクラス</param>
		public void SetDocument(IDocument doc)
		{
			this.doc = doc;
			// The base parser's xmlRootPath comes from the document.
			xmlRootPath = doc.XmlRootPath;
		}
		#endregion

		#region パース処理メソッド

		/// <summary>
		/// パース処理を行います。
		/// <param name="element">パースを行うXMLタグのエレメント</param>
		/// <returns><c>true</c>:成功、<c>false</c>:失敗</returns>
		/// </summary>
		public override bool Parse(System.Xml.XmlElement element)
		{
			// エラーコードクリア
			lastError = 0;

			// vdataman属性を取得します。
			string vdatamanPropName = element.GetAttribute("vdataman");
			// resman属性を取得します。
			string resmanPropName = element.GetAttribute("resman");
			// CommandData取得キー属性を取得します。
			string cmdKey = element.GetAttribute("commandkey");

			// 取得失敗？
			if (vdatamanPropName.Equals("") || resmanPropName.Equals("") || cmdKey.Equals(""))
			{
				SetLastError(ErrorCode.BaseCode290);
				return false;
			}

			// ビューデータマネージャクラスを取得
			ExCmdViewDataManager2 vdataMan = (ExCmdViewDataManager2)doc.GetProperty(vdatamanPropName);

			// 差分抽出リソース管理クラスを取得
			DifferenceResourceManager resMan = (DifferenceResourceManager)doc.GetProperty(resmanPropName);

			// 取得失敗？
			if (vdataMan == null || resMan == null)
			{
				// This is reached when a name finds no property; a property of another type makes
				// the cast above throw instead.
				SetLastError(ErrorCode.BaseCode290);
				return false;
			}

			// 解析クラスの生成
			synthesisObject = new ChangeResourceLogic2Impl(vdataMan, resMan, cmdKey);

			// ドキュメントクラスのセット
			((ChangeResourceLogic2Impl)synthesisObject).SetDocument(doc);

			// パースユーティリティの生成
			util = new ParserUtil(doc);

			// 部分解析クラスの処理を呼び出す
			return base.Parse(element);
		}

		/// <summary>
		/// パース結果オブジェクトを返すメソッド
		/// </summary>
		/// <returns>パース結果オブジェクト</returns>
		public override object GetParseSynsesisObject()
		{
			return synthesisObject;
		}

		#endregion

		#region パース要素処理メソッド

		/// <summary>
		/// 入替えデータ設定
		/// </summary>
		/// <param name="element">要素オブジェクト</param>
		/// <returns><c>true</c>:成功、<c>false</c>:失敗</returns>
		protected virtual bool ParseSwapData(XmlElement element)
		{
			// 元の値属性を取得します。
			string scrvalue = element.GetAttribute("srcvalue");
			// 入替え後の値属性を取得します。
			string newvalue = element.GetAttribute("newvalue");
			// 取得失敗？
			if (scrvalue.Equals("") || newvalue.Equals(""))
			{
				SetLastError(ErrorCode.BaseCode290);
				return false;
			}

			// The handler uses synthesisObject and util, which Parse creates before calling
			// base.Parse. A srcvalue that is already registered is rejected by AddSwapData.
			bool ret = ((ChangeResourceLogic2Impl)synthesisObject).AddSwapData(util.Int32ParseHex(scrvalue), util.Int32ParseHex(newvalue));
			if (!ret)
			{
				// The copied code carries ChangeResourceLogic2Impl's own offset, not the one
				// GetLastError adds here; e.g. a duplicate srcvalue gives 302 + 402653184 +
				// 18743296.
				lastError = ((ChangeResourceLogic2Impl)synthesisObject).LastError;
			}
			return ret;
		}

		#endregion

		#endregion


		#region エラーデータ操作メソッド

		/// <summary>
		/// エラー番号をlastErrorにセットされる値に変換し返します。
		/// </summary>
		private int GetLastError(int errorCode)
		{
			// Errors raised by this parser itself, such as 290 for a missing attribute, get this
			// class's offset added: 290 + 402653184 + 18808832.
			return errorCode + 402653184 + 18808832;
		}

		/// <summary>
		/// エラーコード番号を設定します。
		/// </summary>
		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}

		#endregion
	}
}
