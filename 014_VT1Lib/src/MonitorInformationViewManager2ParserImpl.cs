/*
 * Parses a "view" element into a MonitorInformationViewManager2Impl and registers it in the
 * document under the element's keyname. After checking the element, base.Parse dispatches the
 * children: "createviewman" builds the manager, "sendcommand" and the read commands add command
 * keys, and "viewman" adds view managers with their control lists. The other handlers use
 * monInfoViewMan, so "createviewman" must come first. General commands are accepted and ignored.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Xml;
using MEXE02CommonLib;

namespace VT1Lib
{
	public class MonitorInformationViewManager2ParserImpl : VT1ParserImpl
	{
		protected MonitorInformationViewManager2Impl monInfoViewMan;
		protected string keyname = "";

		public MonitorInformationViewManager2ParserImpl()
		{
			parseElementTable.Add("createviewman", new ParseElement(ParseCreateViewMan));
			parseElementTable.Add("sendcommand",new ParseElement(this.ParseSendCommand));
			parseElementTable.Add("viewman",new ParseElement(this.ParseViewMan));
		}

		public override bool Parse(XmlElement element)
		{
			lastError = 0;

			if (element.Name != "view")
			{
				// The element must be named "view" and have a keyname; code 289 is stored as
				// 0x18100121.
				SetLastError(289);
				return false;
			}

			keyname = element.GetAttribute("keyname");
			if (keyname.Equals(""))
			{
				SetLastError(289);
				return false;
			}

			// util must exist before base.Parse, because ParseCreateViewMan uses it.
			util = new ParserUtil(gm);

			return base.Parse(element);
		}

		public override object GetParseSynsesisObject()
		{
			return monInfoViewMan;
		}

		protected virtual bool ParseCreateViewMan(XmlElement element)
		{
			IViewManager viewMan = null;
			object resMan = null;
			object vdataMan = null;
			object dataMan = null;

			if (util.GetViewObj(element, out viewMan, out resMan, out vdataMan, out dataMan) == false)
			{
				lastError = util.LastError;
				return false;
			}

			// The manager is named by the view's keyname and registered under that same key, so
			// others find it through the document.
			monInfoViewMan = new MonitorInformationViewManager2Impl(keyname, (ResourceManager)resMan, 
																	null, (CmdDataManager2Impl)dataMan);
			monInfoViewMan.SetDocument(gm);

			if (gm.SetProperty(keyname, monInfoViewMan) == false)
			{
				lastError = gm.LastError;
				return false;
			}

			return true;
		}
		protected override bool ParseData(XmlElement element)
		{
			return base.ParseData(element);
		}
		protected virtual bool ParseSendCommand(XmlElement element)
		{
			try{
				// Keys are split on '|', and an absent attribute yields one empty key; any
				// exception in the loop is reported as 290.
				string[] keys = element.GetAttribute("commandkeys").Split('|');
				foreach(string keyString in keys){
					this.monInfoViewMan.AddCommandKey(keyString);
				}
			}catch{
				SetLastError(290);
				return false;
			}
			return true;
		}
		protected override bool ParseFullAddressReadCommand(XmlElement element)
		{
			try
			{
				// Each read-command handler requires "commandky", adds it to the manager and
				// reports any exception as 290.
				string commandKeyString = element.GetAttribute("commandky");
				if (commandKeyString.Equals(""))
				{
					SetLastError(290);
					return false;
				}
				monInfoViewMan.AddCommandKey(commandKeyString);
				return true;
			}
			catch
			{
			}

			SetLastError(290);
			return false;
		}
		protected override bool ParseNonAddressReadCommand(XmlElement element)
		{
			try
			{
				string commandKeyString = element.GetAttribute("commandky");
				if (commandKeyString.Equals(""))
				{
					SetLastError(290);
					return false;
				}
				monInfoViewMan.AddCommandKey(commandKeyString);
				return true;
			}
			catch
			{
			}

			SetLastError(290);
			return false;
		}
		protected override bool ParseSingleReadCommand(XmlElement element)
		{
			try
			{
				string commandKeyString = element.GetAttribute("commandky");
				if (commandKeyString.Equals(""))
				{
					SetLastError(290);
					return false;
				}
				monInfoViewMan.AddCommandKey(commandKeyString);
				return true;
			}
			catch
			{
			}

			SetLastError(290);
			return false;
		}
		/// <summary>
		/// General commands are accepted without effect, replacing the base handling.
		/// </summary>
		protected override bool ParseGeneralCommand(XmlElement element)
		{
			return true;
		}
		protected override bool ParseGeneralCommand2(XmlElement element)
		{
			return true;
		}
		protected override bool ParseGeneralCommand3(XmlElement element)
		{
			return true;
		}

		private XmlElement LoadXmlFile(XmlElement element)
		{
			string file;

			try
			{
				file = this.xmlRootPath + "\\" + element.GetAttribute("file");

				XmlDocument doc = new XmlDocument();
				doc.XmlResolver = null;
				doc.Load(file);
				XmlElement rootElem = doc.DocumentElement;

				if (rootElem == null)
				{
					SetLastError(289);
				}
				return rootElem;
			}
			catch
			{
				SetLastError(288);
				return null;
			}
		}

		/// <summary>
		/// The name is registered before the control list is stored; on a duplicate name the
		/// manager's error is copied and no list is stored.
		/// </summary>
		protected virtual bool ParseViewMan(XmlElement element){
			string viewManName = element.GetAttribute("name");
			string topViewManName = element.GetAttribute("topviewman");
			if(viewManName.Equals("")){
				SetLastError(290);
				return false;
			}
			bool flg = monInfoViewMan.AddViewManName(viewManName ,topViewManName);
			ArrayList controlList = this.ParseControlName(element);
			if(flg == false){
				this.lastError = monInfoViewMan.LastError;
				return flg;
			}
			flg = monInfoViewMan.AddViewCommandKey(viewManName,controlList);
			return flg;
		}

		/// <summary>
		/// Collects leaf names by recursion: a childless element gives its own name, otherwise its
		/// element children's leaves in document order, skipping comments. Example: viewman "V"
		/// with leaf "a" and "b" holding "c" and "d" gives ["a","c","d"]; a childless viewman gives
		/// ["V"].
		/// </summary>
		protected virtual ArrayList ParseControlName(XmlElement element)
		{
			Hashtable ctrlTable = new Hashtable();

			ArrayList resourceTable = new ArrayList();
			try
			{
				if(element.FirstChild==null)
				{
					resourceTable.Add(element.GetAttribute("name"));
					return resourceTable;
				}
				for(XmlNode node=element.FirstChild;node!=null;node=node.NextSibling)
				{
					if(node is XmlComment){
						continue;
					}
					XmlElement childElem=(XmlElement)node;

					// A child without a name stops collection with 289 and a null result.
					if (childElem.GetAttribute("name").Equals(""))
					{
						SetLastError(289);
						return null;
					}
					ArrayList newResourceTable = new ArrayList();
					newResourceTable = ParseControlName(childElem);
					foreach(object obj in newResourceTable){
						resourceTable.Add(obj);
					}
				}
				return resourceTable;
			}
			catch
			{
				SetLastError(290);
				return null;
			}
		}

		private int GetLastError(int errorCode)
		{
			// With this parser's offsets, 290 becomes 290 + 0x18000000 + 0x100000 = 0x18100122.
			return (errorCode + 
				0x18000000 + 
				0x100000);
		}
		
		private void SetLastError(int errorCode)
		{
			this.lastError = this.GetLastError(errorCode);
		}
	}
}
