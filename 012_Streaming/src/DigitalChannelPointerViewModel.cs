/*
 * Extends the channel pointer view model with a signal name and a flag for showing it, both set
 * through their Update methods.
 */
using System.Drawing;

namespace Streaming
{
    class DigitalChannelPointerViewModel : ChannelPointerViewModel
    {
        private string signalName;
        private bool signalNameVisible;

        public DigitalChannelPointerViewModel(Color color) : base(color)
        {
        }

        /// <summary>
        /// Unlike most base-class properties, SignalName and SignalNameVisible raise no event when
        /// they change; their setters only store the new value.
        /// </summary>
        public string SignalName
        {
            get { return signalName; }
            private set
            {
                if (signalName == null || signalName != value)
                {
                    signalName = value;
                }
            }
        }

        public bool SignalNameVisible
        {
            get { return signalNameVisible; }
            private set
            {
                if (signalNameVisible != value)
                {
                    signalNameVisible = value;
                }
            }
        }

        public void UpdateSignalNamevisible(bool isVisible)
        {
            SignalNameVisible = isVisible;
        }

        public void UpdateSignalName(string signalname)
        {
            SignalName = signalname;
        }
    }
}
