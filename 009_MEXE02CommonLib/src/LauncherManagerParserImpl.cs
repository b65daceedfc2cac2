/*
 * Reads a launcherman element. It checks the element name and keyname, creates a
 * LauncherManagerImpl and registers it on the application under keyname, then passes the element
 * to the base parser. ParseLauncher is entered in the inherited parseElementTable under launcher
 * and adds one launcher type per such child. SetApplication must run before Parse, because Parse
 * uses app directly. This class's own failures store a local code plus an offset; failures
 * reported by the application or the manager copy their LastError unchanged.
 */
using System.Xml;

namespace MEXE02CommonLib
{
	/// <summary>
	/// &lt;launcherman keyname="LauncherManager"&gt; のパーサ。子
	/// &lt;launcher keyname logicassembly logicclass resman vdataman/&gt; でランチャーの型を登録し、
	/// LauncherManagerImpl をアプリケーションに keyname で登録する。
	/// </summary>
	public class LauncherManagerParserImpl : Parser2Impl, IApplicationSetter
	{
		protected IApplication app = null;

		public LauncherManagerParserImpl()
		{
			// The key is the element name launcher, so only children with that exact name reach
			// ParseLauncher.
			parseElementTable.Add("launcher", new ParseElement(this.ParseLauncher));
		}

		public void SetApplication(IApplication app)
		{
			this.app = app;
			xmlRootPath = app.XmlRootPath;
		}

		public override bool Parse(XmlElement element)
		{
			lastError = 0;
			if(element.Name != "launcherman")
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
			// The manager is created and registered before any launcher child is read, so a child
			// that fails later does not undo the registration.
			synthesisObject = new LauncherManagerImpl(app);
			if(!app.SetProperty(keyName, synthesisObject))
			{
				lastError = ((ILastError)app).LastError;
				return false;
			}
			util = new ParserUtil(app);
			return base.Parse(element);
		}

		public override object GetParseSynsesisObject()
		{
			return synthesisObject;
		}

		protected virtual bool ParseLauncher(XmlElement element)
		{
			// synthesisObject is always the LauncherManagerImpl created in Parse, so this cast
			// holds only when Parse has run first.
			LauncherManagerImpl launcherMan = (LauncherManagerImpl)synthesisObject;
			if(!launcherMan.AddLauncherType(element.GetAttribute("keyname"), element.GetAttribute("logicassembly"),
				element.GetAttribute("logicclass"), element.GetAttribute("resman"), element.GetAttribute("vdataman")))
			{
				lastError = launcherMan.LastError;
				return false;
			}
			return true;
		}

		private int GetLastError(int errorCode)
		{
			// Local code to stored value, for example 289 becomes 289 + 0xDA0000 = 0xDA0121.
			return errorCode + 0xDA0000;
		}

		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
