/*
 * Parses a view manager XML element into a PanelViewManagerImpl and registers it in the document.
 * ParseCreateViewMan builds the manager and attaches an online mode manager if the document holds
 * one under the named property. The parse element table then sends each "dataeditfunc" child to
 * ParseLoadPanel and each "panel" child to ParsePanelView, and both add child managers keyed by
 * panelno. PanelView later reads keys "1" and "2", so the XML must supply panels with those
 * numbers.
 */
using System;
using System.Xml;

namespace MEXE02CommonLib
{
	/// <summary>
	/// パネルビューマネージャクラス
	/// </summary>
	public class PanelViewManagerParserImpl : ViewManagerParserImpl
	{
		protected PanelViewManagerImpl panelViewMan;
		
		public PanelViewManagerParserImpl() : base()
		{

			parseElementTable.Add("dataeditfunc", new ParseElement(ParseLoadPanel));
			parseElementTable.Add("panel", new ParseElement(ParsePanelView));
		}
		
		public override Object GetParseSynsesisObject()
		{
			return this.panelViewMan;
		}

		/// <summary>
		/// ビューマネージャを生成する。
		/// </summary>
		/// <param name="element"></param>
		protected override bool ParseCreateViewMan(XmlElement element) {
			
			IViewManager topViewMan                 = null;
            Object dataMan                          = null;
			Object resMan                           = null;
			object parentView                       = null;
			
			// Resolves the top view manager and the data manager; the data manager is cast to
			// BasicDataManager for the new manager.
			bool ret = util.GetViewObj(element, out topViewMan, out resMan, out parentView, out dataMan);
			if (ret == false) {
				lastError = util.LastError;
				return false;
			}
			
            this.panelViewMan = new PanelViewManagerImpl(keyname, topViewMan, (BasicDataManager)dataMan);
			panelViewMan.SetDocument(doc);

			String onlinemodemanname = element.GetAttribute("onlinemodemanname");
			// The property name comes from the onlinemodemanname attribute, and the manager is
			// attached only when the lookup returns one.
			IOnlineModeManager onlineMan = (IOnlineModeManager)doc.GetProperty(onlinemodemanname);
			if (onlineMan != null) {
				panelViewMan.SetOnlineModeManager(onlineMan);
			}


			// A failure to register the property copies the document's error and ends parsing.
			ret = doc.SetProperty(keyname, panelViewMan);
			if (ret == false) {
				lastError = doc.LastError;
				return false;
			}
			
			// Only a manager with no top view manager is added to the document's own list of view
			// managers.
			if (topViewMan == null) {
				ret = doc.AddViewManager(keyname, panelViewMan);
				if (ret == false) {
					lastError = doc.LastError;
					return false;
				}
			}


			return ret;

		}

		
		protected virtual bool ParseLoadPanel(XmlElement element) {
			
			String asmName = element.GetAttribute("logicassembly");
			String className = element.GetAttribute("logicclass");
			String panelno = element.GetAttribute("panelno");

			// A panel entry without a panelno fails with local code 290.
			if (panelno.Equals("")) {
				SetLastError( 290 );
				return false;
			}

			// The named class is created, given the document, and parses this same element. The
			// manager it yields is stored under panelno.
			object logicObj = AssemblyManager.GetInstance().CreateInstance(asmName, className);

			((IDocumentSetter)logicObj).SetDocument( doc );

			bool ret = ((IParser)logicObj).Parse(element);
			if (ret == false) {
				this.lastError = ((IParser)logicObj).LastError;
				return false;
			}

			IViewManager childView = (IViewManager)((IParser)logicObj).GetParseSynsesisObject();

			return panelViewMan.AddChildViewManager( panelno, childView);
		}
		
		protected virtual bool ParsePanelView(XmlElement element)
		{
			
			String panelno = element.GetAttribute("panelno");
			
			// The first child node must be a view element and panelno must be non-empty; otherwise
			// code 290 is set.
			if (element.FirstChild.Name != "view" || panelno.Equals("")) {
				SetLastError( 290 );
				return false;
			}
			
			XmlElement viewXmlElem = (XmlElement)element.FirstChild;

			// The view element also needs a non-empty keyname.
			if (viewXmlElem.GetAttribute("keyname").Equals("")) {
				SetLastError( 290 );
				return false;
			}

			object childView = util.LoadView( viewXmlElem );
			if (childView == null) {
				this.lastError = util.LastError;
				return false;
			}
			
			return panelViewMan.AddChildViewManager( panelno, (IViewManager)childView);
		}


		private int GetLastError(int errorCode)
		{
			// Adds this parser's base, so 290 becomes 0x2B0122.
			return errorCode + 0x2B0000;
		}

		private void SetLastError(int errorCode)
		{
			this.lastError = GetLastError( errorCode );
		}

	}
}
