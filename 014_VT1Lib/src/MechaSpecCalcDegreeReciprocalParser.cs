/*
 * Reads an mscalc element, builds a MechaSpecCalcDegreeReciprocal and stores it as a document
 * property under keyname, then calls base.Parse. SetDocument has to run before Parse, since the
 * property store and the ParserUtil both come from doc. XmlTagAnalysis receives the attribute
 * tables and a tag-name check, and any failure there ends Parse with false.
 */
using System.Collections.Generic;
using System.Xml;
using MEXE02CommonLib;

namespace VT1Lib
{
    public class MechaSpecCalcDegreeReciprocalParser : Parser3Impl, IDocumentSetter
    {
        protected IDocument doc = null;

        public MechaSpecCalcDegreeReciprocalParser()
            : base()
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

            // keyname is flagged required and rotdegree optional; their values are read only after
            // XmlTagAnalysis returns.
            Dictionary<string, Parser3Param<string>> strParams = new Dictionary<string, Parser3Param<string>>()
                {
                    { "keyname", new Parser3Param<string>(isReq:true) },
                };

            Dictionary<string, Parser3Param<int>> intParams = new Dictionary<string, Parser3Param<int>>()
                {
                    { "rotdegree", new Parser3Param<int>(isReq:false) },
                };


            // The callback accepts only the tag name mscalc.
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

            // A missing rotdegree leaves 360. rotdegree="720" gives rpDeg 720, which halves view
            // values here, because rpDeg divides in this calculator's Doc2View.
            decimal rotDeg = 360;
            if (intParams["rotdegree"].HasValue)
            {
                rotDeg = (decimal)intParams["rotdegree"].Value;
            }

            this.synthesisObject = new MechaSpecCalcDegreeReciprocal(rotDeg);

            // If doc refuses the property, its own error code is copied and base.Parse is skipped.
            bool retValue = doc.SetProperty(strParams["keyname"].Value, this.synthesisObject);
            if (retValue == false)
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
            return (errorCode + 402653184 + 45416448);
        }

        private void SetLastError(int errorCode)
        {
            this.lastError = GetLastError(errorCode);
        }
    }
}
