namespace MEXE02CommonLib
{
    /// <summary>
    /// キャンセル結果
    /// </summary>
    public enum CancelHandlerResult
    {
        Succeed,
        Timeout,
    }
}
