/*
 * Parses a "vdataman" element. It finds the SystemInformationDataManager stored as an application
 * property under the dataman attribute and wraps it in a SystemInformationDialogDataManager stored
 * under keyname. The base parser then passes each "loadlogic" child to ParseLoadLogic, which
 * registers the loaded object for the control named by its keyname. The data manager must
 * therefore be registered before this element is parsed.
 */
using System;
using System.Xml;
using MEXE02CommonLib;
using System.Windows.Forms;

namespace MEXE02
{
	/// <summary>
	/// SystemInformationDialogDataManagerParserImpl の概要の説明です。
	/// </summary>
	public class SystemInformationDialogDataManagerParserImpl : ParserImpl, IApplicationSetter
	{
		protected IApplication app;
		protected SystemInformationDialogDataManager vdataMan;

		/// <summary>
		/// SystemInformationDialogDataManagerParserImpl のインスタンスを初期化します。
		/// </summary>
		public SystemInformationDialogDataManagerParserImpl()
		{
			parseElementTable.Add("loadlogic", new ParseElement(ParseLoadLogic));
		}

		public void SetApplication(IApplication app)
		{
			this.app = app;
			xmlRootPath = app.XmlRootPath;
		}

		public override bool Parse(XmlElement element)
		{
			if(element.Name != "vdataman")
			{
				SetLastError(289);
				return(false);
			}

			string keyName = element.GetAttribute("keyname");
			string dataman = element.GetAttribute("dataman");
			
			if(keyName.Equals("") || dataman.Equals(""))
			{
				SetLastError(290);
				return(false);
			}

			SystemInformationDataManager sysMan = (SystemInformationDataManager)app.GetProperty(dataman);
			if(sysMan == null)
			{
				SetLastError(362);
				return(false);
			}

			vdataMan = new SystemInformationDialogDataManager(sysMan);

			if(!app.SetProperty(keyName, vdataMan))
			{
				SetLastError(362);
				return(false);
			}

			util = new ParserUtil(app);

			return(base.Parse(element));
		}

		protected virtual bool ParseLoadLogic(XmlElement element)
		{
			// This keyname is the control name that SystemInformationDialogDataManager later
			// matches against Control.Name.
			string keyName = element.GetAttribute("keyname");
			if(keyName.Equals(""))
			{
				SetLastError(290);
				return(false);
			}

			object obj = util.LoadLogic(element);
			if(obj == null)
			{
				lastError = util.LastError;
				return(false);
			}

			// An object implementing both interfaces is registered in both tables under the same
			// name. One implementing neither is accepted but stored nowhere.
			if(obj is IUpdateLogic)
			{
				if(!vdataMan.AddUpdateLogic(keyName, (IUpdateLogic)obj))
				{
					lastError = vdataMan.LastError;
					return(false);
				}
			}
			if(obj is IInitializeLogic)
			{
				if(!vdataMan.AddInitializeLogic(keyName, (IInitializeLogic)obj))
				{
					lastError = vdataMan.LastError;
					return(false);
				}
			}
			return(true);
		}

		private int GetLastError(int errorCode)
		{
			return(errorCode + (0x04 * 0x1000000) + (0x1F * 0x10000));
		}

		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
