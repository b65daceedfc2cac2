/*
 * Command that moves the channel to its previous value position. CanExecute reports it unavailable
 * while the channel is initializing, but Execute itself does not check.
 */
namespace Streaming
{
    class MovePreviousPositionCommand : IExecutableCommand
    {
        private BasicChannel channel;
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MovePreviousPositionCommand(BasicChannel channel)
        {
            this.channel = channel;
        }

        public bool CanExecute()
        {
            return (!channel.IsInitializing);
        }

        public void Execute()
        {
            channel.MoveToPreviousValuePosition();
        }
    }
}
