/*
 * Parses an XML element into a HistoryViewManagerImpl, attaches the optional online mode manager
 * and stores the result in the document under keyname. Subclasses override ParseCreateViewMan and
 * reuse the baseViewMan field to build other view manager types.
 */
using System.Collections;
using System.Xml;
using MEXE02CommonLib;

namespace VT1Lib {
	public class HistoryViewManagerParserImpl : ViewManagerParserImpl {

		/// <summary>
		/// Null until a parse creates a manager. It is assigned before the document calls, so it
		/// still holds the new manager when those calls fail.
		/// </summary>
		protected BaseViewManagerImpl baseViewMan;

		public HistoryViewManagerParserImpl() {
		}

		public override object GetParseSynsesisObject() {
			return baseViewMan;
		}

		protected override bool ParseCreateViewMan(XmlElement element) {
			IViewManager childViewMan = null;
			object resMan = null;
			object viewDataMan = null;
			object dataMan = null;
			object viewMenList = null;
			object partsViewLocMan = null;
			ParserUtilEx util = new ParserUtilEx(doc);
			// GetViewObj fills all six objects from the element. Any of them that is not of the
			// type cast to below throws at the constructor call.
			bool ret = util.GetViewObj(element, out childViewMan, out resMan, out viewDataMan, out dataMan, out viewMenList, out partsViewLocMan);
			if (!ret) {
				this.lastError = util.LastError;
				return ret;
			}

			// HashTableÇ	eViewóp
			baseViewMan = new HistoryViewManagerImpl(keyname, childViewMan, (ResourceManager)resMan, (CmdViewDataManager)viewDataMan, (CmdDataManagerImpl)dataMan, (Hashtable)viewMenList, (PartsViewLocationManager)partsViewLocMan);
			baseViewMan.SetDocument(doc);

			// âÿê⁄ëŒâûÇÃèÍçá
			string onlineModeManName = element.GetAttribute("onlinemodemanname");
			// A null lookup result leaves the manager without an online mode manager, and parsing
			// does not fail.
			IOnlineModeManager onlMan = (IOnlineModeManager)doc.GetProperty(onlineModeManName);
			if (onlMan != null) {
				baseViewMan.SetOnlineModeManager(onlMan);
			}

			// Element XÉÇÅ[ÉhÉ}ÉvÉ}ÉlÅ[ÉWÉÉ
			ret = doc.SetProperty(this.keyname, baseViewMan);
			if (!ret) {
				this.lastError = doc.LastError;
				return ret;
			}

			// è„à 
			if (childViewMan == null) {
				// è„à ÇÃÉRÉìÉeÉiÉäÉXÉgÉ}ÉlÅ[ÉWÉÉÇ…í«â¡
				ret = doc.AddViewManager(keyname, baseViewMan);
				// Only a manager without a parent view manager is registered here. On failure it
				// stays stored as a document property.
				if (!ret) {
					this.lastError = doc.LastError;
					return ret;
				}	
			}
			return true;
		}

		private int GetLastError(int errorCode) {
			return errorCode + 0x18000000 + 0x02E70000;
		}
		private void SetLastError(int errorCode) {
			this.lastError = GetLastError(errorCode);
		}
	}
}
