/*
 * Builds a VerifySuperLogic from XML and registers an edit-manager table for each "range" element.
 * SetDocument must be called before Parse, which creates the logic object and a ParserUtil from
 * doc. It then lets base.Parse dispatch the children to the handlers the constructor registers.
 * CheckSetLogic runs only if parsing succeeded, and its failure code replaces lastError.
 */
using System;
using System.Xml;

using MEXE02CommonLib ;

namespace VT1Lib
{
    /// <summary>
    /// VerifyAllのコマンドの解釈。
    /// </summary>
    public class VerifySuperLogicParserImpl : Parser2Impl, IDocumentSetter
    {
        protected IDocument doc = null ; 

        public VerifySuperLogicParserImpl()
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

            this.synthesisObject = new VerifySuperLogic( this.doc );

            this.util = new ParserUtil(this.doc);
            
            bool res = base.Parse( element );
            if(res == true)
            {
                res = ((IAddLogic)this.synthesisObject).CheckSetLogic();
                if(res == false)
                    this.lastError = ((IAddLogic)this.synthesisObject).LastError ;
            }

            return res ;
        }
        
        public override object GetParseSynsesisObject()
        {
            return this.synthesisObject ;
        }
        
        protected virtual bool ParseRangeInfo(XmlElement element)
        {
            // Only recurses into base.Parse, so "range" elements inside "rangeinfo" are handled by
            // ParseRangeInfoParts.
            return base.Parse(element);
        }

        protected virtual bool ParseRangeInfoParts(XmlElement element)
        {
            string ID = element.GetAttribute("no");

            // The "no" attribute keys the edit-manager table and must be non-empty, otherwise code
            // 290 is stored.
            if(ID.Equals("")){
                SetLastError(290);
                return false;
            }
            
            
            string[] editMans = util.MakeSeparatorArryAsString(element ,  "editmans" );
            // ParserUtil signals a bad editmans attribute only through its LastError, which is
            // passed on as is.
            if(util.LastError != 0){
                this.lastError = util.LastError;
                return false;
            }

            // A false result takes its error code from the logic object.
            bool res = ((VerifySuperLogic)this.synthesisObject).AddEditManTable(ID , editMans);

            if(res == false)
                this.lastError = ((VerifySuperLogic)this.synthesisObject).LastError;

            return res; 
        }
        


        private int GetLastError(int errorCode)
        {
            // Example: 290 becomes 0x18000000 + 0x009C0000 + 0x122 = 0x189C0122.
            return errorCode + 0x18000000 + 0x009C0000 ;
        }
        
        private void SetLastError(int errorCode)
        {
            this.lastError = this.GetLastError(errorCode);
        }
    }
}
