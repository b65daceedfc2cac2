namespace MEXE02CommonLib
{
    /// <summary>
    /// 接続されている機器のシリーズ／システムを確認するロジックのインターフェイス
    /// </summary>
    public interface ICheckSystemLogic
    {
        bool CheckSystem(out bool isSeriesCheck, out bool isSystemCheck);
    }
}
