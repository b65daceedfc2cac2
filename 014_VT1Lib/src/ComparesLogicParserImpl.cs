/*
 * Parses the element for a compare logic. SetDocument must be called first. Each Parse then
 * creates a new ComparesLogic and returns the inherited parse step's result.
 */
using System.Xml;
using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// 比較ロジックの解析クラス
	/// </summary>
	public class ComparesLogicParserImpl : ParserImpl, IDocumentSetter
	{
		protected IDocument		doc;
		protected ComparesLogic	comparesLogic;

		public ComparesLogicParserImpl()
		{
		}
		public void SetDocument( IDocument doc )
		{
			this.doc = doc;
			this.xmlRootPath = doc.XmlRootPath;
		}
		/// <summary>
		/// 要素の解析処理を行います。
		/// </summary>
		/// <param name="element">解析する要素</param>
		/// <returns>
		/// true:正常
		/// false:異常(エラーコードはLastErrorに設定)
		/// </returns>
		public override bool Parse( XmlElement element )
		{
			lastError = 0;
			// A fresh instance is created on every Parse. GetParseSynsesisObject returns null
			// until Parse has run once.
			comparesLogic	= new ComparesLogic();
			util = new ParserUtil( doc );
			return base.Parse( element );
		}
		/// <summary>
		/// 合成オブジェクトを返します。
		/// </summary>
		/// <returns>合成オブジェクト</returns>
		public override object GetParseSynsesisObject()
		{
			return comparesLogic;
		}
		private int GetLastError( int errorCode )
		{
			return errorCode + 402653184 + 2424832;
		}
		private void SetLastError( int errorCode )
		{
			lastError = GetLastError( errorCode );
		}
	}
}
