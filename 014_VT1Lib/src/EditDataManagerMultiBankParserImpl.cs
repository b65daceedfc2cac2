/*
 * Builds an EditDataManagerMultiBankImpl from an "editdata" or "loadlogic" element. The new object
 * is bound to the document's "DataManager" and registered in the document under the element's
 * keyname. Then base.Parse sends each "paramdata" child to ParseParamData. That method creates a
 * Data2 item for each id and records its full address in two places: the edit manager through
 * SetGid, and the data manager through AddData. The command byte and size fields are passed into
 * every Data2 created.
 */
using MEXE02CommonLib;
using VTCommonLib;
using System.Xml;

namespace VT1Lib
{
	public class EditDataManagerMultiBankParserImpl : VT1ParserImpl
	{
		protected DataManager2 dataMan;

		protected byte cmdheader;
		protected byte cmd;
		protected byte opt;
		protected byte resheader;
		protected int cmdsize; 		
		protected int ressize;
		
		public EditDataManagerMultiBankParserImpl() 
		{
			parseElementTable.Add("paramdata", new ParseElement(ParseParamData));
		}

		public override bool Parse(XmlElement element)
		{
			// The error is cleared first, so a successful parse reports 0.
			lastError = 0;
			
			if(element.Name != "editdata" && element.Name != "loadlogic")
			{
				SetLastError(289);
				return false;
			}
			
			string keyname = element.GetAttribute("keyname");
			string viewman = element.GetAttribute("viewman");
			
			// keyname and viewman are both required; a missing one gives error 290 before anything
			// is created.
			if(keyname.Equals("") || viewman.Equals(""))
			{
				SetLastError(290);
				return false;
			}
			
			if(element.Name != "editdata" && element.Name != "loadlogic")
			{
				SetLastError(289);
				return false;
			}
			
			dataMan = (DataManager2)gm.GetProperty("DataManager");
			
			synthesisObject = new EditDataManagerMultiBankImpl(gm, dataMan);
			((DataManagerBaseImpl)synthesisObject).SetViewManagerName(viewman);
			
			// The object is registered before its children are parsed, so a failed registration
			// stops parsing before any paramdata is read.
			bool result = gm.SetProperty(keyname, synthesisObject);
			if(!result)
			{
				lastError = ((ILastError)gm).LastError;
				return result;
			}
			
			// util must be set before base.Parse, because ParseParamData parses every attribute
			// with it.
			util = new VT1ParserUtil(gm);
			
			result = base.Parse(element);

			return result;
		}
		
		public override object GetParseSynsesisObject()
		{	
			return synthesisObject;
		}
		
		protected virtual bool ParseParamData(XmlElement element)
		{
			try
			{
				string svBank = element.GetAttribute("bank");
				string svId = element.GetAttribute("id"); 
				string svIds = element.GetAttribute("ids"); 
				string svDefault = element.GetAttribute("default"); 
				string svMin = element.GetAttribute("min"); 
				string svMax = element.GetAttribute("max"); 

				// Required attributes are bank, default, min, max, and at least one of id or ids.
				if ( svBank.Equals("") || (svId.Equals("") && svIds.Equals("")) || svDefault.Equals("") || svMin.Equals("") || svMax.Equals("") )	
				{
					this.SetLastError(290);	
					return false;
				}
				
				int bank = util.Int32ParseHex(svBank);

				int[] ids;
				// When both are present, ids takes precedence and id is ignored.
				if(!svIds.Equals(""))
				{
					ids = util.MakeArray(element, "ids");
				}
				else
				{
					ids = new int[1];
					ids[0] = util.Int32ParseHex(svId);
				}

				int defVal =  util.Int32ParseHex(svDefault); 
				int minVal =  util.Int32ParseHex(svMin); 
				int maxVal =  util.Int32ParseHex(svMax);

				foreach(int id in ids)
				{

					Data2 d = new Data2(new DataCommandProtocolFormatter2Impl(cmdsize, ressize), cmdheader, cmd, opt, resheader);
					// This uses the same packing as SetGid, so bank 1 and id 5 give 0x10005 in
					// both the Data2 and the edit manager.
					int gid = (bank << 16) + id;
					d.FullAddress = gid;
					d.Min = minVal;
					d.Max = maxVal;
					d.Default = defVal;
					d.CmdData = defVal;
					((EditDataManagerMultiBankImpl)synthesisObject).SetGid(bank, id);
			
					// The edit manager has already recorded the gid; only AddData's result decides
					// whether parsing continues.
					bool result = ((DataManager2ForPcl2MultiBank)dataMan).AddData(d);

					if(!result)
					{
						// Parsing stops at the first id AddData rejects, and items already added
						// for earlier ids stay.
						lastError = dataMan.LastError;
						return result;
					}
				}

				return true;
			}
			catch
			{
				// Any exception in the block, such as an attribute the util cannot parse or a
				// failed cast, is reported as error 290.
				this.SetLastError(290);	
				return false;
			}	
		}

		private int GetLastError(int errorCode)
		{
			// The local code is offset by two fixed constants.
			return errorCode + 402653184 + 56229888;
		}
		
		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}	
}
