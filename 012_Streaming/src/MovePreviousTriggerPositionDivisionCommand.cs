/*
 * Command that moves the trigger position to the previous division through the trigger manager.
 * Unlike the level commands, it ignores the view model's selection and is blocked only while the
 * trigger manager is initializing.
 */
namespace Streaming
{
    /// <summary>
    /// トリガ位置を前の目盛に移動
    /// </summary>
    class MovePreviousTriggerPositionDivisionCommand : IExecutableCommand
    {
        TriggerSettingViewModel triggerViewModel;
        TriggerManager triggerManager;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="triggerViewModel"></param>
        /// <param name="triggerManager"></param>
        public MovePreviousTriggerPositionDivisionCommand(TriggerSettingViewModel triggerViewModel, TriggerManager triggerManager)
        {
            this.triggerViewModel = triggerViewModel;
            this.triggerManager = triggerManager;
        }

        /// <summary>
        /// 実行可否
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
            //トリガ位置を前の目盛に移動
            triggerManager.TriggerPosition.MoveToPreviousDivision();
        }
    }
}
