/*
 * Command that moves the trigger position to the next division through the trigger manager. Unlike
 * the level commands, it ignores the view model's selection and is blocked only while the trigger
 * manager is initializing.
 */
namespace Streaming
{
    /// <summary>
    /// トリガ位置を次の目盛に移動する
    /// </summary>
    class MoveNextTriggerPositionDivisionCommand : IExecutableCommand
    {
        TriggerSettingViewModel triggerViewModel;

        TriggerManager triggerManager;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="triggerViewModel"></param>
        /// <param name="triggerManager"></param>
        public MoveNextTriggerPositionDivisionCommand(TriggerSettingViewModel triggerViewModel, TriggerManager triggerManager)
        {
            this.triggerViewModel = triggerViewModel;
            this.triggerManager = triggerManager;
        }

        /// <summary>
        /// 実行可能
        /// </summary>
        /// <returns></returns>
        public bool CanExecute()
        {
            // Checked on the trigger manager as a whole, not on each channel's trigger.
            return !triggerManager.IsInitializing;
        }

        /// <summary>
        /// 実行
        /// </summary>
        public void Execute()
        {
            //トリガ位置を次の目盛に移動
            triggerManager.TriggerPosition.MoveToNextDivision();
        }
    }
}
