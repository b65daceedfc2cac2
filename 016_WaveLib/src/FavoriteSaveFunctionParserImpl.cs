/*
 * Builds a FavoriteSaveFunctionImpl from an XML element whose dataman attribute names a data
 * manager already stored in the document. SetDocument has to run before Parse, since Parse reads
 * properties through doc, and the built function is handed out by GetParseSynsesisObject.
 */
using System;
using System.Xml;
using MEXE02CommonLib;
namespace WaveLib {
	public class FavoriteSaveFunctionParserImpl : Parser2Impl, IDocumentSetter {
		protected IDocument doc = null;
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
			if (dataMan.Equals("")) {
				this.SetLastError((int)ErrorCode.XmlAttribute);
				return false;
			}
			// The cast requires the named property to be a WaveFavoriteDataManagerImpl, so the
			// data manager element has to be parsed earlier.
			WaveFavoriteDataManagerImpl wavFavDMan = (WaveFavoriteDataManagerImpl)this.doc.GetProperty(dataMan);
			this.synthesisObject = new FavoriteSaveFunctionImpl(wavFavDMan);
			this.util = new ParserUtil(this.doc);
			bool bret = base.Parse(element);
			if (bret == true) {
				// After the base parse succeeds, the function's own CheckSetLogic decides the
				// result, and its error code is copied on failure.
				bret = ((IFunction)this.synthesisObject).CheckSetLogic();
				if (bret == false) {
					this.lastError = ((IFunction)this.synthesisObject).LastError;
				}
			}
			return bret;
		}
		public override object GetParseSynsesisObject() {
			return this.synthesisObject;
		}
		#endregion
		private int GetLastError(int errorCode) {
			return errorCode + 268435456 + 11272192;
		}
		private void SetLastError(int errorCode) {
			this.lastError = GetLastError(errorCode);
		}
	}
}
