/*
 * Names the file library's error values, mostly as aliases of ErrorMessageManager constants, so
 * callers use the common message codes. The product number is MAINERRORCODE shifted right by 20,
 * matching the bit position its summary gives. Component codes 301 to 305 sit next to FUNCTION
 * 300.
 */
using MEXE02CommonLib;

namespace FileLib
{
	/// <summary>
	/// 製品番号(エラーコードのビット20以上)。MAINERRORCODE と同じ位置
	/// </summary>
	internal enum MEXE02Product
	{
		PRODUCT_FILELIB = ErrorMessageManager.MAINERRORCODE >> 20,
	}

	/// <summary>
	/// 部品番号(エラーコードのビット12以上)
	/// </summary>
	internal enum COMPONENT_TYPE
	{
		FUNCTION = 300,
	}

	internal enum H2012Filelib02ComponentCode
	{
		HST_CSV_FILE_LOGIC = 301,
		HST_CSV_FLG_PARSER = 302,
		LOD_FUN_IMPL = 303,
		// 304: LocalDataSaveFunctionImpl
		LOD_FUN_PARSER_IMPL = 305,
	}

	/// <summary>
	/// 共通のエラー番号(XML、登録)
	/// </summary>
	internal enum CommonLibErrorCode
	{
		NOT_ERROR = 0,
		XML_LOAD_ERROR = ErrorMessageManager.XMLERROR_XML_NOT_FOUND,
		XML_WRONG_COMP_TYPE = ErrorMessageManager.XMLERROR_INVALID_ELEMENT_NAME,
		XML_INVALID_ATTR_VALUE = ErrorMessageManager.XMLERROR_INVALID_ATTRIBUTE_VALUE,
		PF_FILELOGIC_DUPLICATED = ErrorMessageManager.MINOR_LOGIC_KEYNAME_ALREADY_EXIST,
		/// <summary>
		/// One more than the keyname-duplicate code, so the two duplicate errors stay distinct.
		/// </summary>
		PF_MSG_CODE_DUPLICATED = ErrorMessageManager.MINOR_LOGIC_KEYNAME_ALREADY_EXIST + 1,
		PF_SET_PROPERTIES_FAIL = ErrorMessageManager.DLL_CANT_ADD_FUNCTION,
	}

	/// <summary>
	/// ファイルライブラリのエラー番号
	/// </summary>
	internal enum H2012Filelib02ErrorCode
	{
		FL_INVALID_FILE = ErrorMessageManager.FILEERROR_FILEPATH_INVALID,
		FL_FILELOGIC_NOT_EXITSTS = ErrorMessageManager.MINOR_FILE_LOGIC_NOT_ENABLE,
		FL_UNKNOWN_FILETYPE = ErrorMessageManager.MINOR_NO_MATCH_FILELOGIC,
		FL_OPEN_ERROR1 = ErrorMessageManager.MAJOR_OPEN_FAILED,
		/// <summary>
		/// The only literal number here; the other file errors reuse ErrorMessageManager values.
		/// </summary>
		FL_CSV_SAVE_NORMAL_ERROR3 = 0x220,
	}

	internal enum MF_LIB_02_MESSAGE_CODE
	{
		/// <summary>
		/// Holds the same value as FL_INVALID_FILE.
		/// </summary>
		MSG_OREPATH_ERROR = ErrorMessageManager.FILEERROR_FILEPATH_INVALID,
	}
}
