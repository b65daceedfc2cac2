namespace MEXE02CommonLib
{
    /// <summary>
    /// コマンド要求の結果（エラーコード、0 = 正常）を通知します。
    /// </summary>
    public delegate void CommandRequestResponseHandler(int result);
}
