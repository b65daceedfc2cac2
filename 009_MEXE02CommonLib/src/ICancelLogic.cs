/*
 * Three parameterless void operations: CancelProcess, ShutDownClearSendData and
 * ShutDownCancelProcess.
 */
namespace MEXE02CommonLib
{
    /// <summary>
    /// キャンセル処理インターフェイス
    /// </summary>
    public interface ICancelLogic
    {
        void CancelProcess();

        void ShutDownClearSendData();

        void ShutDownCancelProcess();
    }
}
