/*
 * Builds a VerifySubFunctionImpl from an XML element and fills it with sub functions. Parse looks
 * up a protocol manager and a data manager in the document and creates the result object. It then
 * hands the element to base.Parse, along with the handlers the constructor registers under
 * "loadsubfunc" and "pullsubfunc". The first handler loads a parser class from a named assembly,
 * runs it on the same element and stores the sub function it yields under a key; the second takes
 * an existing sub function out of another container in the document. SetDocument has to run before
 * Parse, because every step reads doc.
 */
using System;
using System.Xml;

using MEXE02CommonLib ;
using VTCommonLib;

namespace VT1Lib
{
    /// <summary>
    /// サブファンクションの実装クラスローダクラス。
    /// </summary>
    public class VerifySubFunctionParserImpl : Parser2Impl, IDocumentSetter
    {
        /// <summary>
        /// Set only by SetDocument and null until then, while Parse and both handlers dereference
        /// it.
        /// </summary>
        protected IDocument doc = null ;

        public VerifySubFunctionParserImpl()
        {
            parseElementTable.Add("loadsubfunc"  , new ParseElement(ParseLoadSubFunc));
            parseElementTable.Add("pullsubfunc"  , new ParseElement(ParsePullSubFunc));
        }

        public virtual void SetDocument(IDocument doc)
        {
            this.doc = doc;
            this.xmlRootPath = doc.XmlRootPath;
        }

        public override object GetParseSynsesisObject()
        {
            return this.synthesisObject;
        }
            
        public override bool Parse(XmlElement element)
        {
            string strProtocol = element.GetAttribute("protocol");
            string strDataMan = element.GetAttribute("dataman");
            
            // An empty attribute falls back to the default property name; for example, protocol=""
            // looks up "ProtocolManager".
            string protName = strProtocol.Equals("") == true ? "ProtocolManager" : strProtocol;
            string dataMName = strDataMan.Equals("") == true ? "DataManager" : strDataMan;
            
            // The as-casts give null both for a missing property and for one of the wrong type,
            // and either case fails with code 393.
            IProtocolManager protocolManager = doc.GetProperty( protName ) as IProtocolManager;
            IDataManager dataManager = doc.GetProperty( dataMName ) as IDataManager;
            if( protocolManager == null || dataManager == null){
                SetLastError(393);
                return false;
            }
            
            // Created before base.Parse so the child handlers already have an object to add sub
            // functions to.
            this.synthesisObject = new VerifySubFunctionImpl( dataManager ,protocolManager );
            
            this.util = new ParserUtil(this.doc);
            
            if(base.Parse(element) == false)
                return false;

            // Checked only after every child element has parsed; on failure the result object's
            // own error code is copied.
            bool chkLogic = ((VerifySubFunctionImpl)this.synthesisObject).CheckSetLogic() ;
            if(chkLogic == false)
                this.lastError = ((ILastError) this.synthesisObject).LastError;

            return chkLogic;
        }
        
        /// <summary>
        /// The loaded parser is given this same element, so its own attributes sit beside
        /// subfuncassembly, subfuncclass, breakoperation and keyname.
        /// </summary>
        public virtual bool ParseLoadSubFunc( XmlElement element )
        {
            string assemblyName = element.GetAttribute("subfuncassembly");
            string className = element.GetAttribute("subfuncclass") ;
            
            if( assemblyName.Equals("") || className.Equals("")){
                SetLastError(290);
                return false;
            }

            object o = AssemblyManager.GetInstance().CreateInstance(assemblyName,className );
            if( o == null){
                SetLastError(256);
                return false;
            }

            object synthesisObj = null ;
			
            // Any exception from SetDocument, Parse or GetParseSynsesisObject ends as code 291,
            // including a failed cast to IParser or ILastError.
            try{
				if( o is IDocumentSetter ){
					((IDocumentSetter)o).SetDocument(this.doc);
				}
                
				if( ((IParser) o).Parse( element ) == false ){
					lastError = ((ILastError)o).LastError ;	
					return false ;
				}
				
			    synthesisObj = ((IParser) o).GetParseSynsesisObject() ;
			}catch{
                SetLastError(291);	
                return false;
			}

            // An absent "breakoperation" attribute means false. Any other value must be "true" or
            // "false" in any case, or error 290 is reported.
            string breakOp = element.GetAttribute("breakoperation")  ;
            // A null product is reported with ParserUtil's last error rather than a code of this
            // class.
            if(synthesisObj != null){
                if(breakOp.Equals("") == true)
                    breakOp = "false";
            
                bool breakOperation;
                if(!bool.TryParse(breakOp, out breakOperation)){
                    SetLastError(290);
                    return false;
                }
                ((ISubFunction)synthesisObj).BreakOperation = breakOperation ;    

            }else{
                this.lastError = this.util.LastError ;
                return false;
            }
            
            // keyname is checked only after the sub function has been built and its break flag
            // set.
            string keyName = element.GetAttribute("keyname") ;
            if(keyName.Equals("") == true){
                SetLastError(290);
                return false;
            }
            
            if(((VerifySubFunctionImpl)this.synthesisObject).AddSubFunc(keyName , (ISubFunction) synthesisObj) == false){
                this.lastError = ((ILastError)this.synthesisObject).LastError;
                return false;
            }
            
            return true;
        }
        
        protected virtual bool ParsePullSubFunc( XmlElement element )
        {
            string contName = element.GetAttribute("containername") ;
            string subName = element.GetAttribute("subfuncname");
            
            if( contName.Equals("") || subName.Equals("")){
                SetLastError(290);
                return false;
            }
            
            // The property lookup wins, and GetFunction is tried when the property is missing or
            // is not an ISubFuncContainer.
            ISubFuncContainer subfc = doc.GetProperty(contName) as ISubFuncContainer ?? doc.GetFunction(contName) as ISubFuncContainer;
            if( subfc == null){
                SetLastError(396);
                return false;
            }
            
            // A missing sub function gives the same code 396 as a missing container.
            ISubFunction sb = subfc.GetSubFunc(subName);
            if( sb == null){
                SetLastError(396);
                return false;
            }
            
            
            // Stored under subfuncname, the same name it has in the source container.
            bool res = ((IAddSubFunc) this.synthesisObject).AddSubFunc(subName ,sb);
            
            if(res == false)            
                this.lastError = ((ILastError)this.synthesisObject).LastError;

            return res;
        }

        private void SetLastError(int errorCode)
        {
            lastError = this.GetLastError(errorCode);

        }
        /// <summary>
        /// Example: 290 becomes 0x18000000 + 0x037F0000 + 0x122 = 0x1B7F0122.
        /// </summary>
        private int GetLastError(int errorCode)
        {
            return errorCode + 0x18000000 + 0x037F0000 ;
        }
    }
}
