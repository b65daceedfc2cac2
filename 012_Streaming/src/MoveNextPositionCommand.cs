/*
 * Command that moves the channel to its next value position. CanExecute reports it unavailable
 * while the channel is initializing, but Execute itself does not check.
 */
namespace Streaming
{
    class MoveNextPositionCommand : IExecutableCommand
    {
        private BasicChannel channel;
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MoveNextPositionCommand(BasicChannel channel)
        {
            this.channel = channel;
        }

        public bool CanExecute()
        {
            return (!channel.IsInitializing);
        }

        public void Execute()
        {
            channel.MoveToNextValuePosition();
        }
    }
}
