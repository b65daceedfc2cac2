/*
 * Moves a channel's trigger level by the vertical move amount held in a view model. Execute
 * converts that decimal into a WaveDistance through the wave location manager and hands it to the
 * channel as an offset.
 */
namespace Streaming
{
    internal class MoveTriggerLevelCommand : IExecutableCommand
    {
        private IMovableViewModel viewModel;
        private readonly BasicChannel channel;

        private string channelKey;
        private ChannelManager channelMan;
        private WaveLocationManager locMan;

        public MoveTriggerLevelCommand(IMovableViewModel viewModel, BasicChannel channel, WaveLocationManager locMan)
        {
            this.viewModel = viewModel;
            this.channel = channel;
            this.locMan = locMan;
        }


        public bool CanExecute()
        {
            // An initializing trigger blocks the move even when trigger level changes are enabled.
            if (this.channel.Trigger.IsInitializing)
            {
                return false;
            }

            return this.channel.Trigger.IsTriggerLevelChangeEnabled;
        }

        public void Execute()
        {
            decimal value = this.viewModel.MoveAmountY;
            WaveDistance distance = locMan.GenerateDistance(value);
            this.channel.OffsetTriggerLevel(distance);
        }

    }
}
