using System.Collections;

namespace MEXE02CommonLib
{
    /// <summary>
    /// コマンドキュー管理インターフェイス
    /// </summary>
    public interface ICommandQueueManager
    {
        /// <summary>
        /// 要求セットをレベルのキューに入れ、キューIDを返します（不正なレベルは -1）。
        /// </summary>
        int SetCommandList(int level, ArrayList cmdItemList, CommandResponseHandler commandResponseHandler);

        bool DeleteCommandList(int level, int id);

        void ClearCommandList();

        void Cancel(CancelResponseHandler cancelHandler);

        int QueueLevelMax { get; }
    }
}
