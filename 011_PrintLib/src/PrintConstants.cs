/*
 * Constants the print library uses. Error locations (library plus class) are cast from the
 * LibraryCode and ClassCode enums. Error numbers are added to those locations. The file also holds
 * the XML element names of the print and page setup functions and a layout height.
 */
namespace PrintLib
{
	/// <summary>
	/// 印刷ライブラリのエラーコードの位置(ライブラリ + クラス)。LibraryCode/ClassCode と同じ値
	/// </summary>
	static class ErrorCodeMgr
	{
		public const int LIB_PRINT = (int)LibraryCode.PRINTLIB_DLL;
		public const int FUNC_PAGESETUP_GUI = (int)ClassCode.PAGESETUPFUNCTIONIMPL;
		public const int FUNC_PAGESETUP_GUI_PARSER = (int)ClassCode.PAGESETUPFUNCTIONPARSERIMPL;
		public const int FUNC_PRINT_GUI = (int)ClassCode.PRINTFUNCTIONIMPL;
		public const int FUNC_PRINT_GUI_PARSER = (int)ClassCode.PRINTFUNCTIONPARSERIMPL;
		public const int FUNC_PRINT_PARSER = (int)ClassCode.MEXE02PRINTDIALOGPARSERIMPL;
		public const int FUNC_PREVIEW_GUI_PARSER = (int)ClassCode.MEXE02PRINTPREVIEWDIALOGPARSERIMPL;
		public const int FUNC_MEXE_PRINT_DOC = (int)ClassCode.MEXE02PRINTDOCUMENT;
		public const int FUNC_HEADER_FOOTER_MGR = (int)ClassCode.HEADERFOOTERMANAGER;
	}

	/// <summary>
	/// 印刷ライブラリ内のエラー番号(ErrorCodeMgr の位置に足して使う)
	/// </summary>
	static class ErrorCode
	{
		public const int XML_ILLEGAL_TAG = 289;			// 要素名が違う
		public const int XML_INVALID_AREA = 393;		// 必要なプロパティ(PrintManager)がない
		/// <summary>
		/// Unlike the two XML numbers above, which are literals, the message ids take their values
		/// from the PRINT_ERROR enum.
		/// </summary>
		public const int MSGID_PRINTDIALOG_TITLE = (int)PRINT_ERROR.PRINT_PRINTDIALOGFAIL;
		public const int MSGID_PAGESETUPDIALOG_TITLE = (int)PRINT_ERROR.PRINT_PAGESETUPDIALOGFAIL;
	}

	/// <summary>
	/// 印刷機能の要素名
	/// </summary>
	static class ParserMessages
	{
		public const string xmlTagPrintFunc = "printfunc";
		public const string xmlTagPageSetupFunc = "pagesetupfunc";
	}

	static class PrintConstantMgr
	{
		/// <summary>
		/// 項目間の空行の高さ(1/100インチ)
		/// </summary>
		public const int ROW_HEIGHT = 20;
	}
}
