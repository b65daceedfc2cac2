using System;
using System.Drawing;
using System.Windows.Forms;
using MEXE02CommonLib;
using VT1Lib;

namespace ARLib
{
    /// <summary>
    /// Test drive: each button runs the function the view data manager maps to
    /// "&lt;button name&gt;_Click" (JOG +/-, stop, return to the stroke origin); the monitor labels
    /// ("positionLabel", "speedLabel", "alarmLabel") are filled by the update logics. Closing the
    /// view runs the stop function so the motor is not left moving.
    /// </summary>
    public class TestDriveView : BaseView
    {
        private static readonly string[] ButtonNames = { "jogMinusButton", "jogPlusButton", "stopButton", "returnDriveButton" };
        private static readonly string[] MonitorNames = { "positionLabel", "speedLabel", "alarmLabel" };

        public TestDriveView(IViewManager viewMan, ResourceManager resMan, CmdViewDataManager vdataMan, CmdDataManagerImpl dataMan)
            : base(viewMan, resMan, vdataMan, dataMan)
        {
            Name = "TestDriveView";
            GroupBox driveGroup = new GroupBox { Name = "driveGroupBox", Text = "Drive", Location = new Point(8, 8), Size = new Size(4 * 110 + 16, 60) };
            for (int i = 0; i < ButtonNames.Length; i++)
            {
                Button button = new Button { Name = ButtonNames[i], Text = ButtonNames[i], Location = new Point(8 + i * 110, 20), Size = new Size(104, 30) };
                button.Click += Button_Click;
                driveGroup.Controls.Add(button);
                controlList.Add(button);
            }
            GroupBox monitorGroup = new GroupBox { Name = "monitorGroupBox", Text = "Monitor", Location = new Point(8, 76), Size = new Size(4 * 110 + 16, MonitorNames.Length * 26 + 24) };
            for (int i = 0; i < MonitorNames.Length; i++)
            {
                Label caption = new Label { Name = MonitorNames[i] + "Caption", Text = MonitorNames[i], Location = new Point(8, 20 + i * 26), Size = new Size(150, 22) };
                Label value = new Label { Name = MonitorNames[i], BorderStyle = BorderStyle.Fixed3D, TextAlign = ContentAlignment.MiddleRight, Location = new Point(166, 20 + i * 26), Size = new Size(150, 22) };
                monitorGroup.Controls.Add(caption);
                monitorGroup.Controls.Add(value);
                controlList.Add(caption);
                controlList.Add(value);
            }
            // Jog speed: stored on leave (JogParamRegSetFunction), sent with JOG + / JOG -.
            Label jogSpeedCaption = new Label { Name = "jogSpeedNumericUpDownCaption", Text = "jogSpeedNumericUpDown", Location = new Point(8, 58), Size = new Size(150, 22) };
            jogSpeed = new NumericUpDown { Name = "jogSpeedNumericUpDown", Minimum = 1, Maximum = 500000, Value = 1000, Location = new Point(166, 56), Size = new Size(104, 22) };
            jogSpeed.Leave += (sender, e) => DoFunction(jogSpeed.Name, jogSpeed);
            driveGroup.Height += 30;
            monitorGroup.Top += 30;
            driveGroup.Controls.Add(jogSpeedCaption);
            driveGroup.Controls.Add(jogSpeed);
            controlList.Add(jogSpeedCaption);
            controlList.Add(jogSpeed);
            Controls.Add(driveGroup);
            Controls.Add(monitorGroup);
            controlList.Add(driveGroup);
            controlList.Add(monitorGroup);
            InitializeView();
        }

        private readonly NumericUpDown jogSpeed;

        // The function a button runs, while it runs: an error stop of the view reaches it (as a part's
        // function does), so a drive's dialog closes when the link fails.
        private IFunctionEx currentFunc;

        private void Button_Click(object sender, EventArgs e)
        {
            lastError = 0;
            string key = ((Control)sender).Name + "_Click";
            currentFunc = dataMan.GetFunction(vdataMan != null ? vdataMan.GetFunctionName(key) : key) as IFunctionEx;
            try
            {
                // JOG + and JOG - drive at the jog speed.
                if (key.StartsWith("jog") ? DoFunction(key, jogSpeed) : LoadDoFunction(key, true))
                {
                    UpdateView();
                }
            }
            finally
            {
                currentFunc = null;
            }
        }

        public override void ErrorStop(int code)
        {
            if (currentFunc != null)
            {
                currentFunc.ErrorStop(code);
            }
            base.ErrorStop(code);
        }

        // Runs the function mapped to key with a parameter field as its control (LoadDoFunction hands it the view).
        private bool DoFunction(string key, Control field)
        {
            IFunction func = dataMan.GetFunction(vdataMan.GetFunctionName(key));
            if (!(func is IFunctionPrm) || ((IFunctionPrm)func).DoFunction(field))
            {
                return true;
            }
            lastError = func.LastError;
            if (dataMan.CheckPortError(lastError))
            {
                viewMan.ErrorNotify(lastError);
            }
            return false;
        }

        public override void CloseView()
        {
            Stop();
        }
    }
}
