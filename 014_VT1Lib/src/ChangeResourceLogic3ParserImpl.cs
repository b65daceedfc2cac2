/*
 * Builds a ChangeResourceLogic3Impl from an XML element. Parse needs the resman, commandkey1 and
 * commandkey2 attributes and fetches the ResourceManager2 named by resman from the document. It
 * creates the logic with the document set and then hands the element to the base parser, where
 * swapdata children reach ParseSwapData. Argument order fixes the roles: commandkey1 is the
 * response that gets remapped and commandkey2 selects the mode pair.
 */
using System;
using MEXE02CommonLib;
using System.Xml;
namespace VT1Lib
{
	/// <summary>
	/// ChangeResourceLogic3ParserImplクラスです。
	/// </summary>
	public class ChangeResourceLogic3ParserImpl : Parser2Impl, IDocumentSetter
	{
		#region フィールド

		/// <summary>ドキュメントオブジェクト</summary>
		protected IDocument doc;

		#endregion

		#region コンストラクタ

		/// <summary>
		/// ChangeResourceLogic3ParserImplクラスの新しいインスタンスを初期化します。
		/// </summary>
		public ChangeResourceLogic3ParserImpl()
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
		/// <version>3.10.0</version>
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
		/// <version>3.10.0</version>
		/// </summary>
		public override bool Parse(System.Xml.XmlElement element)
		{
			// エラーコードクリア
			lastError = 0;

			// resman属性を取得します。
			string resmanPropName = element.GetAttribute("resman");
			// CommandData取得キー1属性を取得します。
			string cmdKey1 = element.GetAttribute("commandkey1");
			// CommandData取得キー2属性を取得します。
			string cmdKey2 = element.GetAttribute("commandkey2");

			// 取得失敗？
			if (resmanPropName.Equals("") || cmdKey1.Equals("") || cmdKey2.Equals(""))
			{
				// If any one attribute is empty the whole element fails with 290; an absent
				// attribute also reads as empty.
				SetLastError(ErrorCode.BaseCode290);
				return false;
			}

			// リソース管理クラスを取得
			ResourceManager2 resMan = (ResourceManager2)doc.GetProperty(resmanPropName);

			// 取得失敗？
			if (resMan == null)
			{
				// A null result means no property has that name; a property of another type throws
				// at the cast instead.
				SetLastError(ErrorCode.BaseCode290);
				return false;
			}

			// 解析クラスの生成
			synthesisObject = new ChangeResourceLogic3Impl(resMan,cmdKey1,cmdKey2);

			// ドキュメントクラスのセット
			((ChangeResourceLogic3Impl)synthesisObject).SetDocument(doc);

			// パースユーティリティの生成
			util = new ParserUtil(doc);

			// 部分解析クラスの処理を呼び出す
			return base.Parse(element);
		}

		/// <summary>
		/// パース結果オブジェクトを返すメソッド
		/// </summary>
		/// <returns>パース結果オブジェクト</returns>
		/// <version>3.10.0</version>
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
		/// <version>3.10.0</version>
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

			// These mappings apply only to the commandkey1 response; a srcvalue already present
			// makes AddSwapData fail.
			bool ret = ((ChangeResourceLogic3Impl)synthesisObject).AddSwapData(util.Int32ParseHex(scrvalue), util.Int32ParseHex(newvalue));
			if (!ret)
			{
				// The copied code uses the logic class's offset, so a duplicate gives 302 +
				// 402653184 + 18874368 rather than this parser's offset.
				lastError = ((ChangeResourceLogic3Impl)synthesisObject).LastError;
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
			// Errors raised here, such as 290, become 290 + 402653184 + 18939904.
			return errorCode + 402653184 + 18939904;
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
