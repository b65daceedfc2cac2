/*
 * Builds a history display view manager from XML configuration and applies its wait parameters to
 * it. ParseCreateViewMan gets the resource, view data and data managers through util.GetViewObj,
 * casts them into a new HistoryDialogManagerImpl, and registers that object in the document under
 * keyname. ParseViewWaitParam is reached through the "viewwaitparam" entry and passes four
 * integers to that same object. Because historyDlgMan is shared between the two, the wait
 * parameters can only be applied after the view manager has been created.
 */
using System;
using System.Xml;
using System.Windows.Forms;
using MEXE02CommonLib;
using AxMSFlexGridLib;

namespace VT1Lib {
    /// <summary>
    /// 履歴表示ビューマネージャ パーサークラス
    /// 履歴表示結果ビューマネージャのXMLドキュメントの解析を行います
    /// </summary>
    public class HistoryDialog3ManagerParserImpl : ViewManagerParserImpl {

        /// <summary>
        /// Set only by ParseCreateViewMan and null until then; it is also what
        /// GetParseSynsesisObject returns.
        /// </summary>
        protected HistoryDialogManagerImpl historyDlgMan = null;
        
        public HistoryDialog3ManagerParserImpl() {
            this.parseElementTable.Add("viewwaitparam", new ParseElement(ParseViewWaitParam));
        }

        public override bool Parse( System.Xml.XmlElement element ) {
            
            return base.Parse ( element );
        }

        public override object GetParseSynsesisObject() {
            return historyDlgMan;
        }

        protected override bool ParseCreateViewMan( XmlElement element ) {
            
            IViewManager iViewMan = null;
            object objRsrcMan = null, objViewDataMan = null, objDataMan = null;

            if( util.GetViewObj(
                    element,
                    out iViewMan, out objRsrcMan, out objViewDataMan, out objDataMan ) == false )
            {
                // util's error code is passed through unchanged instead of being composed from
                // this class's facility constants.
                lastError = util.LastError;
                return false;
            }

            //ビューマネージャの生成
            historyDlgMan = new HistoryDialogManagerImpl(
                keyname,
                ( ResourceManager )objRsrcMan,
                ( HistoryDialogDataManager )objViewDataMan,
                ( CmdDataManagerImpl )objDataMan
            );
            // The document is attached before SetProperty, so the manager already holds it when it
            // is registered under keyname.
            historyDlgMan.SetDocument( doc );

            // ドキュメントに登録
            if( doc.SetProperty ( keyname, historyDlgMan ) == false ) {
                lastError = doc.LastError;
                return false;
            }

            return true;
        }

        /// <summary>
        /// 履歴表示(尾通監視)ダイアログの設定値解析メソッド。
        /// </summary>
        /// <param name="element">設定値を記載したエレメント。</param>
        /// <returns>判定結果。</returns>
        protected virtual bool ParseViewWaitParam( XmlElement element ) {

            string strCycle = element.GetAttribute ( "cycle" );
            string strCnt = element.GetAttribute ( "cnt" );
            string strMargin = element.GetAttribute ( "margin" );
            string strMaxCnt = element.GetAttribute ( "maxcnt" );
            
            // GetAttribute returns "" for a missing attribute, so all four attributes are
            // required; any one absent gives error 290, which becomes lastError 0x193B0122.
            if( strCycle.Equals ( "" ) ||
                strCnt.Equals ( "" )   ||
                strMaxCnt.Equals ( "" )   ||
                strMargin.Equals ( "" ) )
            {
                SetLastError ( 290 );
                return false;
            }
            // The catch covers int.Parse format and overflow errors (for example cycle="10s", or a
            // value past int.MaxValue) and anything SetViewWaitParameter throws, and maps them all
            // to 290.
            try {
                int nCycle = int.Parse ( strCycle );
                int nCnt = int.Parse ( strCnt );
                int nMargin = int.Parse ( strMargin );
                int nMaxCnt = int.Parse ( strMaxCnt );
                               
                // SetViewWaitParameter's result becomes this handler's result; historyDlgMan must
                // already have been set by ParseCreateViewMan.
                return historyDlgMan.SetViewWaitParameter( nCycle, nCnt, nMargin, nMaxCnt);

            }
            catch {
                SetLastError ( 290 );
                return false;
            }
        }

        private const int libFacilitycode = 0x18000000;
        private const int modeFacilitycode = 0x013B0000;
        /// <summary>
        /// Error values are formed by adding the local code to both facility constants: 290 +
        /// 0x18000000 + 0x013B0000 = 0x193B0122.
        /// </summary>
        private int GetLastError( int errorCode ) {
            return errorCode + libFacilitycode + modeFacilitycode;
        }
        private void SetLastError( int errorCode ) {
            lastError = GetLastError ( errorCode );
        }

    }

}
