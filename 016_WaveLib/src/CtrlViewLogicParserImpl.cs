/*
 * Abstract base for parsers that must register a view before their children are parsed. Parse
 * builds a RegistryItem from the document's registry type name, an optional mode manager named by
 * the element's "modeman" attribute, vdataMan's function name and registryKey. It hands that item
 * to the synthesis object, and only on success goes on to base.Parse. SetDocument and an assigned
 * vdataMan are needed before Parse, because both are read there.
 */
using System;
using System.Xml;

using MEXE02CommonLib;

namespace WaveLib
{
	public abstract class CtrlViewLogicParserImpl : Parser2Impl, IDocumentSetter
	{
		protected IDocument doc;
		protected WaveViewDataManager vdataMan;
		protected string registryKey = "";

		#region IDocumentSetter メンバ

		public void SetDocument(IDocument doc)
		{
			this.doc = doc;
			xmlRootPath = doc.XmlRootPath;
		}

		#endregion

		public override bool Parse(XmlElement element)
		{
			ModeManager modeMan = null;
			string modename = element.GetAttribute("modeman");
			// An empty "modeman" attribute leaves modeMan null, and the registry item is then
			// built without a mode manager.
			if(!modename.Equals("")){
				modeMan = (ModeManager)doc.GetProperty(modename);
			}

			string regTypeName = doc.GetSystem().RegTypeName;
			string funcName = vdataMan.FuncName;
			RegistryItem regItem = new RegistryItem(regTypeName , modeMan , funcName , registryKey);
			// The synthesis object must implement IRegistryLogic and ILastError, or these casts
			// throw.
			IRegistryLogic regLogic = (IRegistryLogic)synthesisObject;
			if(!regLogic.AddRegistryItem(regItem)){
				// The registry logic's error code is copied as it is, not moved into this class's
				// range.
				lastError = ((ILastError)regLogic).LastError;
				return false;
			}
			return base.Parse(element);
		}

		public abstract override object GetParseSynsesisObject();

		#region 後片付け
		private int GetLastError(int errorCode)
		{
			return errorCode + 0x10000000 + 0x00530000;
		}

		private void SetLastError(int errorCode)
		{
			this.lastError = GetLastError(errorCode);
		}
		#endregion
	}
}
