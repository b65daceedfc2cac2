/*
 * Builds a GridEditViewManagerImpl from an XML element and stores it in the document under
 * keyname. It then joins the manager to the EditViewListManager named by "viewlistman". Any
 * "errortitle" child goes to ParseErrorTitle, and the code it saves is passed into the manager
 * when ParseCreateViewMan creates it. Each step stops the method on failure, leaving lastError
 * from the object that failed or from SetLastError.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace EditLib
{
	public class GridEditViewManagerSetListParserImpl : ViewManagerParserImpl
	{
		protected GridEditViewManagerImpl editViewMan;
		/// <summary>
		/// Remains 0 when no errortitle element was parsed before creation.
		/// </summary>
		protected int errorTitleCode;

		public GridEditViewManagerSetListParserImpl():base()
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
			bool result = util.GetViewObj(element, out viewManager, out resourceManager, out dataManager, out editDataManager);
			if (!result)
			{
				lastError = util.LastError;
				return false;
			}
			string viewListManName = element.GetAttribute("viewlistman");
			// Validated first, so an empty attribute fails with 289 before any object is created
			// or registered.
			if (viewListManName.Equals(""))
			{
				SetLastError(289);
				return false;
			}
			// The resource object must be a GridEditViewResourceManager or a derived type,
			// otherwise the cast throws.
			editViewMan = new GridEditViewManagerImpl(keyname, viewManager, (GridEditViewResourceManager)resourceManager, (GridEditViewDataManager)dataManager, (IEditDataManager)editDataManager);
			editViewMan.SetDocument(doc);
			editViewMan.AddErrorTitleCode(errorTitleCode);
			result = doc.SetProperty(keyname, editViewMan);
			if (!result)
			{
				lastError = doc.LastError;
				return false;
			}
			if (viewManager == null)
			{
				result = doc.AddViewManager(keyname, editViewMan);
				if (!result)
				{
					lastError = doc.LastError;
					return false;
				}
			}
			// A failure from here on happens after the manager is already stored in the document
			// under keyname.
			object viewListMan = doc.GetProperty(viewListManName);
			if (viewListMan == null)
			{
				SetLastError(393);
				return false;
			}
			// The property must hold an EditViewListManager, otherwise the cast throws.
			result = ((EditViewListManager)viewListMan).AddEditViewManager(keyname, editViewMan);
			if (!result)
			{
				lastError = ((EditViewListManager)viewListMan).LastError;
				return false;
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
			// Sums the local code with two constants before storing it.
			return errorCode + 134217728 + 1966080;
		}

		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
