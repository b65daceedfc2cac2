/*
 * A single write-only property that receives an int confirming message code.
 */
namespace MEXE02CommonLib
{
    /// <summary>
    /// 確認メッセージコード設定インターフェイス
    /// </summary>
    public interface IConfirmingMessageCode
    {
        int ConfirmingMessageCode { set; }
    }
}
