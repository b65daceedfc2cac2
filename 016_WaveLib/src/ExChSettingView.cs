/*
 * Builds a settings panel of twelve channel groups and relays every edit to a shared
 * WaveViewDataManager. The first four groups each carry two combo boxes, a numeric box and status
 * labels; the other eight carry one combo box. Every group also has a position scroll bar, two
 * image buttons and an enable check box. Each event handler sends the control's Name and a text
 * value to vdataMan.SetValue, writes the registry entry for that name on success, and shows
 * lastError through ErrorMessageManager on failure. Several handlers then restart wave logic while
 * WaveBusyFlag is set. InitializeView and UpdateResource load resources and set scroll-bar ranges,
 * with initResourceFlg muting two of the handlers meanwhile.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using MEXE02CommonLib;

namespace WaveLib
{
    /// <summary>
    /// Implements ISetToolTip so a ToolTipController can push resource-driven tool tips into all
    /// child controls via SetToolTip.
    /// </summary>
    public class ExChSettingView : UserControl, ISetToolTip
    {
        /// <summary>
        /// Last failure code: copied from vdataMan.LastError after a rejected SetValue, or built by
        /// SetLastError; zero after InitializeView.
        /// </summary>
        protected int lastError = 0;
        protected WaveViewDataManager vdataMan;
        protected ResourceManager resMan;
        protected BasicDataManager dataMan;
        protected string viewManagerName;
        protected IViewManager viewMan;
        /// <summary>
        /// True only while UpdateResource applies resource text, so that OnParameterChanged and
        /// OnExParameterChanged ignore the change events raised by that load; the scroll and
        /// numeric handlers do not consult it.
        /// </summary>
        protected bool initResourceFlg = false;

        /// <summary>
        /// Maps the second combo box of each of the first four groups to further logic names;
        /// CheckAnalogSignalControl and CheckDigitalSignalControl also test a combo's items against
        /// these logics when the combo's name is a key here.
        /// </summary>
        private Dictionary<string, string[]> relationSet = new Dictionary<string, string[]>()
        {
            {"groupBox11ComboBox2", new string[]{"SensitivityTable"} },
            {"groupBox12ComboBox2", new string[]{"SensitivityTable"} },
            {"groupBox13ComboBox2", new string[]{"SensitivityTable"} },
            {"groupBox14ComboBox2", new string[]{"SensitivityTable"} },
        };

        /// <summary>
        /// Designer container; stays null unless designer code assigns it, and Dispose releases it
        /// only when set.
        /// </summary>
        private IContainer components = null;
        private GroupBox groupBox11;
        private CheckBox groupBox11CheckBox1;
        private Label groupBox11Label3;
        private ComboBox groupBox11ComboBox1;
        private Label groupBox11Label1;
        private Button groupBox11Button2;
        private Button groupBox11Button1;
        private VScrollBar groupBox11ScrollBar1;
        private Label groupBox11Label4;
        private NumericUpDown groupBox11NumericUpDown1;
        private Label groupBox11Label5;
        private GroupBox groupBox15;
        private Button groupBox15Button2;
        private Button groupBox15Button1;
        private VScrollBar groupBox15ScrollBar1;
        private Label groupBox15Label1;
        private CheckBox groupBox15CheckBox1;
        private ComboBox groupBox15ComboBox1;
        private GroupBox groupBox12;
        private Label groupBox12Label5;
        private Label groupBox12Label4;
        private NumericUpDown groupBox12NumericUpDown1;
        private Button groupBox12Button2;
        private Button groupBox12Button1;
        private VScrollBar groupBox12ScrollBar1;
        private Label groupBox12Label1;
        private CheckBox groupBox12CheckBox1;
        private Label groupBox12Label3;
        private ComboBox groupBox12ComboBox1;
        private GroupBox groupBox13;
        private Label groupBox13Label5;
        private Label groupBox13Label4;
        private NumericUpDown groupBox13NumericUpDown1;
        private Button groupBox13Button2;
        private Button groupBox13Button1;
        private VScrollBar groupBox13ScrollBar1;
        private Label groupBox13Label1;
        private CheckBox groupBox13CheckBox1;
        private Label groupBox13Label3;
        private ComboBox groupBox13ComboBox1;
        private GroupBox groupBox14;
        private Label groupBox14Label5;
        private Label groupBox14Label4;
        private NumericUpDown groupBox14NumericUpDown1;
        private Button groupBox14Button2;
        private Button groupBox14Button1;
        private VScrollBar groupBox14ScrollBar1;
        private Label groupBox14Label1;
        private CheckBox groupBox14CheckBox1;
        private Label groupBox14Label3;
        private ComboBox groupBox14ComboBox1;
        private GroupBox groupBox16;
        private Button groupBox16Button2;
        private Button groupBox16Button1;
        private VScrollBar groupBox16ScrollBar1;
        private Label groupBox16Label1;
        private CheckBox groupBox16CheckBox1;
        private ComboBox groupBox16ComboBox1;
        private GroupBox groupBox17;
        private Button groupBox17Button2;
        private Button groupBox17Button1;
        private VScrollBar groupBox17ScrollBar1;
        private Label groupBox17Label1;
        private CheckBox groupBox17CheckBox1;
        private ComboBox groupBox17ComboBox1;
        private GroupBox groupBox18;
        private Button groupBox18Button2;
        private Button groupBox18Button1;
        private VScrollBar groupBox18ScrollBar1;
        private Label groupBox18Label1;
        private CheckBox groupBox18CheckBox1;
        private ComboBox groupBox18ComboBox1;
        private GroupBox groupBox19;
        private Button groupBox19Button2;
        private Button groupBox19Button1;
        private VScrollBar groupBox19ScrollBar1;
        private Label groupBox19Label1;
        private CheckBox groupBox19CheckBox1;
        private ComboBox groupBox19ComboBox1;
        private GroupBox groupBox20;
        private Button groupBox20Button2;
        private Button groupBox20Button1;
        private VScrollBar groupBox20ScrollBar1;
        private Label groupBox20Label1;
        private CheckBox groupBox20CheckBox1;
        private ComboBox groupBox20ComboBox1;
        private GroupBox groupBox21;
        private Button groupBox21Button2;
        private Button groupBox21Button1;
        private VScrollBar groupBox21ScrollBar1;
        private Label groupBox21Label1;
        private CheckBox groupBox21CheckBox1;
        private ComboBox groupBox21ComboBox1;
        private GroupBox groupBox22;
        private Button groupBox22Button2;
        private Button groupBox22Button1;
        private VScrollBar groupBox22ScrollBar1;
        private Label groupBox22Label1;
        private CheckBox groupBox22CheckBox1;
        private ComboBox groupBox22ComboBox1;
        private Label groupBox11Label2;
        private Label groupBox12Label2;
        private Label groupBox13Label2;
        private Label groupBox14Label2;
        private ComboBox groupBox11ComboBox2;
        private ComboBox groupBox12ComboBox2;
        private ComboBox groupBox13ComboBox2;
        private ComboBox groupBox14ComboBox2;

        /// <summary>
        /// Order matters: InitializeComponent must create the controls before InitializeView
        /// touches the scroll bars, and the view registers itself with vdataMan only once it is
        /// fully set up.
        /// </summary>
        public ExChSettingView(string viewManagerName, IViewManager viewMan, ResourceManager resMan, WaveViewDataManager vdataMan, BasicDataManager dataMan)
        {
            InitializeComponent();
            this.viewManagerName = viewManagerName;
            this.viewMan = viewMan;
            this.resMan = resMan;
            this.vdataMan = vdataMan;
            this.dataMan = dataMan;
            this.InitializeView();
            this.vdataMan.AddView(this);
        }

        /// <summary>
        /// Runs the item-versus-logic check on the first combo box of every group: the four larger
        /// groups use the analog check, the remaining eight the digital one, and each call may
        /// raise its own messages.
        /// </summary>
        public void CheckSignalName()
        {
            CheckAnalogSignalControl(this.groupBox11ComboBox1);
            CheckAnalogSignalControl(this.groupBox12ComboBox1);
            CheckAnalogSignalControl(this.groupBox13ComboBox1);
            CheckAnalogSignalControl(this.groupBox14ComboBox1);
            CheckDigitalSignalControl(this.groupBox15ComboBox1);
            CheckDigitalSignalControl(this.groupBox16ComboBox1);
            CheckDigitalSignalControl(this.groupBox17ComboBox1);
            CheckDigitalSignalControl(this.groupBox18ComboBox1);
            CheckDigitalSignalControl(this.groupBox19ComboBox1);
            CheckDigitalSignalControl(this.groupBox20ComboBox1);
            CheckDigitalSignalControl(this.groupBox21ComboBox1);
            CheckDigitalSignalControl(this.groupBox22ComboBox1);
        }

        /// <summary>
        /// For each item text, records it when the logic registered under this combo's name lacks
        /// that key, and again for each related logic in relationSet that lacks it. Each non-empty
        /// list is then shown once as a message with the item names one per line; an empty combo
        /// produces no message.
        /// </summary>
        private void CheckAnalogSignalControl(ComboBox cb)
        {
            StringBuilder sbSignalList = new StringBuilder();
            StringBuilder sbLogicList = new StringBuilder();
            StringBuilder sbRelationLogicList = new StringBuilder();
            foreach (object item in cb.Items)
            {
                string signal = item.ToString();
                if (!CheckViewLogic(cb.Name, signal))
                {
                    sbLogicList.AppendLine(signal);
                }
                string[] signalNames;
                if (this.relationSet.TryGetValue(cb.Name, out signalNames))
                {
                    foreach (string ctrlName in signalNames)
                    {
                        if (!CheckViewLogic(ctrlName, signal))
                        {
                            sbRelationLogicList.AppendLine(signal);
                        }
                    }
                }
            }
            string str = sbSignalList.ToString();
            if (!string.IsNullOrEmpty(str))
            {
                this.ShowDebugMessage(4674, str);
            }
            string str2 = sbLogicList.ToString();
            if (!string.IsNullOrEmpty(str2))
            {
                this.ShowDebugMessage(4675, str2);
            }
            string str3 = sbRelationLogicList.ToString();
            if (!string.IsNullOrEmpty(str3))
            {
                this.ShowDebugMessage(4676, str3);
            }
        }

        /// <summary>
        /// Same steps and message codes as the analog check, kept as a separate entry point for the
        /// digital groups.
        /// </summary>
        private void CheckDigitalSignalControl(ComboBox cb)
        {
            StringBuilder sbSignalList = new StringBuilder();
            StringBuilder sbLogicList = new StringBuilder();
            StringBuilder sbRelationLogicList = new StringBuilder();
            foreach (object item in cb.Items)
            {
                string signal = item.ToString();
                if (!CheckViewLogic(cb.Name, signal))
                {
                    sbLogicList.AppendLine(signal);
                }
                string[] signalNames;
                if (this.relationSet.TryGetValue(cb.Name, out signalNames))
                {
                    foreach (string ctrlName in signalNames)
                    {
                        if (!CheckViewLogic(ctrlName, signal))
                        {
                            sbRelationLogicList.AppendLine(signal);
                        }
                    }
                }
            }
            string str = sbSignalList.ToString();
            if (!string.IsNullOrEmpty(str))
            {
                this.ShowDebugMessage(4674, str);
            }
            string str2 = sbLogicList.ToString();
            if (!string.IsNullOrEmpty(str2))
            {
                this.ShowDebugMessage(4675, str2);
            }
            string str3 = sbRelationLogicList.ToString();
            if (!string.IsNullOrEmpty(str3))
            {
                this.ShowDebugMessage(4676, str3);
            }
        }

        /// <summary>
        /// A control without a checkable logic passes: the `is` test is false for null or any
        /// object that is not IDebugResourceCheck, so only a checkable logic can reject a signal
        /// name.
        /// </summary>
        private bool CheckViewLogic(string ctrlName, string signalName)
        {
            object logic = this.vdataMan.DebugGetInitializeLogic(ctrlName);
            return !(logic is IDebugResourceCheck) || ((IDebugResourceCheck)logic).HasKeyName(signalName);
        }

        /// <summary>
        /// Shows the message for errorCode with an OK button, passing the collected text as its
        /// only argument.
        /// </summary>
        private void ShowDebugMessage(int errorCode, string str)
        {
            ErrorMessageManager.GetErrorMessageManager().SetError(errorCode, MessageBoxButtons.OK, new string[] { str });
        }

        /// <summary>
        /// 本Viewの初期化を行います。
        /// 本メソッドは外部から任意のタイミングでコールすることが可能ですが、
        /// 通常、Viewの初期化イベントで一度だけコールしてください。
        /// </summary>
        public virtual void InitializeView()
        {
            // Clears any earlier error before reloading resources.
            this.lastError = 0;
            this.UpdateResource();
        }

        /// <summary>
        /// リソースの更新を行います。
        /// 外部からも任意のタイミングでコールできます。
        /// </summary>
        /// <returns>PASS[true] / FAIL[false]</returns>
        public virtual bool UpdateResource()
        {
            // With no resource manager nothing is loaded and the scroll-bar ranges are left as
            // they are, yet the method still reports success.
            if (this.resMan != null)
            {
                // Raised before ResourceSet so that the combo and check box changes it causes are
                // not sent back to vdataMan, then lowered once images are set.
                this.initResourceFlg = true;
                IEnumerator constraint = this.Controls.GetEnumerator();
                Hashtable resTable = resMan.ResourceTable;
                ResourceUtil.ResourceSet(null, constraint, resTable);
                // 画像の設定
                ResourceUtil.SetImage(this.Controls, resTable);
                this.initResourceFlg = false;

                // A scroll bar can only reach Maximum - LargeChange + 1, so LargeChange - 1 is
                // added to let the value reach the bottom of the wave area. Example: Y 10, Height
                // 400, LargeChange 10 gives max 419, and the highest reachable value is 410 = Y +
                // Height.
                int max = vdataMan.WaveReactangle.Height + vdataMan.WaveReactangle.Y + groupBox11ScrollBar1.LargeChange - 1;
                int min = vdataMan.WaveReactangle.Y;

                // All twelve bars share one range, read from the wave rectangle at the time of
                // this call, with groupBox11ScrollBar1's LargeChange used for every bar.
                groupBox11ScrollBar1.Maximum = max;
                groupBox11ScrollBar1.Minimum = min;
                groupBox12ScrollBar1.Maximum = max;
                groupBox12ScrollBar1.Minimum = min;
                groupBox13ScrollBar1.Maximum = max;
                groupBox13ScrollBar1.Minimum = min;
                groupBox14ScrollBar1.Maximum = max;
                groupBox14ScrollBar1.Minimum = min;
                groupBox15ScrollBar1.Maximum = max;
                groupBox15ScrollBar1.Minimum = min;
                groupBox16ScrollBar1.Maximum = max;
                groupBox16ScrollBar1.Minimum = min;
                groupBox17ScrollBar1.Maximum = max;
                groupBox17ScrollBar1.Minimum = min;
                groupBox18ScrollBar1.Maximum = max;
                groupBox18ScrollBar1.Minimum = min;
                groupBox19ScrollBar1.Maximum = max;
                groupBox19ScrollBar1.Minimum = min;
                groupBox20ScrollBar1.Maximum = max;
                groupBox20ScrollBar1.Minimum = min;
                groupBox21ScrollBar1.Maximum = max;
                groupBox21ScrollBar1.Minimum = min;
                groupBox22ScrollBar1.Maximum = max;
                groupBox22ScrollBar1.Minimum = min;
            }
            // Always true; a missing resource manager is not treated as failure.
            return true;
        }

        /// <summary>
        /// Copies each channel's ground position from vdataMan into its bar. Setting Value outside
        /// Minimum..Maximum throws ArgumentOutOfRangeException, so UpdateResource must have set the
        /// ranges first.
        /// </summary>
        public void UpdateChPositionScrollBar()
        {
            groupBox11ScrollBar1.Value = vdataMan.GetChGndY("CH1");
            groupBox12ScrollBar1.Value = vdataMan.GetChGndY("CH2");
            groupBox13ScrollBar1.Value = vdataMan.GetChGndY("CH3");
            groupBox14ScrollBar1.Value = vdataMan.GetChGndY("CH4");
            groupBox15ScrollBar1.Value = vdataMan.GetChGndY("CH5");
            groupBox16ScrollBar1.Value = vdataMan.GetChGndY("CH6");
            groupBox17ScrollBar1.Value = vdataMan.GetChGndY("CH7");
            groupBox18ScrollBar1.Value = vdataMan.GetChGndY("CH8");
            groupBox19ScrollBar1.Value = vdataMan.GetChGndY("CH9");
            groupBox20ScrollBar1.Value = vdataMan.GetChGndY("CH10");
            groupBox21ScrollBar1.Value = vdataMan.GetChGndY("CH11");
            groupBox22ScrollBar1.Value = vdataMan.GetChGndY("CH12");
        }

        /// <summary>
        /// Wired to the check boxes. A check box sends "True" or "False" from bool.ToString; any
        /// other control sends its Text.
        /// </summary>
        private void OnParameterChanged(object sender, EventArgs e)
        {
            if (this.initResourceFlg) { return; }
            bool ret = true;
            Control ctrl = (Control)sender;
            if (ctrl is CheckBox)
            {
                string buf = ((CheckBox)ctrl).Checked.ToString();
                ret = this.vdataMan.SetValue(this, ctrl.Name, buf);
                if (!ret)
                {
                    this.lastError = this.vdataMan.LastError;
                }
            }
            else
            {
                ret = this.vdataMan.SetValue(this, ctrl.Name, ctrl.Text);
                if (!ret)
                {
                    this.lastError = this.vdataMan.LastError;
                }
            }
            if (ret)
            {
                // The registry entry is written only after the value was accepted, keyed by the
                // same control name.
                this.vdataMan.WriteRegistry(ctrl.Name);
            }
            if (!ret)
            {
                // Error shown with no message arguments, using the code copied from vdataMan.
                ErrorMessageManager.GetErrorMessageManager().SetError(this.lastError, MessageBoxButtons.OK, new string[] { });
            }
        }

        /// <summary>
        /// Wired to the combo boxes and image buttons. A button sends its Text, which may be empty.
        /// Non-check-box senders then make vdataMan refresh dependent controls of the first four
        /// groups, whether or not SetValue succeeded.
        /// </summary>
        private void OnExParameterChanged(object sender, EventArgs e)
        {
            if (this.initResourceFlg) { return; }
            bool ret = true;
            Control ctrl = (Control)sender;
            if (ctrl is CheckBox)
            {
                string buf = ((CheckBox)ctrl).Checked.ToString();
                ret = this.vdataMan.SetValue(this, ctrl.Name, buf);
                if (!ret)
                {
                    this.lastError = this.vdataMan.LastError;
                }
            }
            else
            {
                ret = this.vdataMan.SetValue(this, ctrl.Name, ctrl.Text);
                if (!ret)
                {
                    this.lastError = this.vdataMan.LastError;
                }

                // Labels 3 and 5 and the numeric boxes of all four larger groups are re-read from
                // vdataMan after every change, since the new value may alter what they show.
                vdataMan.Initialize(groupBox11Label3);
                vdataMan.Initialize(groupBox11Label5);

                vdataMan.Initialize(groupBox12Label3);
                vdataMan.Initialize(groupBox12Label5);

                vdataMan.Initialize(groupBox13Label3);
                vdataMan.Initialize(groupBox13Label5);

                vdataMan.Initialize(groupBox14Label3);
                vdataMan.Initialize(groupBox14Label5);

                vdataMan.Initialize(groupBox11NumericUpDown1);
                vdataMan.Initialize(groupBox12NumericUpDown1);
                vdataMan.Initialize(groupBox13NumericUpDown1);
                vdataMan.Initialize(groupBox14NumericUpDown1);

                // Changing a first combo in groups one to four repopulates all four second combos,
                // whose choices depend on it.
                if (ctrl.Name == this.groupBox11ComboBox1.Name || ctrl.Name == this.groupBox12ComboBox1.Name || ctrl.Name == this.groupBox13ComboBox1.Name || ctrl.Name == this.groupBox14ComboBox1.Name)
                {
                    vdataMan.Initialize(this.groupBox11ComboBox2);
                    vdataMan.Initialize(this.groupBox12ComboBox2);
                    vdataMan.Initialize(this.groupBox13ComboBox2);
                    vdataMan.Initialize(this.groupBox14ComboBox2);
                }
                // Changing a second combo reloads the four numeric boxes again.
                if (ctrl.Name == this.groupBox11ComboBox2.Name || ctrl.Name == this.groupBox12ComboBox2.Name || ctrl.Name == this.groupBox13ComboBox2.Name || ctrl.Name == this.groupBox14ComboBox2.Name)
                {
                    vdataMan.Initialize(groupBox11NumericUpDown1);
                    vdataMan.Initialize(groupBox12NumericUpDown1);
                    vdataMan.Initialize(groupBox13NumericUpDown1);
                    vdataMan.Initialize(groupBox14NumericUpDown1);
                }
            }
            // Persist only an accepted value.
            if (ret)
            {
                this.vdataMan.WriteRegistry(ctrl.Name);
            }
            // On failure the error is shown; on success, if the data manager reports a running
            // wave, its logic is restarted. The cast requires vdataMan to be an
            // ExWaveViewDataManager, or it throws InvalidCastException.
            if (!ret)
            {
                ErrorMessageManager.GetErrorMessageManager().SetError(this.lastError, MessageBoxButtons.OK, new string[] { });
            }
            else if (((ExWaveViewDataManager)this.vdataMan).WaveBusyFlag)
            {
                ((ExWaveViewDataManager)this.vdataMan).WaveStartLogic();
            }
        }

        /// <summary>
        /// Sends the step size, not the absolute position: the Scroll event fires before the bar's
        /// Value takes NewValue, so Value is still the old position. Example: Value 120, NewValue
        /// 118 sends "-2".
        /// </summary>
        private void OnChPositionScroll(object sender, ScrollEventArgs e)
        {
            int diff = e.NewValue - ((VScrollBar)sender).Value;
            Control ctrl = (Control)sender;
            // A zero step, as at the ends of the range, is still sent to vdataMan.
            bool ret = this.vdataMan.SetValue(this, ctrl.Name, diff.ToString());
            if (ret)
            {
                this.vdataMan.WriteRegistry(ctrl.Name);
            }
            if (!ret)
            {
                this.lastError = this.vdataMan.LastError;
                ErrorMessageManager.GetErrorMessageManager().SetError(this.lastError, MessageBoxButtons.OK, new string[] { });
            }
            else if (((ExWaveViewDataManager)this.vdataMan).WaveBusyFlag)
            {
                ((ExWaveViewDataManager)this.vdataMan).WaveStartLogic();
            }
        }

        /// <summary>
        /// Truncates the value to DecimalPlaces digits after '.' before sending it. Example:
        /// DecimalPlaces 2, Value 1.2345 gives dot index 1, length min(6, 4) = 4 and text "1.23".
        /// </summary>
        private void OnChBaseLineText(object sender, EventArgs e)
        {
            NumericUpDown up = (NumericUpDown)sender;
            string buf = up.Value.ToString();
            int cntrlCode = buf.IndexOf('.');
            if (cntrlCode > 0)
            {
                buf = buf.Substring(0, Math.Min(buf.Length, cntrlCode + up.DecimalPlaces + 1));
                // Assigning the shorter value raises ValueChanged again, so this handler re-enters
                // once with "1.23"; in the nested call the value no longer changes and no further
                // event follows.
                up.Value = decimal.Parse(buf);
            }
            // Text without a '.' is sent unchanged, as is every value after the truncation above.
            bool ret = this.vdataMan.SetValue(this, up.Name, buf);
            if (ret)
            {
                this.vdataMan.WriteRegistry(up.Name);
            }
            if (!ret)
            {
                this.lastError = vdataMan.LastError;
                ErrorMessageManager.GetErrorMessageManager().SetError(this.lastError, MessageBoxButtons.OK, new string[] { });
            }
            else if (((ExWaveViewDataManager)this.vdataMan).WaveBusyFlag)
            {
                ((ExWaveViewDataManager)this.vdataMan).WaveStartLogic();
            }
        }

        /// <summary>
        /// Key filter: digits, backspace, '-' and '.' pass; every other key is dropped by setting
        /// Handled.
        /// </summary>
        private void OnInputValue(object sender, KeyPressEventArgs e)
        {
            // Characters outside '0'..'9' go on to the second test.
            if ('0' > e.KeyChar || '9' < e.KeyChar)
            {
                if (e.KeyChar != '\b' && e.KeyChar != '-' && e.KeyChar != '.')
                {
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// When the typed text does not parse as a decimal, the box's text is reset to its current
        /// Value so the display matches the stored number.
        /// </summary>
        private void NumericUpDown_Validated(object sender, EventArgs e)
        {
            NumericUpDown ctrl = (NumericUpDown)sender;
            string buf = ctrl.Text;
            decimal val;
            if (!decimal.TryParse(ctrl.Text, out val))
            {
                ctrl.Text = ctrl.Value.ToString();
            }
        }

        /// <summary>
        /// Without a resource manager no tool tips are set.
        /// </summary>
        public void SetToolTip(ToolTipController controller)
        {
            if (this.resMan != null)
            {
                ResourceUtil.SetToolTip(controller.SetToolTip, this.Controls, this.resMan);
            }
        }

        /// <summary>
        /// Adds a fixed base to a local error code: code 1 becomes 1 + 268435456 + 8060928 =
        /// 276496385.
        /// </summary>
        private int GetLastError(int errorCode)
        {
            return errorCode + 268435456 + 8060928;
        }

        /// <summary>
        /// Stores the offset code so later error reporting uses it.
        /// </summary>
        private void SetLastError(int errorCode)
        {
            this.lastError = this.GetLastError(errorCode);
        }

        /// <summary>
        /// Frees the designer container on explicit dispose, then lets the base class release the
        /// window and child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out three columns of four groups at x 4, 314 and 529 and y 4, 124, 244 and 364. It
        /// wires check boxes to OnParameterChanged, combos and buttons to OnExParameterChanged,
        /// scroll bars to OnChPositionScroll, and numeric boxes to OnChBaseLineText and
        /// NumericUpDown_Validated. Each numeric box spans the full int range.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExChSettingView));
            this.groupBox11 = new System.Windows.Forms.GroupBox();
            this.groupBox11ComboBox2 = new System.Windows.Forms.ComboBox();
            this.groupBox11Label2 = new System.Windows.Forms.Label();
            this.groupBox11ComboBox1 = new System.Windows.Forms.ComboBox();
            this.groupBox11NumericUpDown1 = new System.Windows.Forms.NumericUpDown();
            this.groupBox11Label5 = new System.Windows.Forms.Label();
            this.groupBox11Label4 = new System.Windows.Forms.Label();
            this.groupBox11Button2 = new System.Windows.Forms.Button();
            this.groupBox11Button1 = new System.Windows.Forms.Button();
            this.groupBox11ScrollBar1 = new System.Windows.Forms.VScrollBar();
            this.groupBox11Label1 = new System.Windows.Forms.Label();
            this.groupBox11CheckBox1 = new System.Windows.Forms.CheckBox();
            this.groupBox11Label3 = new System.Windows.Forms.Label();
            this.groupBox15 = new System.Windows.Forms.GroupBox();
            this.groupBox15ComboBox1 = new System.Windows.Forms.ComboBox();
            this.groupBox15Button2 = new System.Windows.Forms.Button();
            this.groupBox15Button1 = new System.Windows.Forms.Button();
            this.groupBox15ScrollBar1 = new System.Windows.Forms.VScrollBar();
            this.groupBox15Label1 = new System.Windows.Forms.Label();
            this.groupBox15CheckBox1 = new System.Windows.Forms.CheckBox();
            this.groupBox12 = new System.Windows.Forms.GroupBox();
            this.groupBox12ComboBox2 = new System.Windows.Forms.ComboBox();
            this.groupBox12Label2 = new System.Windows.Forms.Label();
            this.groupBox12NumericUpDown1 = new System.Windows.Forms.NumericUpDown();
            this.groupBox12ComboBox1 = new System.Windows.Forms.ComboBox();
            this.groupBox12Label5 = new System.Windows.Forms.Label();
            this.groupBox12Label4 = new System.Windows.Forms.Label();
            this.groupBox12Button2 = new System.Windows.Forms.Button();
            this.groupBox12Button1 = new System.Windows.Forms.Button();
            this.groupBox12ScrollBar1 = new System.Windows.Forms.VScrollBar();
            this.groupBox12Label1 = new System.Windows.Forms.Label();
            this.groupBox12CheckBox1 = new System.Windows.Forms.CheckBox();
            this.groupBox12Label3 = new System.Windows.Forms.Label();
            this.groupBox13 = new System.Windows.Forms.GroupBox();
            this.groupBox13ComboBox2 = new System.Windows.Forms.ComboBox();
            this.groupBox13Label2 = new System.Windows.Forms.Label();
            this.groupBox13NumericUpDown1 = new System.Windows.Forms.NumericUpDown();
            this.groupBox13ComboBox1 = new System.Windows.Forms.ComboBox();
            this.groupBox13Label5 = new System.Windows.Forms.Label();
            this.groupBox13Label4 = new System.Windows.Forms.Label();
            this.groupBox13Button2 = new System.Windows.Forms.Button();
            this.groupBox13Button1 = new System.Windows.Forms.Button();
            this.groupBox13ScrollBar1 = new System.Windows.Forms.VScrollBar();
            this.groupBox13Label1 = new System.Windows.Forms.Label();
            this.groupBox13CheckBox1 = new System.Windows.Forms.CheckBox();
            this.groupBox13Label3 = new System.Windows.Forms.Label();
            this.groupBox14 = new System.Windows.Forms.GroupBox();
            this.groupBox14ComboBox2 = new System.Windows.Forms.ComboBox();
            this.groupBox14Label2 = new System.Windows.Forms.Label();
            this.groupBox14NumericUpDown1 = new System.Windows.Forms.NumericUpDown();
            this.groupBox14ComboBox1 = new System.Windows.Forms.ComboBox();
            this.groupBox14Label5 = new System.Windows.Forms.Label();
            this.groupBox14Label4 = new System.Windows.Forms.Label();
            this.groupBox14Button2 = new System.Windows.Forms.Button();
            this.groupBox14Button1 = new System.Windows.Forms.Button();
            this.groupBox14ScrollBar1 = new System.Windows.Forms.VScrollBar();
            this.groupBox14Label1 = new System.Windows.Forms.Label();
            this.groupBox14CheckBox1 = new System.Windows.Forms.CheckBox();
            this.groupBox14Label3 = new System.Windows.Forms.Label();
            this.groupBox16 = new System.Windows.Forms.GroupBox();
            this.groupBox16ComboBox1 = new System.Windows.Forms.ComboBox();
            this.groupBox16Button2 = new System.Windows.Forms.Button();
            this.groupBox16Button1 = new System.Windows.Forms.Button();
            this.groupBox16ScrollBar1 = new System.Windows.Forms.VScrollBar();
            this.groupBox16Label1 = new System.Windows.Forms.Label();
            this.groupBox16CheckBox1 = new System.Windows.Forms.CheckBox();
            this.groupBox17 = new System.Windows.Forms.GroupBox();
            this.groupBox17ComboBox1 = new System.Windows.Forms.ComboBox();
            this.groupBox17Button2 = new System.Windows.Forms.Button();
            this.groupBox17Button1 = new System.Windows.Forms.Button();
            this.groupBox17ScrollBar1 = new System.Windows.Forms.VScrollBar();
            this.groupBox17Label1 = new System.Windows.Forms.Label();
            this.groupBox17CheckBox1 = new System.Windows.Forms.CheckBox();
            this.groupBox18 = new System.Windows.Forms.GroupBox();
            this.groupBox18ComboBox1 = new System.Windows.Forms.ComboBox();
            this.groupBox18Button2 = new System.Windows.Forms.Button();
            this.groupBox18Button1 = new System.Windows.Forms.Button();
            this.groupBox18ScrollBar1 = new System.Windows.Forms.VScrollBar();
            this.groupBox18Label1 = new System.Windows.Forms.Label();
            this.groupBox18CheckBox1 = new System.Windows.Forms.CheckBox();
            this.groupBox19 = new System.Windows.Forms.GroupBox();
            this.groupBox19ComboBox1 = new System.Windows.Forms.ComboBox();
            this.groupBox19Button2 = new System.Windows.Forms.Button();
            this.groupBox19Button1 = new System.Windows.Forms.Button();
            this.groupBox19ScrollBar1 = new System.Windows.Forms.VScrollBar();
            this.groupBox19Label1 = new System.Windows.Forms.Label();
            this.groupBox19CheckBox1 = new System.Windows.Forms.CheckBox();
            this.groupBox20 = new System.Windows.Forms.GroupBox();
            this.groupBox20ComboBox1 = new System.Windows.Forms.ComboBox();
            this.groupBox20Button2 = new System.Windows.Forms.Button();
            this.groupBox20Button1 = new System.Windows.Forms.Button();
            this.groupBox20ScrollBar1 = new System.Windows.Forms.VScrollBar();
            this.groupBox20Label1 = new System.Windows.Forms.Label();
            this.groupBox20CheckBox1 = new System.Windows.Forms.CheckBox();
            this.groupBox21 = new System.Windows.Forms.GroupBox();
            this.groupBox21ComboBox1 = new System.Windows.Forms.ComboBox();
            this.groupBox21Button2 = new System.Windows.Forms.Button();
            this.groupBox21Button1 = new System.Windows.Forms.Button();
            this.groupBox21ScrollBar1 = new System.Windows.Forms.VScrollBar();
            this.groupBox21Label1 = new System.Windows.Forms.Label();
            this.groupBox21CheckBox1 = new System.Windows.Forms.CheckBox();
            this.groupBox22 = new System.Windows.Forms.GroupBox();
            this.groupBox22ComboBox1 = new System.Windows.Forms.ComboBox();
            this.groupBox22Button2 = new System.Windows.Forms.Button();
            this.groupBox22Button1 = new System.Windows.Forms.Button();
            this.groupBox22ScrollBar1 = new System.Windows.Forms.VScrollBar();
            this.groupBox22Label1 = new System.Windows.Forms.Label();
            this.groupBox22CheckBox1 = new System.Windows.Forms.CheckBox();
            this.groupBox11.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.groupBox11NumericUpDown1)).BeginInit();
            this.groupBox15.SuspendLayout();
            this.groupBox12.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.groupBox12NumericUpDown1)).BeginInit();
            this.groupBox13.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.groupBox13NumericUpDown1)).BeginInit();
            this.groupBox14.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.groupBox14NumericUpDown1)).BeginInit();
            this.groupBox16.SuspendLayout();
            this.groupBox17.SuspendLayout();
            this.groupBox18.SuspendLayout();
            this.groupBox19.SuspendLayout();
            this.groupBox20.SuspendLayout();
            this.groupBox21.SuspendLayout();
            this.groupBox22.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox11
            // 
            this.groupBox11.Controls.Add(this.groupBox11ComboBox2);
            this.groupBox11.Controls.Add(this.groupBox11Label2);
            this.groupBox11.Controls.Add(this.groupBox11ComboBox1);
            this.groupBox11.Controls.Add(this.groupBox11NumericUpDown1);
            this.groupBox11.Controls.Add(this.groupBox11Label5);
            this.groupBox11.Controls.Add(this.groupBox11Label4);
            this.groupBox11.Controls.Add(this.groupBox11Button2);
            this.groupBox11.Controls.Add(this.groupBox11Button1);
            this.groupBox11.Controls.Add(this.groupBox11ScrollBar1);
            this.groupBox11.Controls.Add(this.groupBox11Label1);
            this.groupBox11.Controls.Add(this.groupBox11CheckBox1);
            this.groupBox11.Controls.Add(this.groupBox11Label3);
            this.groupBox11.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBox11.Location = new System.Drawing.Point(4, 4);
            this.groupBox11.Margin = new System.Windows.Forms.Padding(4);
            this.groupBox11.Name = "groupBox11";
            this.groupBox11.Padding = new System.Windows.Forms.Padding(4);
            this.groupBox11.Size = new System.Drawing.Size(302, 112);
            this.groupBox11.TabIndex = 0;
            this.groupBox11.TabStop = false;
            // 
            // groupBox11ComboBox2
            // 
            this.groupBox11ComboBox2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.groupBox11ComboBox2.FormattingEnabled = true;
            this.groupBox11ComboBox2.Location = new System.Drawing.Point(100, 54);
            this.groupBox11ComboBox2.Name = "groupBox11ComboBox2";
            this.groupBox11ComboBox2.Size = new System.Drawing.Size(105, 21);
            this.groupBox11ComboBox2.TabIndex = 2;
            this.groupBox11ComboBox2.SelectedIndexChanged += new System.EventHandler(this.OnExParameterChanged);
            // 
            // groupBox11Label2
            // 
            this.groupBox11Label2.AutoSize = true;
            this.groupBox11Label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBox11Label2.Location = new System.Drawing.Point(45, 56);
            this.groupBox11Label2.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.groupBox11Label2.Name = "groupBox11Label2";
            this.groupBox11Label2.Size = new System.Drawing.Size(39, 13);
            this.groupBox11Label2.TabIndex = 1;
            this.groupBox11Label2.Text = "Label2";
            // 
            // groupBox11ComboBox1
            // 
            this.groupBox11ComboBox1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.groupBox11ComboBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBox11ComboBox1.Location = new System.Drawing.Point(45, 22);
            this.groupBox11ComboBox1.Margin = new System.Windows.Forms.Padding(4);
            this.groupBox11ComboBox1.Name = "groupBox11ComboBox1";
            this.groupBox11ComboBox1.Size = new System.Drawing.Size(249, 21);
            this.groupBox11ComboBox1.TabIndex = 0;
            this.groupBox11ComboBox1.SelectedIndexChanged += new System.EventHandler(this.OnExParameterChanged);
            // 
            // groupBox11NumericUpDown1
            // 
            this.groupBox11NumericUpDown1.Location = new System.Drawing.Point(100, 84);
            this.groupBox11NumericUpDown1.Maximum = new decimal(new int[] { 2147483647, 0, 0, 0 });
            this.groupBox11NumericUpDown1.Minimum = new decimal(new int[] { -2147483648, 0, 0, -2147483648 });
            this.groupBox11NumericUpDown1.Name = "groupBox11NumericUpDown1";
            this.groupBox11NumericUpDown1.Size = new System.Drawing.Size(105, 20);
            this.groupBox11NumericUpDown1.TabIndex = 5;
            this.groupBox11NumericUpDown1.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.groupBox11NumericUpDown1.ValueChanged += new System.EventHandler(this.OnChBaseLineText);
            this.groupBox11NumericUpDown1.Validated += new System.EventHandler(this.NumericUpDown_Validated);
            // 
            // groupBox11Label5
            // 
            this.groupBox11Label5.AutoSize = true;
            this.groupBox11Label5.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBox11Label5.Location = new System.Drawing.Point(212, 88);
            this.groupBox11Label5.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.groupBox11Label5.Name = "groupBox11Label5";
            this.groupBox11Label5.Size = new System.Drawing.Size(39, 13);
            this.groupBox11Label5.TabIndex = 6;
            this.groupBox11Label5.Text = "Label5";
            // 
            // groupBox11Label4
            // 
            this.groupBox11Label4.AutoSize = true;
            this.groupBox11Label4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBox11Label4.Location = new System.Drawing.Point(45, 86);
            this.groupBox11Label4.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.groupBox11Label4.Name = "groupBox11Label4";
            this.groupBox11Label4.Size = new System.Drawing.Size(39, 13);
            this.groupBox11Label4.TabIndex = 4;
            this.groupBox11Label4.Text = "Label4";
            // 
            // groupBox11Button2
            // 
            this.groupBox11Button2.Image = ((System.Drawing.Image)(resources.GetObject("groupBox11Button2.Image")));
            this.groupBox11Button2.Location = new System.Drawing.Point(11, 87);
            this.groupBox11Button2.Name = "groupBox11Button2";
            this.groupBox11Button2.Size = new System.Drawing.Size(22, 17);
            this.groupBox11Button2.TabIndex = 10;
            this.groupBox11Button2.UseVisualStyleBackColor = true;
            this.groupBox11Button2.Click += new System.EventHandler(this.OnExParameterChanged);
            // 
            // groupBox11Button1
            // 
            this.groupBox11Button1.Image = ((System.Drawing.Image)(resources.GetObject("groupBox11Button1.Image")));
            this.groupBox11Button1.Location = new System.Drawing.Point(11, 39);
            this.groupBox11Button1.Name = "groupBox11Button1";
            this.groupBox11Button1.Size = new System.Drawing.Size(22, 17);
            this.groupBox11Button1.TabIndex = 8;
            this.groupBox11Button1.UseVisualStyleBackColor = true;
            this.groupBox11Button1.Click += new System.EventHandler(this.OnExParameterChanged);
            // 
            // groupBox11ScrollBar1
            // 
            this.groupBox11ScrollBar1.Location = new System.Drawing.Point(11, 55);
            this.groupBox11ScrollBar1.Name = "groupBox11ScrollBar1";
            this.groupBox11ScrollBar1.Size = new System.Drawing.Size(22, 32);
            this.groupBox11ScrollBar1.TabIndex = 9;
            this.groupBox11ScrollBar1.TabStop = true;
            this.groupBox11ScrollBar1.Scroll += new System.Windows.Forms.ScrollEventHandler(this.OnChPositionScroll);
            // 
            // groupBox11Label1
            // 
            this.groupBox11Label1.AutoSize = true;
            this.groupBox11Label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBox11Label1.Location = new System.Drawing.Point(8, 21);
            this.groupBox11Label1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.groupBox11Label1.Name = "groupBox11Label1";
            this.groupBox11Label1.Size = new System.Drawing.Size(39, 13);
            this.groupBox11Label1.TabIndex = 7;
            this.groupBox11Label1.Text = "Label1";
            // 
            // groupBox11CheckBox1
            // 
            this.groupBox11CheckBox1.AutoSize = true;
            this.groupBox11CheckBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBox11CheckBox1.Location = new System.Drawing.Point(60, -1);
            this.groupBox11CheckBox1.Margin = new System.Windows.Forms.Padding(4);
            this.groupBox11CheckBox1.Name = "groupBox11CheckBox1";
            this.groupBox11CheckBox1.Size = new System.Drawing.Size(81, 17);
            this.groupBox11CheckBox1.TabIndex = 11;
            this.groupBox11CheckBox1.Text = "CheckBox1";
            this.groupBox11CheckBox1.CheckedChanged += new System.EventHandler(this.OnParameterChanged);
            // 
            // groupBox11Label3
            // 
            this.groupBox11Label3.AutoSize = true;
            this.groupBox11Label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBox11Label3.Location = new System.Drawing.Point(212, 56);
            this.groupBox11Label3.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.groupBox11Label3.Name = "groupBox11Label3";
            this.groupBox11Label3.Size = new System.Drawing.Size(39, 13);
            this.groupBox11Label3.TabIndex = 3;
            this.groupBox11Label3.Text = "Label3";
            // 
            // groupBox15
            // 
            this.groupBox15.Controls.Add(this.groupBox15ComboBox1);
            this.groupBox15.Controls.Add(this.groupBox15Button2);
            this.groupBox15.Controls.Add(this.groupBox15Button1);
            this.groupBox15.Controls.Add(this.groupBox15ScrollBar1);
            this.groupBox15.Controls.Add(this.groupBox15Label1);
            this.groupBox15.Controls.Add(this.groupBox15CheckBox1);
            this.groupBox15.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBox15.Location = new System.Drawing.Point(314, 4);
            this.groupBox15.Margin = new System.Windows.Forms.Padding(4);
            this.groupBox15.Name = "groupBox15";
            this.groupBox15.Padding = new System.Windows.Forms.Padding(4);
            this.groupBox15.Size = new System.Drawing.Size(207, 112);
            this.groupBox15.TabIndex = 4;
            this.groupBox15.TabStop = false;
            // 
            // groupBox15ComboBox1
            // 
            this.groupBox15ComboBox1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.groupBox15ComboBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBox15ComboBox1.Location = new System.Drawing.Point(45, 22);
            this.groupBox15ComboBox1.Margin = new System.Windows.Forms.Padding(4);
            this.groupBox15ComboBox1.Name = "groupBox15ComboBox1";
            this.groupBox15ComboBox1.Size = new System.Drawing.Size(153, 21);
            this.groupBox15ComboBox1.TabIndex = 0;
            this.groupBox15ComboBox1.SelectedIndexChanged += new System.EventHandler(this.OnExParameterChanged);
            // 
            // groupBox15Button2
            // 
            this.groupBox15Button2.Image = ((System.Drawing.Image)(resources.GetObject("groupBox15Button2.Image")));
            this.groupBox15Button2.Location = new System.Drawing.Point(11, 87);
            this.groupBox15Button2.Name = "groupBox15Button2";
            this.groupBox15Button2.Size = new System.Drawing.Size(22, 17);
            this.groupBox15Button2.TabIndex = 4;
            this.groupBox15Button2.UseVisualStyleBackColor = true;
            this.groupBox15Button2.Click += new System.EventHandler(this.OnExParameterChanged);
            // 
            // groupBox15Button1
            // 
            this.groupBox15Button1.Image = ((System.Drawing.Image)(resources.GetObject("groupBox15Button1.Image")));
            this.groupBox15Button1.Location = new System.Drawing.Point(11, 39);
            this.groupBox15Button1.Name = "groupBox15Button1";
            this.groupBox15Button1.Size = new System.Drawing.Size(22, 17);
            this.groupBox15Button1.TabIndex = 2;
            this.groupBox15Button1.UseVisualStyleBackColor = true;
            this.groupBox15Button1.Click += new System.EventHandler(this.OnExParameterChanged);
            // 
            // groupBox15ScrollBar1
            // 
            this.groupBox15ScrollBar1.Location = new System.Drawing.Point(11, 55);
            this.groupBox15ScrollBar1.Name = "groupBox15ScrollBar1";
            this.groupBox15ScrollBar1.Size = new System.Drawing.Size(22, 32);
            this.groupBox15ScrollBar1.TabIndex = 3;
            this.groupBox15ScrollBar1.TabStop = true;
            this.groupBox15ScrollBar1.Scroll += new System.Windows.Forms.ScrollEventHandler(this.OnChPositionScroll);
            // 
            // groupBox15Label1
            // 
            this.groupBox15Label1.AutoSize = true;
            this.groupBox15Label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBox15Label1.Location = new System.Drawing.Point(8, 21);
            this.groupBox15Label1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.groupBox15Label1.Name = "groupBox15Label1";
            this.groupBox15Label1.Size = new System.Drawing.Size(39, 13);
            this.groupBox15Label1.TabIndex = 1;
            this.groupBox15Label1.Text = "Label1";
            // 
            // groupBox15CheckBox1
            // 
            this.groupBox15CheckBox1.AutoSize = true;
            this.groupBox15CheckBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBox15CheckBox1.Location = new System.Drawing.Point(60, -1);
            this.groupBox15CheckBox1.Margin = new System.Windows.Forms.Padding(4);
            this.groupBox15CheckBox1.Name = "groupBox15CheckBox1";
            this.groupBox15CheckBox1.Size = new System.Drawing.Size(81, 17);
            this.groupBox15CheckBox1.TabIndex = 5;
            this.groupBox15CheckBox1.Text = "CheckBox1";
            this.groupBox15CheckBox1.CheckedChanged += new System.EventHandler(this.OnParameterChanged);
            // 
            // groupBox12
            // 
            this.groupBox12.Controls.Add(this.groupBox12ComboBox2);
            this.groupBox12.Controls.Add(this.groupBox12Label2);
            this.groupBox12.Controls.Add(this.groupBox12NumericUpDown1);
            this.groupBox12.Controls.Add(this.groupBox12ComboBox1);
            this.groupBox12.Controls.Add(this.groupBox12Label5);
            this.groupBox12.Controls.Add(this.groupBox12Label4);
            this.groupBox12.Controls.Add(this.groupBox12Button2);
            this.groupBox12.Controls.Add(this.groupBox12Button1);
            this.groupBox12.Controls.Add(this.groupBox12ScrollBar1);
            this.groupBox12.Controls.Add(this.groupBox12Label1);
            this.groupBox12.Controls.Add(this.groupBox12CheckBox1);
            this.groupBox12.Controls.Add(this.groupBox12Label3);
            this.groupBox12.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBox12.Location = new System.Drawing.Point(4, 124);
            this.groupBox12.Margin = new System.Windows.Forms.Padding(4);
            this.groupBox12.Name = "groupBox12";
            this.groupBox12.Padding = new System.Windows.Forms.Padding(4);
            this.groupBox12.Size = new System.Drawing.Size(302, 112);
            this.groupBox12.TabIndex = 1;
            this.groupBox12.TabStop = false;
            // 
            // groupBox12ComboBox2
            // 
            this.groupBox12ComboBox2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.groupBox12ComboBox2.FormattingEnabled = true;
            this.groupBox12ComboBox2.Location = new System.Drawing.Point(100, 54);
            this.groupBox12ComboBox2.Name = "groupBox12ComboBox2";
            this.groupBox12ComboBox2.Size = new System.Drawing.Size(105, 21);
            this.groupBox12ComboBox2.TabIndex = 2;
            this.groupBox12ComboBox2.SelectedIndexChanged += new System.EventHandler(this.OnExParameterChanged);
            // 
            // groupBox12Label2
            // 
            this.groupBox12Label2.AutoSize = true;
            this.groupBox12Label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBox12Label2.Location = new System.Drawing.Point(45, 56);
            this.groupBox12Label2.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.groupBox12Label2.Name = "groupBox12Label2";
            this.groupBox12Label2.Size = new System.Drawing.Size(39, 13);
            this.groupBox12Label2.TabIndex = 1;
            this.groupBox12Label2.Text = "Label2";
            // 
            // groupBox12NumericUpDown1
            // 
            this.groupBox12NumericUpDown1.Location = new System.Drawing.Point(100, 84);
            this.groupBox12NumericUpDown1.Maximum = new decimal(new int[] { 2147483647, 0, 0, 0 });
            this.groupBox12NumericUpDown1.Minimum = new decimal(new int[] { -2147483648, 0, 0, -2147483648 });
            this.groupBox12NumericUpDown1.Name = "groupBox12NumericUpDown1";
            this.groupBox12NumericUpDown1.Size = new System.Drawing.Size(105, 20);
            this.groupBox12NumericUpDown1.TabIndex = 5;
            this.groupBox12NumericUpDown1.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.groupBox12NumericUpDown1.ValueChanged += new System.EventHandler(this.OnChBaseLineText);
            this.groupBox12NumericUpDown1.Validated += new System.EventHandler(this.NumericUpDown_Validated);
            // 
            // groupBox12ComboBox1
            // 
            this.groupBox12ComboBox1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.groupBox12ComboBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBox12ComboBox1.Location = new System.Drawing.Point(45, 22);
            this.groupBox12ComboBox1.Margin = new System.Windows.Forms.Padding(4);
            this.groupBox12ComboBox1.Name = "groupBox12ComboBox1";
            this.groupBox12ComboBox1.Size = new System.Drawing.Size(249, 21);
            this.groupBox12ComboBox1.TabIndex = 0;
            this.groupBox12ComboBox1.SelectedIndexChanged += new System.EventHandler(this.OnExParameterChanged);
            // 
            // groupBox12Label5
            // 
            this.groupBox12Label5.AutoSize = true;
            this.groupBox12Label5.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBox12Label5.Location = new System.Drawing.Point(212, 88);
            this.groupBox12Label5.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.groupBox12Label5.Name = "groupBox12Label5";
            this.groupBox12Label5.Size = new System.Drawing.Size(39, 13);
            this.groupBox12Label5.TabIndex = 6;
            this.groupBox12Label5.Text = "Label5";
            // 
            // groupBox12Label4
            // 
            this.groupBox12Label4.AutoSize = true;
            this.groupBox12Label4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBox12Label4.Location = new System.Drawing.Point(45, 86);
            this.groupBox12Label4.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.groupBox12Label4.Name = "groupBox12Label4";
            this.groupBox12Label4.Size = new System.Drawing.Size(39, 13);
            this.groupBox12Label4.TabIndex = 4;
            this.groupBox12Label4.Text = "Label4";
            // 
            // groupBox12Button2
            // 
            this.groupBox12Button2.Image = ((System.Drawing.Image)(resources.GetObject("groupBox12Button2.Image")));
            this.groupBox12Button2.Location = new System.Drawing.Point(11, 87);
            this.groupBox12Button2.Name = "groupBox12Button2";
            this.groupBox12Button2.Size = new System.Drawing.Size(22, 17);
            this.groupBox12Button2.TabIndex = 10;
            this.groupBox12Button2.UseVisualStyleBackColor = true;
            this.groupBox12Button2.Click += new System.EventHandler(this.OnExParameterChanged);
            // 
            // groupBox12Button1
            // 
            this.groupBox12Button1.Image = ((System.Drawing.Image)(resources.GetObject("groupBox12Button1.Image")));
            this.groupBox12Button1.Location = new System.Drawing.Point(11, 39);
            this.groupBox12Button1.Name = "groupBox12Button1";
            this.groupBox12Button1.Size = new System.Drawing.Size(22, 17);
            this.groupBox12Button1.TabIndex = 8;
            this.groupBox12Button1.UseVisualStyleBackColor = true;
            this.groupBox12Button1.Click += new System.EventHandler(this.OnExParameterChanged);
            // 
            // groupBox12ScrollBar1
            // 
            this.groupBox12ScrollBar1.Location = new System.Drawing.Point(11, 55);
            this.groupBox12ScrollBar1.Name = "groupBox12ScrollBar1";
            this.groupBox12ScrollBar1.Size = new System.Drawing.Size(22, 32);
            this.groupBox12ScrollBar1.TabIndex = 9;
            this.groupBox12ScrollBar1.TabStop = true;
            this.groupBox12ScrollBar1.Scroll += new System.Windows.Forms.ScrollEventHandler(this.OnChPositionScroll);
            // 
            // groupBox12Label1
            // 
            this.groupBox12Label1.AutoSize = true;
            this.groupBox12Label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBox12Label1.Location = new System.Drawing.Point(8, 21);
            this.groupBox12Label1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.groupBox12Label1.Name = "groupBox12Label1";
            this.groupBox12Label1.Size = new System.Drawing.Size(39, 13);
            this.groupBox12Label1.TabIndex = 7;
            this.groupBox12Label1.Text = "Label1";
            // 
            // groupBox12CheckBox1
            // 
            this.groupBox12CheckBox1.AutoSize = true;
            this.groupBox12CheckBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBox12CheckBox1.Location = new System.Drawing.Point(60, -1);
            this.groupBox12CheckBox1.Margin = new System.Windows.Forms.Padding(4);
            this.groupBox12CheckBox1.Name = "groupBox12CheckBox1";
            this.groupBox12CheckBox1.Size = new System.Drawing.Size(81, 17);
            this.groupBox12CheckBox1.TabIndex = 11;
            this.groupBox12CheckBox1.Text = "CheckBox1";
            this.groupBox12CheckBox1.CheckedChanged += new System.EventHandler(this.OnParameterChanged);
            // 
            // groupBox12Label3
            // 
            this.groupBox12Label3.AutoSize = true;
            this.groupBox12Label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBox12Label3.Location = new System.Drawing.Point(212, 56);
            this.groupBox12Label3.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.groupBox12Label3.Name = "groupBox12Label3";
            this.groupBox12Label3.Size = new System.Drawing.Size(39, 13);
            this.groupBox12Label3.TabIndex = 3;
            this.groupBox12Label3.Text = "Label3";
            // 
            // groupBox13
            // 
            this.groupBox13.Controls.Add(this.groupBox13ComboBox2);
            this.groupBox13.Controls.Add(this.groupBox13Label2);
            this.groupBox13.Controls.Add(this.groupBox13NumericUpDown1);
            this.groupBox13.Controls.Add(this.groupBox13ComboBox1);
            this.groupBox13.Controls.Add(this.groupBox13Label5);
            this.groupBox13.Controls.Add(this.groupBox13Label4);
            this.groupBox13.Controls.Add(this.groupBox13Button2);
            this.groupBox13.Controls.Add(this.groupBox13Button1);
            this.groupBox13.Controls.Add(this.groupBox13ScrollBar1);
            this.groupBox13.Controls.Add(this.groupBox13Label1);
            this.groupBox13.Controls.Add(this.groupBox13CheckBox1);
            this.groupBox13.Controls.Add(this.groupBox13Label3);
            this.groupBox13.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBox13.Location = new System.Drawing.Point(4, 244);
            this.groupBox13.Margin = new System.Windows.Forms.Padding(4);
            this.groupBox13.Name = "groupBox13";
            this.groupBox13.Padding = new System.Windows.Forms.Padding(4);
            this.groupBox13.Size = new System.Drawing.Size(302, 112);
            this.groupBox13.TabIndex = 2;
            this.groupBox13.TabStop = false;
            // 
            // groupBox13ComboBox2
            // 
            this.groupBox13ComboBox2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.groupBox13ComboBox2.FormattingEnabled = true;
            this.groupBox13ComboBox2.Location = new System.Drawing.Point(100, 54);
            this.groupBox13ComboBox2.Name = "groupBox13ComboBox2";
            this.groupBox13ComboBox2.Size = new System.Drawing.Size(105, 21);
            this.groupBox13ComboBox2.TabIndex = 2;
            this.groupBox13ComboBox2.SelectedIndexChanged += new System.EventHandler(this.OnExParameterChanged);
            // 
            // groupBox13Label2
            // 
            this.groupBox13Label2.AutoSize = true;
            this.groupBox13Label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBox13Label2.Location = new System.Drawing.Point(45, 56);
            this.groupBox13Label2.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.groupBox13Label2.Name = "groupBox13Label2";
            this.groupBox13Label2.Size = new System.Drawing.Size(39, 13);
            this.groupBox13Label2.TabIndex = 1;
            this.groupBox13Label2.Text = "Label2";
            // 
            // groupBox13NumericUpDown1
            // 
            this.groupBox13NumericUpDown1.Location = new System.Drawing.Point(100, 84);
            this.groupBox13NumericUpDown1.Maximum = new decimal(new int[] { 2147483647, 0, 0, 0 });
            this.groupBox13NumericUpDown1.Minimum = new decimal(new int[] { -2147483648, 0, 0, -2147483648 });
            this.groupBox13NumericUpDown1.Name = "groupBox13NumericUpDown1";
            this.groupBox13NumericUpDown1.Size = new System.Drawing.Size(105, 20);
            this.groupBox13NumericUpDown1.TabIndex = 5;
            this.groupBox13NumericUpDown1.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.groupBox13NumericUpDown1.ValueChanged += new System.EventHandler(this.OnChBaseLineText);
            this.groupBox13NumericUpDown1.Validated += new System.EventHandler(this.NumericUpDown_Validated);
            // 
            // groupBox13ComboBox1
            // 
            this.groupBox13ComboBox1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.groupBox13ComboBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBox13ComboBox1.Location = new System.Drawing.Point(45, 22);
            this.groupBox13ComboBox1.Margin = new System.Windows.Forms.Padding(4);
            this.groupBox13ComboBox1.Name = "groupBox13ComboBox1";
            this.groupBox13ComboBox1.Size = new System.Drawing.Size(249, 21);
            this.groupBox13ComboBox1.TabIndex = 0;
            this.groupBox13ComboBox1.SelectedIndexChanged += new System.EventHandler(this.OnExParameterChanged);
            // 
            // groupBox13Label5
            // 
            this.groupBox13Label5.AutoSize = true;
            this.groupBox13Label5.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBox13Label5.Location = new System.Drawing.Point(212, 88);
            this.groupBox13Label5.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.groupBox13Label5.Name = "groupBox13Label5";
            this.groupBox13Label5.Size = new System.Drawing.Size(39, 13);
            this.groupBox13Label5.TabIndex = 6;
            this.groupBox13Label5.Text = "Label5";
            // 
            // groupBox13Label4
            // 
            this.groupBox13Label4.AutoSize = true;
            this.groupBox13Label4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBox13Label4.Location = new System.Drawing.Point(45, 86);
            this.groupBox13Label4.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.groupBox13Label4.Name = "groupBox13Label4";
            this.groupBox13Label4.Size = new System.Drawing.Size(39, 13);
            this.groupBox13Label4.TabIndex = 4;
            this.groupBox13Label4.Text = "Label4";
            // 
            // groupBox13Button2
            // 
            this.groupBox13Button2.Image = ((System.Drawing.Image)(resources.GetObject("groupBox13Button2.Image")));
            this.groupBox13Button2.Location = new System.Drawing.Point(11, 87);
            this.groupBox13Button2.Name = "groupBox13Button2";
            this.groupBox13Button2.Size = new System.Drawing.Size(22, 17);
            this.groupBox13Button2.TabIndex = 10;
            this.groupBox13Button2.UseVisualStyleBackColor = true;
            this.groupBox13Button2.Click += new System.EventHandler(this.OnExParameterChanged);
            // 
            // groupBox13Button1
            // 
            this.groupBox13Button1.Image = ((System.Drawing.Image)(resources.GetObject("groupBox13Button1.Image")));
            this.groupBox13Button1.Location = new System.Drawing.Point(11, 39);
            this.groupBox13Button1.Name = "groupBox13Button1";
            this.groupBox13Button1.Size = new System.Drawing.Size(22, 17);
            this.groupBox13Button1.TabIndex = 8;
            this.groupBox13Button1.UseVisualStyleBackColor = true;
            this.groupBox13Button1.Click += new System.EventHandler(this.OnExParameterChanged);
            // 
            // groupBox13ScrollBar1
            // 
            this.groupBox13ScrollBar1.Location = new System.Drawing.Point(11, 55);
            this.groupBox13ScrollBar1.Name = "groupBox13ScrollBar1";
            this.groupBox13ScrollBar1.Size = new System.Drawing.Size(22, 32);
            this.groupBox13ScrollBar1.TabIndex = 9;
            this.groupBox13ScrollBar1.TabStop = true;
            this.groupBox13ScrollBar1.Scroll += new System.Windows.Forms.ScrollEventHandler(this.OnChPositionScroll);
            // 
            // groupBox13Label1
            // 
            this.groupBox13Label1.AutoSize = true;
            this.groupBox13Label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBox13Label1.Location = new System.Drawing.Point(8, 21);
            this.groupBox13Label1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.groupBox13Label1.Name = "groupBox13Label1";
            this.groupBox13Label1.Size = new System.Drawing.Size(39, 13);
            this.groupBox13Label1.TabIndex = 7;
            this.groupBox13Label1.Text = "Label1";
            // 
            // groupBox13CheckBox1
            // 
            this.groupBox13CheckBox1.AutoSize = true;
            this.groupBox13CheckBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBox13CheckBox1.Location = new System.Drawing.Point(60, -1);
            this.groupBox13CheckBox1.Margin = new System.Windows.Forms.Padding(4);
            this.groupBox13CheckBox1.Name = "groupBox13CheckBox1";
            this.groupBox13CheckBox1.Size = new System.Drawing.Size(81, 17);
            this.groupBox13CheckBox1.TabIndex = 11;
            this.groupBox13CheckBox1.Text = "CheckBox1";
            this.groupBox13CheckBox1.CheckedChanged += new System.EventHandler(this.OnParameterChanged);
            // 
            // groupBox13Label3
            // 
            this.groupBox13Label3.AutoSize = true;
            this.groupBox13Label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBox13Label3.Location = new System.Drawing.Point(212, 56);
            this.groupBox13Label3.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.groupBox13Label3.Name = "groupBox13Label3";
            this.groupBox13Label3.Size = new System.Drawing.Size(39, 13);
            this.groupBox13Label3.TabIndex = 3;
            this.groupBox13Label3.Text = "Label3";
            // 
            // groupBox14
            // 
            this.groupBox14.Controls.Add(this.groupBox14ComboBox2);
            this.groupBox14.Controls.Add(this.groupBox14Label2);
            this.groupBox14.Controls.Add(this.groupBox14NumericUpDown1);
            this.groupBox14.Controls.Add(this.groupBox14ComboBox1);
            this.groupBox14.Controls.Add(this.groupBox14Label5);
            this.groupBox14.Controls.Add(this.groupBox14Label4);
            this.groupBox14.Controls.Add(this.groupBox14Button2);
            this.groupBox14.Controls.Add(this.groupBox14Button1);
            this.groupBox14.Controls.Add(this.groupBox14ScrollBar1);
            this.groupBox14.Controls.Add(this.groupBox14Label1);
            this.groupBox14.Controls.Add(this.groupBox14CheckBox1);
            this.groupBox14.Controls.Add(this.groupBox14Label3);
            this.groupBox14.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBox14.Location = new System.Drawing.Point(4, 364);
            this.groupBox14.Margin = new System.Windows.Forms.Padding(4);
            this.groupBox14.Name = "groupBox14";
            this.groupBox14.Padding = new System.Windows.Forms.Padding(4);
            this.groupBox14.Size = new System.Drawing.Size(302, 112);
            this.groupBox14.TabIndex = 3;
            this.groupBox14.TabStop = false;
            // 
            // groupBox14ComboBox2
            // 
            this.groupBox14ComboBox2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.groupBox14ComboBox2.FormattingEnabled = true;
            this.groupBox14ComboBox2.Location = new System.Drawing.Point(100, 54);
            this.groupBox14ComboBox2.Name = "groupBox14ComboBox2";
            this.groupBox14ComboBox2.Size = new System.Drawing.Size(105, 21);
            this.groupBox14ComboBox2.TabIndex = 2;
            this.groupBox14ComboBox2.SelectedIndexChanged += new System.EventHandler(this.OnExParameterChanged);
            // 
            // groupBox14Label2
            // 
            this.groupBox14Label2.AutoSize = true;
            this.groupBox14Label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBox14Label2.Location = new System.Drawing.Point(45, 56);
            this.groupBox14Label2.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.groupBox14Label2.Name = "groupBox14Label2";
            this.groupBox14Label2.Size = new System.Drawing.Size(39, 13);
            this.groupBox14Label2.TabIndex = 1;
            this.groupBox14Label2.Text = "Label2";
            // 
            // groupBox14NumericUpDown1
            // 
            this.groupBox14NumericUpDown1.Location = new System.Drawing.Point(100, 84);
            this.groupBox14NumericUpDown1.Maximum = new decimal(new int[] { 2147483647, 0, 0, 0 });
            this.groupBox14NumericUpDown1.Minimum = new decimal(new int[] { -2147483648, 0, 0, -2147483648 });
            this.groupBox14NumericUpDown1.Name = "groupBox14NumericUpDown1";
            this.groupBox14NumericUpDown1.Size = new System.Drawing.Size(105, 20);
            this.groupBox14NumericUpDown1.TabIndex = 5;
            this.groupBox14NumericUpDown1.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.groupBox14NumericUpDown1.ValueChanged += new System.EventHandler(this.OnChBaseLineText);
            this.groupBox14NumericUpDown1.Validated += new System.EventHandler(this.NumericUpDown_Validated);
            // 
            // groupBox14ComboBox1
            // 
            this.groupBox14ComboBox1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.groupBox14ComboBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBox14ComboBox1.Location = new System.Drawing.Point(45, 22);
            this.groupBox14ComboBox1.Margin = new System.Windows.Forms.Padding(4);
            this.groupBox14ComboBox1.Name = "groupBox14ComboBox1";
            this.groupBox14ComboBox1.Size = new System.Drawing.Size(249, 21);
            this.groupBox14ComboBox1.TabIndex = 0;
            this.groupBox14ComboBox1.SelectedIndexChanged += new System.EventHandler(this.OnExParameterChanged);
            // 
            // groupBox14Label5
            // 
            this.groupBox14Label5.AutoSize = true;
            this.groupBox14Label5.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBox14Label5.Location = new System.Drawing.Point(212, 88);
            this.groupBox14Label5.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.groupBox14Label5.Name = "groupBox14Label5";
            this.groupBox14Label5.Size = new System.Drawing.Size(39, 13);
            this.groupBox14Label5.TabIndex = 6;
            this.groupBox14Label5.Text = "Label5";
            // 
            // groupBox14Label4
            // 
            this.groupBox14Label4.AutoSize = true;
            this.groupBox14Label4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBox14Label4.Location = new System.Drawing.Point(45, 86);
            this.groupBox14Label4.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.groupBox14Label4.Name = "groupBox14Label4";
            this.groupBox14Label4.Size = new System.Drawing.Size(39, 13);
            this.groupBox14Label4.TabIndex = 4;
            this.groupBox14Label4.Text = "Label4";
            // 
            // groupBox14Button2
            // 
            this.groupBox14Button2.Image = ((System.Drawing.Image)(resources.GetObject("groupBox14Button2.Image")));
            this.groupBox14Button2.Location = new System.Drawing.Point(11, 87);
            this.groupBox14Button2.Name = "groupBox14Button2";
            this.groupBox14Button2.Size = new System.Drawing.Size(22, 17);
            this.groupBox14Button2.TabIndex = 10;
            this.groupBox14Button2.UseVisualStyleBackColor = true;
            this.groupBox14Button2.Click += new System.EventHandler(this.OnExParameterChanged);
            // 
            // groupBox14Button1
            // 
            this.groupBox14Button1.Image = ((System.Drawing.Image)(resources.GetObject("groupBox14Button1.Image")));
            this.groupBox14Button1.Location = new System.Drawing.Point(11, 39);
            this.groupBox14Button1.Name = "groupBox14Button1";
            this.groupBox14Button1.Size = new System.Drawing.Size(22, 17);
            this.groupBox14Button1.TabIndex = 8;
            this.groupBox14Button1.UseVisualStyleBackColor = true;
            this.groupBox14Button1.Click += new System.EventHandler(this.OnExParameterChanged);
            // 
            // groupBox14ScrollBar1
            // 
            this.groupBox14ScrollBar1.Location = new System.Drawing.Point(11, 55);
            this.groupBox14ScrollBar1.Name = "groupBox14ScrollBar1";
            this.groupBox14ScrollBar1.Size = new System.Drawing.Size(22, 32);
            this.groupBox14ScrollBar1.TabIndex = 9;
            this.groupBox14ScrollBar1.TabStop = true;
            this.groupBox14ScrollBar1.Scroll += new System.Windows.Forms.ScrollEventHandler(this.OnChPositionScroll);
            // 
            // groupBox14Label1
            // 
            this.groupBox14Label1.AutoSize = true;
            this.groupBox14Label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBox14Label1.Location = new System.Drawing.Point(8, 21);
            this.groupBox14Label1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.groupBox14Label1.Name = "groupBox14Label1";
            this.groupBox14Label1.Size = new System.Drawing.Size(39, 13);
            this.groupBox14Label1.TabIndex = 7;
            this.groupBox14Label1.Text = "Label1";
            // 
            // groupBox14CheckBox1
            // 
            this.groupBox14CheckBox1.AutoSize = true;
            this.groupBox14CheckBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBox14CheckBox1.Location = new System.Drawing.Point(60, -1);
            this.groupBox14CheckBox1.Margin = new System.Windows.Forms.Padding(4);
            this.groupBox14CheckBox1.Name = "groupBox14CheckBox1";
            this.groupBox14CheckBox1.Size = new System.Drawing.Size(81, 17);
            this.groupBox14CheckBox1.TabIndex = 11;
            this.groupBox14CheckBox1.Text = "CheckBox1";
            this.groupBox14CheckBox1.CheckedChanged += new System.EventHandler(this.OnParameterChanged);
            // 
            // groupBox14Label3
            // 
            this.groupBox14Label3.AutoSize = true;
            this.groupBox14Label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBox14Label3.Location = new System.Drawing.Point(212, 56);
            this.groupBox14Label3.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.groupBox14Label3.Name = "groupBox14Label3";
            this.groupBox14Label3.Size = new System.Drawing.Size(39, 13);
            this.groupBox14Label3.TabIndex = 3;
            this.groupBox14Label3.Text = "Label3";
            // 
            // groupBox16
            // 
            this.groupBox16.Controls.Add(this.groupBox16ComboBox1);
            this.groupBox16.Controls.Add(this.groupBox16Button2);
            this.groupBox16.Controls.Add(this.groupBox16Button1);
            this.groupBox16.Controls.Add(this.groupBox16ScrollBar1);
            this.groupBox16.Controls.Add(this.groupBox16Label1);
            this.groupBox16.Controls.Add(this.groupBox16CheckBox1);
            this.groupBox16.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBox16.Location = new System.Drawing.Point(314, 124);
            this.groupBox16.Margin = new System.Windows.Forms.Padding(4);
            this.groupBox16.Name = "groupBox16";
            this.groupBox16.Padding = new System.Windows.Forms.Padding(4);
            this.groupBox16.Size = new System.Drawing.Size(207, 112);
            this.groupBox16.TabIndex = 5;
            this.groupBox16.TabStop = false;
            // 
            // groupBox16ComboBox1
            // 
            this.groupBox16ComboBox1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.groupBox16ComboBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBox16ComboBox1.Location = new System.Drawing.Point(45, 22);
            this.groupBox16ComboBox1.Margin = new System.Windows.Forms.Padding(4);
            this.groupBox16ComboBox1.Name = "groupBox16ComboBox1";
            this.groupBox16ComboBox1.Size = new System.Drawing.Size(153, 21);
            this.groupBox16ComboBox1.TabIndex = 0;
            this.groupBox16ComboBox1.SelectedIndexChanged += new System.EventHandler(this.OnExParameterChanged);
            // 
            // groupBox16Button2
            // 
            this.groupBox16Button2.Image = ((System.Drawing.Image)(resources.GetObject("groupBox16Button2.Image")));
            this.groupBox16Button2.Location = new System.Drawing.Point(11, 87);
            this.groupBox16Button2.Name = "groupBox16Button2";
            this.groupBox16Button2.Size = new System.Drawing.Size(22, 17);
            this.groupBox16Button2.TabIndex = 4;
            this.groupBox16Button2.UseVisualStyleBackColor = true;
            this.groupBox16Button2.Click += new System.EventHandler(this.OnExParameterChanged);
            // 
            // groupBox16Button1
            // 
            this.groupBox16Button1.Image = ((System.Drawing.Image)(resources.GetObject("groupBox16Button1.Image")));
            this.groupBox16Button1.Location = new System.Drawing.Point(11, 39);
            this.groupBox16Button1.Name = "groupBox16Button1";
            this.groupBox16Button1.Size = new System.Drawing.Size(22, 17);
            this.groupBox16Button1.TabIndex = 2;
            this.groupBox16Button1.UseVisualStyleBackColor = true;
            this.groupBox16Button1.Click += new System.EventHandler(this.OnExParameterChanged);
            // 
            // groupBox16ScrollBar1
            // 
            this.groupBox16ScrollBar1.Location = new System.Drawing.Point(11, 55);
            this.groupBox16ScrollBar1.Name = "groupBox16ScrollBar1";
            this.groupBox16ScrollBar1.Size = new System.Drawing.Size(22, 32);
            this.groupBox16ScrollBar1.TabIndex = 3;
            this.groupBox16ScrollBar1.TabStop = true;
            this.groupBox16ScrollBar1.Scroll += new System.Windows.Forms.ScrollEventHandler(this.OnChPositionScroll);
            // 
            // groupBox16Label1
            // 
            this.groupBox16Label1.AutoSize = true;
            this.groupBox16Label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBox16Label1.Location = new System.Drawing.Point(8, 21);
            this.groupBox16Label1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.groupBox16Label1.Name = "groupBox16Label1";
            this.groupBox16Label1.Size = new System.Drawing.Size(39, 13);
            this.groupBox16Label1.TabIndex = 1;
            this.groupBox16Label1.Text = "Label1";
            // 
            // groupBox16CheckBox1
            // 
            this.groupBox16CheckBox1.AutoSize = true;
            this.groupBox16CheckBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBox16CheckBox1.Location = new System.Drawing.Point(60, -1);
            this.groupBox16CheckBox1.Margin = new System.Windows.Forms.Padding(4);
            this.groupBox16CheckBox1.Name = "groupBox16CheckBox1";
            this.groupBox16CheckBox1.Size = new System.Drawing.Size(81, 17);
            this.groupBox16CheckBox1.TabIndex = 5;
            this.groupBox16CheckBox1.Text = "CheckBox1";
            this.groupBox16CheckBox1.CheckedChanged += new System.EventHandler(this.OnParameterChanged);
            // 
            // groupBox17
            // 
            this.groupBox17.Controls.Add(this.groupBox17ComboBox1);
            this.groupBox17.Controls.Add(this.groupBox17Button2);
            this.groupBox17.Controls.Add(this.groupBox17Button1);
            this.groupBox17.Controls.Add(this.groupBox17ScrollBar1);
            this.groupBox17.Controls.Add(this.groupBox17Label1);
            this.groupBox17.Controls.Add(this.groupBox17CheckBox1);
            this.groupBox17.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBox17.Location = new System.Drawing.Point(314, 244);
            this.groupBox17.Margin = new System.Windows.Forms.Padding(4);
            this.groupBox17.Name = "groupBox17";
            this.groupBox17.Padding = new System.Windows.Forms.Padding(4);
            this.groupBox17.Size = new System.Drawing.Size(207, 112);
            this.groupBox17.TabIndex = 6;
            this.groupBox17.TabStop = false;
            // 
            // groupBox17ComboBox1
            // 
            this.groupBox17ComboBox1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.groupBox17ComboBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBox17ComboBox1.Location = new System.Drawing.Point(45, 22);
            this.groupBox17ComboBox1.Margin = new System.Windows.Forms.Padding(4);
            this.groupBox17ComboBox1.Name = "groupBox17ComboBox1";
            this.groupBox17ComboBox1.Size = new System.Drawing.Size(153, 21);
            this.groupBox17ComboBox1.TabIndex = 0;
            this.groupBox17ComboBox1.SelectedIndexChanged += new System.EventHandler(this.OnExParameterChanged);
            // 
            // groupBox17Button2
            // 
            this.groupBox17Button2.Image = ((System.Drawing.Image)(resources.GetObject("groupBox17Button2.Image")));
            this.groupBox17Button2.Location = new System.Drawing.Point(11, 87);
            this.groupBox17Button2.Name = "groupBox17Button2";
            this.groupBox17Button2.Size = new System.Drawing.Size(22, 17);
            this.groupBox17Button2.TabIndex = 4;
            this.groupBox17Button2.UseVisualStyleBackColor = true;
            this.groupBox17Button2.Click += new System.EventHandler(this.OnExParameterChanged);
            // 
            // groupBox17Button1
            // 
            this.groupBox17Button1.Image = ((System.Drawing.Image)(resources.GetObject("groupBox17Button1.Image")));
            this.groupBox17Button1.Location = new System.Drawing.Point(11, 39);
            this.groupBox17Button1.Name = "groupBox17Button1";
            this.groupBox17Button1.Size = new System.Drawing.Size(22, 17);
            this.groupBox17Button1.TabIndex = 2;
            this.groupBox17Button1.UseVisualStyleBackColor = true;
            this.groupBox17Button1.Click += new System.EventHandler(this.OnExParameterChanged);
            // 
            // groupBox17ScrollBar1
            // 
            this.groupBox17ScrollBar1.Location = new System.Drawing.Point(11, 55);
            this.groupBox17ScrollBar1.Name = "groupBox17ScrollBar1";
            this.groupBox17ScrollBar1.Size = new System.Drawing.Size(22, 32);
            this.groupBox17ScrollBar1.TabIndex = 3;
            this.groupBox17ScrollBar1.TabStop = true;
            this.groupBox17ScrollBar1.Scroll += new System.Windows.Forms.ScrollEventHandler(this.OnChPositionScroll);
            // 
            // groupBox17Label1
            // 
            this.groupBox17Label1.AutoSize = true;
            this.groupBox17Label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBox17Label1.Location = new System.Drawing.Point(8, 21);
            this.groupBox17Label1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.groupBox17Label1.Name = "groupBox17Label1";
            this.groupBox17Label1.Size = new System.Drawing.Size(39, 13);
            this.groupBox17Label1.TabIndex = 1;
            this.groupBox17Label1.Text = "Label1";
            // 
            // groupBox17CheckBox1
            // 
            this.groupBox17CheckBox1.AutoSize = true;
            this.groupBox17CheckBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBox17CheckBox1.Location = new System.Drawing.Point(60, -1);
            this.groupBox17CheckBox1.Margin = new System.Windows.Forms.Padding(4);
            this.groupBox17CheckBox1.Name = "groupBox17CheckBox1";
            this.groupBox17CheckBox1.Size = new System.Drawing.Size(81, 17);
            this.groupBox17CheckBox1.TabIndex = 5;
            this.groupBox17CheckBox1.Text = "CheckBox1";
            this.groupBox17CheckBox1.CheckedChanged += new System.EventHandler(this.OnParameterChanged);
            // 
            // groupBox18
            // 
            this.groupBox18.Controls.Add(this.groupBox18ComboBox1);
            this.groupBox18.Controls.Add(this.groupBox18Button2);
            this.groupBox18.Controls.Add(this.groupBox18Button1);
            this.groupBox18.Controls.Add(this.groupBox18ScrollBar1);
            this.groupBox18.Controls.Add(this.groupBox18Label1);
            this.groupBox18.Controls.Add(this.groupBox18CheckBox1);
            this.groupBox18.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBox18.Location = new System.Drawing.Point(314, 364);
            this.groupBox18.Margin = new System.Windows.Forms.Padding(4);
            this.groupBox18.Name = "groupBox18";
            this.groupBox18.Padding = new System.Windows.Forms.Padding(4);
            this.groupBox18.Size = new System.Drawing.Size(207, 112);
            this.groupBox18.TabIndex = 7;
            this.groupBox18.TabStop = false;
            // 
            // groupBox18ComboBox1
            // 
            this.groupBox18ComboBox1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.groupBox18ComboBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBox18ComboBox1.Location = new System.Drawing.Point(45, 22);
            this.groupBox18ComboBox1.Margin = new System.Windows.Forms.Padding(4);
            this.groupBox18ComboBox1.Name = "groupBox18ComboBox1";
            this.groupBox18ComboBox1.Size = new System.Drawing.Size(153, 21);
            this.groupBox18ComboBox1.TabIndex = 0;
            this.groupBox18ComboBox1.SelectedIndexChanged += new System.EventHandler(this.OnExParameterChanged);
            // 
            // groupBox18Button2
            // 
            this.groupBox18Button2.Image = ((System.Drawing.Image)(resources.GetObject("groupBox18Button2.Image")));
            this.groupBox18Button2.Location = new System.Drawing.Point(11, 87);
            this.groupBox18Button2.Name = "groupBox18Button2";
            this.groupBox18Button2.Size = new System.Drawing.Size(22, 17);
            this.groupBox18Button2.TabIndex = 4;
            this.groupBox18Button2.UseVisualStyleBackColor = true;
            this.groupBox18Button2.Click += new System.EventHandler(this.OnExParameterChanged);
            // 
            // groupBox18Button1
            // 
            this.groupBox18Button1.Image = ((System.Drawing.Image)(resources.GetObject("groupBox18Button1.Image")));
            this.groupBox18Button1.Location = new System.Drawing.Point(11, 39);
            this.groupBox18Button1.Name = "groupBox18Button1";
            this.groupBox18Button1.Size = new System.Drawing.Size(22, 17);
            this.groupBox18Button1.TabIndex = 2;
            this.groupBox18Button1.UseVisualStyleBackColor = true;
            this.groupBox18Button1.Click += new System.EventHandler(this.OnExParameterChanged);
            // 
            // groupBox18ScrollBar1
            // 
            this.groupBox18ScrollBar1.Location = new System.Drawing.Point(11, 55);
            this.groupBox18ScrollBar1.Name = "groupBox18ScrollBar1";
            this.groupBox18ScrollBar1.Size = new System.Drawing.Size(22, 32);
            this.groupBox18ScrollBar1.TabIndex = 3;
            this.groupBox18ScrollBar1.TabStop = true;
            this.groupBox18ScrollBar1.Scroll += new System.Windows.Forms.ScrollEventHandler(this.OnChPositionScroll);
            // 
            // groupBox18Label1
            // 
            this.groupBox18Label1.AutoSize = true;
            this.groupBox18Label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBox18Label1.Location = new System.Drawing.Point(8, 21);
            this.groupBox18Label1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.groupBox18Label1.Name = "groupBox18Label1";
            this.groupBox18Label1.Size = new System.Drawing.Size(39, 13);
            this.groupBox18Label1.TabIndex = 1;
            this.groupBox18Label1.Text = "Label1";
            // 
            // groupBox18CheckBox1
            // 
            this.groupBox18CheckBox1.AutoSize = true;
            this.groupBox18CheckBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBox18CheckBox1.Location = new System.Drawing.Point(60, -1);
            this.groupBox18CheckBox1.Margin = new System.Windows.Forms.Padding(4);
            this.groupBox18CheckBox1.Name = "groupBox18CheckBox1";
            this.groupBox18CheckBox1.Size = new System.Drawing.Size(81, 17);
            this.groupBox18CheckBox1.TabIndex = 5;
            this.groupBox18CheckBox1.Text = "CheckBox1";
            this.groupBox18CheckBox1.CheckedChanged += new System.EventHandler(this.OnParameterChanged);
            // 
            // groupBox19
            // 
            this.groupBox19.Controls.Add(this.groupBox19ComboBox1);
            this.groupBox19.Controls.Add(this.groupBox19Button2);
            this.groupBox19.Controls.Add(this.groupBox19Button1);
            this.groupBox19.Controls.Add(this.groupBox19ScrollBar1);
            this.groupBox19.Controls.Add(this.groupBox19Label1);
            this.groupBox19.Controls.Add(this.groupBox19CheckBox1);
            this.groupBox19.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBox19.Location = new System.Drawing.Point(529, 4);
            this.groupBox19.Margin = new System.Windows.Forms.Padding(4);
            this.groupBox19.Name = "groupBox19";
            this.groupBox19.Padding = new System.Windows.Forms.Padding(4);
            this.groupBox19.Size = new System.Drawing.Size(207, 112);
            this.groupBox19.TabIndex = 8;
            this.groupBox19.TabStop = false;
            // 
            // groupBox19ComboBox1
            // 
            this.groupBox19ComboBox1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.groupBox19ComboBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBox19ComboBox1.Location = new System.Drawing.Point(45, 22);
            this.groupBox19ComboBox1.Margin = new System.Windows.Forms.Padding(4);
            this.groupBox19ComboBox1.Name = "groupBox19ComboBox1";
            this.groupBox19ComboBox1.Size = new System.Drawing.Size(153, 21);
            this.groupBox19ComboBox1.TabIndex = 0;
            this.groupBox19ComboBox1.SelectedIndexChanged += new System.EventHandler(this.OnExParameterChanged);
            // 
            // groupBox19Button2
            // 
            this.groupBox19Button2.Image = ((System.Drawing.Image)(resources.GetObject("groupBox19Button2.Image")));
            this.groupBox19Button2.Location = new System.Drawing.Point(11, 87);
            this.groupBox19Button2.Name = "groupBox19Button2";
            this.groupBox19Button2.Size = new System.Drawing.Size(22, 17);
            this.groupBox19Button2.TabIndex = 4;
            this.groupBox19Button2.UseVisualStyleBackColor = true;
            this.groupBox19Button2.Click += new System.EventHandler(this.OnExParameterChanged);
            // 
            // groupBox19Button1
            // 
            this.groupBox19Button1.Image = ((System.Drawing.Image)(resources.GetObject("groupBox19Button1.Image")));
            this.groupBox19Button1.Location = new System.Drawing.Point(11, 39);
            this.groupBox19Button1.Name = "groupBox19Button1";
            this.groupBox19Button1.Size = new System.Drawing.Size(22, 17);
            this.groupBox19Button1.TabIndex = 2;
            this.groupBox19Button1.UseVisualStyleBackColor = true;
            this.groupBox19Button1.Click += new System.EventHandler(this.OnExParameterChanged);
            // 
            // groupBox19ScrollBar1
            // 
            this.groupBox19ScrollBar1.Location = new System.Drawing.Point(11, 55);
            this.groupBox19ScrollBar1.Name = "groupBox19ScrollBar1";
            this.groupBox19ScrollBar1.Size = new System.Drawing.Size(22, 32);
            this.groupBox19ScrollBar1.TabIndex = 3;
            this.groupBox19ScrollBar1.TabStop = true;
            this.groupBox19ScrollBar1.Scroll += new System.Windows.Forms.ScrollEventHandler(this.OnChPositionScroll);
            // 
            // groupBox19Label1
            // 
            this.groupBox19Label1.AutoSize = true;
            this.groupBox19Label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBox19Label1.Location = new System.Drawing.Point(8, 21);
            this.groupBox19Label1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.groupBox19Label1.Name = "groupBox19Label1";
            this.groupBox19Label1.Size = new System.Drawing.Size(39, 13);
            this.groupBox19Label1.TabIndex = 1;
            this.groupBox19Label1.Text = "Label1";
            // 
            // groupBox19CheckBox1
            // 
            this.groupBox19CheckBox1.AutoSize = true;
            this.groupBox19CheckBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBox19CheckBox1.Location = new System.Drawing.Point(60, -1);
            this.groupBox19CheckBox1.Margin = new System.Windows.Forms.Padding(4);
            this.groupBox19CheckBox1.Name = "groupBox19CheckBox1";
            this.groupBox19CheckBox1.Size = new System.Drawing.Size(81, 17);
            this.groupBox19CheckBox1.TabIndex = 5;
            this.groupBox19CheckBox1.Text = "CheckBox1";
            this.groupBox19CheckBox1.CheckedChanged += new System.EventHandler(this.OnParameterChanged);
            // 
            // groupBox20
            // 
            this.groupBox20.Controls.Add(this.groupBox20ComboBox1);
            this.groupBox20.Controls.Add(this.groupBox20Button2);
            this.groupBox20.Controls.Add(this.groupBox20Button1);
            this.groupBox20.Controls.Add(this.groupBox20ScrollBar1);
            this.groupBox20.Controls.Add(this.groupBox20Label1);
            this.groupBox20.Controls.Add(this.groupBox20CheckBox1);
            this.groupBox20.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBox20.Location = new System.Drawing.Point(529, 124);
            this.groupBox20.Margin = new System.Windows.Forms.Padding(4);
            this.groupBox20.Name = "groupBox20";
            this.groupBox20.Padding = new System.Windows.Forms.Padding(4);
            this.groupBox20.Size = new System.Drawing.Size(207, 112);
            this.groupBox20.TabIndex = 9;
            this.groupBox20.TabStop = false;
            // 
            // groupBox20ComboBox1
            // 
            this.groupBox20ComboBox1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.groupBox20ComboBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBox20ComboBox1.Location = new System.Drawing.Point(45, 22);
            this.groupBox20ComboBox1.Margin = new System.Windows.Forms.Padding(4);
            this.groupBox20ComboBox1.Name = "groupBox20ComboBox1";
            this.groupBox20ComboBox1.Size = new System.Drawing.Size(153, 21);
            this.groupBox20ComboBox1.TabIndex = 0;
            this.groupBox20ComboBox1.SelectedIndexChanged += new System.EventHandler(this.OnExParameterChanged);
            // 
            // groupBox20Button2
            // 
            this.groupBox20Button2.Image = ((System.Drawing.Image)(resources.GetObject("groupBox20Button2.Image")));
            this.groupBox20Button2.Location = new System.Drawing.Point(11, 87);
            this.groupBox20Button2.Name = "groupBox20Button2";
            this.groupBox20Button2.Size = new System.Drawing.Size(22, 17);
            this.groupBox20Button2.TabIndex = 4;
            this.groupBox20Button2.UseVisualStyleBackColor = true;
            this.groupBox20Button2.Click += new System.EventHandler(this.OnExParameterChanged);
            // 
            // groupBox20Button1
            // 
            this.groupBox20Button1.Image = ((System.Drawing.Image)(resources.GetObject("groupBox20Button1.Image")));
            this.groupBox20Button1.Location = new System.Drawing.Point(11, 39);
            this.groupBox20Button1.Name = "groupBox20Button1";
            this.groupBox20Button1.Size = new System.Drawing.Size(22, 17);
            this.groupBox20Button1.TabIndex = 2;
            this.groupBox20Button1.UseVisualStyleBackColor = true;
            this.groupBox20Button1.Click += new System.EventHandler(this.OnExParameterChanged);
            // 
            // groupBox20ScrollBar1
            // 
            this.groupBox20ScrollBar1.Location = new System.Drawing.Point(11, 55);
            this.groupBox20ScrollBar1.Name = "groupBox20ScrollBar1";
            this.groupBox20ScrollBar1.Size = new System.Drawing.Size(22, 32);
            this.groupBox20ScrollBar1.TabIndex = 3;
            this.groupBox20ScrollBar1.TabStop = true;
            this.groupBox20ScrollBar1.Scroll += new System.Windows.Forms.ScrollEventHandler(this.OnChPositionScroll);
            // 
            // groupBox20Label1
            // 
            this.groupBox20Label1.AutoSize = true;
            this.groupBox20Label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBox20Label1.Location = new System.Drawing.Point(8, 21);
            this.groupBox20Label1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.groupBox20Label1.Name = "groupBox20Label1";
            this.groupBox20Label1.Size = new System.Drawing.Size(39, 13);
            this.groupBox20Label1.TabIndex = 1;
            this.groupBox20Label1.Text = "Label1";
            // 
            // groupBox20CheckBox1
            // 
            this.groupBox20CheckBox1.AutoSize = true;
            this.groupBox20CheckBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBox20CheckBox1.Location = new System.Drawing.Point(60, -1);
            this.groupBox20CheckBox1.Margin = new System.Windows.Forms.Padding(4);
            this.groupBox20CheckBox1.Name = "groupBox20CheckBox1";
            this.groupBox20CheckBox1.Size = new System.Drawing.Size(81, 17);
            this.groupBox20CheckBox1.TabIndex = 5;
            this.groupBox20CheckBox1.Text = "CheckBox1";
            this.groupBox20CheckBox1.CheckedChanged += new System.EventHandler(this.OnParameterChanged);
            // 
            // groupBox21
            // 
            this.groupBox21.Controls.Add(this.groupBox21ComboBox1);
            this.groupBox21.Controls.Add(this.groupBox21Button2);
            this.groupBox21.Controls.Add(this.groupBox21Button1);
            this.groupBox21.Controls.Add(this.groupBox21ScrollBar1);
            this.groupBox21.Controls.Add(this.groupBox21Label1);
            this.groupBox21.Controls.Add(this.groupBox21CheckBox1);
            this.groupBox21.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBox21.Location = new System.Drawing.Point(529, 244);
            this.groupBox21.Margin = new System.Windows.Forms.Padding(4);
            this.groupBox21.Name = "groupBox21";
            this.groupBox21.Padding = new System.Windows.Forms.Padding(4);
            this.groupBox21.Size = new System.Drawing.Size(207, 112);
            this.groupBox21.TabIndex = 10;
            this.groupBox21.TabStop = false;
            // 
            // groupBox21ComboBox1
            // 
            this.groupBox21ComboBox1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.groupBox21ComboBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBox21ComboBox1.Location = new System.Drawing.Point(45, 22);
            this.groupBox21ComboBox1.Margin = new System.Windows.Forms.Padding(4);
            this.groupBox21ComboBox1.Name = "groupBox21ComboBox1";
            this.groupBox21ComboBox1.Size = new System.Drawing.Size(153, 21);
            this.groupBox21ComboBox1.TabIndex = 0;
            this.groupBox21ComboBox1.SelectedIndexChanged += new System.EventHandler(this.OnExParameterChanged);
            // 
            // groupBox21Button2
            // 
            this.groupBox21Button2.Image = ((System.Drawing.Image)(resources.GetObject("groupBox21Button2.Image")));
            this.groupBox21Button2.Location = new System.Drawing.Point(11, 87);
            this.groupBox21Button2.Name = "groupBox21Button2";
            this.groupBox21Button2.Size = new System.Drawing.Size(22, 17);
            this.groupBox21Button2.TabIndex = 4;
            this.groupBox21Button2.UseVisualStyleBackColor = true;
            this.groupBox21Button2.Click += new System.EventHandler(this.OnExParameterChanged);
            // 
            // groupBox21Button1
            // 
            this.groupBox21Button1.Image = ((System.Drawing.Image)(resources.GetObject("groupBox21Button1.Image")));
            this.groupBox21Button1.Location = new System.Drawing.Point(11, 39);
            this.groupBox21Button1.Name = "groupBox21Button1";
            this.groupBox21Button1.Size = new System.Drawing.Size(22, 17);
            this.groupBox21Button1.TabIndex = 2;
            this.groupBox21Button1.UseVisualStyleBackColor = true;
            this.groupBox21Button1.Click += new System.EventHandler(this.OnExParameterChanged);
            // 
            // groupBox21ScrollBar1
            // 
            this.groupBox21ScrollBar1.Location = new System.Drawing.Point(11, 55);
            this.groupBox21ScrollBar1.Name = "groupBox21ScrollBar1";
            this.groupBox21ScrollBar1.Size = new System.Drawing.Size(22, 32);
            this.groupBox21ScrollBar1.TabIndex = 3;
            this.groupBox21ScrollBar1.TabStop = true;
            this.groupBox21ScrollBar1.Scroll += new System.Windows.Forms.ScrollEventHandler(this.OnChPositionScroll);
            // 
            // groupBox21Label1
            // 
            this.groupBox21Label1.AutoSize = true;
            this.groupBox21Label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBox21Label1.Location = new System.Drawing.Point(8, 21);
            this.groupBox21Label1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.groupBox21Label1.Name = "groupBox21Label1";
            this.groupBox21Label1.Size = new System.Drawing.Size(39, 13);
            this.groupBox21Label1.TabIndex = 1;
            this.groupBox21Label1.Text = "Label1";
            // 
            // groupBox21CheckBox1
            // 
            this.groupBox21CheckBox1.AutoSize = true;
            this.groupBox21CheckBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBox21CheckBox1.Location = new System.Drawing.Point(60, -1);
            this.groupBox21CheckBox1.Margin = new System.Windows.Forms.Padding(4);
            this.groupBox21CheckBox1.Name = "groupBox21CheckBox1";
            this.groupBox21CheckBox1.Size = new System.Drawing.Size(81, 17);
            this.groupBox21CheckBox1.TabIndex = 5;
            this.groupBox21CheckBox1.Text = "CheckBox1";
            this.groupBox21CheckBox1.CheckedChanged += new System.EventHandler(this.OnParameterChanged);
            // 
            // groupBox22
            // 
            this.groupBox22.Controls.Add(this.groupBox22ComboBox1);
            this.groupBox22.Controls.Add(this.groupBox22Button2);
            this.groupBox22.Controls.Add(this.groupBox22Button1);
            this.groupBox22.Controls.Add(this.groupBox22ScrollBar1);
            this.groupBox22.Controls.Add(this.groupBox22Label1);
            this.groupBox22.Controls.Add(this.groupBox22CheckBox1);
            this.groupBox22.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBox22.Location = new System.Drawing.Point(529, 364);
            this.groupBox22.Margin = new System.Windows.Forms.Padding(4);
            this.groupBox22.Name = "groupBox22";
            this.groupBox22.Padding = new System.Windows.Forms.Padding(4);
            this.groupBox22.Size = new System.Drawing.Size(207, 112);
            this.groupBox22.TabIndex = 11;
            this.groupBox22.TabStop = false;
            // 
            // groupBox22ComboBox1
            // 
            this.groupBox22ComboBox1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.groupBox22ComboBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBox22ComboBox1.Location = new System.Drawing.Point(45, 22);
            this.groupBox22ComboBox1.Margin = new System.Windows.Forms.Padding(4);
            this.groupBox22ComboBox1.Name = "groupBox22ComboBox1";
            this.groupBox22ComboBox1.Size = new System.Drawing.Size(153, 21);
            this.groupBox22ComboBox1.TabIndex = 0;
            this.groupBox22ComboBox1.SelectedIndexChanged += new System.EventHandler(this.OnExParameterChanged);
            // 
            // groupBox22Button2
            // 
            this.groupBox22Button2.Image = ((System.Drawing.Image)(resources.GetObject("groupBox22Button2.Image")));
            this.groupBox22Button2.Location = new System.Drawing.Point(11, 87);
            this.groupBox22Button2.Name = "groupBox22Button2";
            this.groupBox22Button2.Size = new System.Drawing.Size(22, 17);
            this.groupBox22Button2.TabIndex = 4;
            this.groupBox22Button2.UseVisualStyleBackColor = true;
            this.groupBox22Button2.Click += new System.EventHandler(this.OnExParameterChanged);
            // 
            // groupBox22Button1
            // 
            this.groupBox22Button1.Image = ((System.Drawing.Image)(resources.GetObject("groupBox22Button1.Image")));
            this.groupBox22Button1.Location = new System.Drawing.Point(11, 39);
            this.groupBox22Button1.Name = "groupBox22Button1";
            this.groupBox22Button1.Size = new System.Drawing.Size(22, 17);
            this.groupBox22Button1.TabIndex = 2;
            this.groupBox22Button1.UseVisualStyleBackColor = true;
            this.groupBox22Button1.Click += new System.EventHandler(this.OnExParameterChanged);
            // 
            // groupBox22ScrollBar1
            // 
            this.groupBox22ScrollBar1.Location = new System.Drawing.Point(11, 55);
            this.groupBox22ScrollBar1.Name = "groupBox22ScrollBar1";
            this.groupBox22ScrollBar1.Size = new System.Drawing.Size(22, 32);
            this.groupBox22ScrollBar1.TabIndex = 3;
            this.groupBox22ScrollBar1.TabStop = true;
            this.groupBox22ScrollBar1.Scroll += new System.Windows.Forms.ScrollEventHandler(this.OnChPositionScroll);
            // 
            // groupBox22Label1
            // 
            this.groupBox22Label1.AutoSize = true;
            this.groupBox22Label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBox22Label1.Location = new System.Drawing.Point(8, 21);
            this.groupBox22Label1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.groupBox22Label1.Name = "groupBox22Label1";
            this.groupBox22Label1.Size = new System.Drawing.Size(39, 13);
            this.groupBox22Label1.TabIndex = 1;
            this.groupBox22Label1.Text = "Label1";
            // 
            // groupBox22CheckBox1
            // 
            this.groupBox22CheckBox1.AutoSize = true;
            this.groupBox22CheckBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBox22CheckBox1.Location = new System.Drawing.Point(60, -1);
            this.groupBox22CheckBox1.Margin = new System.Windows.Forms.Padding(4);
            this.groupBox22CheckBox1.Name = "groupBox22CheckBox1";
            this.groupBox22CheckBox1.Size = new System.Drawing.Size(81, 17);
            this.groupBox22CheckBox1.TabIndex = 5;
            this.groupBox22CheckBox1.Text = "CheckBox1";
            this.groupBox22CheckBox1.CheckedChanged += new System.EventHandler(this.OnParameterChanged);
            // 
            // ExChSettingView
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.groupBox22);
            this.Controls.Add(this.groupBox21);
            this.Controls.Add(this.groupBox20);
            this.Controls.Add(this.groupBox19);
            this.Controls.Add(this.groupBox18);
            this.Controls.Add(this.groupBox17);
            this.Controls.Add(this.groupBox16);
            this.Controls.Add(this.groupBox14);
            this.Controls.Add(this.groupBox13);
            this.Controls.Add(this.groupBox12);
            this.Controls.Add(this.groupBox15);
            this.Controls.Add(this.groupBox11);
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "ExChSettingView";
            this.Size = new System.Drawing.Size(740, 480);
            this.groupBox11.ResumeLayout(false);
            this.groupBox11.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.groupBox11NumericUpDown1)).EndInit();
            this.groupBox15.ResumeLayout(false);
            this.groupBox15.PerformLayout();
            this.groupBox12.ResumeLayout(false);
            this.groupBox12.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.groupBox12NumericUpDown1)).EndInit();
            this.groupBox13.ResumeLayout(false);
            this.groupBox13.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.groupBox13NumericUpDown1)).EndInit();
            this.groupBox14.ResumeLayout(false);
            this.groupBox14.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.groupBox14NumericUpDown1)).EndInit();
            this.groupBox16.ResumeLayout(false);
            this.groupBox16.PerformLayout();
            this.groupBox17.ResumeLayout(false);
            this.groupBox17.PerformLayout();
            this.groupBox18.ResumeLayout(false);
            this.groupBox18.PerformLayout();
            this.groupBox19.ResumeLayout(false);
            this.groupBox19.PerformLayout();
            this.groupBox20.ResumeLayout(false);
            this.groupBox20.PerformLayout();
            this.groupBox21.ResumeLayout(false);
            this.groupBox21.PerformLayout();
            this.groupBox22.ResumeLayout(false);
            this.groupBox22.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
