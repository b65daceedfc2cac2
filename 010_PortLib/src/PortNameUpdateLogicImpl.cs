using System;
using System.Windows.Forms;
using System.Xml;
using MEXE02CommonLib;

namespace PortLib
{
	/// <summary>
	/// Status bar logic: shows the name of the application's port in its panel. The status bar
	/// manager runs it on UpdateView, which Rs232cConfigImpl calls after a new port is chosen.
	/// </summary>
	public class PortNameUpdateLogicImpl : IUpdateLogic
	{
		protected IApplication app;
		private int lastError = 0;

		public PortNameUpdateLogicImpl(IApplication app)
		{
			this.app = app;
		}

		public bool Update(object ctrl)
		{
			lastError = 0;
			StatusBarPanel panel = ctrl as StatusBarPanel;
			if(panel == null || app.PortManager == null){
				SetLastError(2562);
				return false;
			}
			panel.Text = app.PortManager.PortName;
			return true;
		}

		public int LastError
		{
			get{return lastError;}
		}

		private int GetLastError(int errorCode)
		{
			return errorCode + (int)LibraryCode.PORTLIB_DLL + (int)ClassCode.PORTNAMEUPDATELOGICIMPL;
		}
		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}

	/// <summary>
	/// Builds the PortNameUpdateLogicImpl of a status bar &lt;loadlogic&gt;.
	/// </summary>
	public class PortNameUpdateLogicParserImpl : Parser2Impl, IApplicationSetter
	{
		protected IApplication app;

		public void SetApplication(IApplication app)
		{
			this.app = app;
			xmlRootPath = app.XmlRootPath;
		}

		public override bool Parse(XmlElement element)
		{
			lastError = 0;
			synthesisObject = new PortNameUpdateLogicImpl(app);
			util = new ParserUtil(app);
			return base.Parse(element);
		}

		public override object GetParseSynsesisObject()
		{
			return synthesisObject;
		}
	}
}
