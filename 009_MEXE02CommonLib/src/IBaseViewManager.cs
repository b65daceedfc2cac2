/*
 * Implementers provide a mutex through GetMutex and ReleaseMutex, a named registry write, and
 * their edit data and edit view managers.
 */
namespace MEXE02CommonLib
{
    /// <summary>
    /// 基本ビューマネージャインターフェイス（排他制御、レジストリ保存、編集マネージャ取得）
    /// </summary>
    public interface IBaseViewManager
    {
        bool GetMutex();

        void ReleaseMutex();

        void RegSetValue(string name);

        IEditDataManager GetEditDataManager();

        IEditViewManager GetEditViewManager();
    }
}
