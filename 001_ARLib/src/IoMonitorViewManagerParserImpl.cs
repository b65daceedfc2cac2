/*
 * Builds an IoMonitorViewManagerImpl from an XML element, gives it the document and, if one is
 * found, an online mode manager, and stores it in the document under its key name. It uses the
 * keyname, doc, util and lastError members from the base parser. GetParseSynsesisObject then
 * returns the built manager.
 */
using System.Xml;
using MEXE02CommonLib;
using VT1Lib;

namespace ARLib
{
    /// <summary>
    /// Summary description for IO monitor view manager parser.
    /// </summary>
    public class IoMonitorViewManagerParserImpl:ViewManagerParserImpl
    {
        protected IoMonitorViewManagerImpl ioMonitorViewMan = null;

        public IoMonitorViewManagerParserImpl()
            : base()
        {
        }

        /// <summary>
        /// Null until ParseCreateViewMan has created the manager.
        /// </summary>
        public override object GetParseSynsesisObject()
        {
            return ioMonitorViewMan;
        }

        protected override bool ParseCreateViewMan( XmlElement element )
        {
            IViewManager topViewMan = null;
            object resObj = null;
            object vdataObj = null;
            object dataObj = null;

            // Gets the top view manager and three manager objects from the element; the casts
            // below expect a ResourceManager, a CmdViewDataManager and a CmdDataManagerImpl.
            bool ret = util.GetViewObj( element,
                                        out topViewMan,
                                        out resObj,
                                        out vdataObj,
                                        out dataObj );
            if( !ret )
            {
                lastError = util.LastError;
                return false;
            }

            ioMonitorViewMan = new IoMonitorViewManagerImpl( keyname,
                                                      topViewMan,
											 (ResourceManager)resObj,
											 (CmdViewDataManager)vdataObj,
											 (CmdDataManagerImpl)dataObj);
            ioMonitorViewMan.SetDocument(doc);

            // The attribute names a document property; if the lookup returns null, no online mode
            // manager is attached.
            string onlineModeManName = element.GetAttribute("onlinemodemanname");
            IOnlineModeManager onlineModeMan =
                (IOnlineModeManager)doc.GetProperty(onlineModeManName);
            if( onlineModeMan != null )
            {
                ioMonitorViewMan.SetOnlineModeManager(onlineModeMan);
            }

            ret = doc.SetProperty(keyname,ioMonitorViewMan);
            if( !ret )
            {
                lastError = doc.LastError;
                return ret;
            }

            // Only a manager with no top view manager is added to the document as a view manager
            // itself; after that the property is stored again under the same key.
            if (topViewMan == null)
            {
                ret = doc.AddViewManager(keyname, ioMonitorViewMan);
                if( !ret )
                {
                    lastError = doc.LastError;
                    return ret;
                }
                ret = doc.SetProperty(keyname,ioMonitorViewMan);
                if( !ret )
                {
                    lastError = doc.LastError;
                    return ret;
                }
            }

			return true;
        }

        private int GetLastError(int errorCode)
        {
            return (0x20000000 +
                    0x20000 +
                    errorCode);
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
