/*
 * Parses an XML element into a HistoryViewManager2Impl, with the same steps as
 * HistoryViewManagerParserImpl.ParseCreateViewMan. It also attaches an optional NAPL2ModeManager
 * named by the napl2modemanname attribute. Objects that GetViewObj reads from the element are cast
 * to their concrete types for the constructor. The new manager is then stored in the document
 * under keyname, and is added as a top-level view manager when there is no parent view manager.
 */
using System.Collections;
using System.Xml;
using MEXE02CommonLib;

namespace VT1Lib {
	public class HistoryViewManager2ParserImpl : HistoryViewManagerParserImpl {
		public HistoryViewManager2ParserImpl() {
		}

		protected override bool ParseCreateViewMan(XmlElement element) {
			IViewManager childViewMan = null;
			object resMan = null;
			object viewDataMan = null;
			object dataMan = null;
			object viewMenList = null;
			object partsViewLocMan = null;
			ParserUtilEx util = new ParserUtilEx(doc);
			// When GetViewObj fails, nothing is created and baseViewMan keeps its previous value.
			bool ret = util.GetViewObj(element, out childViewMan, out resMan, out viewDataMan, out dataMan, out viewMenList, out partsViewLocMan);
			if (!ret) {
				this.lastError = util.LastError;
				return ret;
			}

			// HashTableÇ	eViewóp
			baseViewMan = new HistoryViewManager2Impl(keyname, childViewMan, (ResourceManager)resMan, (CmdViewDataManager)viewDataMan, (CmdDataManagerImpl)dataMan, (Hashtable)viewMenList, (PartsViewLocationManager)partsViewLocMan);
			baseViewMan.SetDocument(doc);

			// âÿê⁄ëŒâûÇÃèÍçá
			string onlineModeManName = element.GetAttribute("onlinemodemanname");
			// Both optional managers are attached only when the document lookup gives a non-null
			// object. Otherwise parsing goes on without them.
			IOnlineModeManager onlMan = (IOnlineModeManager)doc.GetProperty(onlineModeManName);
			if (onlMan != null) {
				baseViewMan.SetOnlineModeManager(onlMan);
			}

            string napl2ModeManName = element.GetAttribute("napl2modemanname");
            NAPL2ModeManager napl2Man = (NAPL2ModeManager)doc.GetProperty(napl2ModeManName);
            // This cast cannot fail, because baseViewMan was created just above as a
            // HistoryViewManager2Impl.
            if (napl2Man != null)
            {
                ((HistoryViewManager2Impl)baseViewMan).Setnapl2ModeManager(napl2Man);
            }

			// Element XÉÇÅ[ÉhÉ}ÉvÉ}ÉlÅ[ÉWÉÉ
			ret = doc.SetProperty(this.keyname, baseViewMan);
			// If storing the property fails, the document's error is copied and the manager is not
			// added to the view manager list.
			if (!ret) {
				this.lastError = doc.LastError;
				return ret;
			}

			// è„à 
			if (childViewMan == null) {
				// è„à ÇÃÉRÉìÉeÉiÉäÉXÉgÉ}ÉlÅ[ÉWÉÉÇ…í«â¡
				ret = doc.AddViewManager(keyname, baseViewMan);
				// The manager is added only when GetViewObj returned no view manager, which the
				// constructor receives as its top view manager.
				if (!ret) {
					this.lastError = doc.LastError;
					return ret;
				}	
				ret = doc.SetProperty(keyname, baseViewMan);
				if (!ret) {
					this.lastError = doc.LastError;
					return ret;
				}
			}
			return true;
		}

		private int GetLastError(int errorCode) {
			return errorCode + 0x18000000 + 0x03090000;
		}
		private void SetLastError(int errorCode) {
			this.lastError = GetLastError(errorCode);
		}
	}
}
