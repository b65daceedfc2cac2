/*
 * Builds a DriveManageMultiAxisLogicImpl from an XML element. It finds the protocol manager and
 * the axis bank manager by name, using default names when the attributes are empty. Then
 * base.Parse sends the child elements through parseElementTable, and each "drvcmd" child appends
 * command keys to the new logic object. The object and util must exist before base.Parse runs,
 * because ParseDrvCmd uses both.
 */
using MEXE02CommonLib;
using System.Xml;

namespace VT1Lib
{
	public class DriveManageMultiAxisLogicParserImpl : VT1ParserImpl
	{
		public DriveManageMultiAxisLogicParserImpl() 
		{
			// Registers the handler that base.Parse calls for each "drvcmd" child element.
			parseElementTable.Add("drvcmd", new ParseElement(ParseDrvCmd));
		}
		
		public override object GetParseSynsesisObject()
		{
			return synthesisObject;
		}
		
		public override bool Parse(XmlElement element)
		{
			string s = element.GetAttribute("protocol");
			// An empty or absent attribute falls back to the default property name.
			string protName = s.Equals("") ? "ProtocolManager" : s;
			
			s = element.GetAttribute("axisbankman");
			string axisBankManName = s.Equals("") ? "AxisBankInfoManager" : s;
			
			IProtocolManager protMan = gm.GetProperty(protName) as IProtocolManager;
			AxisBankInfoManagerImpl axisInfoMan = gm.GetProperty(axisBankManName) as AxisBankInfoManagerImpl;
			
			// The "as" casts yield null both when no property exists and when it has another type,
			// so either case is error 393.
			if(protMan == null || axisInfoMan == null)
			{
				SetLastError(393);
				return false;
			}
			
			synthesisObject = new DriveManageMultiAxisLogicImpl(protMan, axisInfoMan);
			util = new VT1ParserUtil(gm);
			
			if(!base.Parse(element)) return false;
			return true;
		}
		
		protected virtual bool ParseDrvCmd(XmlElement element)
		{
			string key = element.GetAttribute("name");
			// The "name" attribute must be "PermitDrive" or "ProhibitDrive". Any other name is
			// rejected by SetCommandKeyName, and its error is copied below.
			string[] cmdKeys = util.MakeSeparatorArryAsString(element, "cmdkeys");
			
			if(key.Equals("") || cmdKeys == null)
			{
				SetLastError(290);
				return false;	
			}
			
			if(!((DriveManageMultiAxisLogicImpl)synthesisObject).SetCommandKeyName(key, cmdKeys))
			{
				lastError = ((ILastError)synthesisObject).LastError;
				return false;
			}
			
			return true;
		}
			
		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
					
		private int GetLastError(int errorCode)
		{
			// The local code is offset by two fixed constants, as in the logic class.
			return errorCode + 402653184 + 61341696;
		}
	}	
}
