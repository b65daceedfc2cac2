/*
 * Command that moves the selected trigger's level to the next division. Both methods look up the
 * channel through the key of the trigger currently selected in the view model, so the target
 * follows any selection change between calls.
 */
namespace Streaming
{
    /// <summary>
    /// トリガーレベルを次の目盛にセットする
    /// </summary>
    class MoveNextTriggerLevelDivisionCommand : IExecutableCommand
    {
        readonly TriggerSettingViewModel vm;

        private readonly ChannelManager channelManager;

        public MoveNextTriggerLevelDivisionCommand(TriggerSettingViewModel vm, ChannelManager channelManager)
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
            channelManager.GetChannel(channelKey).MoveToNextTriggerLevelDivision();
        }
    }
}
