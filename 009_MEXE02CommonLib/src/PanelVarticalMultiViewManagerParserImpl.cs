/*
 * Parses a view manager XML element into a PanelVarticalMultiViewManagerImpl and fills its child
 * table. The parse element table sends each "dataeditfunc" child to ParseLoadPanel and each
 * "panel" child to ParsePanelView. Both methods add to panelViewMan, so it must already have been
 * created by ParseCreateViewMan. Each child is keyed by its panelno attribute, and
 * GetParseSynsesisObject returns the finished manager.
 */
using System;
using System.Xml;

namespace MEXE02CommonLib
{
	/// <summary>
	/// PanelVarticalMultiViewManagerParserImpl の概要の説明です。
	/// </summary>
	public class PanelVarticalMultiViewManagerParserImpl : ViewManagerParserImpl
	{
		protected PanelVarticalMultiViewManagerImpl panelViewMan;
		
		public PanelVarticalMultiViewManagerParserImpl() : base()
		{

			parseElementTable.Add("dataeditfunc", new ParseElement(ParseLoadPanel));
			parseElementTable.Add("panel", new ParseElement(ParsePanelView));
		}
		
		public override object GetParseSynsesisObject()
		{
			return panelViewMan;
		}

		protected override bool ParseCreateViewMan(XmlElement element)
		{
			
			IViewManager topViewMan = null;
			Object dataMan = null;
			Object resMan = null;
			object parentView = null;
			
			// Resolves the top view manager, the resource manager and the data manager that the
			// new manager is built with; a failure copies the helper's error.
			bool ret = util.GetViewObj(element, out topViewMan, out resMan, out parentView, out dataMan);
			if (ret == false) {
				lastError = util.LastError;
				return false;
			}
			
			panelViewMan = new PanelVarticalMultiViewManagerImpl(keyname, topViewMan, (IEditDataManager)dataMan, (ResourceManager)resMan);
			panelViewMan.SetDocument(doc);

			String onlinemodemanname = element.GetAttribute("onlinemodemanname");
			// The online mode manager is looked up in the document by the name in the
			// onlinemodemanname attribute and is attached only when one is found.
			IOnlineModeManager onlineMan = (IOnlineModeManager)doc.GetProperty(onlinemodemanname);
			if (onlineMan != null) {
				panelViewMan.SetOnlineModeManager(onlineMan);
			}

			// Registers the manager as a document property under its key name; a failure copies
			// the document's error.
			ret = doc.SetProperty(keyname, (IViewManager)panelViewMan);
			if (ret == false) {
				lastError = doc.LastError;
				return false;
			}

			// A manager with no top view manager is also added to the document as a view manager.
			if (topViewMan == null) {
				ret = doc.AddViewManager(keyname, (IViewManager)panelViewMan);
				if (ret == false) {
					lastError = doc.LastError;
					return false;
				}
			}


			return ret;

		}

		
		protected virtual bool ParseLoadPanel(XmlElement element)
		{
			
			String asmName = element.GetAttribute("logicassembly");
			String className = element.GetAttribute("logicclass");
			String panelno = element.GetAttribute("panelno");
			
			// An empty panelno fails with local code 290, which SetLastError offsets.
			if (panelno.Equals("")) {
				SetLastError( 290 );
				return false;
			}

			// The logic object is created from the assembly and class names, given the document,
			// and made to parse this same element. The manager it yields becomes the child for
			// this panel number.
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
			
			// The first child node must be a view element and panelno must be non-empty. The view
			// must also have a non-empty keyname. Any of these failing sets code 290.
			if (element.FirstChild.Name != "view" || panelno.Equals("")) {
				SetLastError( 290 );
				return false;
			}
			
			XmlElement viewXmlElem = (XmlElement)element.FirstChild;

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
			// Adds this parser's base, so 290 becomes 0xA30122.
			return errorCode + 0xA30000;
		}

		private void SetLastError(int errorCode)
		{
			this.lastError = GetLastError( errorCode );
		}

	}
}
