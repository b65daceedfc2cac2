/*
 * Command that calls TriggerGrabOff on the channel it was built with. CanExecute always returns
 * true, so it has no precondition.
 */
namespace Streaming
{
    class GrabOffTriggerLevelCommand : IExecutableCommand
    {
        BasicChannel ch;

        public GrabOffTriggerLevelCommand(BasicChannel ch)
        {
            this.ch = ch;
        }

        public bool CanExecute()
        {
            return true;
        }

        public void Execute()
        {
            //OFF設定
            ch.TriggerGrabOff();
        }
    }
}
