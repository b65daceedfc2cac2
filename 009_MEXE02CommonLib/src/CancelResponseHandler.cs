namespace MEXE02CommonLib
{
    /// <summary>
    /// キャンセル要求の結果を通知します。
    /// </summary>
    public delegate void CancelResponseHandler(CancelHandlerResult result);
}
