/*
 * Builds a view manager that also holds an animation control manager from an XML element and
 * registers it in the document. ParseCreateViewMan collects the view objects through ParserUtilEx,
 * resolves the animman attribute to an AnimationControlManagerImpl, constructs the combined object
 * and stores it under keyname. Each failure returns false at once, with its code in lastError.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Xml;
using VTCommonLib;
using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// Summary description for BaseViewManagerWithAnimationParserImpl.
	/// </summary>
	public class BaseViewManagerWithAnimationParserImpl :  ViewManagerParserImpl
	{
		public BaseViewManagerWithAnimationParserImpl() 
		: base()
		{
		}

		public override object GetParseSynsesisObject()
		{
			return synthesisObject;
		}

		protected override bool ParseCreateViewMan(XmlElement element)
		{
			IViewManager pManager = null;
			object resMan  = null;
			object vcman = null;
			object dataMan = null;
			object ctrlman = null;
			object partsMan = null;

			ParserUtilEx util = new ParserUtilEx(doc);
			// A false result from GetViewObj carries its own code, which is copied unchanged.
			bool result = util.GetViewObj(element, out pManager, out resMan, out vcman, out dataMan, out ctrlman, out partsMan);
			if(!result)
			{
				lastError = util.LastError;
				return result;
			}

			string animManKey = element.GetAttribute("animman");
			if(animManKey.Equals(""))
			{
				SetLastError(Parser2Impl.PARSE_PARAMERTER_NOT_ENOUGH);
				return false;
			}

			// The property must hold an AnimationControlManagerImpl. A null result gives error
			// 393, and an object of another type makes the cast throw.
			AnimationControlManagerImpl animMan = 
				(AnimationControlManagerImpl)doc.GetProperty(animManKey);
			if(animMan == null)
			{
				SetLastError(393);
				return false;
			}

			this.synthesisObject = new BaseViewManagerWithAnimationImpl(
				animMan,
				this.keyname, 
				pManager, 
				(MEXE02CommonLib.ResourceManager)resMan, 
				(CmdViewDataManager)vcman,
				(CmdDataManagerImpl)dataMan, 
				(Hashtable)ctrlman,
				(PartsViewLocationManager)partsMan);
			
			(this.synthesisObject as IDocumentSetter).SetDocument(doc);

			result = doc.SetProperty(keyname, this.synthesisObject);
			if(!result)
			{
				lastError = doc.LastError;
				return result;
			}

			// When GetViewObj yields no pManager, the new object is also added to the document as
			// a view manager and then stored under keyname again.
			if(pManager == null)
			{
				result = doc.AddViewManager(keyname, (IViewManager)this.synthesisObject);
				if(!result)
				{
					lastError = doc.LastError;
					return result;
				}

				result = doc.SetProperty(keyname, this.synthesisObject);
				if(!result)
				{
					lastError = doc.LastError;
					return result;
				}
			}

			return true;
		}

		private int GetLastError(int errorCode)
		{
			// Offsets a local code into this class's range: 393 becomes 0x1B4E0000 + 0x189 =
			// 0x1B4E0189.
			return errorCode + 0x18000000 + 0x034E0000;
		}

		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
