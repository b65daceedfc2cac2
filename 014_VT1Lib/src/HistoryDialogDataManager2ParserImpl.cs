/*
 * Parses the XML for a history dialog data manager. Parse wraps the data manager named by
 * "dataman" in a new HistoryDialogDataManager, registers it in the document under "keyname", and
 * then passes the element to the base parser. Child handlers attach view logics to that object:
 * "code" and "codehistory" add update logics, "codecouse" and "codemeasures" add initialize
 * logics, and "historycmd" adds command keys to the history logic made by the latest
 * "codehistory". SetDocument must be called before Parse, and Parse must run before any handler,
 * because the handlers use doc, dataMan and historyDlgDataMan.
 */
using System;
using System.Xml;
using System.Windows.Forms;
using MEXE02CommonLib;

namespace VT1Lib {
    /// <summary>
    /// 履歴表示データ管理 パーサークラス
    /// 履歴表示データ管理のXMLドキュメントの解析を行います
    /// </summary>
    public class HistoryDialogDataManager2ParserImpl : ParserImpl, IDocumentSetter {
        // XMLドキュメント
        protected IDocument doc = null;
        protected HistoryDialogDataManager historyDlgDataMan = null;
		protected CmdDataManagerImpl dataMan = null; 
		/// <summary>
		/// Set by ParseCodeHistory and read by ParseHistoryCmd, so each historycmd element depends
		/// on a codehistory element having been handled first.
		/// </summary>
		protected CodeHistoryViewLogic2Impl codeHistoryViewLgc = null;

		/// <summary>
        /// コンストラクタ。
        /// 履歴表示データ管理のパーサを生成します
        /// </summary>
        public HistoryDialogDataManager2ParserImpl() {
			this.parseElementTable.Add("code",new ParseElement(this.ParseCode));
			this.parseElementTable.Add("codehistory",new ParseElement(this.ParseCodeHistory));
			this.parseElementTable.Add("historycmd",new ParseElement(this.ParseHistoryCmd));
			this.parseElementTable.Add("codecouse",new ParseElement(this.ParseCodeCouse));
			this.parseElementTable.Add("codemeasures",new ParseElement(this.ParseCodeMeasures));
        }

        public void SetDocument( IDocument doc ) {
            this.doc = doc;
            this.xmlRootPath = doc.XmlRootPath;
        }

		public override bool Parse( XmlElement element ) {
            // Cleared first so that a successful run leaves 0 even after an earlier failure.
            lastError = 0;

            //XMLドキュメントから必要な属性情報を取得する
            string datamanky = element.GetAttribute( "dataman" );
            string keyname = element.GetAttribute( "keyname" );
            // Both attributes are required, since GetAttribute gives "" for a missing one; failure
            // sets error 290, which is lastError 0x19300122.
            if( datamanky.Equals ( "" ) ||
				keyname.Equals ( "" ) ){
				SetLastError ( 290 );
				return false;
            }
			
			//データ管理本体を取得する
			dataMan = ( CmdDataManagerImpl )this.doc.GetProperty ( datamanky );
			this.historyDlgDataMan = new HistoryDialogDataManager ( dataMan );


			// The new data manager is registered before base.Parse, so it is already in the
			// document under keyname while child elements are handled. On failure the document's
			// own error code is passed through.
			bool bRet = this.doc.SetProperty( keyname, this.historyDlgDataMan );
			if( bRet == false ) {
				lastError = this.doc.LastError;
				return bRet;
			}

            //パーサごとにドキュメント情報を取得するため、ここで生成
            this.util = new ParserUtil ( this.doc );


			bRet = base.Parse( element );
			return bRet;
        }


		public override object GetParseSynsesisObject() {
			return this.historyDlgDataMan;
		}

		protected virtual bool ParseCode( XmlElement element ) {
			string keyname = element.GetAttribute( "keyname" );
			string cmdky = element.GetAttribute ( "commandky" );
			string codeKy = element.GetAttribute ( "codeman" );

			if ( keyname.Equals("") ||  cmdky.Equals("")  ||  codeKy.Equals("") ) {
				SetLastError ( 290 );
				return false;
			}

			object objCodeMan = this.doc.GetProperty ( codeKy );
			// Fails with 393 (lastError 0x19300189) when nothing is stored under the codeman key.
			if ( objCodeMan == null ) {
				SetLastError ( 393 );
				return false;
			}

			CodeManager codeMan = ( CodeManager )objCodeMan;
			CodeViewLogicImpl updateLogic = new CodeViewLogicImpl ( cmdky, codeMan);
			// The logic receives the data manager that Parse looked up, so Parse must have run
			// before this handler.
			updateLogic.SetDataManager( dataMan );

			// Registered as an update logic under this element's keyname.
			historyDlgDataMan.AddUpdateLogic( keyname, updateLogic );

			return true;
		}

		protected virtual bool ParseCodeHistory( XmlElement element ) {
			string keyname = element.GetAttribute ( "keyname" );
			string codeKy = element.GetAttribute ( "codeman" );

			if ( keyname.Equals("") ||  codeKy.Equals("") ) {
				SetLastError ( 290 );
				return false;
			}


			CodeManager codeMan = ( CodeManager )this.doc.GetProperty ( codeKy );
			this.codeHistoryViewLgc = new CodeHistoryViewLogic2Impl ( dataMan, historyDlgDataMan, codeMan );

			this.historyDlgDataMan.AddUpdateLogic( keyname, codeHistoryViewLgc );


			// base.Parse runs on the codehistory element itself, so its historycmd children can
			// reach ParseHistoryCmd after codeHistoryViewLgc has been set.
			bool ret = base.Parse( element );
			return ret;

		}

		protected virtual bool ParseHistoryCmd( XmlElement element ) {
			string cmdKy = element.GetAttribute ( "commandky" );

			if ( cmdKy .Equals("") ) {
				SetLastError ( 290 );
				return false;
			}


			this.codeHistoryViewLgc.AddCmdKey ( cmdKy );

			return true;
		}


		protected virtual bool ParseCodeCouse( XmlElement element ) {
			string keyname = element.GetAttribute ( "keyname" );

			if ( keyname.Equals("") ) {
				SetLastError ( 290 );
				return false;
			}

			CodeCauseViewLogicImpl updateLogic = new CodeCauseViewLogicImpl ( historyDlgDataMan );
			// Registered as an initialize logic, not an update logic, under its keyname.
			this.historyDlgDataMan.AddInitializeLogic( keyname, updateLogic );

			return true;
		}

		protected virtual bool ParseCodeMeasures( XmlElement element ) {
			string keyname = element.GetAttribute ( "keyname" );

			if ( keyname.Equals("") ) {
				SetLastError ( 290 );
				return false;
			}

			CodeMeasuresViewLogicImpl updateLogic = new CodeMeasuresViewLogicImpl ( historyDlgDataMan );
			this.historyDlgDataMan.AddInitializeLogic( keyname, updateLogic );

			return true;
		}



		private const int libFacilitycode = 0x18000000;
		private const int modeFacilitycode = 0x01300000;
		/// <summary>
		/// The result is the sum of the local code and both facility constants.
		/// </summary>
		private int GetLastError( int errorCode ) {
			return errorCode + libFacilitycode + modeFacilitycode; 
		}
		private void SetLastError( int errorCode ) {
			lastError = GetLastError ( errorCode );
		}

    }

}
