/*
 * Creates the history display view manager described by an XML element and applies its wait
 * parameters. ParseCreateViewMan gets the resource, view data and data managers from
 * util.GetViewObj, casts them into a HistoryDialogManagerImpl, and registers that object in the
 * document under keyname. The "viewwaitparam" entry routes its element to ParseViewWaitParam,
 * which parses four integers and passes them to the same object. historyDlgMan therefore has to be
 * created before the wait parameters are handled.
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
    public class HistoryDialogManagerParserImpl : ViewManagerParserImpl {

        /// <summary>
        /// Null until ParseCreateViewMan runs; GetParseSynsesisObject returns this same object.
        /// </summary>
        protected HistoryDialogManagerImpl historyDlgMan = null;
        
        public HistoryDialogManagerParserImpl() {
            this.parseElementTable.Add("viewwaitparam", new ParseElement(this.ParseViewWaitParam));
        }

        public override bool Parse( System.Xml.XmlElement element ) {
            
            return base.Parse ( element );
        }

        public override object GetParseSynsesisObject() {
            return this.historyDlgMan;
        }

        protected override bool ParseCreateViewMan( XmlElement element ) {
            
            IViewManager iViewMan = null;
            object objRsrcMan = null, objViewDataMan = null, objDataMan = null;

            if( this.util.GetViewObj(
                    element,
                    out iViewMan, out objRsrcMan, out objViewDataMan, out objDataMan ) == false )
            {
                // The error code from util is passed through as it is, without this class's
                // facility constants.
                this.lastError = this.util.LastError;
                return false;
            }

            //ビューマネージャの生成
            this.historyDlgMan = new HistoryDialogManagerImpl(
                this.keyname,
                ( ResourceManager )objRsrcMan,
                ( HistoryDialogDataManager )objViewDataMan,
                ( CmdDataManagerImpl )objDataMan
            );
            // The document is attached before SetProperty, so the manager already has it when it
            // is registered under keyname.
            this.historyDlgMan.SetDocument( this.doc );

            // ドキュメントに登録
            if( this.doc.SetProperty ( this.keyname, this.historyDlgMan ) == false ) {
                this.lastError = this.doc.LastError;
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
            // required; any one absent gives error 290, which is lastError 0x185A0122.
            if( strCycle.Equals ( "" ) ||
                strCnt.Equals ( "" )   ||
                strMaxCnt.Equals ( "" )   ||
                strMargin.Equals ( "" ) )
            {
                this.SetLastError ( 290 );
                return false;
            }
            // The catch covers int.Parse format and overflow errors (for example margin="-" or a
            // value beyond int.MaxValue) and anything SetViewWaitParameter throws, and maps them
            // all to 290.
            try {
                int nCycle = int.Parse ( strCycle );
                int nCnt = int.Parse ( strCnt );
                int nMargin = int.Parse ( strMargin );
                int nMaxCnt = int.Parse ( strMaxCnt );
                               
                // The handler's result is whatever SetViewWaitParameter returns; historyDlgMan
                // must already exist.
                return this.historyDlgMan.SetViewWaitParameter( nCycle, nCnt, nMargin, nMaxCnt);

            }
            catch {
                this.SetLastError ( 290 );
                return false;
            }
        }

        private const int libFacilitycode = 0x18000000;
        private const int modeFacilitycode = 0x005A0000;
        /// <summary>
        /// Adds the local code to both facility constants: 290 + 0x18000000 + 0x005A0000 =
        /// 0x185A0122.
        /// </summary>
        private int GetLastError( int errorCode ) {
            return errorCode + libFacilitycode + modeFacilitycode;
        }
        private void SetLastError( int errorCode ) {
            lastError = GetLastError ( errorCode );
        }

    }

}
