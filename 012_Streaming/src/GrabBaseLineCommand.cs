/*
 * Command that asks the channel manager to grab the line of the channel named by the stored key.
 * CanExecute always returns true, so it is never blocked.
 */
namespace Streaming
{
    class GrabBaseLineCommand : IExecutableCommand
    {
        string channelKey;
        ChannelManager channelMan;

        public GrabBaseLineCommand(string channelKey, ChannelManager channelMan)
        {
            this.channelKey = channelKey;
            this.channelMan = channelMan;
        }

        public bool CanExecute()
        {
            //いつでも実行可能
            return true;
        }

        public void Execute()
        {
            //グラブする
            channelMan.GrabLine(channelKey);
        }
    }
}
