/*
 * Builds an InformationBaseViewManagerImpl from a view manager element. ParserUtilEx collects the
 * top view manager and the shared managers that the element names. The new manager is given the
 * document and, if one is found, an online mode manager, and is then stored in the document under
 * keyname.
 */
using System.Xml;
using System.Collections;
using MEXE02CommonLib;

namespace VT1Lib
{
    public class InformationBaseViewManagerParserImpl : ViewManagerParserImpl
    {
        protected BaseViewManagerImpl baseViewMan;

        public InformationBaseViewManagerParserImpl() { }

        public override object GetParseSynsesisObject() { return baseViewMan; }
        protected override bool ParseCreateViewMan(XmlElement element)
        {
            IViewManager topViewMan = null;
            object resMan = null;
            object vdataMan = null;
            object dataMan = null;
            object viewManList = null;
            object locMan = null;

            ParserUtilEx util = new ParserUtilEx(doc);
            // All six objects come back untyped and are cast below, so a named object of the wrong
            // type throws InvalidCastException.
            bool ret = util.GetViewObj(element, out topViewMan, out resMan, out vdataMan, out dataMan, out viewManList, out locMan);
            if (!ret)
            {
                lastError = util.LastError;
                return ret;
            }

            baseViewMan = new InformationBaseViewManagerImpl(keyname, topViewMan, (ResourceManager)resMan, (CmdViewDataManager)vdataMan, (CmdDataManagerImpl)dataMan, (Hashtable)viewManList, (PartsViewLocationManager)locMan);
            baseViewMan.SetDocument(doc);

            string omName = element.GetAttribute("onlinemodemanname");
            IOnlineModeManager om = (IOnlineModeManager)doc.GetProperty(omName);
            // Attached only when the lookup by the onlinemodemanname attribute returns an object.
            if (om != null)
            {
                baseViewMan.SetOnlineModeManager(om);
            }

            ret = doc.SetProperty(keyname, baseViewMan);
            if (!ret)
            {
                lastError = ((ILastError)doc).LastError;
                return ret;
            }
            // Without a top view manager, this manager becomes a top-level view manager of the
            // document, and its property is set again after that registration.
            if (topViewMan == null)
            {
                ret = doc.AddViewManager(keyname, (IViewManager)baseViewMan);
                if (!ret)
                {
                    lastError = ((ILastError)doc).LastError;
                    return ret;
                }
                ret = doc.SetProperty(keyname, baseViewMan);
                if (!ret)
                {
                    lastError = ((ILastError)doc).LastError;
                    return ret;
                }
            }
            return true;
        }
        private int GetLastError(int errorCode) { return errorCode + 0x19E80000; }
        private void SetLastError(int errorCode) { lastError = GetLastError(errorCode); }
    }

}
