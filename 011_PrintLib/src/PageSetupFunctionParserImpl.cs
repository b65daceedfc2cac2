/*
 * Parses the page setup function tag. After checking the tag name and finding the print manager in
 * the document, it creates the function object bound to that manager and lets the base parser read
 * the rest of the element.
 */
using System.Xml;

using MEXE02CommonLib;

namespace PrintLib
{
	/// <summary>
	/// <pagesetupfunctionimpl>タグの解析クラス
	/// </summary>
	public class PageSetupFunctionParserImpl : BasicPrintFunctionParserImpl
	{
		public PageSetupFunctionParserImpl()
		{
		}
		
		/// <summary>
		/// <pagesetupfunctionimpl>タグの解析（解析後、returnで基本クラスの処理に処理が戻る）
		/// </summary>
		/// <param name="element"></param>
		/// <returns></returns>
		public override bool Parse(XmlElement element)		{
			//まず自分の要素か検証
			if(element.Name != ParserMessages.xmlTagPageSetupFunc) {
				// Any other tag name is rejected with XML_ILLEGAL_TAG before the document is
				// consulted.
				SetLastError(ErrorCode.XML_ILLEGAL_TAG);
				return false;
			}
			PrintManager printMan = (PrintManager)doc.GetProperty("PrintManager");
			if(printMan == null){
				SetLastError(ErrorCode.XML_INVALID_AREA);
				return false;
			}
			func = new PageSetupFunctionImpl(printMan);
			//親クラスのParse実行
			return base.Parse(element);
		}
		private int GetLastError(int errorCode){
			return errorCode + ErrorCodeMgr.LIB_PRINT + ErrorCodeMgr.FUNC_PAGESETUP_GUI_PARSER;
		}
		private void SetLastError(int errorCode){
			lastError = GetLastError(errorCode);
		}

	}
}
