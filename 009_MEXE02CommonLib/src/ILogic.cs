namespace MEXE02CommonLib
{
    /// <summary>
    /// ロジックの基底インターフェイス（ILogicEx の基底）
    /// </summary>
    public interface ILogic
    {
    }
}
