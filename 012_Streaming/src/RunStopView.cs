using System;
using System.Drawing;
using System.Windows.Forms;

namespace Streaming
{
    /// <summary>
    /// Start and stop buttons; only the one that applies to the run state is enabled.
    /// </summary>
    internal class RunStopView : BasicUserControl
    {
        private RunStopViewModel viewModel;
        private Button startButton;
        private Button stopButton;

        public RunStopView(string customControlKey, DynamicResourceTable dynamicResource)
            : base(customControlKey)
        {
            startButton = new Button { Name = "startButton", Location = new Point(3, 3), Size = new Size(80, 30), Text = "Start" };
            stopButton = new Button { Name = "stopButton", Location = new Point(89, 3), Size = new Size(80, 30), Text = "Stop" };
            startButton.Click += (s, e) => RaiseEventFired("StartButton_Click");
            stopButton.Click += (s, e) => RaiseEventFired("StopButton_Click");
            Controls.Add(startButton);
            Controls.Add(stopButton);
            Name = "RunStopView";
            Location = new Point(261, 479);
            Size = new Size(175, 40);
        }

        internal void SetViewModel(RunStopViewModel viewModel)
        {
            this.viewModel = viewModel;
            viewModel.RunningChanged += ViewModel_RunningChanged;
            ViewModel_RunningChanged();
        }

        private void ViewModel_RunningChanged()
        {
            InvokeIfRequired(() =>
            {
                startButton.Enabled = !viewModel.IsRunning;
                stopButton.Enabled = viewModel.IsRunning;
            });
        }
    }
}
