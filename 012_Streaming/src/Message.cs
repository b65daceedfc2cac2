/*
 * Message carries a code, whether two buttons are offered, and a continue flag that starts true
 * and is set by Return after the user answers. Messanger only forwards each message into the view
 * model's queue.
 */
namespace Streaming
{
    public class Message
    {
        readonly int code;
        public int Code
        {
            get
            {
                return code;
            }
        }

        readonly bool twoButton;
        public bool TwoButton
        {
            get
            {
                return twoButton;
            }
        }

        public bool IsContinue
        {
            get;
            private set;
        }

        public Message(int code,bool twhoButton)
        {
            this.code = code;
            this.twoButton = twhoButton;
            // Stays true until Return says otherwise.
            this.IsContinue = true;
        }

        public void Return(bool isContinue)
        {
            IsContinue = isContinue;
        }
    }

    class Messanger
    {
        StreamingViewModel vm;

        public Messanger(StreamingViewModel vm)
        {
            this.vm = vm;
        }

        public void Notify(Message message)
        {
            this.vm.UpdateMessage(message);
        }
    }
}
