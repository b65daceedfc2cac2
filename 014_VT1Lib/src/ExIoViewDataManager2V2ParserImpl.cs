/*
 * Builds an ExCmdViewDataManager2V2 on a CmdDataManagerImpl named by the "dataman" attribute, and
 * registers it in the document under keyname. base.Parse then handles the child elements.
 * Load-logic elements attach the loaded object under every logic interface it implements. Mode
 * logic and mode data elements add a mode, load a separate XML file relative to xmlRootPath, and
 * parse its root. A mode definition element switches to a numbered mode. SetDocument must run
 * before Parse, because Parse and the file paths use doc and xmlRootPath. The result reaches
 * callers only through the document property, since GetParseSynsesisObject returns null.
 */
using MEXE02CommonLib;
using System.Xml;

namespace VT1Lib
{
	public class ExIoViewDataManager2V2ParserImpl : IoMonitorTestViewDataManagerBaseParserImpl, IDocumentSetter 
	{
		protected IDocument doc;

		public ExIoViewDataManager2V2ParserImpl()
		{ 
			parseElementTable.Add("modelogic", new ParseElement(ParseModeLogic));
			parseElementTable.Add("modedata", new ParseElement(ParseModeData));
			parseElementTable.Add("modedef", new ParseElement(ParseModedef)); 
		}
	
		public void SetDocument(IDocument doc)
		{
			this.doc = doc;
			// This root path is the base for every "file" attribute in mode logic and mode data
			// elements.
			xmlRootPath = doc.XmlRootPath;
		}

		public override bool Parse(XmlElement element)
		{
			lastError = 0;
			
			string keyname = element.GetAttribute("keyname");
			string dataman = element.GetAttribute("dataman");
			
			if(keyname.Equals("") || dataman.Equals(""))
			{
				SetLastError(290);
				return false;
			}
			
			dataMan = (CmdDataManagerImpl)doc.GetProperty(dataman);
			vdataMan = new ExCmdViewDataManager2V2(dataMan);

			// The manager is registered before any child is parsed, so a failed registration stops
			// parsing.
			bool result = doc.SetProperty(keyname, vdataMan);
			if(!result)
			{
				lastError = ((ILastError)doc).LastError;
				return result;
			}
			
			util = new VT1ParserUtil(doc);
			result = base.Parse(element);
			return result;
		}
		
		public override object GetParseSynsesisObject()
		{	
			return null;
		}

		protected override bool ParseLoadLogic(XmlElement element)
		{
			string key =  element.GetAttribute("keyname");
			
			if(key.Equals(""))
			{
				SetLastError(290);
				return false;
			}
			
			object lgc =  util.LoadLogic(element);
			if(lgc == null)
			{
				lastError = util.LastError;
				return false;
			}
			
			// These checks are independent, so an object that implements several interfaces is
			// registered under the same key for each.
			if(lgc is IUpdateLogic)
			{
				vdataMan.AddUpdateLogic(key, (IUpdateLogic)lgc); 
			}
			
			if(lgc is IInitializeLogic)
			{
				vdataMan.AddInitializeLogic(key, (IInitializeLogic)lgc); 
			}

			if(lgc is IUpdateResourceLogic)
			{
				((ExCmdViewDataManager2V2)vdataMan).AddUpdateResourceLogic(key, (IUpdateResourceLogic)lgc); 
			}
			
			return true;
		}
		
		protected virtual bool ParseModeLogic(XmlElement element)
		{	
			int mode = util.GetAttrAsInt(element, "mode");
			
			// Failure is detected through util.LastError, not the return value, so the util's
			// error code is what Parse reports.
			if(util.LastError != 0)
			{
				lastError = util.LastError;
				return false;
			}		

			((ExCmdViewDataManager2V2)vdataMan).AddMode(mode);
				
			// The mode is added before the file loads, so it stays added when loading fails with
			// error 288. The "file" attribute is joined to xmlRootPath with a backslash.
			string filename = xmlRootPath + @"\" + element.GetAttribute("file");
			XmlDocument doc = new XmlDocument();
			
			try
			{
				doc.Load(filename);
			}
			catch
			{
				SetLastError(288);
				return false;
			}
			
			XmlElement childElement =doc.DocumentElement;
			
			// The root element is parsed whatever its name; the mode data handler below adds a
			// check that the root is "data".
			return base.Parse(childElement);
		}

		protected virtual bool ParseModeData(XmlElement element)
		{
			int mode = util.GetAttrAsInt(element, "mode");
			
			if(util.LastError != 0)
			{
				lastError = util.LastError;
				return false;
			}		

			((ExCmdViewDataManager2V2)vdataMan).AddMode(mode);
				
			string filename = xmlRootPath + @"\" + element.GetAttribute("file");
			XmlDocument doc = new XmlDocument();
			
			try
			{
				doc.Load(filename);
			}
			catch
			{
				SetLastError(288);
				return false;
			}
			
			XmlElement childElement =doc.DocumentElement;
			
			if(childElement.LocalName != "data")
			{
				// A file whose root element is not "data" is rejected with error 289.
				SetLastError(289);
				return false;
			}
			
			return base.Parse(childElement);
		}

		protected virtual bool	ParseModedef(XmlElement element)
		{
			string modeName = element.GetAttribute("mode");
			if(modeName.Equals(""))
			{
				SetLastError(290);
				return false;
			}
			
			try
			{
				// Convert.ToInt32 throws on text that is not a number or is out of range, and the
				// catch reports that as error 864.
				int m =  System.Convert.ToInt32(modeName);
				
				bool result = ((ExCmdViewDataManager2V2)vdataMan).ChangeMode(m);
				if(!result)
				{
					// A mode ChangeMode rejects passes on the manager's own error code.
					lastError = vdataMan.LastError;
				}
				
				return result;
			}
			catch
			{
				SetLastError(864);
				return false;
			}
		}	

		private int GetLastError(int errorCode)
		{
			// The local code is offset by two fixed constants.
			return errorCode + 402653184 + 47710208;
		}
		
		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}	
}
