/*
 * Parses a vdataman element into a DataSelectDialogViewDataManagerImpl registered in the document,
 * and turns its enablemon child elements into enable/disable logic objects. Parse resolves the
 * data manager named by the dataman attribute and stores it in dataMan, which ParseEnableMon hands
 * to every logic it builds. base.Parse, run last, handles the children after dataMan is set.
 * SetDocument must be called before Parse.
 */
using System;
using System.Xml;
using MEXE02CommonLib;
using VTCommonLib;

namespace VT1Lib
{
	/// <summary>
	/// ViewDataManager パーサー
	/// </summary>
	public class DataSelectDialogViewDataManagerParserImpl : MonitorTestViewDataManagerBaseParserImpl, IDocumentSetter
	{
		protected IDocument doc;

		public DataSelectDialogViewDataManagerParserImpl() : base() {
			// Maps the child element name enablemon to ParseEnableMon in the table of child
			// handlers.
			parseElementTable.Add( "enablemon", new ParseElement( this.ParseEnableMon ));
		}

		public virtual void SetDocument( IDocument doc ) 
		{
			this.doc = doc;
			xmlRootPath = doc.XmlRootPath;
		}
		
		public override bool Parse( XmlElement element ) {
		
			// エレメント名の確認
			if ( ! element.Name.Equals( "vdataman" ))  {
				SetLastError( 289 );
				return false;
			}
			
			string keyname = element.GetAttribute( "keyname" );
			string dataman = element.GetAttribute( "dataman" );
			
			if ( keyname.Equals( "" ) || dataman.Equals( "" )) {
				SetLastError( 290 );
				return false;
			}

			// データマネージャーの取得
			dataMan = (CmdDataManagerImpl)doc.GetProperty( dataman ) ;
			if( dataMan == null ) {
				SetLastError( 393 ) ;						// データマネージャーがありません
				return false ;
			}

			// 同期ビューマネージャーの作成
			synthesisObject = new DataSelectDialogViewDataManagerImpl();

			// ドキュメントに登録
			bool res = doc.SetProperty(keyname, synthesisObject);
			if( res == false ) {
				// Unlike the dataman parser, a failed registration reports local error 388 instead
				// of copying the document's error.
				SetLastError( 388 );
				return res  ;
			}

			util = new VT1ParserUtil( doc ) ;

			// ビューデータマネージャーにセットする
			return base.Parse( element );
		}
			
		//有効/無効のモニタロジックのパース
		public virtual bool ParseEnableMon(System.Xml.XmlElement element) {
			// ロジック登録と処理
			string cmdkey = element.GetAttribute( "cmdkey" );
			string keyname = element.GetAttribute( "keyname" );
			string defenabled = element.GetAttribute( "defenabled" );
			string threashold = element.GetAttribute( "threashold" );
			string reversal_str = element.GetAttribute( "reversal" );
			
			bool enabled;
			bool reversal;
			int  thval;
			
			// All five attributes are required: defenabled and reversal must parse as true or
			// false (case-insensitive), threashold as an integer; a missing attribute is an empty
			// string and fails here with 290.
			if( cmdkey.Equals("") || keyname.Equals("") || !bool.TryParse(defenabled, out enabled) || !bool.TryParse(reversal_str, out reversal) || !int.TryParse(threashold, out thval)) {
				SetLastError( 290 );
				return false;
			}
			
			EnableDisableViewLogicImpl logic = new EnableDisableViewLogicImpl( cmdkey, thval, dataMan, reversal, enabled );
			
			// The same logic object is registered both as initialize and update logic under
			// keyname; if the second registration fails, the first stays in place.
			bool set_res = ( synthesisObject as DataSelectDialogViewDataManagerImpl ).AddInitializeLogic( keyname, logic );
			if( set_res == false ) {
				lastError = ( synthesisObject as ILastError ).LastError ;
				return set_res;
			}

			// ロジックを登録する
			set_res = ( synthesisObject as DataSelectDialogViewDataManagerImpl ).AddUpdateLogic( keyname, logic ) ;
			if( set_res == false ) {
				lastError = ( synthesisObject as ILastError ).LastError ;
				return set_res;
			}

			return set_res;
		}
			
		//-------- エラーハンドリングメソッド ----------
		// エラーコードからエラー数値を作る
		private int GetLastError( int errorCode )
		{
			return ( errorCode + 402653184 + 56098816 ) ;
		}
		
		// エラーコードからエラー数値を作り、セットする
		private void SetLastError( int errorCode )
		{
			lastError = GetLastError( errorCode ) ;
		}
	}
}
