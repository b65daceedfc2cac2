/*
 * Builds a multi-bank protocol manager from a protocol element and stores it as a document
 * property under the element's keyname. SetDocument must be called first, because Parse reads doc
 * and the inherited xmlRootPath comes from it. If the property already exists, Parse returns true
 * without parsing the element's children. Otherwise it builds the manager from the application's
 * port manager and the command queue manager named by cmdqueuename, stores it, creates the
 * ParserUtil and then runs the base parse.
 */
using System;
using MEXE02CommonLib;
using System.Xml;

namespace VTCommonLib
{
    public class ProtocolManager2MultiBankSupportDocParserImpl : ProtocolManager2MultiBankSupportBaseParserImpl, IDocumentSetter
    {
        protected IDocument doc;

        public ProtocolManager2MultiBankSupportDocParserImpl()
        {
        }

        public override bool Parse(XmlElement element)
        {
            // Cleared first, so a true result carries no error left from an earlier call.
            lastError = 0;
            if (element.Name != "protocol")
            {
                SetLastError(289);
                return false;
            }

            string keyName = element.GetAttribute("keyname");
            if (keyName.Equals(""))
            {
                SetLastError(290);
                return false;
            }

            bool rt = true;
            if (doc.GetProperty(keyName) == null)
            {
                string cmdQueueName = element.GetAttribute("cmdqueuename");
                if (cmdQueueName.Equals(""))
                {
                    SetLastError(290);
                    return false;
                }

                IPortManager portman = doc.Series.Application.PortManager;
                ICommandQueueManager cqm = doc.GetProperty(cmdQueueName) as ICommandQueueManager;
                if (portman == null || cqm == null)
                {
                    SetLastError(396);
                    return false;
                }

                protocolManager = new ProtocolManager2MultiBankSupportImpl(portman, cqm);
                ((IDocumentSetter)protocolManager).SetDocument(doc);
                // The manager is stored before its map entries are parsed, and nothing here
                // removes it if the base parse later fails.
                rt = doc.SetProperty(keyName, protocolManager);
                if (!rt)
                {
                    lastError = ((ILastError)doc).LastError;
                    return rt;
                }
                // util must exist before base.Parse, because the map handlers parse every address
                // with it.
                util = new ParserUtil(doc);
                rt = base.Parse(element);
            }
            return rt;
        }

        public void SetDocument(IDocument doc)
        {
            this.doc = doc;
            xmlRootPath = doc.XmlRootPath;
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }

        private int GetLastError(int errorCode)
        {
            return errorCode + 335544320 + 3932160;
        }
    }
}
