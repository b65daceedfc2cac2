/*
 * Parses the XML for a communication view. ParseCreateViewMan builds the CommuViewManagerImpl with
 * no children and registers it in the document under keyname, both as a property and as a view
 * manager. Each childview element then loads its view and attaches it as child "1" or "2".
 * ParseChildView needs the manager, so createviewman must come before the childview elements.
 */
using System.Xml;

namespace MEXE02CommonLib
{
	/// <summary>
	/// 通信ビュー管理（CommuViewManagerImpl / TeachingView）の解析。
	/// &lt;createviewman resman dataman viewname imageindex registrygroup/&gt; の後に
	/// &lt;childview no="1|2"&gt;&lt;view viewassembly viewclass keyname&gt;…&lt;/view&gt;&lt;/childview&gt; で子ビューを持つ。
	/// </summary>
	public class CommuViewManagerParserImpl : ViewManagerParserImpl
	{
		protected CommuViewManagerImpl commuViewMan;

		public CommuViewManagerParserImpl() : base()
		{
			parseElementTable.Add("childview", new ParseElement(ParseChildView));
		}

		public override object GetParseSynsesisObject()
		{
			return commuViewMan;
		}

		protected override bool ParseCreateViewMan(XmlElement element)
		{
			IViewManager topViewMan = null;
			object resMan = null;
			object vdataMan = null;
			object dataMan = null;

			// Looks up the resource and data managers named by the element; a failed lookup passes
			// on the util's code.
			bool ret = util.GetViewObj(element, out topViewMan, out resMan, out vdataMan, out dataMan);
			if (ret == false)
			{
				lastError = util.LastError;
				return false;
			}

			commuViewMan = new CommuViewManagerImpl(keyname, element.GetAttribute("viewname"), element.GetAttribute("imageindex"),
				(ResourceManager)resMan, (BasicDataManager)dataMan, new TeachingViewDataManager(element.GetAttribute("registrygroup")), null, null);
			commuViewMan.SetDocument(doc);

			ret = doc.SetProperty(keyname, commuViewMan);
			if (ret == false)
			{
				lastError = doc.LastError;
				return false;
			}
			ret = doc.AddViewManager(keyname, commuViewMan);
			if (ret == false)
			{
				lastError = doc.LastError;
			}
			return ret;
		}

		protected virtual bool ParseChildView(XmlElement element)
		{
			XmlElement viewElement = null;
			// Only the first element child counts; text, whitespace and comment nodes are skipped.
			foreach (XmlNode node in element.ChildNodes)
			{
				if (node is XmlElement)
				{
					viewElement = (XmlElement)node;
					break;
				}
			}
			// Fails with 0x2C0122 when createviewman has not run, when there is no element child,
			// or when that child is not a view element.
			if (commuViewMan == null || viewElement == null || viewElement.Name != "view")
			{
				SetLastError(290);
				return false;
			}

			object childView = util.LoadView(viewElement);
			if (childView == null)
			{
				lastError = util.LastError;
				return false;
			}
			// AddChildViewManager rejects a no attribute other than "1" or "2", which is also
			// reported as 0x2C0122.
			if (!commuViewMan.AddChildViewManager(element.GetAttribute("no"), (IViewManager)childView))
			{
				SetLastError(290);
				return false;
			}
			return true;
		}

		private int GetLastError(int errorCode)
		{
			return errorCode + 0x2C0000;
		}

		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
