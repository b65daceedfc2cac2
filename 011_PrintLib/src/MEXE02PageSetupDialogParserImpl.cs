/*
 * Parses the page setup dialog tag. It takes the print manager stored in the parsed document,
 * wraps it in a page setup dialog and hands the element on to the base parser.
 */
using System.Xml;

using MEXE02CommonLib;

namespace PrintLib
{
	/// <summary>
	/// Description of MEXE02PageSetupDialogParserImpl.
	/// </summary>
	public class MEXE02PageSetupDialogParserImpl : BasicPrintDialogParserImpl
	{
		public MEXE02PageSetupDialogParserImpl()
		{
		}
		
		/// <summary>
		/// <pagesetupdlg>タグが記述される対象オブジェクトの、タグのパースと検証
		/// </summary>
		/// <param name="element"></param>
		/// <returns>タグのパースが正常終了したならtrue</returns>
		public override bool Parse(XmlElement element)		{
			PrintManager printMan = (PrintManager)doc.GetProperty("PrintManager");
			// With no print manager registered in the document, XML_INVALID_AREA is recorded and
			// parsing fails.
			if(printMan == null){
				SetLastError(ErrorCode.XML_INVALID_AREA);
				return false;
			}
			synthesisObject = new MEXE02PageSetupDialog(printMan);
			util = new ParserUtil(doc);
			return base.Parse(element);
		}
		private int GetLastError(int errorCode){
			return errorCode + ErrorCodeMgr.LIB_PRINT + 458752;
		}
		private void SetLastError(int errorCode){
			lastError = GetLastError(errorCode);
		}

	}
}
