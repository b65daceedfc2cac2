/*
 * Builds a GainTuningMonitorViewManagerImpl from an XML element, using the parent, resource
 * manager, view data manager and data manager resolved by ParserUtilEx. It gives the new manager
 * the document, attaches an optional online mode manager and registers the manager in the document
 * under its key name.
 */
using System.Xml;

using MEXE02CommonLib;

namespace WaveLib
{
	public class GainTuningMonitorViewManagerParserImpl : ViewManagerParserImpl
	{
		public GainTuningMonitorViewManagerParserImpl
		(
		) : base()
		{
		}
		
		public override object GetParseSynsesisObject()
		{
			return synthesisObject;
		}
	
		protected override bool ParseCreateViewMan(XmlElement element)
		{
			IViewManager topViewMan = null;
			object resMan = null;
			object vdataMan = null;
			object dataMan = null;
			
			ParserUtilEx util = new ParserUtilEx(doc);
			bool ret = util.GetViewObj(element, out topViewMan, out resMan, out vdataMan, out dataMan);
			
			if(ret == false)
			{
				lastError = util.LastError;
				return ret;
			}

			// The document is set right after construction because the manager needs it when it
			// later builds its view.
			synthesisObject = new GainTuningMonitorViewManagerImpl(keyname, topViewMan, (ResourceManager)resMan, (GainTuningMonitorViewDataManager)vdataMan, (BasicDataManager)dataMan);
			((IDocumentSetter)synthesisObject).SetDocument(doc);
			string onlineModeManName = element.GetAttribute("onlinemodemanname");
			// The onlinemodemanname attribute is optional; when no property is found, no online
			// mode manager is attached.
			IOnlineModeManager onlineModeMan = (IOnlineModeManager)doc.GetProperty(onlineModeManName);
			if(onlineModeMan != null)
			{
				((GainTuningMonitorViewManagerImpl)synthesisObject).SetOnlineModeManager(onlineModeMan);
			}
			ret  = doc.SetProperty(keyname, synthesisObject);
			if(ret == false)
			{
				lastError = ((ILastError)doc).LastError;
				return ret;
			}
			
			// A manager without a parent is top level. It is also added to the document's view
			// managers, and then set as a property again after that registration.
			if(topViewMan == null)
			{
				//トップ階層なら doc へ登録する
				ret = doc.AddViewManager(keyname, (IViewManager)synthesisObject);
				if(ret == false)
				{
					lastError = ((ILastError)doc).LastError;
					return ret;
				}
				//doc へも後から登録する
				ret  = doc.SetProperty(keyname, synthesisObject);
				if(ret == false)
				{
					lastError = ((ILastError)doc).LastError;
					return ret;
				}
			}			
			
			return true;
		}
		
		private int GetLastError(int errorCode)
		{
			return errorCode + 0x10000000 + 0xEB0000;
		}
		
		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
