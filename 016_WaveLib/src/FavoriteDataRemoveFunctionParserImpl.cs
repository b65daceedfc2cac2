/*
 * Builds a FavoriteDataRemoveFunctionImpl from an XML element whose dataman attribute names a
 * WaveFavoriteDataManagerImpl held by the document. Parse creates the function object, lets
 * Parser2Impl.Parse read the element, and then uses the object's CheckSetLogic to decide success.
 * SetDocument must come first, since Parse reads doc.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace WaveLib
{
	/// <summary>
	/// FavoriteDataRemoveFunctionImpl　のパーサー
	/// </summary>
	public class FavoriteDataRemoveFunctionParserImpl : Parser2Impl ,IDocumentSetter
	{
		#region メンバ
		protected IDocument doc = null;
		#endregion
		#region public
		public FavoriteDataRemoveFunctionParserImpl()
		{
		}

		#region IDocumentSetter メンバ

		public void SetDocument(IDocument doc)
		{
			this.doc = doc;
			// The base parser's xmlRootPath follows the document.
			xmlRootPath = doc.XmlRootPath;
			
		}

		#endregion
		#region IParse メンバ

		/// <summary>
		/// パースする
		/// </summary>
		public override bool Parse(System.Xml.XmlElement element)
		{
			lastError = 0;
			string dataManName = element.GetAttribute("dataman");
			// An empty dataman attribute returns false with 0x10000000 + 0xB00000 + 290 =
			// 0x10B00122.
			if(dataManName.Equals(""))
			{
				SetLastError(290);
				return false;
			}
			// A property of another non-null type makes this cast throw InvalidCastException.
			WaveFavoriteDataManagerImpl dataMan = (WaveFavoriteDataManagerImpl)doc.GetProperty(dataManName); 

			synthesisObject = new FavoriteDataRemoveFunctionImpl(dataMan); //定義
			util = new ParserUtil(doc);

			bool b = base.Parse(element);
			// CheckSetLogic is consulted only when the base parse succeeded, and its LastError is
			// copied on failure.
			if(b)
			{
				//属性等のチェックをする場合
				b = ((IAddLogic)(IFunction)synthesisObject).CheckSetLogic();
				if(!b)
				{
					lastError = ((ILastError)(IFunction)synthesisObject).LastError;
				}
			}

			return b;
		}

		/// <summary>
		/// 作った物を返す
		/// </summary>
		public override object GetParseSynsesisObject()
		{
			// Returns the object from the latest Parse call that passed the attribute check.
			return synthesisObject;
		}

		#endregion

		#endregion

		#region LastError
		/// <summary>
		/// 自分のライブラリ上で発生した場合のエラーコードを作って返す
		/// </summary>
		/// <param name="errorCode">エラーコード</param>
		private int GetLastError(int errorCode)
		{
			return errorCode + 0x10000000 + 0xB00000;
		}

		/// <summary>
		/// 自分のライブラリ上で発生した場合のエラーコードを作り、lastError の保存を行う
		/// </summary>
		/// <param name="errorCode">エラーコード</param>
		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
		#endregion

	}
}
