/*
 * Defines the parts that edit-library error codes are built from: a module position equal to the
 * library code, class positions equal to ClassCode values, a severity, and error numbers mostly
 * taken from EDIT_ERROR. A full code is the sum of these parts, as the parsers' GetLastError shows
 * by adding the library code to a number. NAMEMEMOT_ERR_CONVERT is already such a sum, and the
 * three clipboard numbers run on from EDIT_PASTEFAIL.
 */
namespace EditLib
{
	/// <summary>
	/// エラーコードの位置(モジュール)。ライブラリ番号は LibraryCode.EDITLIB_DLL と同じ
	/// </summary>
	internal enum ModulePos
	{
		POS_EDITLIB = (int)LibraryCode.EDITLIB_DLL,
	}

	/// <summary>
	/// エラーコードの位置(クラス)。ClassCode と同じ値
	/// </summary>
	internal enum FunctionPos
	{
		POS_GRIDRES = (int)ClassCode.GRIDEDITVIEWRESOURCEMANAGERPARSERIMPL,
		POS_MISC = (int)ClassCode.MSFLEXGRIDUTIL,
		POS_HEXT_IF = (int)ClassCode.HEXCELLINFO,
		POS_HEXT = (int)ClassCode.HEXCELLINFOPARSERIMPL,
		POS_NMEMO = (int)ClassCode.NETWORKADDRESSMEMOCELLINFO,
	}

	/// <summary>
	/// エラーの重大度(エラーコードに加算)
	/// </summary>
	internal enum SeverityPos
	{
		Error = 0,
	}

	/// <summary>
	/// エラー番号(位置を加算して使う)
	/// </summary>
	internal enum ErrorType
	{
		/// <summary>
		/// These XML numbers are plain values; 290 is the number EditViewListManagerParserImpl
		/// passes to SetLastError when keyname is missing.
		/// </summary>
		FUNC_XML_ERROR_NONCORRESPOND = 289,		// 要素・属性の対応がとれない
		FUNC_XML_ERROR_NODEVALUE = 290,			// 属性値がない
		FUNC_XML_ERROR_DATTYPE = 291,			// 属性値の型が違う
		FUNC_ERROR_NONCORRESPOND = (int)EDIT_ERROR.EDIT_PASTEDATA_ILLEGALRANGE,
		HEXT_ERROR_ENTER = (int)EDIT_ERROR.EDIT_CONTROLINITIALIZE_FAIL,
		HEXT_ERR_CHGDATA = (int)EDIT_ERROR.EDIT_CONVERTDATAFAIL,
		HEXT_ERROR_PRMERR = (int)EDIT_ERROR.EDIT_UPDATEDATAFAIL,
		HEX_WARN_OVERDIGIT = (int)EDIT_ERROR.EDIT_INVALIDDATA,
		// used as a whole code (no position added)
		NAMEMEMOT_ERR_CONVERT = (int)LibraryCode.EDITLIB_DLL + (int)ClassCode.NETWORKADDRESSMEMOCELLINFO + (int)EDIT_ERROR.USER_DISEBLE_EDITTING,
	}

	/// <summary>
	/// クリップボード操作のエラー番号
	/// </summary>
	internal enum MSFException
	{
		/// <summary>
		/// The three clipboard codes are EDIT_PASTEFAIL, EDIT_PASTEFAIL + 1 and EDIT_PASTEFAIL + 2,
		/// so they never collide with each other.
		/// </summary>
		CLP_ERROR_OPERR = (int)EDIT_ERROR.EDIT_PASTEFAIL,
		CLP_ERROR_INTERRUPT = (int)EDIT_ERROR.EDIT_PASTEFAIL + 1,
		CLP_ERROR_OTHER = (int)EDIT_ERROR.EDIT_PASTEFAIL + 2,
	}

	internal enum ErrorLevel
	{
		LOW = (int)LibraryCode.EDITLIB_DLL,
	}

	internal enum ErrorSubSystemID
	{
		DATA_MANAGER = (int)ClassCode.GRIDEDITVIEW,
	}

	internal enum MEXE02ErrorType
	{
		MEXE02EditLib = (int)LibraryCode.EDITLIB_DLL,
	}

	internal enum EditLibErrorCode
	{
		ValueCellInfo = (int)ClassCode.VALUECELLINFO,
		TextCellInfo = (int)ClassCode.TEXTCELLINFO,
		TextCellInfoParserImpl = (int)ClassCode.TEXTCELLINFOPARSERIMPL,
	}

	internal enum CELL_RESOURCE_ERROR
	{
		/// <summary>
		/// The cell and column duplicate-registration numbers are consecutive literals, one apart.
		/// </summary>
		SAME_COORDINATE_REGISTERED = 0x10D0,
	}

	internal enum COL_RESOURCE_ERROR
	{
		SAME_COL_REGISTERED = 0x10D1,
	}
}
