/*
 * Parses a printpreviewfunc element into a PrintPreviewFunctionImpl bound to the document's
 * PrintManager, then passes the element to the base parser.
 */
using System.Xml;
using System.Windows.Forms;

namespace PrintLib
{
	public class PrintPreviewFunctionParserImpl : BasicPrintFunctionParserImpl
	{
		public PrintPreviewFunctionParserImpl()
			: base()
		{
		}

		public override bool Parse(XmlElement element)
		{
			if (element.Name != "printpreviewfunc")
			{
				this.SetLastError(289);
				return false;
			}

			// Uses the fixed key PrintManager, so it finds only a manager registered under that
			// keyname; a missing entry gives 393.
			PrintManager printMan = (PrintManager)this.doc.GetProperty("PrintManager");
			if (printMan == null)
			{
				this.SetLastError(393);
				return false;
			}

			this.func = new PrintPreviewFunctionImpl(printMan);

			return base.Parse(element);
		}

		private int GetLastError(int errorCode)
		{
			return (errorCode + (int)LibraryCode.PRINTLIB_DLL + (int)ClassCode.PRINTPREVIEWFUNCTIONPARSERIMPL);
		}

		private void SetLastError(int errorCode)
		{
			this.lastError = this.GetLastError(errorCode);
		}
	}
}
