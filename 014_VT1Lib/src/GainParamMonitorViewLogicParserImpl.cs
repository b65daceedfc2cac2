/*
 * Parses a "parammon" element into a gain parameter monitor view logic built over the edit data
 * manager named by "dataname". Each "data" child adds a view manager name and a numeric gid to
 * that logic, in document order. The logic is not registered with the document here. Callers get
 * it from GetParseSynsesisObject after Parse succeeds. SetDocument must run before Parse.
 */
namespace VT1Lib {
	using MEXE02CommonLib;
	using System.Xml;
	public class GainParamMonitorViewLogicParserImpl:ParserImpl,IDocumentSetter{
		
		protected IDocument doc;
						
		protected GainParamMonitorViewLogicImpl gainParamMonitorViewLgc;
		
		public GainParamMonitorViewLogicParserImpl(){
			parseElementTable.Add("data",new ParseElement(ParseData));
		}
		
		public void SetDocument(IDocument doc){
			this.doc = doc;
			xmlRootPath = doc.XmlRootPath;
		}
		
		
		public override bool Parse(XmlElement element){
			lastError = 0;
			// The check uses the qualified name, so a prefixed element such as "x:parammon" is
			// rejected with code 289.
			if(element.Name!="parammon"){
				SetLastError(289);
				return false;
			}
			string gainParamMonKey = element.GetAttribute("keyname");
			string dataName = element.GetAttribute("dataname");
			if(gainParamMonKey.Equals("")||dataName.Equals("")){
				SetLastError(290);
				return false;
			}
			IEditDataManager eMan = (IEditDataManager)doc.GetProperty(dataName);
			gainParamMonitorViewLgc = new GainParamMonitorViewLogicImpl(doc,eMan);
			util = new ParserUtil(doc);
			// The logic and util must exist before this call, because ParseData writes into the
			// logic for each child.
			return base.Parse(element);
		}

		public override object GetParseSynsesisObject(){
			return gainParamMonitorViewLgc;
		}		
		
		protected virtual bool ParseData(XmlElement element){
			// The view manager name is added before the id is parsed. An id such as "abc" or one
			// beyond int range therefore fails with code 2562 after the name is already stored,
			// while "12" gives gid 12.
			try{
				string gidstr = element.GetAttribute("id");
				string viewManKey = element.GetAttribute("viewman");
				if(gidstr.Equals("")||viewManKey.Equals("")){
					SetLastError(290);
					return false;
				}
				gainParamMonitorViewLgc.AddViewManagerName(viewManKey);
				int gid = int.Parse(gidstr);
				gainParamMonitorViewLgc.AddGid(gid);
				
				return true;
			}catch{
				SetLastError(2562);
				return false;
			}
		}


		private int GetLastError(int errorCode){
			return errorCode+402653184+37879808;
		}
		
		private void SetLastError(int errorCode){
			lastError = GetLastError(errorCode);
		}		
	}
}
