/*
 * Builds a VerifySuperLogic2 from XML and fills its edit-manager tables. Parse resets lastError,
 * creates the logic object and a ParserUtil, and lets base.Parse walk the element with the two
 * handlers registered in the constructor. It then requires CheckSetLogic to pass, which for this
 * logic includes a SerialLogic being set. SetDocument must be called first, because both new
 * objects are built from doc.
 */
using System;
using System.Xml;

using MEXE02CommonLib ;
namespace VT1Lib
{
    public class VerifySuperLogic2ParserImpl : Parser2Impl, IDocumentSetter
    {
        protected IDocument doc = null ; 

        public VerifySuperLogic2ParserImpl()
        {
            this.parseElementTable.Add("rangeinfo"      ,new ParseElement(ParseRangeInfo ));  // ﾚﾝｼﾞ情報
            this.parseElementTable.Add("range"          ,new ParseElement(ParseRangeInfoParts ));  // ﾚﾝｼﾞ情報
        }

        public void SetDocument(IDocument doc)
        {
            this.doc = doc ; 
            this.xmlRootPath = doc.XmlRootPath ;
        }
        
        public override bool Parse(XmlElement element)
        {
            this.lastError = 0 ;
            
            this.synthesisObject = new VerifySuperLogic2( this.doc );
            
            this.util = new ParserUtil(this.doc);
            
            bool res = base.Parse( element );
            if(res == true)
            {
                res = ((IAddLogic)this.synthesisObject).CheckSetLogic();
                if(res == false)
                    this.lastError = ((IAddLogic)this.synthesisObject).LastError;
            }
            return res;
        }
    
        
        public override object GetParseSynsesisObject()
        {
            return this.synthesisObject;
        }
        
        protected virtual bool ParseRangeInfo(XmlElement element)
        {
            // Only recurses, so "range" elements nested in "rangeinfo" still reach
            // ParseRangeInfoParts.
            return base.Parse(element);
        }

        protected virtual bool ParseRangeInfoParts(XmlElement element)
        {
            string ID = element.GetAttribute("no");

            // The "no" attribute is the table key and is required; an empty value gives code 290.
            if(ID.Equals("")){
                SetLastError(290);
                return false;
            }
            
            string[] editMans = util.MakeSeparatorArryAsString(element ,  "editmans" );
            // Errors from splitting the editmans attribute come back through util.LastError, not
            // through a return value.
            if(util.LastError != 0){
                this.lastError = util.LastError;
                return false;
            }

            bool res = ((VerifySuperLogic)this.synthesisObject).AddEditManTable(ID , editMans);

            if(res == false)
                this.lastError = ((VerifySuperLogic)this.synthesisObject).LastError;

            return res; 
        }
        


        /// <summary>
        /// Example: 290 becomes 0x18000000 + 0x009C0000 + 0x122 = 0x189C0122.
        /// </summary>
        private int GetLastError(int errorCode)
        {
            return errorCode  + 0x18000000 + 0x009C0000 ;
        }
        
        private void SetLastError(int errorCode)
        {
            this.lastError = this.GetLastError(errorCode);
        }

    }
}
