/*
 * Reads a menuman element. After checking the element name and keyname, it builds a MenuManager
 * over the frame window's main menu and lets it load the menu items from the element. Only then
 * does it register the manager on the application under keyname. SetApplication must run before
 * Parse, because app is used throughout.
 */
using System.Xml;

namespace MEXE02CommonLib
{
	/// <summary>
	/// &lt;menuman keyname="MenuManager"&gt; のパーサ。子の &lt;menuitem&gt; でフレームウィンドウの
	/// メインメニューを作り、MenuManager をアプリケーションに keyname で登録する。
	/// </summary>
	public class MenuManagerParserImpl : Parser2Impl, IApplicationSetter
	{
		protected IApplication app = null;

		public void SetApplication(IApplication app)
		{
			this.app = app;
			xmlRootPath = app.XmlRootPath;
		}

		public override bool Parse(XmlElement element)
		{
			lastError = 0;
			if(element.Name != "menuman")
			{
				SetLastError(289);
				return false;
			}
			string keyName = element.GetAttribute("keyname");
			if(keyName.Equals(""))
			{
				SetLastError(290);
				return false;
			}
			MenuManager menuMan = new MenuManager(app, app.FrameWindow.GetMainMenu());
			// synthesisObject is set before loading, so GetParseSynsesisObject returns the manager
			// even when loading fails.
			synthesisObject = menuMan;
			if(!menuMan.LoadMenuItems(element))
			{
				lastError = menuMan.LastError;
				return false;
			}
			// Registration comes after loading, so a menu that fails to load is never stored as a
			// property.
			if(!app.SetProperty(keyName, menuMan))
			{
				lastError = ((ILastError)app).LastError;
				return false;
			}
			return true;
		}

		public override object GetParseSynsesisObject()
		{
			return synthesisObject;
		}

		private int GetLastError(int errorCode)
		{
			// For example local code 290 is stored as 290 + 0xE20000 = 0xE20122.
			return errorCode + 0xE20000;
		}

		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
