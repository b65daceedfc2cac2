/*
 * Builds a VerifySuperLogic3Impl from XML and fills its edit-manager tables. SetDocument must run
 * before Parse, because the logic object and ParserUtil are both created from doc. Parse resets
 * lastError and hands the element to base.Parse with the "rangeinfo" and "range" handlers. The
 * result is accepted only when CheckSetLogic also succeeds, and its error is copied otherwise.
 */
using System;
using System.Xml;

using MEXE02CommonLib ;
namespace VT1Lib
{
    public class VerifySuperLogic3ParserImpl : Parser2Impl, IDocumentSetter
    {
        protected IDocument doc = null ; 

        public VerifySuperLogic3ParserImpl()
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
            
            this.synthesisObject = new VerifySuperLogic3Impl(this.doc);
            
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
            // Only recurses, so "range" children wrapped in "rangeinfo" reach ParseRangeInfoParts.
            return base.Parse(element);
        }

        protected virtual bool ParseRangeInfoParts(XmlElement element)
        {
            string ID = element.GetAttribute("no");

            // An empty "no" attribute, which keys the table, is rejected with code 290.
            if(ID.Equals("")){
                SetLastError(290);
                return false;
            }
            
            string[] editMans = util.MakeSeparatorArryAsString(element ,  "editmans" );
            // The split of editmans reports failure only through util.LastError, which is copied
            // unchanged.
            if(util.LastError != 0){
                this.lastError = util.LastError;
                return false;
            }

            // Cast to VerifySuperLogic, so the object created in Parse must be of that type.
            bool res = ((VerifySuperLogic)this.synthesisObject).AddEditManTable(ID , editMans);

            if(res == false)
                this.lastError = ((VerifySuperLogic)this.synthesisObject).LastError;

            return res; 
        }
        


        /// <summary>
        /// Example: 290 becomes 0x18000000 + 0x02600000 + 0x122 = 0x1A600122.
        /// </summary>
        private int GetLastError(int errorCode)
        {
            return errorCode  + 0x18000000 + 0x02600000 ;
        }
        
        private void SetLastError(int errorCode)
        {
            this.lastError = this.GetLastError(errorCode);
        }

    }
}
