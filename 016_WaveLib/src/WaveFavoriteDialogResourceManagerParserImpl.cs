/*
 * Builds a WaveFavoriteDialogResoureManager from XML and registers it in the document under the
 * element's keyname. Each context child adds one name/text pair to that manager through
 * ParseContext. The manager is created and registered before base.Parse, so the context handler
 * can cast synthesisObject.
 */
using System;
using System.Xml;
using MEXE02CommonLib;
namespace WaveLib {
	public class WaveFavoriteDialogResourceManagerParserImpl : Parser2Impl, IDocumentSetter {
		protected IDocument doc = null;
		public WaveFavoriteDialogResourceManagerParserImpl()
			: base() {
			this.parseElementTable.Add("context", new ParseElement(this.ParseContext));
		}
		#region IDocumentSetter メンバ
		public void SetDocument(IDocument doc) {
			this.doc = doc;
			xmlRootPath = doc.XmlRootPath;
		}
		#endregion
		#region IParser メンバ
		public override bool Parse(XmlElement element) {
			string keyname = element.GetAttribute("keyname");
			if (keyname.Equals("")) {
				this.SetLastError((int)ErrorCode.XmlAttribute);
				return false;
			}
			this.synthesisObject = new WaveFavoriteDialogResoureManager();
			// A rejected registration returns the document's error code, without this class's
			// offset.
			bool result = doc.SetProperty(keyname, synthesisObject);
			if (result == false) {
				this.lastError = doc.LastError;
				return false;
			}
			// lastError is reset only after the keyname check and registration, so an earlier
			// failure keeps its code.
			this.lastError = 0;
			this.util = new ParserUtil(doc);
			return base.Parse(element);
		}
		/// <summary>
		/// Both name and text must be non-empty. A repeated name is refused by AddContextInfo,
		/// whose error code is copied.
		/// </summary>
		protected virtual bool ParseContext(XmlElement element) {
			string itemName = element.GetAttribute("name");
			string text = element.GetAttribute("text");
			if ((itemName.Equals("")) || (text.Equals(""))) {
				this.SetLastError((int)ErrorCode.XmlAttribute);
				return false;
			}
			bool ret = ((WaveFavoriteDialogResoureManager)synthesisObject).AddContextInfo(itemName, text);
			if (ret == false) {
				this.lastError = ((ILastError)synthesisObject).LastError;
			}
			return ret;
		}
		#endregion
		private int GetLastError(int errorCode) {
			return errorCode + 268435456 + 11010048;
		}
		private void SetLastError(int errorCode) {
			this.lastError = GetLastError(errorCode);
		}
	}
}
