/*
 * Parses the XML for a history dialog data manager whose history logic groups its command keys.
 * Parse wraps the data manager named by "dataman" in a new HistoryDialogDataManager, registers it
 * in the document under "keyname", and then passes the element to the base parser. Child handlers
 * attach logics to that object: "code" and "codehistory" add update logics, and "codecouse" and
 * "codemeasures" add initialize logics. "historycmd" adds a group number and command key to the
 * current history logic, and a codehistory element is accepted only if it ends up with exactly
 * three command entries. SetDocument must be called before Parse, and Parse before any handler.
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
    public class HistoryDialogDataManager3ParserImpl : ParserImpl, IDocumentSetter {
        // XMLドキュメント
        protected IDocument doc = null;
        protected HistoryDialogDataManager historyDlgDataMan = null;
		protected CmdDataManagerImpl dataMan = null; 
		/// <summary>
		/// Set by ParseCodeHistory and filled by ParseHistoryCmd, so historycmd elements depend on
		/// a codehistory element having been handled first.
		/// </summary>
		protected CodeHistoryViewLogic3Impl codeHistoryViewLgc = null;

		/// <summary>
        /// コンストラクタ。
        /// 履歴表示データ管理のパーサを生成します
        /// </summary>
        public HistoryDialogDataManager3ParserImpl() {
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
            // sets error 290, which is lastError 0x193C0122.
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
			// error code is passed through.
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
			// Fails with 393 (lastError 0x193C0189) when nothing is stored under the codeman key.
			if ( objCodeMan == null ) {
				SetLastError ( 393 );
				return false;
			}

			CodeManager codeMan = ( CodeManager )objCodeMan;
			CodeViewLogicImpl updateLogic = new CodeViewLogicImpl ( cmdky, codeMan);
			// The logic receives the data manager that Parse looked up, so Parse must come first.
			updateLogic.SetDataManager( dataMan );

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
			this.codeHistoryViewLgc = new CodeHistoryViewLogic3Impl ( dataMan, historyDlgDataMan, codeMan );
			// The history logic is registered as an update logic before its children are parsed.
			this.historyDlgDataMan.AddUpdateLogic( keyname, codeHistoryViewLgc );


			// base.Parse runs on this codehistory element, so its historycmd children can add
			// command keys to codeHistoryViewLgc before the count check below.
			bool ret = base.Parse( element );

			// The logic must hold exactly three command entries after its children are handled;
			// any other count fails with 290. This check runs even when base.Parse has already
			// failed, and then replaces that error code.
			if ( codeHistoryViewLgc.CommandArrayCount != 3 ) {
				SetLastError ( 290 );
				return false;
			}
			
			return ret;

		}

		protected virtual bool ParseHistoryCmd( XmlElement element ) {
			string groupno = element.GetAttribute ( "groupno" );
			string cmdKy = element.GetAttribute ( "commandky" );

			// Both groupno and commandky are required; the group number is passed on as text
			// without being parsed.
			if ( groupno.Equals("") || cmdKy .Equals("") ) {
				SetLastError ( 290 );
				return false;
			}


			this.codeHistoryViewLgc.AddCmdKey ( groupno, cmdKy );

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
		private const int modeFacilitycode = 0x013C0000;
		/// <summary>
		/// Sums the local code and both facility constants, for example 393 + 0x18000000 +
		/// 0x013C0000 = 0x193C0189.
		/// </summary>
		private int GetLastError( int errorCode ) {
			return errorCode + libFacilitycode + modeFacilitycode; 
		}
		private void SetLastError( int errorCode ) {
			lastError = GetLastError ( errorCode );
		}

    }

}
