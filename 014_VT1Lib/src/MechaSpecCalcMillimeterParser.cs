/*
 * Reads an mscalc element, builds a MechaSpecCalcMillimeter and stores it as a document property
 * under keyname, then calls base.Parse. SetDocument must be called first, because the property
 * store and the ParserUtil use doc. Unlike the degree parsers, it reads the attribute directly and
 * takes no rotation value.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace VT1Lib
{
    public class MechaSpecCalcMillimeterParser : Parser3Impl, IDocumentSetter
    {
        protected IDocument doc = null;

        public MechaSpecCalcMillimeterParser() : base()
        {
            this.ClearError();
        }

        public void SetDocument(IDocument doc)
        {
            this.doc = doc;
            this.xmlRootPath = doc.XmlRootPath;
        }

        //--------------------------------------------------------
        // IParser interface.
        //--------------------------------------------------------
        public override bool Parse(XmlElement element)
        {
            lastError = (int)VTCommonLib.ErrorCode.ERR_NON;
            // A different tag name returns false without setting an error code.
            if (element.Name != "mscalc")
            {
                return (false);
            }
            string keyname = element.GetAttribute("keyname");
            // A missing keyname attribute reads as empty and is reported as invalid structure.
            if (keyname.Equals(string.Empty))
            {
                this.SetLastError((int)VTCommonLib.ErrorCode.ERR_XML_INVALID_STRUCTURE);
                return (false);
            }
            this.synthesisObject = new MechaSpecCalcMillimeter();

            // If doc refuses the property, its own error code is copied and base.Parse is skipped.
            bool retValue = doc.SetProperty(keyname, this.synthesisObject);
            if (retValue == false)
            {
                lastError = ((ILastError)doc).LastError;
                return (retValue);
            }
            this.util = new ParserUtil(doc);
            retValue = base.Parse(element);
            return (retValue);
        }


        //--------------------------------------------------------
        // inner function
        //--------------------------------------------------------
        public virtual void ClearError()
        {
            this.lastError = (int)VTCommonLib.ErrorCode.ERR_NON;
        }

        private int GetLastError(int errorCode)
        {
            // Adds two fixed constants to the local code before storing it.
            return (errorCode + 402653184 + 45547520);
        }

        private void SetLastError(int errorCode)
        {
            this.lastError = GetLastError(errorCode);
        }
    }
}
