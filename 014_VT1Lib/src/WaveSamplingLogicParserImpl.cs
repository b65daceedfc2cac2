/*
 * Builds the base WaveSamplingLogic from an XML element. SetDocument must store the document
 * first, because Parse reads its ProtocolManager property. Parse rejects an empty keyname or
 * waittimer and builds the logic with the parsed timer. It then lets base.Parse handle the rest of
 * the element, and GetParseSynsesisObject returns the logic.
 */
using	System;
using	System.Windows.Forms;
using	MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// WaveSamplingLogicObj Parser implement class
	/// </summary>
	public class WaveSamplingLogicParserImpl : ParserImpl, IDocumentSetter
	{
		protected IDocument					doc;
		protected WaveSamplingLogic		waveSamplingLgc;

		public WaveSamplingLogicParserImpl()
		{
		}

		public void SetDocument( IDocument doc )
		{
			this.doc = doc;
			this.xmlRootPath = doc.XmlRootPath;
		}

		public override bool Parse( System.Xml.XmlElement element )
		{
			try
			{
				// キー項目
				string keyname = element.GetAttribute( "keyname" );
				// 監視ポーリングのウエイトタイマの項目
				string waitTimerStr = element.GetAttribute( "waittimer" );
				// Both attributes must be present and non-empty; a missing attribute reads as ""
				// and gives error 290.
				if ( keyname.Equals("") || waitTimerStr.Equals(""))
				{
					SetLastError( 290 );
					return false;
				}

				lastError = 0;
				// Conversion failures, a null doc and a ProtocolManager of the wrong type all
				// throw and end in the catch as error 2562.
				int waitTimer = System.Convert.ToInt32(waitTimerStr);
				IProtocolManager protMan = (IProtocolManager)doc.GetProperty( "ProtocolManager" );
				waveSamplingLgc = new WaveSamplingLogic( protMan, waitTimer );
				util = new ParserUtil ( doc );
				return base.Parse ( element );
			}
			catch
			{
				SetLastError( 2562 );
				return false;
			}
		}

		public override object GetParseSynsesisObject()
		{
			return waveSamplingLgc;
		}

		/// <summary>
		/// ドキュメントエラーコードからライブラリの最終エラーへ変換します。
		/// </summary>
		/// <param name="errorCode">ドキュメントのエラーコード</param>
		private int GetLastError( int errorCode )
		{
			// The stored code is errorCode plus the CmdList and WaveSamplingLogicParser offsets.
			return errorCode + (int)ErrorMessageManager.ID.CmdList + (int)ErrorMessageManager.AccessPoint.WaveSamplingLogicParser;
		}

		/// <summary>
		/// ドキュメントエラーコードからライブラリの最終エラーへ変換して格納する。
		/// </summary>
		/// <param name="errorCode">ドキュメントのエラーコード</param>
		private void SetLastError( int errorCode )
		{
			lastError = GetLastError( errorCode );
		}
	}
}
