/*
 * Builds a WaveFavoriteDialogViewDataManagerImpl from XML, tied to an already registered data
 * manager and to the system name as its model, and registers it in the document under keyname.
 * Child elements then configure it. A loadlogic element creates a logic object from a named
 * assembly and class, lets it parse the same element, and registers its result. An
 * eventtofunctionkey element adds an event mapping, and a datadef element only checks for
 * funcname.
 */
using System;
using System.Xml;
using MEXE02CommonLib;
namespace WaveLib {
	public class WaveFavoriteDialogViewDataManagerParserImpl : ParserImpl,
		IDocumentSetter {
		protected IDocument doc = null;
		protected WaveFavoriteDialogViewDataManagerImpl waveFavViewDataMan;
		protected WaveFavoriteDataManagerImpl dataMan;
		public WaveFavoriteDialogViewDataManagerParserImpl()
			: base() {
			this.parseElementTable.Add("loadlogic", new ParseElement(this.ParseLoadLogic));
			this.parseElementTable.Add("eventtofunctionkey", new ParseElement(this.ParseEventToFunctionKey));
			this.parseElementTable.Add("datadef", new ParseElement(this.ParseDataDef));
		}
		#region IDocumentSetter メンバ
		public void SetDocument(IDocument doc) {
			this.doc = doc;
			this.xmlRootPath = doc.XmlRootPath;
		}
		#endregion
		#region IParser メンバ
		public override bool Parse(XmlElement element) {
			this.lastError = 0;
			string dataMan = element.GetAttribute("dataman");
			string keyName = element.GetAttribute("keyname");
			if (dataMan.Equals("") || keyName.Equals("")) {
				this.SetLastError((int)ErrorCode.XmlAttribute);
				return false;
			}
			// The named property must be a WaveFavoriteDataManagerImpl, so its element has to be
			// parsed before this one.
			this.dataMan = (WaveFavoriteDataManagerImpl)doc.GetProperty(dataMan);
			// The system name becomes the view data manager's model name.
			string syName = doc.GetSystem().SystemName;
			this.waveFavViewDataMan = new WaveFavoriteDialogViewDataManagerImpl(this.dataMan, syName);
			// Registered before the children are parsed, so the handlers below configure the
			// stored instance. A rejection returns the document's code, unshifted.
			bool ret = doc.SetProperty(keyName, this.waveFavViewDataMan);
			if (ret == false) {
				this.lastError = doc.LastError;
				return ret;
			}
			this.util = new ParserUtil(doc);
			ret = base.Parse(element);
			return ret;
		}
		public override object GetParseSynsesisObject() {
			return this.waveFavViewDataMan;
		}
		#endregion
		/// <summary>
		/// Only keyname is checked. The assembly and class names go straight to AssemblyManager,
		/// and the created object has to implement IDocumentSetter and IParser.
		/// </summary>
		protected virtual bool ParseLoadLogic(XmlElement element) {
			string logicAssembly = element.GetAttribute("logicassembly");
			string logicClass = element.GetAttribute("logicclass");
			string keyName = element.GetAttribute("keyname");
			if (keyName.Equals("")) {
				this.SetLastError((int)ErrorCode.XmlAttribute);
				return false;
			}
			object obj = AssemblyManager.GetInstance().CreateInstance(logicAssembly, logicClass);
			((IDocumentSetter)obj).SetDocument(this.doc);
			// The created parser reads this same loadlogic element. Its parse result, not the
			// parser, is what AddLogic files under keyname into the initialize, set and update
			// tables.
			if (!((IParser)obj).Parse(element)) {
				this.lastError = ((IParser)obj).LastError;
				return false;
			}
			object parseMgrObj = ((IParser)obj).GetParseSynsesisObject();
			this.waveFavViewDataMan.AddLogic(keyName, parseMgrObj);
			return true;
		}
		protected virtual bool ParseEventToFunctionKey(XmlElement element) {
			// Duplicate event names keep their first mapping, and any exception here becomes an
			// XmlAttriValue error.
			try {
				string eventName = element.GetAttribute("eventname");
				string functionKey = element.GetAttribute("functionkey");
				if (eventName.Equals("") || functionKey.Equals("")) {
					this.SetLastError((int)ErrorCode.XmlAttribute);
					return false;
				}
				return this.waveFavViewDataMan.AddEventNameToFunctionKeyNameTable(eventName, functionKey);
			} catch {
				this.SetLastError((int)ErrorCode.XmlAttriValue);
				return false;
			}
		}
		protected virtual bool ParseDataDef(XmlElement element) {
			// Only requires funcname; nothing is stored.
			string funcName = element.GetAttribute("funcname");
			if (funcName.Equals("")) {
				this.SetLastError((int)ErrorCode.XmlAttribute);
				return false;
			}
			return true;
		}
		private int GetLastError(int errorCode) {
			return errorCode + 268435456 + 11075584;
		}
		private void SetLastError(int errorCode) {
			this.lastError = GetLastError(errorCode);
		}
	}
}
