/*
 * Parses an XML element into a write-command function bound to the damper information data manager
 * named by its "dataman" attribute. The function is registered with the document under "keyname".
 * Child elements then go to the base parser, and the function checks its logic last. SetDocument
 * must run before Parse, because Parse relies on doc and xmlRootPath. Failures are reported
 * through lastError, as a local code or one copied from the document or the function.
 */
namespace VT1Lib {
	using MEXE02CommonLib;
	using System.Xml;
	public class ElectroDamperWriteCommandFunctionParserImpl:Parser2Impl,IDocumentSetter{
			
		protected IDocument doc;
		
		public ElectroDamperWriteCommandFunctionParserImpl(){
		}
		
		public void SetDocument(IDocument doc){
			this.doc = doc;
			xmlRootPath = doc.XmlRootPath;
		} 
		
		
		public override bool Parse(XmlElement element){
			lastError = 0;
			
			string funcKey = element.GetAttribute("keyname");
			string dataManKey = element.GetAttribute("dataman");
			
			object o = doc.GetProperty(dataManKey);
			ElectroDamperInformationDataManagerImpl eDamperDataMan = (ElectroDamperInformationDataManagerImpl)o;
			// An empty keyname or a property lookup that returns null stops parsing with code 290
			// before anything is created or registered.
			if(funcKey.Equals("")||eDamperDataMan==null||!(eDamperDataMan is ElectroDamperInformationDataManagerImpl)){
				SetLastError(290);
				return false;
			}
			
			synthesisObject = new ElectroDamperWriteCommandFunctionImpl(doc,eDamperDataMan);
			
			// Registration happens before child parsing, so the function is already in the
			// document if base.Parse or CheckSetLogic later fails.
			bool result = doc.AddFunction(funcKey,(IFunction)synthesisObject);
			if(result==false){
				lastError = doc.LastError;
				return false;
			}
			
			util = new ParserUtil(doc);
			
			result = base.Parse(element);
			
			if(result == true){
				// The logic check runs only after every child element parsed successfully.
				result = ((IAddLogic)(IFunction)synthesisObject).CheckSetLogic();
				if(result==false){
					lastError = ((IFunction)synthesisObject).LastError;
				}
			}	
			return result;
			
		}
		
		public override object GetParseSynsesisObject(){
			return synthesisObject;
		}
		
		private int GetLastError(int errorCode){
			// Moves a local code into this class's error range by adding two fixed offsets.
			return errorCode+402653184+43712512;
		}
		
		private void SetLastError(int errorCode){
			lastError = GetLastError(errorCode);
		}
	}
}
