/*
 * Holds the shared context for cell-info parsing: the document, whose XmlRootPath it copies, plus
 * a view manager name, an edit data manager and a row controller. Each is set through its own
 * setter before parsing, and the class adds no Parse of its own.
 */
using MEXE02CommonLib;

namespace WaveLib {
	public class CellInfoParserBaseImpl : ParserImpl, IDocumentSetter {
		protected IDocument doc = null;
		protected string viewManagerName = "";
		protected IEditDataManager editDataMan = null;
		protected RowController rowCon = null;

		public CellInfoParserBaseImpl() {
		}

		#region IDocumentSetter メンバ

		public void SetDocument(IDocument doc) {
			this.doc = doc;
			xmlRootPath = doc.XmlRootPath;
		}

		#endregion

		public void SetViewManagerName(string viewManagerName) {
			this.viewManagerName = viewManagerName;
		}

		public void SetEditDataManager(IEditDataManager editDataMan) {
			this.editDataMan = editDataMan;
		}

		public void SetRowController(RowController rowCon) {
			this.rowCon = rowCon;
		}


		/// <summary>
		/// For example, code 290 would become 0x10830122.
		/// </summary>
		private int GetLastError(int errorCode) {
			return errorCode + (1 << 28) + (8 << 20) + (3 << 16);
		}
		private void SetLastError(int errorCode) {
			lastError = GetLastError(errorCode);
		}

	}
}
