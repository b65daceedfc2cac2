/*
 * Gives names to the common local error numbers, with zero standing for no error.
 */
namespace MEXE02CommonLib
{
    /// <summary>
    /// 共通ローカルエラーコード
    /// </summary>
    public enum ErrorCode
    {
        ERROR_NO = 0,
        ROOT_XML_ILLEGAL_TAG = 0x121,
        ROOT_XML_ILLEGAL_DEFINITION = 0x122,
        ROOT_XML_DEPLICATE_SECTION = 0x12E,
        MENU_ITEM_NOT_FOUND = 0x18C,
    }
}
