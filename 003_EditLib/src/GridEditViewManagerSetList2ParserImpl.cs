/*
 * Builds a GridEditViewManager2Impl from an XML element and stores it in the document under
 * keyname. It then adds the manager to the EditViewListManager named by the "viewlistman"
 * attribute. ParseErrorTitle is bound to "errortitle" children and records the code that
 * ParseCreateViewMan passes into the new manager. The steps run in order, and the first failure
 * returns false with lastError taken from the failing object or set through SetLastError.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace EditLib
{
	public class GridEditViewManagerSetList2ParserImpl : ViewManagerParserImpl
	{
		protected GridEditViewManager2Impl editViewMan;
		protected int errorTitleCode;
		public GridEditViewManagerSetList2ParserImpl():base()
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
			// Checked before anything is built, so a missing attribute leaves the document
			// unchanged.
			if (viewListManName.Equals(""))
			{
				SetLastError(289);
				return false;
			}
			// The resource object must be a GridEditViewResourceManager2 or a type derived from
			// it, or the cast throws.
			editViewMan = new GridEditViewManager2Impl(keyname, viewManager, (GridEditViewResourceManager2)resourceManager, (GridEditViewDataManager)dataManager, (IEditDataManager)editDataManager);
			editViewMan.SetDocument(doc);
			editViewMan.AddErrorTitleCode(errorTitleCode);
			result = doc.SetProperty(keyname, editViewMan);
			if (!result)
			{
				lastError = doc.LastError;
				return false;
			}
			// AddViewManager is only called when GetViewObj produced no view manager.
			if (viewManager == null)
			{
				result = doc.AddViewManager(keyname, editViewMan);
				if (!result)
				{
					lastError = doc.LastError;
					return false;
				}
			}
			// By this point the manager is already stored under keyname, so a failed lookup
			// returns false after those registrations have been made.
			object viewListMan = doc.GetProperty(viewListManName);
			if (viewListMan == null)
			{
				SetLastError(393);
				return false;
			}
			// The cast throws if the named property is not an EditViewListManager.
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
			// The stored code is the local code plus two constants.
			return errorCode + 134217728 + 3342336;
		}

		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
