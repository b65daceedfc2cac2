/*
 * Parses a protocol XML element into a protocol manager and registers it with the application
 * under the element's keyname. The manager is bound to the application's port manager and to the
 * command queue manager named by cmdqueuename. SetApplication must run before Parse, because Parse
 * uses the application for lookups and registration. When a manager with that key already exists,
 * Parse returns true without reading the rest of the element.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace VTCommonLib
{
    /// <summary>
    /// Application送信プロトコルパーサクラス
    /// </summary>
    public class AppProtocolManager1ParserImpl 
        : ProtocolManager1ParserImpl
        , IApplicationSetter
    {
        protected IApplication app;

        public AppProtocolManager1ParserImpl()
        {
        }

        public void SetApplication(IApplication appMan)
        {
            app = appMan;
            xmlRootPath = app.XmlRootPath;
        }

        public override bool Parse(XmlElement element)
        {
            bool ret = true;
            lastError = (int)VTCOMMON_ERROR.OK;

            // Check Element Name
            if (element.Name != "protocol")
            {
                SetLastError((int)VTCOMMON_ERROR.APPLICATION_BAD_XMLFILE_STRUCTURE);

                return false;
            }

            // Check KeyName
            string key = element.GetAttribute("keyname");
            // GetAttribute returns an empty string for a missing attribute, so this test catches
            // both an absent and an empty keyname. SetLastError stores code 290 as 0x14000122.
            if (key.Equals(""))
            {
                SetLastError(290);

                return false;
            }

            // Check ProtocolManager
            if(app.GetProtocolManager(key) == null)
            {
                // Get CommandQueueManager Name
                string comQueName = element.GetAttribute("cmdqueuename");
                if (comQueName.Equals(""))
                {
                    SetLastError(290);

                    return false;
                }

                IPortManager portMan = app.PortManager;
                CommandQueueManager1Impl comQueManager = (CommandQueueManager1Impl)app.GetCommandQueueManager(comQueName);
                IProtocolManager proManager = new ProtocolManager1Impl(portMan, comQueManager);

                // Registration happens before base.Parse, so the manager stays registered even if
                // the rest of the element fails to parse.
                app.AddProtocolManager(key, proManager);

                protocolManager = proManager;
                util = new ParserUtil(app);

                ret = base.Parse(element);
            }

            return ret;
        }

        private int GetLastError(int errorCode)
        {
            return errorCode + 0x14000000;
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
