/*
 * Builds a multi-axis upload function from an XML element, registers it with the document and
 * fills it from child elements. The constructor binds "loadsubfunc" and "editdatamanlist" elements
 * to handlers in parseElementTable, which base.Parse uses while Parse is running. Each loadsubfunc
 * element creates a sub-function object by assembly and class name, lets it parse that same
 * element, and adds it to the function. Each editdatamanlist element adds edit data manager names.
 * SetDocument must be called before Parse.
 */
using System;
using MEXE02CommonLib;

namespace VT1Lib
{
    public class SubUploadMultiAxisFunctionParserImpl : MEXE02CommonLib.Parser2Impl, MEXE02CommonLib.IDocumentSetter
    {
        #region メンバ
        protected MEXE02CommonLib.IDocument doc;
        #endregion

        public SubUploadMultiAxisFunctionParserImpl()
        {
            // Both handlers cast synthesisObject to the function type or its interfaces, so they
            // only work after Parse has created it.
            parseElementTable.Add("loadsubfunc", new MEXE02CommonLib.ParseElement(this.ParseLoadSubFunc));
            parseElementTable.Add("editdatamanlist", new MEXE02CommonLib.ParseElement(this.ParseEditDataManList));
        }

        #region Interface IDocumentSetter の定義
        public virtual void SetDocument(MEXE02CommonLib.IDocument doc)
        {
            this.doc = doc;
            this.xmlRootPath = doc.XmlRootPath;
        }
        #endregion



        public override object GetParseSynsesisObject()
        {
            return this.synthesisObject;            
        }

        public override bool Parse(System.Xml.XmlElement element)
        {
            this.lastError = 0;

            // Attributes can name other manager properties. An absent or empty attribute falls
            // back to the default name; for example, with no "axisbankman" the lookup uses
            // "AxisBankInfoManager".
            string str = element.GetAttribute("axisbankman");
            string axisBankManStr = str.Equals("") ? "AxisBankInfoManager" : str;
            AxisBankInfoManagerImpl axisBankMan =
                this.doc.GetProperty(axisBankManStr) as AxisBankInfoManagerImpl;

            str = element.GetAttribute("onlinemodemanname");
            string onlineModeManName = str.Equals("") ? "OnlineModeManager" : str;
            IOnlineModeManager onlineMan = 
                this.doc.GetProperty(onlineModeManName) as IOnlineModeManager;

            if (axisBankMan == null || onlineMan == null)
            {
                this.SetLastError(393);
                return false;
            }

            string keyName = element.GetAttribute("keyname");
            if( keyName.Equals( "" ) ) { this.SetLastError( 290 ); return false; }
            this.synthesisObject = new SubUploadMultiAxisFunctionImpl(this.doc, onlineMan, axisBankMan);
            
            if( !this.doc.AddFunction( keyName, ( IFunction )this.synthesisObject ) )
            {
                this.lastError = this.doc.LastError;
                return false;
            }

            // util is created before base.Parse because both handlers read it.
            // ParseEditDataManList uses it to split names, and ParseLoadSubFunc takes an error
            // code from it.
            this.util = new ParserUtil( this.doc );

            if (!base.Parse(element)) { return false; }

            // The sub-function check comes before the logic check, so when both are unmet the
            // sub-function error is the one reported.
            if (!((IAddSubFunc)this.synthesisObject).CheckSetSubFunc())
            {
                this.lastError = ((ILastError) this.synthesisObject).LastError;
                return false;
            }

            if (!((IAddLogic)this.synthesisObject).CheckSetLogic())
            {
                this.lastError = ((ILastError)this.synthesisObject).LastError;
                return false;
            }

            return true;
        }

        protected virtual bool ParseLoadSubFunc(System.Xml.XmlElement element)
        {
            string subFuncDLL_Name = element.GetAttribute( "subfuncassembly" );
            string className = element.GetAttribute( "subfuncclass" );

            if( subFuncDLL_Name.Equals( "" ) || className.Equals( "" ) )
            { this.SetLastError( 290 ); return false; }
            object subFunctionObject = AssemblyManager.GetInstance()
                .CreateInstance( subFuncDLL_Name, className);
            // A null result means no instance was created, which is reported as 256.
            if( subFunctionObject == null )
            {
                this.SetLastError( 256 );
                return false;
            }
            object parseSubFunc = null;
            // Any exception in this block ends as error 291 instead of propagating. That includes
            // an InvalidCastException when the object is not an IParser or, after a failed parse,
            // not an ILastError.
            try
            {
                if( subFunctionObject is MEXE02CommonLib.IDocumentSetter )
                {
                    ( ( MEXE02CommonLib.IDocumentSetter )subFunctionObject ).SetDocument( this.doc );
                }
                // The sub-function parses the same loadsubfunc element, so its own attributes sit
                // alongside subfuncassembly, subfuncclass, breakoperation and keyname.
                if( !( ( MEXE02CommonLib.IParser )subFunctionObject ).Parse( element ) )
                {
                    this.lastError = ( ( MEXE02CommonLib.ILastError )subFunctionObject ).LastError;
                    return false; 
                }
                parseSubFunc = ( ( MEXE02CommonLib.IParser )subFunctionObject ).GetParseSynsesisObject();
            }
            catch
            {
                this.SetLastError( 291 );
                return false;
            }
            string breakOperationStr = element.GetAttribute( "breakoperation" );
            if( parseSubFunc != null )
            {
                // A missing "breakoperation" means false. Any value other than "true" or "false"
                // is reported as error 290.
                if( breakOperationStr.Equals( "" ) ) { breakOperationStr = "false"; }
                bool breakOperation;
                // bool.TryParse ignores case, so values such as "True" or "FALSE" are accepted
                // too.
                if( !bool.TryParse( breakOperationStr, out breakOperation ) ) { this.SetLastError( 290 ); return false; }
                ( ( MEXE02CommonLib.ISubFunction )parseSubFunc ).BreakOperation = breakOperation;
            }
            else 
            {
                this.lastError = this.util.LastError;
                return false; 
            }                

            // keyname is checked only after the sub-function has been created and parsed, so a
            // missing keyname still fails with 290 after that work.
            string keyName = element.GetAttribute( "keyname" );
            if (keyName.Equals("")) 
            { 
                this.SetLastError( 290 ); 
                return false; 
            }    

            // The key is this loadsubfunc element's own keyname, not the keyname given to the
            // parent function in Parse.
            if( !((IAddSubFunc)this.synthesisObject).AddSubFunc( keyName, ( ISubFunction )parseSubFunc ) )
            {
                this.lastError = ((ILastError)this.synthesisObject).LastError;
                return false;
            }
        
            return true;
        }

        protected virtual bool ParseEditDataManList(System.Xml.XmlElement element)
        {
            string[] editDataManStrings = util.MakeSeparatorArryAsString(element, "name" );
            // A null array means util could not read "name", and its code is passed on.
            if (editDataManStrings == null) { lastError = util.LastError; return false; }

            // flg starts true, so a list with no names succeeds without adding anything. Adding
            // stops at the first rejected name, and names added before it stay added.
            bool flg = true;
            foreach (string editDataManString in editDataManStrings)
            {
                flg = ( ( SubUploadMultiAxisFunctionImpl )this.synthesisObject ).AddEditDataManagerName( editDataManString );
                if (!flg)
                {
                    lastError = ((ILastError)this.synthesisObject).LastError;
                    break;
                }
            }

            return flg;
        }

        private void SetLastError(int errorCode) { this.lastError = this.GetLastError(errorCode); }

        /// <summary>
        /// Example: 290 becomes 0x18000000 + 0x3B20000 + 0x122 = 0x1BB20122.
        /// </summary>
        private int GetLastError(int errorCode) { return (errorCode + 0x18000000 + 0x3B20000); }
    }
}
