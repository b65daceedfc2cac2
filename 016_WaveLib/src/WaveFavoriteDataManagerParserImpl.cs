/*
 * Builds a WaveFavoriteDataManagerImpl from a dataman element, registers it in the document under
 * its keyname, and fills its registry key list from nested key elements. The constructor maps key
 * elements to ParseKey. base.Parse runs only after the manager is created and registered, so the
 * key handler can cast synthesisObject.
 */
using System;
using System.Xml;
using MEXE02CommonLib;
namespace WaveLib {
	public class WaveFavoriteDataManagerParserImpl : Parser2Impl, IDocumentSetter {
		protected IDocument doc = null;
		public WaveFavoriteDataManagerParserImpl() : base() {
			this.parseElementTable.Add("key", new ParseElement(this.ParseKey));
		}
		#region IDocumentSetter メンバ
		public virtual void SetDocument(IDocument doc) {
			this.doc = doc;
			this.xmlRootPath = doc.XmlRootPath;
		}
		#endregion
		#region IParser メンバ
		public override bool Parse(XmlElement element) {
			this.lastError = 0;
			if (element.Name != "dataman") {
				this.SetLastError((int)ErrorCode.XmlDefine);
				return false;
			}
			// The modeman attribute is optional; when it is empty the manager is built with a null
			// mode manager.
			ModeManager modeMan = null;
			string modeManName = element.GetAttribute("modeman");
			if (modeManName != "") {
				modeMan = (ModeManager)doc.GetProperty(modeManName);
			}
			string keyName = element.GetAttribute("keyname");
			string viewManName = element.GetAttribute("viewman");
			// keyname and viewman are required, and the error is set before anything is created or
			// registered.
			if (keyName.Equals("") || viewManName.Equals("")) {
				this.SetLastError((int)ErrorCode.XmlAttribute);
				return false;
			}
			synthesisObject = new WaveFavoriteDataManagerImpl(doc,modeMan);
			((WaveFavoriteDataManagerImpl)synthesisObject).SetViewManagerName(viewManName);
			// A rejected registration returns the document's own error code, without this class's
			// offset.
			bool result = doc.SetProperty(keyName, synthesisObject);
			if (result == false) {
				lastError = doc.LastError;
				return result;
			}
			util = new ParserUtil(doc);
			result = base.Parse(element);
			return result;
		}
		public override object GetParseSynsesisObject() {
			return synthesisObject;
		}
		#endregion
		/// <summary>
		/// Each key element needs a non-empty name, which is handed to the data manager's
		/// AddRegKeyList.
		/// </summary>
		protected virtual bool ParseKey(XmlElement element) {
			string regName = element.GetAttribute("name");
			if (regName.Equals("")) {
				this.SetLastError((int)ErrorCode.XmlAttribute);
				return false;
			}
			((WaveFavoriteDataManagerImpl)synthesisObject).AddRegKeyList(regName);
			return true;
		}
		private int GetLastError(int errorCode) {
			return errorCode + 268435456 + 12124160;
		}
		private void SetLastError(int errorCode) {
			this.lastError = GetLastError(errorCode);
		}
	}
}
