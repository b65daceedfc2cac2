/*
 * Parses a vdataman element into a ClientWindowViewDataManager registered on the application
 * rather than on a document, then fills it from the eventtofunctionkey children. Parse must create
 * and register the manager before base.Parse runs the child handler that adds to it.
 */
using System.Xml;

namespace MEXE02CommonLib
{
	/// <summary>
	/// &lt;vdataman keyname="..."&gt;&lt;eventtofunctionkey eventname functionkey/&gt;…&lt;/vdataman&gt; のパーサ。
	/// ClientWindowViewDataManager をアプリケーションに keyname で登録する（ランチャーの vdataman 用）。
	/// </summary>
	public class ClientWindowViewDataManagerParserImpl : Parser2Impl, IApplicationSetter
	{
		protected IApplication app = null;
		protected ClientWindowViewDataManager vdataMan = null;

		public ClientWindowViewDataManagerParserImpl()
		{
			parseElementTable.Add("eventtofunctionkey", new ParseElement(this.ParseEventToFunctionKey));
		}

		public void SetApplication(IApplication app)
		{
			this.app = app;
			// SetApplication must run before Parse, because it supplies both the registration
			// target and xmlRootPath.
			xmlRootPath = app.XmlRootPath;
		}

		public override bool Parse(XmlElement element)
		{
			lastError = 0;
			if(element.Name != "vdataman")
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
			vdataMan = new ClientWindowViewDataManager();
			if(!app.SetProperty(keyName, vdataMan))
			{
				// The application is cast to ILastError to read its error, so it must implement
				// that interface.
				lastError = ((ILastError)app).LastError;
				return false;
			}
			util = new ParserUtil(app);
			return base.Parse(element);
		}

		public override object GetParseSynsesisObject()
		{
			return vdataMan;
		}

		protected virtual bool ParseEventToFunctionKey(XmlElement element)
		{
			// Missing attributes arrive as "" and are rejected by the manager with its own error
			// code.
			if(!vdataMan.AddEventNameToFunctionKeyNameTable(element.GetAttribute("eventname"), element.GetAttribute("functionkey")))
			{
				lastError = vdataMan.LastError;
				return false;
			}
			return true;
		}

		private int GetLastError(int errorCode)
		{
			// For example, 289 becomes 0xDF0121.
			return errorCode + 0xDF0000;
		}

		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
