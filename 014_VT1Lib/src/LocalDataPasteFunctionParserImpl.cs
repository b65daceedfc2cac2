/*
 * Builds a local data paste function from an XML element and registers it in the document.
 * SetDocument must run before Parse, which uses doc to find the data manager and to register the
 * function under keyname. ParseCopyObject fills the function object that Parse stores in
 * synthesisObject, so it depends on Parse having run first. Parse then calls base.Parse and
 * finally the function's own CheckSetLogic.
 */
using System;
using System.Xml;
using System.Windows.Forms;
using MEXE02CommonLib;

namespace VT1Lib
{
    public class LocalDataPasteFunctionParserImpl : Parser2Impl, IDocumentSetter
    {
        protected IDocument doc = null;

        public LocalDataPasteFunctionParserImpl()
        {
            // Maps the copyobject element name to ParseCopyObject, which casts synthesisObject to
            // LocalDataPasteFunctionImpl.
            this.parseElementTable.Add("copyobject", new ParseElement(ParseCopyObject));
        }

        public void SetDocument(IDocument doc)
        {
            this.doc = doc;
            this.xmlRootPath = doc.XmlRootPath;
        }

        public override bool Parse(XmlElement element)
        {
            this.lastError = (int)VTCommonLib.ErrorCode.ERR_NON;
            string keyname = element.GetAttribute("keyname");
            string dataManName = element.GetAttribute(VT1ParsingConstant.ATTR_DATAMAN);
            object objDataMan = doc.GetProperty(dataManName);
            // GetAttribute returns an empty string for a missing attribute, so an absent keyname
            // or dataman attribute is reported here as invalid structure.
            if (keyname.Equals(string.Empty) || dataManName.Equals(string.Empty))
            {
                this.SetLastError((int)VTCommonLib.ErrorCode.ERR_XML_INVALID_STRUCTURE);
                return (false);
            }
            // The property must be both an IEditDataManager and a CmdDataManager2Impl; a null or
            // any other object fails both tests and returns false.
            if (!(objDataMan is IEditDataManager) || !(objDataMan is CmdDataManager2Impl))
            {
                this.SetLastError(864);
                return (false);
            }

            this.synthesisObject = new LocalDataPasteFunctionImpl(doc, (IEditDataManager)objDataMan);
            // The function is registered under keyname before base.Parse runs; if doc refuses it,
            // doc's own error code is copied as is.
            bool retValue = doc.AddFunction(keyname, (IFunction)this.synthesisObject);
            if (!retValue)
            {
                lastError = ((ILastError)doc).LastError;
                return (false);
            }
            this.util = new ParserUtil(doc);
            retValue = base.Parse(element);
            if (retValue)
            {
                // Runs only when base.Parse succeeded; a failed check reports the function's own
                // LastError.
                retValue = ((IAddLogic)((IFunction)this.synthesisObject)).CheckSetLogic();
                if (!retValue)
                {
                    lastError = ((ILastError)((IFunction)(this.synthesisObject))).LastError;
                }
            }
            return (retValue);
        }

        public override object GetParseSynsesisObject()
        {
            return (this.synthesisObject);
        }

        //--------------------------------------------------------
        // ParseElement
        //--------------------------------------------------------
        public virtual bool ParseCopyObject(XmlElement element)
        {
            string srcAddr = element.GetAttribute(VT1ParsingConstant.ATTR_SRCADDR);
            string targetValStr = element.GetAttribute(VT1ParsingConstant.ATTR_TARGETID);
            int targetValInt = 0;
            // srcaddr and the target id are both required, and the target id must parse as an int,
            // so a value such as "x" fails here.
            if (srcAddr.Equals(string.Empty) || targetValStr.Equals(string.Empty) ||
                !int.TryParse(targetValStr, out targetValInt))
            {
                SetLastError((int)VTCommonLib.ErrorCode.ERR_XML_INVALID_STRUCTURE);
                return (false);
            }
            return (((LocalDataPasteFunctionImpl)(this.synthesisObject)).SetCopyAndPasteObject(targetValInt, srcAddr));
        }

        //--------------------------------------------------------
        // inner function
        //--------------------------------------------------------
        private int GetLastError(int errorCode)
        {
            // Adds two fixed constants to the local code, so values set through SetLastError are
            // offset, while codes copied from doc or the function are stored without the offset.
            return (errorCode + 402653184 + 41680896);
        }

        private void SetLastError(int errorCode)
        {
            this.lastError = GetLastError(errorCode);
        }

    }
}
