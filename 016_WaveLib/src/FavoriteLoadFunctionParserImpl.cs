/*
 * Builds a FavoriteLoadFunctionImpl from XML. Parse needs both the dataman and viewdataman
 * attributes. The data manager is looked up right away, while the view data manager's name and the
 * document are handed to the function object so it looks that manager up each time it runs. After
 * Parser2Impl.Parse succeeds, the object's CheckSetLogic decides the result. SetDocument must be
 * called first.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace WaveLib
{
	/// <summary>
	/// FavoriteLoadFunctionImpl　のパーサー
	/// </summary>
	public class FavoriteLoadFunctionParserImpl : Parser2Impl ,IDocumentSetter
	{
		#region メンバ
		protected IDocument doc = null;
		#endregion
		#region public
		public FavoriteLoadFunctionParserImpl()
		{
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
			string waveViewDataManName = element.GetAttribute("viewdataman");
			// If either attribute is empty, Parse returns false with 0x10000000 + 0xAE0000 + 290 =
			// 0x10AE0122.
			if(dataManName.Equals("") || waveViewDataManName.Equals(""))
			{
				SetLastError(290);
				return false;
			}
			WaveFavoriteDataManagerImpl dataMan = (WaveFavoriteDataManagerImpl)doc.GetProperty(dataManName); 

			// Only the name of the view data manager is passed here; a wrong name shows up only
			// when DoFunction runs.
			synthesisObject = new FavoriteLoadFunctionImpl(dataMan ,waveViewDataManName ,doc); //定義
			util = new ParserUtil(doc);

			bool b = base.Parse(element);
			if(b)
			{
				//属性等のチェックをする場合
				b = ((IAddLogic)(IFunction)synthesisObject).CheckSetLogic();
				if(!b)
				{
					// The object's error is copied when its check fails.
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

		#endregion

		#endregion

		#region LastError
		/// <summary>
		/// 自分のライブラリ上で発生した場合のエラーコードを作って返す
		/// </summary>
		/// <param name="errorCode">エラーコード</param>
		private int GetLastError(int errorCode)
		{
			return errorCode + 0x10000000 + 0xAE0000;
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
