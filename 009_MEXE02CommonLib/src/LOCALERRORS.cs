/*
 * Local parser codes. PSR_ATTRIBUTE_FEW has the same 0x122 value that the parsers offset into
 * lastError.
 */
namespace MEXE02CommonLib
{
    /// <summary>
    /// シリーズ定義解析のローカルエラーコード
    /// </summary>
    public enum LOCALERRORS
    {
        NONE = 0,
        PSR_INVALID_SRIES = 0x161,
        PSR_ATTRIBUTE_FEW = 0x122,
    }
}
