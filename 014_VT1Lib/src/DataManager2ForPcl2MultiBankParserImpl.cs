/*
 * Parses a dataman element into a DataManager2ForPcl2MultiBank, registers it in the document under
 * its keyname and then lets the base parser handle the rest of the element; SetDocument must be
 * called first.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace VT1Lib {
	/// <summary>
	/// DataManager2ForPcl2MultiBank を作るパーサー。
	/// </summary>
	public class DataManager2ForPcl2MultiBankParserImpl : Parser2Impl , IDocumentSetter{
		protected IDocument doc ;

		public DataManager2ForPcl2MultiBankParserImpl() {
		}

		public void SetDocument( IDocument doc )
		{
			this.doc = doc ;
			this.xmlRootPath = doc.XmlRootPath ;
		}

		public override bool Parse( System.Xml.XmlElement element ) 
		{
			lastError = 0 ;
			
			// エレメント名の確認
			if( element.Name != "dataman" ) {	
				SetLastError( 289 );
				return false ;
			}
			
			string viewlistman = element.GetAttribute("viewlistman");
			string keyname = element.GetAttribute("keyname");
			// GetAttribute returns an empty string for a missing attribute, so both must be
			// present and non-empty, otherwise error 289.
			if( viewlistman.Equals("") || keyname.Equals("") ) {
				SetLastError( 289 );
				return false ;
			}

			synthesisObject = new DataManager2ForPcl2MultiBank( doc, viewlistman ) ;

			// Registration happens before base.Parse, so the manager is reachable through doc
			// while its contents are parsed; on failure doc's own LastError is copied.
			bool res = doc.SetProperty( keyname, synthesisObject ) ;
			if( res == false ) {
				lastError = ( ( ILastError )doc ).LastError ;
				return( res ) ;
			}
			util = new ParserUtil( doc ) ;

			res = base.Parse( element ) ;
			return res ;
		}

		public override object GetParseSynsesisObject() {
			return synthesisObject;
		}

		//-------- エラーハンドリングメソッド ----------
		// エラーコードからエラー数値を作る
		private int GetLastError( int errorCode )
		{
			return( errorCode + 402653184 + 56360960 ) ;
		}
		
		// エラーコードからエラー数値を作り、セットする
		private void SetLastError( int errorCode )
		{
			lastError = GetLastError( errorCode ) ;
		}
	}
}
