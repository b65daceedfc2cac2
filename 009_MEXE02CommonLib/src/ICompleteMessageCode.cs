/*
 * A single write-only property that receives an int message code.
 */
namespace MEXE02CommonLib
{
    /// <summary>
    /// 完了メッセージコード設定インターフェイス
    /// </summary>
    public interface ICompleteMessageCode
    {
        int CompleteMessageCode { set; }
    }
}
