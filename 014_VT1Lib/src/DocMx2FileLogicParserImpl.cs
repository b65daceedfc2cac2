using System;
using System.Xml;

using MEXE02CommonLib;
using VT1Lib;

namespace VT1Lib
{
	/// <summary>
	/// mx2filelogicパーサークラス
	/// </summary>
	public class DocMx2FileLogicParserImpl : Mx2FileLogicParserImpl, IDocumentSetter
	{
		/// <summary>MX2ドキュメント</summary>
		protected IDocument doc;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public DocMx2FileLogicParserImpl()
		{
		}

		/// <summary>
		/// 文法を解析する
		/// </summary>
		/// <param name="element">XMLエレメント</param>
		/// <returns>文法解析の結果</returns>
		public override bool Parse(XmlElement element)
		{
			// keyname is checked for presence only; its value is not used afterwards.
			string checkerTypeName = element.GetAttribute("keyname");
			//keyname属性空の場合
			if (checkerTypeName.Equals(""))
			{
				SetLastError(290);
				return false;
			}

			// lastError is cleared only after the keyname check, so a failure there keeps the code
			// it sets.
			lastError = 0;
			mx2FileLgc = new Mx2FileLogicImpl(doc);
			util = new ParserUtil(doc);
			return base.Parse(element);
		}
		
		/// <summary>
		/// エラーコード取得
		/// </summary>
		/// <param name="errorCode">元のエラーコード</param>
		/// <returns>実際のエラーコード</returns>
		private int GetLastError(int errorCode)
		{
			return errorCode + 402653184 + 11272192;
		}

		/// <summary>
		/// エラーコード設定
		/// </summary>
		/// <param name="errorCode">元のエラーコード</param>
		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}

		/// <summary>
		/// MX2ドキュメントを格納する
		/// </summary>
		/// <param name="doc">MX2ドキュメント</param>
		public void SetDocument(IDocument doc)
		{
			this.doc = doc;
			xmlRootPath = doc.XmlRootPath;
		}
	}	
}
