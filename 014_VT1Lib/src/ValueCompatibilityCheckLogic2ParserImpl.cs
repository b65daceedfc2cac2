/*
 * Builds a ValueCompatibilityCheckLogic2Impl from an XML element whose protocol manager is named
 * by its "protman" attribute. The "checkver" child supplies the version command key and version
 * range. The "checkparamdata" child supplies the id sequence, the optional value range or list,
 * and the mask value. Any missing attribute or caught exception is reported as error 290 in
 * composed form.
 */
using System;
using System.Xml;
using VTCommonLib;
using MEXE02CommonLib;
using System.Collections;
using System.Windows.Forms;


namespace VT1Lib
{
	public class ValueCompatibilityCheckLogic2ParserImpl : Parser2Impl , IDocumentSetter
	{
		protected IDocument	doc = null;
		public ValueCompatibilityCheckLogic2ParserImpl()
		{
			parseElementTable.Add( "checkver" , new ParseElement(ParseCheckVer) );
			parseElementTable.Add( "checkparamdata" , new ParseElement(ParseCheckParamData) );
		}
		public void SetDocument(IDocument doc)
		{
			this.doc = doc;
			xmlRootPath = doc.XmlRootPath;
		}
		public override bool Parse(XmlElement element)
		{
			lastError = 0;
			string keyname = element.GetAttribute("keyname");
			string protmankey = element.GetAttribute("protman");
			// "keyname" is only required to be present; it is not used further here.
			if( keyname.Equals("") || protmankey.Equals("") )
			{
				SetLastError(290);
				return false;
			}
	
			// The protocol manager has to exist before base.Parse because the checker is built
			// with it and the child handlers cast synthesisObject to that type.
			IProtocolManager protman = (IProtocolManager)doc.GetProperty(protmankey);

			synthesisObject = new ValueCompatibilityCheckLogic2Impl(protman);
			util = new ParserUtil( doc );
			return base.Parse(element);
		}
		public override object GetParseSynsesisObject()
		{
			return this.synthesisObject;
		}

		protected virtual bool ParseCheckVer( XmlElement element )
		{
			try
			{
				string cmdKey = element.GetAttribute("commandky");
				string verRange = element.GetAttribute("verrange");

				if( cmdKey.Equals("") || verRange.Equals("") )
				{
					SetLastError(290);
					return false;
				}

				((ValueCompatibilityCheckLogic2Impl)this.synthesisObject).VersionCommandKey = cmdKey;
				((ValueCompatibilityCheckLogic2Impl)this.synthesisObject).VersionRange = verRange;
				return true;
			}
			catch
			{
				SetLastError(290);
				return false;
			}
		}
		protected virtual bool ParseCheckParamData( XmlElement element )
		{
			try
			{
				string topid = element.GetAttribute("topid");
				string step = element.GetAttribute("step");
				string amount = element.GetAttribute("amount");
				string maskData = element.GetAttribute("maskdata");

				if( topid.Equals("") || step.Equals("") || amount.Equals("")
					|| maskData.Equals("") )
				{
					SetLastError(290);
					return false;
				}
				ArrayList idList = new ArrayList();
				short iTopid = 0;
				short iStep = 0;
				short iAmount = 0;

				// The three attributes are parsed together in one test before the id list is
				// built.
				if( !(short.TryParse(topid,out iTopid)
					| short.TryParse(step,out iStep) | short.TryParse(amount,out iAmount) ) )
				{
					SetLastError(290);
					return false;
				}

				// Ids form an arithmetic sequence, for example topid 100, step 2 and amount 3 give
				// 100, 102 and 104. An amount of 0 or less gives an empty list.
				for( short i=0 ; i < iAmount ;i++ )
				{
					idList.Add(iTopid);
					iTopid += iStep;
				}
				((ValueCompatibilityCheckLogic2Impl)this.synthesisObject).IdList = idList;

				// Both checkdatarange and checkdatavalues are optional, and the checker prefers
				// the value list when one is given.
				string checkDataRange = element.GetAttribute("checkdatarange");
				if( !checkDataRange.Equals("") )
				{
					((ValueCompatibilityCheckLogic2Impl)this.synthesisObject).DataRange = checkDataRange;
				}
				string checkDataValues = element.GetAttribute("checkdatavalues");
				if( !checkDataValues.Equals("") )
				{
					((ValueCompatibilityCheckLogic2Impl)this.synthesisObject).DataValues = checkDataValues;
				}

				int mask = 0;
				// A mask that does not parse as an int becomes 0.
				int.TryParse(maskData,out mask);
				((ValueCompatibilityCheckLogic2Impl)this.synthesisObject).MaskData = mask;

				return true;
			}
			catch
			{
				SetLastError(290);
				return false;
			}
		}
		private int GetLastError( int errorCode )
		{
			return errorCode + ( 24 << 24 ) + ( 706 << 16 );
		}
		private void SetLastError( int errorCode )
		{
			lastError = GetLastError(errorCode);
		}
	}
}
