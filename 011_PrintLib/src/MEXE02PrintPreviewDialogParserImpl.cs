/*
 * Parses the print preview dialog tag. It takes the print manager stored in the parsed document,
 * wraps it in a print preview dialog and passes the element on to the base parser.
 */
using System.Xml;

using MEXE02CommonLib;
using System.Windows.Forms;

namespace PrintLib
{
	/// <summary>
	/// Description of MEXE02PrintPreviewDialogParserImpl.
	/// </summary>
	public class MEXE02PrintPreviewDialogParserImpl : BasicPrintDialogParserImpl
	{
		public MEXE02PrintPreviewDialogParserImpl()
		{
		}
		
		/// <summary>
		/// <printdlg>タグが記述される対象オブジェクトの、タグのパースと検証
		/// </summary>
		/// <param name="element"></param>
		/// <returns>タグのパースが正常終了したならtrue</returns>
		public override bool Parse(XmlElement element)	{
			PrintManager printMan = (PrintManager)doc.GetProperty("PrintManager");
			// With no print manager registered in the document, XML_INVALID_AREA is recorded and
			// parsing fails before any dialog is created.
			if(printMan == null){
				SetLastError(ErrorCode.XML_INVALID_AREA);
				return false;
			}

			synthesisObject = new MEXE02PrintPreviewDialog(printMan);
			util = new ParserUtil(doc);
			return base.Parse(element);
		}
		private int GetLastError(int errorCode)	{
			return errorCode + ErrorCodeMgr.LIB_PRINT + ErrorCodeMgr.FUNC_PREVIEW_GUI_PARSER;
		}
		private void SetLastError(int errorCode){
			lastError = GetLastError(errorCode);
		}

	}
}
