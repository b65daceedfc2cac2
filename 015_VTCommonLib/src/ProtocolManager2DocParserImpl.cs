/*
 * Document-level counterpart of the application parser. For a protocol element it builds a
 * ProtocolManager2Impl from the application's port manager and a command queue stored as a
 * document property, and attaches the document to it. It stores the manager as the document
 * property keyname, then parses the children into it. SetDocument must be called before Parse.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace VTCommonLib
{
    public class ProtocolManager2DocParserImpl : ProtocolManager2BaseParserImpl, IDocumentSetter
    {
		protected IDocument doc;

        public ProtocolManager2DocParserImpl()
        {

        }

		public void SetDocument(IDocument doc)
		{
			this.doc = (IDocument)doc;
			this.xmlRootPath = doc.XmlRootPath;
		}

        public override bool Parse(XmlElement element)
        {
			bool result = true;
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

			// When a property already exists under keyname, creation and child parsing are skipped
			// and the method returns true.
			if (doc.GetProperty(keyname) == null)
			{
				string cmdQueueManagerName = element.GetAttribute("cmdqueuename");
				if (cmdQueueManagerName.Equals(""))
				{
					SetLastError(290);
					return false;
				}

				IPortManager portManager = doc.Series.Application.PortManager;
				CommandQueueManager1Impl cmdQueueManager = (CommandQueueManager1Impl)doc.GetProperty(cmdQueueManagerName);
				ProtocolManager2Impl protocolManager = new ProtocolManager2Impl(portManager, cmdQueueManager);
				((IDocumentSetter)protocolManager).SetDocument(doc);
				result = doc.SetProperty(keyname, protocolManager);
				if (!result)
				{
					// A rejected property store reports the document's own error code, read
					// through ILastError.
					lastError = ((ILastError)doc).LastError;
					return result;
				}

				this.protocolManager = protocolManager;
				this.util = new ParserUtil(doc);
				result = base.Parse(element);
			}

			return result;
        }

		private int GetLastError(int errorCode)
        {
            return errorCode + 0x14000000 + 0x240000;
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
