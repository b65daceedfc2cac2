/*
 * Command that calls TriggerGrabOn on the channel it was built with. CanExecute always returns
 * true, so it has no precondition.
 */
namespace Streaming
{
    class GrabTriggerLevelCommand : IExecutableCommand
    {
        readonly BasicChannel channel;

        public GrabTriggerLevelCommand(BasicChannel channel)
        {
            this.channel = channel;
        }

        public bool CanExecute()
        {
            return true;
        }

        public void Execute()
        {
            channel.TriggerGrabOn();
        }
    }
}
