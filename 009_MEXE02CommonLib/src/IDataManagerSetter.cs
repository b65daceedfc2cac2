/*
 * SetData stores an int value per int id, and ClearSaveModify takes no arguments.
 */
namespace MEXE02CommonLib
{
    /// <summary>
    /// データマネージャへの値設定インターフェイス
    /// </summary>
    public interface IDataManagerSetter
    {
        void SetData(int id, int value);

        void ClearSaveModify();
    }
}
