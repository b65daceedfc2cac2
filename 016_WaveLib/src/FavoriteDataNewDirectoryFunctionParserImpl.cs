/*
 * Builds a FavoriteDataNewDirectoryFunctionImpl from XML. Parse reads the dataman attribute, looks
 * that data manager up in the document, creates the function object, and then lets
 * Parser2Impl.Parse read the element. The constructor registers ParseFunctionData under
 * "funcdata", and each such element passes one key and text pair to the function object.
 * SetDocument has to run before Parse.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace WaveLib
{
	/// <summary>
	/// FavoriteDataNewDirectoryFunctionImpl　のパーサー
	/// </summary>
	public class FavoriteDataNewDirectoryFunctionParserImpl : Parser2Impl ,IDocumentSetter
	{
		#region メンバ
		protected IDocument doc = null;
		#endregion
		#region public
		public FavoriteDataNewDirectoryFunctionParserImpl()
		{
			// ParseFunctionData casts synthesisObject, so it depends on Parse having created the
			// function object before base.Parse runs.
			parseElementTable.Add("funcdata", new ParseElement(ParseFunctionData));
		}

		#region IDocumentSetter メンバ

		public void SetDocument(IDocument doc)
		{
			this.doc = doc;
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
			// An empty dataman attribute fails with 0x10000000 + 0xB40000 + 290 = 0x10B40122.
			if(dataManName.Equals(""))
			{
				SetLastError(290);
				return false;
			}
			WaveFavoriteDataManagerImpl dataMan = (WaveFavoriteDataManagerImpl)doc.GetProperty(dataManName); 

			synthesisObject = new FavoriteDataNewDirectoryFunctionImpl(dataMan); //定義
			util = new ParserUtil(doc);

			bool b = base.Parse(element);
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
			return synthesisObject;
		}


		/// <summary>
		/// 外部されたファンクションデータ
		/// </summary>
		protected virtual bool ParseFunctionData(XmlElement element)
		{
			try 
			{
				string key = element.GetAttribute("key");
				string text = element.GetAttribute("text");

				// Both key and text are required. If either is empty, code 290 is set.
				if(key.Equals("") || text.Equals(""))
				{
					SetLastError(290);
					return false;
				}

				// A repeated key is refused by SetFunctionData and reported as 302.
				if(!((FavoriteDataNewDirectoryFunctionImpl)synthesisObject).SetFunctionData(key ,text))
				{
					SetLastError(302);
					return false;
				}


				return true;
			}
			catch
			{
				// Any exception while reading or storing the pair becomes code 864 and a false
				// result.
				SetLastError(864);
				return false;
			}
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
			return errorCode + 0x10000000 + 0xB40000;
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
