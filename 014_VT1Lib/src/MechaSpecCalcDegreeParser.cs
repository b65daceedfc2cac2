/*
 * Reads an mscalc element, builds a MechaSpecCalcDegree and stores it in the document as a
 * property under its keyname, then calls base.Parse. SetDocument must be called before Parse,
 * because the property store and the ParserUtil both use doc. The attribute tables and a tag-name
 * check are passed to XmlTagAnalysis, and Parse stops with false if that call fails.
 */
using System.Collections.Generic;
using System.Xml;
using MEXE02CommonLib;

namespace VT1Lib
{
    public class MechaSpecCalcDegreeParser : Parser3Impl, IDocumentSetter
    {
        protected IDocument doc = null;

        public MechaSpecCalcDegreeParser() : base()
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

            string Tag = element.Name;

            // keyname is flagged required and rotdegree optional; their HasValue and Value are
            // read once XmlTagAnalysis returns.
            Dictionary<string, Parser3Param<string>> strParams = new Dictionary<string, Parser3Param<string>>()
                {
                    { "keyname", new Parser3Param<string>(isReq:true) },
                };
            Dictionary<string, Parser3Param<int>> intParams = new Dictionary<string, Parser3Param<int>>()
                {
                    { "rotdegree", new Parser3Param<int>(isReq:false) },
                };
                

            // The callback accepts only the tag name mscalc; any other name makes the analysis
            // return false.
            if(XmlTagAnalysis(Tag, element, false, intParams, strParams, sb => { 
                if( Tag != "mscalc")
                {
                    return false;
                }
                return true;
            } ) == false)
            {
                return false;
            }

            // Without rotdegree, 360 is used. rotdegree="180" gives rpDeg 180, which halves every
            // view value produced by the calculator's MechaSpecViewParam overloads.
            decimal rotDeg = 360;
            if (intParams["rotdegree"].HasValue)
            {
                rotDeg = (decimal)intParams["rotdegree"].Value;
            }

            this.synthesisObject = new MechaSpecCalcDegree(rotDeg);

            // A refused property keeps doc's own error code and skips base.Parse.
            bool retValue = doc.SetProperty(strParams["keyname"].Value, this.synthesisObject);
            if (!retValue)
            {
                lastError = ((ILastError)doc).LastError;
                return (retValue);
            }
            // ParserUtil is created from doc before base.Parse is called.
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
            return (errorCode + 402653184 + 45285376);
        }

        private void SetLastError(int errorCode)
        {
            this.lastError = GetLastError(errorCode);
        }
    }
}
