/*
 * Builds a GridEditViewManagerImpl from an XML element and publishes it in the document under
 * keyname. ParseErrorTitle is bound to "errortitle" children and stores a code that
 * ParseCreateViewMan later hands to the new manager. ParseCreateViewMan gets the view, resource,
 * data and edit-data objects through util, attaches an optional online mode manager and registers
 * the result. GetParseSynsesisObject then returns that manager.
 */
using System.Xml;
using MEXE02CommonLib;

namespace EditLib
{
	public class GridEditViewManagerParserImpl : ViewManagerParserImpl
	{
		protected GridEditViewManagerImpl editViewMan;
		/// <summary>
		/// Stays 0 (the int default) unless ParseErrorTitle has run before ParseCreateViewMan.
		/// </summary>
		protected int errorTitleCode;
		public GridEditViewManagerParserImpl():base()
		{
			parseElementTable.Add("errortitle", new ParseElement(ParseErrorTitle));
		}

		public override object GetParseSynsesisObject()
		{
			return editViewMan;
		}

		protected override bool ParseCreateViewMan(XmlElement element)
		{
			IViewManager viewManager = null;
			object editDataManager = null;
			object resourceManager = null;
			object dataManager = null;
			// Each step returns false on its first failure, copying lastError from whichever
			// object failed.
			bool result = util.GetViewObj(element, out viewManager, out resourceManager, out dataManager, out editDataManager);
			if (!result)
			{
				lastError = util.LastError;
				return false;
			}
			editViewMan = new GridEditViewManagerImpl(keyname, viewManager, (GridEditViewResourceManager)resourceManager, (GridEditViewDataManager)dataManager, (IEditDataManager)editDataManager);
			editViewMan.SetDocument(doc);
			editViewMan.AddErrorTitleCode(errorTitleCode);
			string onlineModeManName = element.GetAttribute("onlinemodemanname");
			// The attribute names a document property. The cast throws if that property holds
			// another type, and a null result leaves the manager without an online mode manager.
			IOnlineModeManager onlineModeManager = (IOnlineModeManager)doc.GetProperty(onlineModeManName);
			if (onlineModeManager != null)
			{
				editViewMan.SetOnlineModeManager(onlineModeManager);
			}
			result = doc.SetProperty(keyname, editViewMan);
			if (!result)
			{
				lastError = doc.LastError;
				return false;
			}
			// Only a manager built without an existing view manager is registered through
			// AddViewManager; either way it is already stored as a property.
			if (viewManager == null)
			{
				result = doc.AddViewManager(keyname, editViewMan);
				if (!result)
				{
					lastError = doc.LastError;
					return false;
				}
			}
			return result;
		}

		protected virtual bool ParseErrorTitle(XmlElement element)
		{
			object obj = util.ConvertEnumStrToCode(element);
			if (obj == null)
			{
				lastError = util.LastError;
				return false;
			}
			errorTitleCode = (int)obj;
			return true;
		}

		private int GetLastError(int errorCode)
		{
			// Adds two constant offsets to the local code, and SetLastError stores that sum in
			// lastError.
			return errorCode + 134217728 + 589824;
		}

		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
