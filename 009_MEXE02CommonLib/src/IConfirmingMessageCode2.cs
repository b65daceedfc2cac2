/*
 * Registers an int message code under a string key and reports the outcome as a bool.
 */
namespace MEXE02CommonLib
{
    /// <summary>
    /// キー別確認メッセージコード設定インターフェイス
    /// </summary>
    public interface IConfirmingMessageCode2
    {
        bool AddConfirmingMessageCode(string key, int code);
    }
}
