/*
 * Builds a ModeRequestFunctionImpl from XML. SetDocument must be called before Parse, since Parse
 * resolves the online mode manager through doc and builds its ParserUtil on it. Parse requires the
 * onlinemodemanname attribute, creates the function, and passes the element to base.Parse with the
 * "mode" handler registered in the constructor. It then asks the function whether its logic is
 * complete.
 */
using System;

using System.Xml;

using MEXE02CommonLib;

namespace VT1Lib
{
    public class ModeRequestFunctionParserImpl : Parser2Impl, IDocumentSetter
    {
        protected IDocument doc;

        public ModeRequestFunctionParserImpl()
        {
            parseElementTable.Add("mode", new ParseElement(ParseMode));
        }

        public void SetDocument(IDocument doc)
        {
            this.doc = doc;
            // The document's XML root path is also taken over here.
            this.xmlRootPath = doc.XmlRootPath;
        }

        public override bool Parse(XmlElement element)
        {
            lastError = 0;
            string onlineModeManName = element.GetAttribute("onlinemodemanname");
            if (onlineModeManName.Equals("") == true)
            {
                SetLastError(290);
                return false;
            }

            // The property is cast without a null check; the manager is only used when DoFunction
            // runs.
            IOnlineModeManager onlineModeMan = (IOnlineModeManager)doc.GetProperty(onlineModeManName);
            synthesisObject = new ModeRequestFunctionImpl(onlineModeMan);
            util = new ParserUtil(doc);

            bool ret = base.Parse(element);
            if (ret == true)
            {
                // Only checked after a successful base parse; on failure the function's own error
                // is copied.
                ret = ((IAddLogic)synthesisObject).CheckSetLogic();
                if (ret == false)
                {
                    lastError = ((ILastError)synthesisObject).LastError;
                }
            }

            return ret;
        }

        public override object GetParseSynsesisObject()
        {
            return synthesisObject;
        }

        protected virtual bool ParseMode(XmlElement element)
        {
            try
            {
                string modeName = element.GetAttribute("modename");
                string enabled = element.GetAttribute("enabled");
                string viewManName = element.GetAttribute("viewmanname");

                // All three attributes are required; any empty one fails with 290 before anything
                // is set.
                if (modeName.Equals("") == true ||
                    enabled.Equals("") == true ||
                    viewManName.Equals("") == true)
                {
                    SetLastError(290);
                    return false;
                }
                ((ModeRequestFunctionImpl)synthesisObject).ModeName = modeName;
                ((ModeRequestFunctionImpl)synthesisObject).Enabled = Convert.ToBoolean(enabled);
                ((ModeRequestFunctionImpl)synthesisObject).ViewManName = viewManName;

                return true;
            }
            catch
            {
                // Also reached when Convert.ToBoolean rejects enabled (it accepts True or False in
                // any letter case); ModeName is already assigned by then.
                SetLastError(290);
                return false;
            }
        }

        private int GetLastError(int errorCode)
        {
            int LastError = errorCode;

            // Prefix 0x198C0000, so 290 becomes 0x198C0122.
            LastError += (((6) << 26) | ((24) << 20) | (12 << 16));
            return LastError;
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
            return;
        }


    }
}
