/*
 * Command that moves the selected trigger's level to the next step. Both methods resolve the
 * channel from the key of the trigger currently selected in the view model, so the target follows
 * selection changes.
 */
namespace Streaming
{
    /// <summary>
    /// トリガーレベルを次のステップにセットする
    /// </summary>
    class MoveNextTriggerLevelStepCommand : IExecutableCommand
    {
        TriggerSettingViewModel vm;

        private readonly ChannelManager channelManager;

        public MoveNextTriggerLevelStepCommand(TriggerSettingViewModel vm, ChannelManager channelManager)
        {
            this.vm = vm;
            this.channelManager = channelManager;
        }

        public bool CanExecute()
        {
            //選択中、トリガー操作不可状態ではダメ
            if (vm.SelectedTrigger.IsInitializing)
            {
                return false;
            }

            //選択中のトリガキック
            string channelKey = vm.SelectedTrigger.ChannelKey;
            // Allowed only when the trigger is not initializing and the channel permits level
            // changes.
            return channelManager.GetChannel(channelKey).Trigger.IsTriggerLevelChangeEnabled;
        }

        public void Execute()
        {
            //選択中のトリガキック
            string channelKey = vm.SelectedTrigger.ChannelKey;
            channelManager.GetChannel(channelKey).MoveToNextTriggerLevelStep();
        }
    }
}
