/*
 * Parses a function element into a CloseWindowFunctionImpl and registers it with the document
 * under the element's keyname. SetDocument must be called before Parse, because Parse reads the
 * document's "ClientWindowManager" property and calls its AddFunction. After registration the base
 * Parser2Impl parse runs with a ParserUtil over the document. CheckSetLogic on the new object then
 * decides the final result.
 */
using System;
using System.Windows.Forms;
using System.Xml;

using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// ウィンドウクローズ用パーサインターフェースを実現したクラスです。
	/// </summary>
	public class CloseWindowFunctionParserImpl : Parser2Impl, IDocumentSetter
	{
		/// <summary>
		/// 文書オブジェクトの参照です。
		/// </summary>
		protected IDocument doc;


		/// <summary>
		/// コンストラクタです。
		/// </summary>
		public CloseWindowFunctionParserImpl() : base()
		{}
	
		/// <summary>
		/// ドキュメント文書のオブジェクトの参照をセットします。
		/// </summary>
		/// <param name="doc">ドキュメント文書のオブジェクトの参照</param>
		public void SetDocument(IDocument doc)
		{
			this.doc = doc;
			// The XML root path is copied here, so it reflects the document as it is at the time
			// of this call.
			this.xmlRootPath = doc.XmlRootPath;
		}

		/// <summary>
		/// パース処理を行います。
		/// </summary>
		/// <param name="element">タグ要素のオブジェクト</param>
		/// <returns>操作の成否</returns>
		public override bool Parse(XmlElement element)
		{
			lastError = 0;

			//-----属性情報------
			string verticalKeyName = element.GetAttribute("keyname");
			// GetAttribute returns an empty string for a missing attribute, so a missing keyname
			// and an empty one both fail with 290.
			if(verticalKeyName.Equals(""))
			{
				SetLastError(290);
				//必要属性を取得できませんでした(xml要素：function要素)
				return false;
			}
			object objwindowman = doc.GetProperty("ClientWindowManager");
			// The is-check also rejects null, so a missing manager and a wrong type both report
			// 290, which becomes 0x196C0122.
			if(!(objwindowman is ClientWindowManager2))
			{
				SetLastError(290);
				//必要属性を取得できませんでした(xml要素：function要素)
				return false;
			}

			//オブジェクトの生成
			this.synthesisObject = new CloseWindowFunctionImpl(this.doc,(ClientWindowManager2)objwindowman);
			// Registration happens before the base parse, so the function stays registered in the
			// document even if a later step returns false.
			bool breturn = doc.AddFunction(verticalKeyName,(IFunction)synthesisObject);
			if(!breturn)
			{
				// The document's own error code is passed through unchanged, without the library
				// offset.
				lastError = doc.LastError;
				//関数キー名が重複しました
				return breturn;
			}	

			//ユーティリティオブジェクトの準備
			this.util = new ParserUtil(doc); 

			//共通属性の取得、フラグ、ファンクションキー一覧を作業リストに登録する。
			breturn = base.Parse(element);	
			if(breturn)
			{
				// Reached only when the base parse succeeds. The CloseWindowFunctionImpl version
				// always returns true.
				breturn = ((IAddLogic)synthesisObject).CheckSetLogic();
				if(!breturn)
				{
					lastError =((ILastError)synthesisObject).LastError;
				}
			}
			return breturn;
		}

		
		/// <summary>
		/// パース結果として生成したオブジェクトを返します。
		/// </summary>
		/// <returns>パース結果として生成したオブジェクトの参照</returns>
		public override object GetParseSynsesisObject()
		{
			return synthesisObject;
		}


		//指定したエトラエラーコードより、ライブラリ専用のエラーコードを生成する。
		private int GetLastError(int errorCode)
		{
			int myLibId = 0x16C;
			return errorCode + (0x18<<24) + (myLibId << 16);
		}

		//指定したエトラエラーコードを、各ライブラリ専用のエラーNOの範囲に変換し、最終エラーNOとしてセットする
		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
