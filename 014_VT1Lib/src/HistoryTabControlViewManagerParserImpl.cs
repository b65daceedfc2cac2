/*
 * Handles a view manager element. It gathers the objects the element refers to and builds a
 * HistoryTabControlViewManagerImpl with an optional axis bank manager. It attaches an optional
 * online mode manager and registers the result in the document. A manager with no top view manager
 * is also added to the document's list of view managers. Error codes from ParserUtilEx and from
 * the document are copied unchanged into lastError.
 */
namespace VT1Lib
{
    using System.Collections;
    using System.Xml;
    using MEXE02CommonLib;
    
	/// <summary>
	/// <br>Class Name   : VT1Lib.HistoryTabControlViewManagerParserImpl</br>
	/// <br>Note         : HistoryTabControlViewManagerパーサーの実装クラスです。</br>
	/// <br>Date         : 2007.9.7</br>
	/// </summary>
    public class HistoryTabControlViewManagerParserImpl : HistoryViewManagerParserImpl
    {
        #region Constructor

        public HistoryTabControlViewManagerParserImpl() 
        {

        }

        #endregion Constructor

        #region class HistoryTabControlViewManagerParserImpl Methods

        /// <summary>
        /// ViewManagerを作成してDocumentに配置
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        protected override bool ParseCreateViewMan(XmlElement element)
        {
            // トップViewManagerがあれば取得
            IViewManager topViewMan = null;
          
            // ResourceManagerがあれば取得
            object resMan = null;

            // ViewModelViewDataManagerがあれば取得
            object vdataMan;
            object dataMan1;

            // オブジェクト一覧を取得
            object viewManList;

            // パーツ配置マネージャを取得
            object locMan;

            object onlineModeMan;

            ParserUtilEx util = new ParserUtilEx( doc);
            // GetViewObj fills the six out values from the element. On failure its error code is
            // used as it is.
            bool ret = util.GetViewObj(element, out topViewMan, out resMan, out vdataMan, out dataMan1, out viewManList, out locMan);
            if (ret == false)
            {
                // LastError変更なし
                this.lastError = util.LastError;
                return ret;
            }

            // axisbankmanを取得
            string axisBankManStr = element.GetAttribute("axisbankman");
            // The axis bank manager is looked up by the "axisbankman" attribute. If the lookup
            // gives null, the view manager attaches no tab Selecting check.
            AxisBankInfoManagerImpl axisBankInfoManager = (AxisBankInfoManagerImpl)doc.GetProperty(axisBankManStr);
            
            // HistoryTabControlViewManagerImpl
            this.baseViewMan = new HistoryTabControlViewManagerImpl(this.keyname, topViewMan, (ResourceManager)resMan, (CmdViewDataManager)vdataMan,
                (CmdDataManagerImpl)dataMan1, (Hashtable)viewManList, (PartsViewLocationManager)locMan, axisBankInfoManager);
            // The document is given to the manager before anything is registered.
            this.baseViewMan.SetDocument(doc);

            string onlineModeMaanStr = element.GetAttribute("onlinemodemanname");
            onlineModeMan = doc.GetProperty(onlineModeMaanStr);
            
            // The online mode manager is optional and is attached only when the lookup returns an
            // object.
            if (onlineModeMan != null)
            {
                this.baseViewMan.SetOnlineModeManager((IOnlineModeManager)onlineModeMan);
            }

            // Documentの登録マネージャに、ViewManagerをセットする（キー名は、[aaa.xml]内の"<viewmanager keyname="mmm">"のmmm）
            ret = doc.SetProperty(this.keyname, this.baseViewMan);
            if (ret == false)
            {
                // LastError変更なし
                this.lastError = doc.LastError;
                return ret;
            }

            // A manager with no top view manager is also added to the document's view manager
            // list. SetProperty is then called again with the same key and object.
            if (topViewMan == null)
            {
                ret = doc.AddViewManager(this.keyname, this.baseViewMan);
                if (ret == false)
                {
                    // LastError変更なし
                    this.lastError = doc.LastError;
                    return ret;
                }
                ret = doc.SetProperty(this.keyname, this.baseViewMan);
                if (ret == false)
                {
                    // LastError変更なし
                    this.lastError = doc.LastError;
                    return ret;
                }
            }

            return true;
        }
        #endregion HistoryTabControlViewManagerParserImpl Methods

        #region LastError Members

        /// <summary>
        /// 指定のエラーコードをMEXEのエラーに変更します
        /// </summary>
        private int GetLastError(int errorCode)
        {
            // Adds the local code to two fixed constants. For example, 290 becomes 290 + 402653184
            // + 57933824.
            return (errorCode + 402653184 + 57933824);
        }
        /// <summary>
        /// MEXEエラーコードをセットします
        /// </summary>
        /// <param name="errorCode"></param>
        private void SetLastError(int errorCode)
        {
            this.lastError = this.GetLastError( errorCode);
        }

        #endregion
    }
}
