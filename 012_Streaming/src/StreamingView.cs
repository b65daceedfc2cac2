using System;
using System.Drawing;
using System.Windows.Forms;
using MEXE02CommonLib;

namespace Streaming
{
    /// <summary>
    /// The streaming monitor's main control: holds the picture and the setting controls, reports
    /// load, pre-stop and stop, and shows the messages the model queues.
    /// </summary>
    internal class StreamingView : BasicUserControl
    {
        private readonly DynamicResourceTable dynamicResource;
        private StreamingViewModel viewModel;
        private Button button0;

        public StreamingView(string customControlKey, DynamicResourceTable dynamicResource)
            : base(customControlKey)
        {
            this.dynamicResource = dynamicResource;
            button0 = new Button();
            button0.Name = "button0";
            button0.Location = new Point(771, 557);
            button0.Size = new Size(150, 23);
            button0.Text = GetText(dynamicResource, "streaming.channelsetting.name", "Channel settings");
            button0.Click += (s, e) => RaiseEventFired("button0_Click");
            Controls.Add(button0);
            Name = "StreamingView";
            Size = new Size(1000, 600);
            Load += (s, e) => RaiseEventFired("StreamingView_Load");
        }

        public void SetViewModel(StreamingViewModel viewModel)
        {
            this.viewModel = viewModel;
            viewModel.MessageAdded += ViewModel_MessageAdded;
        }

        /// <summary>
        /// Shows every queued message. A two-button message records the answer (Yes = continue)
        /// before the model reads it, so this runs synchronously.
        /// </summary>
        private void ViewModel_MessageAdded()
        {
            InvokeIfRequired(() =>
            {
                while (viewModel.MessageCount > 0)
                {
                    Message message = viewModel.CurrentMessage;
                    ErrorMessageManager emm = ErrorMessageManager.GetErrorMessageManager();
                    if (message.TwoButton)
                    {
                        message.Return(emm.SetError(message.Code, MessageBoxButtons.YesNo) == DialogResult.Yes);
                    }
                    else
                    {
                        emm.SetError(message.Code, MessageBoxButtons.OK);
                    }
                }
            });
        }

        /// <summary>
        /// The view can run once its view model is set.
        /// </summary>
        public bool Start()
        {
            return viewModel != null;
        }

        /// <summary>
        /// On shutdown the stream is stopped without asking; otherwise the user confirms first.
        /// </summary>
        public void PreStop(bool shutdown)
        {
            RaiseEventFired(shutdown ? "Stop" : "PreStop");
        }

        public void Stop()
        {
            RaiseEventFired("Stop");
        }
    }
}
