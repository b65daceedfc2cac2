/*
 * Builds a ChangeResourceLogicImpl from an XML element. Parse needs resman and commandkey and
 * looks up the ResourceManager2 named by resman in the document. It creates the logic with one
 * command key and the document set, then passes the element to the base parser so that swapdata
 * children reach ParseSwapData. SetDocument must run before Parse, which reads doc and relies on
 * the xmlRootPath that SetDocument copies.
 */
using System;
using MEXE02CommonLib;
using System.Xml;
namespace VT1Lib
{
	/// <summary>
	/// ChangeResourceLogicParserImplクラスです。
	/// </summary>
	/// <version>3.10.0</version>
	public class ChangeResourceLogicParserImpl : Parser2Impl, IDocumentSetter
	{
		#region フィールド

		/// <summary>
		/// ドキュメントオブジェクトです
		/// </summary>
		protected IDocument doc;

		#endregion

		#region コンストラクタ

		/// <summary>
		/// ChangeResourceLogicParserImplクラスの新しいインスタンスを初期化します。
		/// </summary>
		public ChangeResourceLogicParserImpl()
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
			xmlRootPath = doc.XmlRootPath;
		}
		#endregion

		#region パース処理メソッド

		/// <summary>
		/// パース処理を行います。
		/// <param name="element">パースを行うXMLタグのエレメント</param>
		/// <returns><c>true</c>:成功、<c>false</c>:失敗</returns>
		/// <version>1.0.0</version>
		/// </summary>
		public override bool Parse(System.Xml.XmlElement element)
		{
			// エラーコードクリア
			lastError = 0;

			// resman属性を取得します。
			string resmanPropName = element.GetAttribute("resman");
			// CommandData取得キー属性を取得します。
			string cmdKey = element.GetAttribute("commandkey");

			// 取得失敗？
			if (resmanPropName.Equals("") || cmdKey.Equals(""))
			{
				// Both attributes are required; GetAttribute returns an empty string for an absent
				// one, so missing and blank attributes are treated alike.
				SetLastError(ErrorCode.BaseCode290);
				return false;
			}

			// リソース管理クラスを取得
			ResourceManager2 resMan = (ResourceManager2)doc.GetProperty(resmanPropName);

			// 取得失敗？
			if (resMan == null)
			{
				// This is reached when no property has that name; a property of another type would
				// throw at the cast instead.
				SetLastError(ErrorCode.BaseCode290);
				return false;
			}

			// 解析クラスの生成
			synthesisObject = new ChangeResourceLogicImpl(resMan, cmdKey);

			// ドキュメントクラスのセット
			((ChangeResourceLogicImpl)synthesisObject).SetDocument(doc);

			// パースユーティリティの生成
			util = new ParserUtil(doc);

			// 部分解析クラスの処理を呼び出す
			return base.Parse(element);
		}

		/// <summary>
		/// パース結果オブジェクトを返すメソッド
		/// </summary>
		/// <returns>パース結果オブジェクト</returns>
		/// <version>1.0.0</version>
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
		/// <version>1.0.0</version>
		protected virtual bool ParseSwapData(XmlElement element)
		{
			// 元の値属性を取得します。
			string scrvalue = element.GetAttribute("srcvalue");
			// 入替え後の値属性を取得します。
			string newvalue = element.GetAttribute("newvalue");
			// 取得失敗？
			if (scrvalue.Equals("") || newvalue.Equals(""))
			{
				// A swapdata element missing srcvalue or newvalue fails with 290, and no mapping
				// is added.
				SetLastError(ErrorCode.BaseCode290);
				return false;
			}

			bool ret = ((ChangeResourceLogicImpl)synthesisObject).AddSwapData(util.Int32ParseHex(scrvalue), util.Int32ParseHex(newvalue));
			if (!ret)
			{
				// ChangeResourceLogicImpl sets its own code with its own offset, e.g. 302 +
				// 402653184 + 18612224 for a repeated srcvalue.
				lastError = ((ChangeResourceLogicImpl)synthesisObject).LastError;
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
			// Errors raised here, such as 290 from Parse, become 290 + 402653184 + 18677760.
			return errorCode + 402653184 + 18677760; // ツール層 外部ツール部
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
