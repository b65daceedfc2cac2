/*
 * Builds a sub-function object from one XML element and registers it with the document under the
 * element's "keyname". SetDocument must run before Parse, because Parse reads the column and
 * toolbar managers from the document and passes the document to the new object. Parse registers
 * the function first, then lets the base parser handle the rest of the element, and finally asks
 * the object to confirm that its logic has been set.
 */
using System;

namespace VT1Lib
{
    public class SubFileOpenFunction3ParserImpl : MEXE02CommonLib.Parser2Impl, MEXE02CommonLib.IDocumentSetter
    {
        #region メンバ
        protected  MEXE02CommonLib.IDocument doc;
        #endregion
    
        public SubFileOpenFunction3ParserImpl()
        {

        }
              
        #region Interface IDocumentSetter の定義
        public virtual void SetDocument( MEXE02CommonLib.IDocument doc )
        {
            this.doc = doc;
            this.xmlRootPath = doc.XmlRootPath;
        }
        #endregion

        public override object GetParseSynsesisObject()
        {
            return this.synthesisObject;            
        }
        
        public override bool Parse( System.Xml.XmlElement element )
        {
            this.lastError = 0;

            // All three managers must exist as document properties. If any one is missing, Parse
            // fails with 393 before anything is created or registered.
            MEXE02CommonLib.ColumnsShowManagerImpl colMan = doc.GetProperty( "ColumnsShowManager" ) as MEXE02CommonLib.ColumnsShowManagerImpl;
            ColumnsShowDisplayInfoManagerImpl colDispInfoMan = doc.GetProperty("ColumnsShowDisplayInfoManager") as ColumnsShowDisplayInfoManagerImpl;
            MEXE02CommonLib.ToolBarButtonManager toolBarMan = doc.GetProperty( "ToolBarButtonManager" ) as MEXE02CommonLib.ToolBarButtonManager;
            if( colMan == null || toolBarMan == null || colDispInfoMan == null ) 
            { 
                this.SetLastError( 393 ); 
                return false; 
            }

            string keyName = element.GetAttribute( "keyname" );
            if( keyName.Equals( "" ) ) { this.SetLastError( 290 ); return false; }
            synthesisObject = new SubFileOpenFunction3Impl( doc, colMan, colDispInfoMan );
            
            if( ! doc.AddFunction( keyName, ( MEXE02CommonLib.IFunction )synthesisObject ) )
            {
                this.lastError = doc.LastError;
                return false;
            }

            util = new MEXE02CommonLib.ParserUtil( doc );

            if( ! base.Parse( element ) ) { return false; }

            // This check runs after base.Parse so it sees whatever the child elements added to the
            // object.
            if( !((MEXE02CommonLib.IAddLogic)synthesisObject).CheckSetLogic())
            {
                this.lastError = (((MEXE02CommonLib.IAddLogic)synthesisObject).LastError);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Example: 393 becomes 0x18000000 + 0x3BC0000 + 0x189 = 0x1BBC0189.
        /// </summary>
        private int GetLastError(int errorCode) { return (errorCode + 0x18000000 + 0x3BC0000); }

        private void SetLastError(int errorCode) { this.lastError = this.GetLastError(errorCode); }
    }
}
