/*
 * Builds a FavoriteDataAfterRenameDirFunctionImpl from an XML element. The dataman attribute names
 * a WaveFavoriteDataManagerImpl property, which is looked up in the IDocument and handed to the
 * new function object before Parser2Impl.Parse handles the rest of the element. SetDocument must
 * be called first, because Parse uses doc for the lookup and for ParserUtil.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace WaveLib
{
	/// <summary>
	/// FavoriteDataAfterRenameDirFunctionImpl　のパーサー
	/// </summary>
	public class FavoriteDataAfterRenameDirFunctionParserImpl : Parser2Impl ,IDocumentSetter
	{
		#region メンバ
		protected IDocument doc = null;
		#endregion
		#region public
		public FavoriteDataAfterRenameDirFunctionParserImpl()
		{
		}

		#region IDocumentSetter メンバ

		public void SetDocument(IDocument doc)
		{
			this.doc = doc;
			// The base parser's xmlRootPath is taken from the document.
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
			// A missing or empty dataman attribute stops parsing before any object is created,
			// with 0x10000000 + 0xBB0000 + 290 = 0x10BB0122.
			if(dataManName.Equals(""))
			{
				SetLastError(290);
				return false;
			}
			// A property of another non-null type makes this cast throw InvalidCastException.
			WaveFavoriteDataManagerImpl dataMan = (WaveFavoriteDataManagerImpl)doc.GetProperty(dataManName); 

			synthesisObject = new FavoriteDataAfterRenameDirFunctionImpl(dataMan); //定義
			util = new ParserUtil(doc);

			bool b = base.Parse(element);
			// Only after the base parse succeeds does the object's CheckSetLogic decide the
			// result; its LastError is copied on failure.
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
			// Returns the object built by the latest Parse call that got past the dataman check.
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
			return errorCode + 0x10000000 + 0xBB0000;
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
