/*
 * Builds a CommuStartFunctionImpl from an XML element. SetDocument must be called first, because
 * Parse reads the data manager from the document property named by the dataman attribute. After
 * the inherited parse step succeeds, Parse asks the built object whether its required logic is set
 * and copies that object's error code if it is not.
 */
using System;

using System.Xml;
using MEXE02CommonLib;
using VTCommonLib;


namespace VT1Lib
{
	/// <summary>
	/// 開始機能の解析クラス
	/// </summary>
	public class CommuStartFunctionParserImpl : Parser2Impl, IDocumentSetter
	{
		protected IDocument doc = null;
		public CommuStartFunctionParserImpl()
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

			// データマネージャのセット
			string	mName		= element.GetAttribute("dataman");
			if ( mName.Equals("") )
			{
				//マネージャ名の解析エラー
				this.SetLastError(290);
				return false;
			}
			// This is a direct cast, so a property of another type throws InvalidCastException,
			// while a null property is passed on to the constructor as null.
			BasicDataManager	dataMan		= (BasicDataManager)doc.GetProperty(mName);
			synthesisObject		= new CommuStartFunctionImpl(dataMan);
			util = new ParserUtil( doc );
			bool	ret = base.Parse( element );
			if ( ret )
			{	// ロジックチェック
				ret = ((IAddLogic)(IFunction)this.synthesisObject).CheckSetLogic();
				if ( ! ret )
				{
					lastError = ((ILastError)(IFunction)this.synthesisObject).LastError;				
				}
			}
			return ret;
		}

		/// <summary>
		/// 合成オブジェクトを返します。
		/// </summary>
		/// <returns>合成オブジェクト</returns>
		public override object GetParseSynsesisObject()
		{
			return synthesisObject;
		}

		private int GetLastError( int errorCode )
		{
			// Turns a local code into a class-specific one. For example, 290 becomes 290 +
			// 402653184 + 2162688 = 404816162.
			return ( errorCode + 402653184 + 2162688 );
		}
		private void SetLastError( int errorCode )
		{
			lastError = GetLastError( errorCode );
		}
	}
}
