/*
 * Builds a view data manager over the command data manager named by "dataman" and stores it in the
 * document under "keyname". It then parses the child elements through the base parser, extended
 * with two mode handlers. A "modedata" child registers a mode number and loads an external XML
 * file. That file's root "data" element is parsed as if it were inline. A "modedef" child switches
 * the view data manager to a numbered mode. SetDocument must run first.
 */
namespace VT1Lib {
	using MEXE02CommonLib;
	using System.Xml;
	public class ExVariableMaskedIoMonitorViewDataManagerParserImpl:VariableMaskedMonitorViewDataManagerBaseParserImpl,IDocumentSetter{
		
		protected IDocument doc;

		public ExVariableMaskedIoMonitorViewDataManagerParserImpl():base(){
			// These entries are added after the base constructor has filled parseElementTable, so
			// the base handlers stay available next to the mode handlers.
			parseElementTable.Add("modedata",new ParseElement(ParseModeData));
			parseElementTable.Add("modedef",new ParseElement(ParseModedef));
		}
		
		public void SetDocument(IDocument doc){
			this.doc = doc;
			xmlRootPath = doc.XmlRootPath;
		}
		
		
		public override bool Parse(XmlElement element){
			lastError = 0;
			string vdataKey = element.GetAttribute("keyname");
			string dmanKey = element.GetAttribute("dataman");	
			if(vdataKey.Equals("")||dmanKey.Equals("")){
				SetLastError(290);
				return false;
			}
			
			dataMan = (CmdDataManagerImpl)doc.GetProperty(dmanKey);
			vdataMan = new ExCmdViewDataManager(dataMan);
			
			bool result = doc.SetProperty(vdataKey,vdataMan);
			if(result==false){
				lastError = doc.LastError;
				return result;
			}
			
			// util must be set before base.Parse, because handlers such as ParseModeData read
			// attributes through it.
			util = new VT1ParserMaskedUtil(doc);
			result = base.Parse(element);
			return result;
		}
		
		
		protected virtual bool ParseModeData(XmlElement element){ 
			// GetAttrAsInt reports problems through util.LastError instead of throwing, so the
			// code is copied here.
			int mode = util.GetAttrAsInt(element,"mode");
			if(util.LastError!=0){
				lastError = util.LastError;
				return false;
			}
			
			((ExCmdViewDataManager)vdataMan).AddMode(mode);
			// The mode is already added before this point, so a file that later fails to load or
			// has the wrong root still leaves the mode registered. For example, root "cfg" and
			// file "m1.xml" give the path "cfg\m1.xml".
			string file = xmlRootPath +"\\" + element.GetAttribute("file");
			
			XmlDocument modeDataFile=new XmlDocument();
			// With no resolver, external resources referenced by the file, such as DTDs, are not
			// fetched.
			modeDataFile.XmlResolver=null;
			try{
				modeDataFile.Load(file);
			}catch{
				// Any load exception, whether a missing file or malformed XML, becomes code 288.
				SetLastError(288);
				return false;
			}
			
			// Uses the document's root element, whatever declaration, comment or whitespace
			// nodes precede it.
			XmlElement data = modeDataFile.DocumentElement;
			if(data.LocalName != "data"){
				SetLastError(289);
				return false;
			}
			// The loaded "data" element is dispatched through the same handler table as inline
			// children.
			return base.Parse(data);
		}
		
		
		protected virtual bool ParseModedef(XmlElement element){
			string mode = element.GetAttribute("mode");
			if(mode.Equals("")){
				SetLastError(290);
				return false;
			}
			try{
				// For example, "2" becomes 2, while non-numeric or out-of-range text throws and is
				// reported as code 864.
				int num=System.Convert.ToInt32(mode);
				bool result=((ExCmdViewDataManager)vdataMan).ChangeMode(num);
				if(result==false){
					// The failure code comes from the view data manager, not from this parser.
					lastError=vdataMan.LastError;
				}
				return result;
			}
			catch{
				SetLastError(864);
				return false;
			}
		}
		
		private int GetLastError(int errorCode){
			return errorCode+402653184+38600704;
		}		
		
		private void SetLastError(int errorCode){
			lastError = GetLastError(errorCode);
		}
	}
}
