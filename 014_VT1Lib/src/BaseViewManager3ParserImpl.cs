/*
 * Builds a BaseViewManager3Impl from an XML element. The view objects come from
 * ParserUtilEx.GetViewObj. The parser gives the manager the document and, if one is found, an
 * online-mode manager. It then stores the manager as a document property under keyname. A manager
 * with no parent view manager is also registered as a view manager in the document.
 */
using System.Collections;
using MEXE02CommonLib;
using System.Xml;

namespace VT1Lib
{
    public class BaseViewManager3ParserImpl : ViewManagerParserImpl
	{
        /// <summary>
        /// Manager built by ParseCreateViewMan. It is returned as the parse result.
        /// </summary>
        protected BaseViewManager3Impl baseViewMan;

        public BaseViewManager3ParserImpl() : base() {; }
		
        public override object GetParseSynsesisObject()
        {
            return baseViewMan;
        }

        protected override bool ParseCreateViewMan(XmlElement element) 
        {
            IViewManager topViewMan = null;
            object resMan = null;
            object vdataMan = null;
            object dataMan = null;
            object viewPartsTbl = null;
            object locMan = null;

            ParserUtilEx util = new ParserUtilEx(doc);

            // GetViewObj fills the parent view manager and five view objects. On failure, its
            // error code is passed through unchanged.
            bool ret = util.GetViewObj(element, out topViewMan, out resMan, out vdataMan, out dataMan, out viewPartsTbl, out locMan);
            if (!ret)
            {
                lastError = util.LastError;
                return (ret);
            }

            // The casts throw if GetViewObj returned objects of other types.
            baseViewMan = new BaseViewManager3Impl(keyname, topViewMan, (ResourceManager)resMan, (CmdViewDataManager)vdataMan, (CmdDataManagerImpl)dataMan, (Hashtable)viewPartsTbl, (PartsViewLocationManager)locMan);

            baseViewMan.SetDocument(doc);   // 拡張ビューマネージャを作る時はここでやらないでくれ 「ViewNodeパーサーを見てくれ」

            // Onlineモードマネージャを取得してViewMan渡す
            string onlineManName = element.GetAttribute("onlinemodemanname");
            // There is no default name here. An absent attribute looks up the empty string, and
            // the manager is attached only when the lookup gives a non-null value.
            IOnlineModeManager onlineMan = (IOnlineModeManager)doc.GetProperty(onlineManName);
            if (onlineMan != null)
            {
                baseViewMan.SetOnlineModeManager(onlineMan);
            }

            ret = doc.SetProperty(keyname, baseViewMan);
            if (!ret)
            {
                lastError = ((ILastError)doc).LastError;
                return (ret);
            }

            // A null parent view manager marks this manager as top-level, so the document
            // registers it as a view manager.
            if (topViewMan == null)
            {
                ret = doc.AddViewManager(keyname, baseViewMan);
                if (!ret)
                {
                    lastError = ((ILastError)doc).LastError;
                    return (ret);
                }

                ret = doc.SetProperty(keyname, baseViewMan);
                if (!ret)
                {
                    lastError = ((ILastError)doc).LastError;
                    return (ret);
                }
            }

            return true;
        }

        #region Private Method

        private int GetLastError(int errorCode)
        {
            // Local codes get the offset 0x19D70000.
            return errorCode + 0x18000000 + 0x1D70000;
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        } 
        #endregion
    }
}
