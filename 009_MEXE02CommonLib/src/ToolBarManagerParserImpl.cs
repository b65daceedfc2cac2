/*
 * Parses a toolbarman element into a ToolBarManager for the frame window's toolbar and registers
 * it as an application property under its keyname. SetApplication must run before Parse, because
 * Parse reads app for the toolbar, the functions and the property store. Parsing stops at the
 * first problem and leaves the code in lastError, copied from the manager or the application when
 * the failure came from them.
 */
using System.Windows.Forms;
using System.Xml;
using BitmapResourceLib;

namespace MEXE02CommonLib
{
	/// <summary>
	/// &lt;toolbarman keyname="ToolBarManager" imagelist="ToolBarButton"&gt; のパーサ。子の
	/// &lt;button&gt; / &lt;separator&gt; でフレームウィンドウのツールバーを作り、ToolBarManager を
	/// アプリケーションに keyname で登録する。imagelist は BitmapManager のグループ名（省略可）。
	/// </summary>
	public class ToolBarManagerParserImpl : Parser2Impl, IApplicationSetter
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
			if(element.Name != "toolbarman")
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
			ToolBar toolBar = app.FrameWindow.GetToolBar();
			string imageListName = element.GetAttribute("imagelist");
			// An empty imagelist keeps the toolbar's current ImageList; a named group that
			// BitmapManager does not return fails with 393.
			if(!imageListName.Equals(""))
			{
				ImageList imageList = BitmapManager.GetBitmapManager().GetImageList(imageListName);
				if(imageList == null)
				{
					SetLastError(393);
					return false;
				}
				toolBar.ImageList = imageList;
			}
			ToolBarManager toolBarMan = new ToolBarManager(app, toolBar);
			// This is set before loading, so GetParseSynsesisObject returns the manager even when
			// LoadButtons or SetProperty then fails.
			synthesisObject = toolBarMan;
			if(!toolBarMan.LoadButtons(element))
			{
				lastError = toolBarMan.LastError;
				return false;
			}
			if(!app.SetProperty(keyName, toolBarMan))
			{
				// The application is cast to ILastError to read why SetProperty refused the key.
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
			return errorCode + 0xE30000;
		}

		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
