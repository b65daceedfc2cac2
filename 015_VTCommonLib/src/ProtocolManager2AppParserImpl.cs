/*
 * Application-level protocol parser. For a protocol element it creates a ProtocolManager2Impl tied
 * to the application's port manager and a named command queue, and registers it under keyname. It
 * then lets the base class parse the children into that manager. SetApplication must be called
 * first, because Parse uses app and the inherited xmlRootPath.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace VTCommonLib
{
    public class ProtocolManager2AppParserImpl : ProtocolManager2BaseParserImpl, IApplicationSetter
    {
		protected IApplication app;

		#region パブリック メソッド

        public ProtocolManager2AppParserImpl()
        {

        }

		public void SetApplication(IApplication app)
		{
			this.app = (IApplication)app;
			this.xmlRootPath = app.XmlRootPath;
		}

        public override bool Parse(XmlElement element)
        {
			lastError = 0;

			if (element.Name != "protocol")
			{
				SetLastError(289);
				return false;
			}

			string keyname = element.GetAttribute("keyname");
			if (keyname.Equals(""))
			{
				SetLastError(290);
				return false;
			}

			bool result = true;
			// When a manager is already registered under keyname, its children are not parsed, and
			// the method still returns true.
			if (app.GetProtocolManager(keyname) == null)
			{
				string cmdQueueManagerName = element.GetAttribute("cmdqueuename");
				if (cmdQueueManagerName.Equals(""))
				{
					SetLastError(290);
					return false;
				}

				IPortManager portManager = app.PortManager;
				CommandQueueManager1Impl cmdQueueManager = (CommandQueueManager1Impl)app.GetCommandQueueManager(cmdQueueManagerName);
				ProtocolManager2Impl protocolManager = new ProtocolManager2Impl(portManager, cmdQueueManager);
				app.AddProtocolManager(keyname, protocolManager);

				// Both fields must be set before base.Parse, because the child handlers write to
				// protocolManager and parse hex values through util.
				this.protocolManager = protocolManager;
				this.util = new ParserUtil(app);

				result = base.Parse(element);
			}

			return result;
        }

		#endregion // パブリック メソッド

		#region プライベート メソッド

        private int GetLastError(int errorCode)
        {
            return errorCode + 0x14000000 + 0x230000;
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }

		#endregion
	}
}
