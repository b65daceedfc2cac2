/*
 * Shows a modal Windows Forms dialog that lets the user pick a serial COM port from a drop-down
 * list. The caller first feeds display strings into a resource table through AddResource, keyed by
 * control name or by the ComNumWord and ComNameSeparater keys. On load, the dialog sets its
 * caption and control texts from that table. It then builds the port list from
 * SerialPort.GetPortNames, replacing a bare port name with a friendlier one found through WMI
 * Win32_SerialPort and Win32_PnPEntity queries when the Winmgmt service is running. The chosen
 * number is kept in selectPortNo, exposed through SelctPortNo and reselected on later shows, and
 * failures are recorded as offset codes in LastError.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO.Ports;
using System.Management;
using MEXE02CommonLib;
using System.ServiceProcess;
using System.Text.RegularExpressions;


namespace PortLib
{
    /// <summary>
    /// Implements the resource and error contracts through AddResource, CheckRequiredResource and
    /// LastError, so callers register texts and read errors instead of catching exceptions.
    /// </summary>
    public class PortOptionDialog : System.Windows.Forms.Form, MEXE02CommonLib.IResourceData
        , ILastError
    {
        public PortOptionDialog()
        {
            InitializeComponent();

            // Set gap between the control and dialog.
            ctlWidthGapSize = this.PreferredSize.Width - comboBox1.PreferredSize.Width;
            isOK = false;


            // Setting member name and value name
            comboBox1.DisplayMember = "DeviceName";
            // These strings must match the PortItem property names; with them, SelectedValue
            // yields the int PortNumber that OnOkClick casts and OnDlgLoaded assigns back.
            comboBox1.ValueMember = "PortNumber";




        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// 設計工具のサポートに必要なメソッドです。 
        /// このメソッドの内容を変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PortOptionDialog));
            this.OkButton = new System.Windows.Forms.Button();
            this.CancelButton = new System.Windows.Forms.Button();
            this.comboBox1 = new ComboBox();
            this.PortLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // OkButton
            // 
            resources.ApplyResources(this.OkButton, "OkButton");
            this.OkButton.DialogResult = DialogResult.OK;
            this.OkButton.Name = "OkButton";
            this.OkButton.Click += new System.EventHandler(this.OnOkClick);
            // 
            // CancelButton
            // 
            resources.ApplyResources(this.CancelButton, "CancelButton");
            this.CancelButton.DialogResult = DialogResult.Cancel;
            this.CancelButton.Name = "CancelButton";
            this.CancelButton.Click += new System.EventHandler(this.OnCancelClick);
            // 
            // comboBox1
            // 
            this.comboBox1.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBox1.DropDownWidth = 91;
            resources.ApplyResources(this.comboBox1, "comboBox1");
            this.comboBox1.Name = "comboBox1";
            // 
            // PortLabel
            // 
            resources.ApplyResources(this.PortLabel, "PortLabel");
            this.PortLabel.Name = "PortLabel";
            // 
            // PortOptionDialog
            // 
            this.AcceptButton = this.OkButton;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.comboBox1);
            this.Controls.Add(this.PortLabel);
            this.Controls.Add(this.CancelButton);
            this.Controls.Add(this.OkButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PortOptionDialog";
            this.ShowInTaskbar = false;
            this.Closing += new CancelEventHandler(this.OnDlgClosing);
            this.Load += new System.EventHandler(this.OnDlgLoaded);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private System.Windows.Forms.Button OkButton;
        private System.Windows.Forms.Button CancelButton;
        private System.Windows.Forms.ComboBox comboBox1;
        private System.Windows.Forms.Label PortLabel;
        private System.ComponentModel.Container components;

        #region Make config of resource file, and Acquisition

        /// <summary>
        /// Resource read in queue.
        /// </summary>
        private Hashtable resourceTable = new Hashtable();
        /// <summary>
        /// Number of opened serial port connect to PC. 
        /// </summary>
        private Hashtable comNameTable = new Hashtable();
        /// <summary>
        /// Holds the list last bound to the combo box; OnDlgLoaded and GetPortName search it by
        /// PortNumber.
        /// </summary>
        private List<PortItem> currentDeviceList = new List<PortItem>() ;

        /// <summary>
        /// Key word of Resource File.
        /// </summary>
        protected const string ComNumWord = "ComNumWord";
        /// <summary>
        /// ComNumWord is the text placed before a port number and ComNameSeparater the text placed
        /// between a port label and its device description.
        /// </summary>
        protected const string ComNameSeparater = "ComNameSeparater";
        /// <summary>
        /// GetPortName and both WMI lookups call ToString on these two table entries, so callers
        /// should register both before the dialog loads; CheckRequiredResource tests only these
        /// keys.
        /// </summary>
        protected List<string> requiredResourceKeyList = new List<string>()
        { ComNumWord, ComNameSeparater};


        /// <summary>
        /// Immutable pair bound to the combo box: DeviceName is what the user sees, PortNumber is
        /// the selected value.
        /// </summary>
        private class PortItem
        {
            public string DeviceName { get; private set; }
            public int PortNumber { get; private set; }


            public PortItem(string deviceName, int portNumber)
            {
                DeviceName = deviceName;
                PortNumber = portNumber;
            }
        }


        /// <summary>
        /// Add resource in queue.
        /// </summary>
        /// <param name="controlName">Write class name registered in waiting queue.</param>
        /// <param name="resource">Write resource string.</param>
        /// <returns>If success return "true". Else return "false".</returns>

        public bool AddResource(string controlName, Object resource)
        {
            // Hashtable.Add throws on a null key, so a null name or resource is rejected first and
            // recorded as an error.
            if (resource == null || controlName == null)
            {
                SetLastError(896);
                return false;
            }
            // Duplicates are refused rather than overwritten, so the first resource registered
            // under a name is the one used.
            if (resourceTable.ContainsKey(controlName))
            {
                SetLastError(302);
                return false;
            }
            resourceTable.Add(controlName, resource);
            return true;
        }

        /// <summary>
        /// Stops at the first required key that is missing, returning false and setting LastError;
        /// control captions are not checked.
        /// </summary>
        public bool CheckRequiredResource()
        {
            foreach (var str in requiredResourceKeyList)
            {
                if (!resourceTable.Contains(str))
                {
                    SetLastError(896);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns the already offset code from GetLastError; OnDlgLoaded resets it to 0 on every
        /// show.
        /// </summary>
        public int LastError
        {
            get { return lastError; }
        }

        #endregion

        #region Get List of Serial COM port connected to PC
        /// <summary>
        /// WMiCのWin32_SerialPort使って、SerialポートNo.とComポート名を
        /// hashテーブルに格納する。
        /// プロパティ情報とは、おなじ場所なので、プロパティ削除してとっているよ
        /// </summary>

        private void GetPortList_Win32_SerialPort()
        {
            // For each WMI serial port, strips "COM" from DeviceID and keys the entry by the
            // parsed number, e.g. DeviceID "COM3" with Description "Modem" stores 3 as "COM3" +
            // separator + "Modem".
            var managementEntry = new ManagementClass("Win32_SerialPort");
            
            // 取得できるプロパティ情報
            var property = new string[] 
				{   "DeviceID",
					"Description", 
					"PNPDeviceID", 
					"ProviderType"
				};
            // Reused for every instance; each pass overwrites all slots before they are read.
            var getProperty = new string[property.Length];  // プロパティから取得した内容
            foreach (ManagementObject obj in managementEntry.GetInstances())
            {
                for (int i = 0; i < property.Length; i++)
                {
                    getProperty[i] = (string)(obj.GetPropertyValue(property[i]));                   
                }
                int portNo = 0;
                // （文字列置き換え）＆（COM以降のポート番号をキーにしている）
                if (int.TryParse(getProperty[0].Replace("COM", ""), out portNo))
                {
                    // ＆（ポート名<=256)＆（ポート番号の重複はない、多分ないと思う）
                    if (!comNameTable.Contains(portNo) && portNo <= 256)
                    {
                        // Numbers above 256 are skipped, and an existing entry is kept, so the
                        // first description found for a port stays.
                        comNameTable.Add(portNo, getProperty[0] + resourceTable[ComNameSeparater].ToString() + getProperty[1]);
                    }
                }
            }
        }

        /// <summary>
        /// WMiCのWin32_PnPEntity使って、SerialポートNo.とComポート名を
        /// hashテーブルに格納する。
        /// </summary>
        private void GetPortList_Win32_PnPEntry()
        {
            // Collects friendly names for any Plug and Play device whose Name ends in "(COMn)"
            // with n from 1 to 256.
            var managementEntry = new ManagementClass("Win32_PnPEntity");

            // 取得できるプロパティ情報
            var property = new string[] 
				{   "Name",
					"PNPDeviceID",
					"Manufacturer"
				};
            var getProperty = new string[property.Length];  // プロパティから取得した内容

            bool isNameContainsPortString;
            foreach (ManagementObject obj in managementEntry.GetInstances())
            {
                // Reset per instance so that a match on a previous device cannot mark this one.
                isNameContainsPortString = false;
                for (int i = 0; i < property.Length; i++)
                {
                    getProperty[i] = (string)(obj.GetPropertyValue(property[i]));
                    if (property[i] == "Name" && getProperty[i] != null)
                    {
                        //COMの後に「1～256」が含まれていたらtrue
                        if (Regex.IsMatch(getProperty[i], @"\(COM([1-9]|[0-9][0-9]|1[0-9][0-9]|2[0-4][0-9]|25[0-6])\)$"))
                        {
                            isNameContainsPortString = true;
                        }
                    }
                }

                if (isNameContainsPortString)
                {
                    string deviceID = getProperty[0];
                    string deviceName = getProperty[0];

                    string[] parsedDeviceID;
                    // Example: Name "USB Serial Port (COM5)" splits on "(COM" into a last piece
                    // "5)", which becomes "5"; the name loses " (COM5)", and 5 is stored as
                    // ComNumWord text + "5" + separator + "USB Serial Port".
                    parsedDeviceID = deviceID.Split(new string[] { "(COM" }, System.StringSplitOptions.None);
                    deviceID = parsedDeviceID[parsedDeviceID.Length - 1].Replace(")", "");
                    deviceName = deviceName.Replace(" (COM" + deviceID + ")", "");
                    int portNo = 0;
                    if (int.TryParse(deviceID, out portNo))
                    {
                        // Ports already added by the Win32_SerialPort pass are left alone, so that
                        // pass takes priority.
                        if (!comNameTable.Contains(portNo) && portNo <= 256)
                        {
                            comNameTable.Add(portNo, resourceTable[ComNumWord].ToString() + deviceID + resourceTable[ComNameSeparater].ToString() + deviceName);
                        }
                    }
                }
            }
        }

        #endregion

        #region Acquisition Event
        /// <summary>
        /// Raise in case of Closing dialog.
        /// </summary>

        private void OnDlgClosing(object sender, CancelEventArgs e)
        {
            // Closing by the title bar or Alt+F4 without pressing OK reports Cancel to the caller.
            if (!isOK)
            {
                DialogResult = DialogResult.Cancel;
            }

        }


        /// <summary>
        /// Raise in case of push ok button.
        /// </summary>
        private void OnOkClick(object sender, System.EventArgs e)
        {

            // Kept in selectPortNo so that SelctPortNo returns it and the next load can reselect
            // the same port.
            selectPortNo
                = (int)this.comboBox1.SelectedValue;

            isOK = true;
            DialogResult = DialogResult.OK;

        }

        /// <summary>
        /// Raise in case of push cancel button.
        /// </summary>
        private void OnCancelClick(object sender, System.EventArgs e)
        {
            isOK = false;
            DialogResult = DialogResult.Cancel;
        }

        #endregion

        #region Initialize Dialog
        /// <summary>
        /// Call in case of Initialize the Dialog.
        /// </summary>
        private void InitializeDialog()
        {
            //Set Caption
            this.Text = (string)resourceTable[this.Name];

            // Top-level controls take their text from the table under their Name, e.g. "OkButton";
            // a control with no entry keeps its designer text.
            foreach (System.Windows.Forms.Control ctl in this.Controls)
            {
                // Hash pointer for resource's key
                // if this name does not register in resource file, 
                // ctl will not acquired the resouce data.
                var resourceObj = resourceTable[ctl.Name];

                // The combo box gets the port list instead of a text, since its items come from
                // the system.
                if (ctl.GetType().Equals(typeof(ComboBox)))
                {
                    // In case of ComboBox control, use ctl,
                    // Optain ctl,  after RenewComPortName Function.
                    RenewComPortNameList((ComboBox)ctl);
                }
                else
                {
                    if (resourceObj != null)
                    {
                        //ctl can use text attribute.
                        ctl.Text = (string)(resourceObj);
                    }
                }
            }
        }


        /// <summary>
        /// Rebuilds the port list from scratch each call, binds it to comboBox1, and resizes the
        /// combo box to its longest entry.
        /// </summary>
        private void RenewComPortNameList(ComboBox ctl)
        {
            // Cleared so that names of devices removed since the last call do not reappear.
            comNameTable.Clear();   // 前回使用時のリストを削除。


            // typeは「COM1～COM17のという文字列」
            var portInfos = SerialPort.GetPortNames().Distinct()
                 .Select(portName => new
                 {
                     Name = portName,
                     Number = int.Parse(Regex.Match(portName, @"\d+").Value)
                 });




            // WMiが起動しているかどうかチェック
            // PC起動時には、WMI起動中のことがあり例外出力する。
            // WMiからとる場合は、実際は必要なく、とくに云うファームウェアでは重要。
            try
            {
                //WMICを使用する場合、WMIが有効になっている必要があるため
                //チェックは必要です。
                ServiceController sc = new ServiceController("Winmgmt");
                if (sc.Status == ServiceControllerStatus.Running)
                {
                    // Win32_SerialPort runs first so its names win over PnP names for the same
                    // number; if the service check or a query throws, the catch keeps whatever
                    // names were gathered and the remaining ports show bare names.
                    GetPortList_Win32_SerialPort();
                    GetPortList_Win32_PnPEntry();
                }
            }
            catch { }


            // WMiの情報が取れる場合は（COMが）のみのものだけに、
            // 現在検討している（COM10）みたいなのが先頭になる。
            var deviceList = portInfos.Select(port =>
                new PortItem(comNameTable.ContainsKey(port.Number) ?
                                         comNameTable[port.Number].ToString() :
                                         port.Name,
                                     port.Number)).ToList();

            // Each system port becomes a PortItem with the WMI name if one was found for its
            // number, else its raw name such as "COM7", in GetPortNames order with duplicate names
            // removed.
            comboBox1.DataSource = deviceList;
            currentDeviceList = deviceList;

            //パディング設定
            ChangeComboBoxSize();

        }
        #endregion

        #region Change UI
        /// <summary>
        /// Runs on every show: the first show fills texts and the list, and later shows only
        /// refresh the list because the captions do not change.
        /// </summary>
        private void OnDlgLoaded(object sender, System.EventArgs e)
        {
            lastError = 0;
            if (!isInitialize)
            {
                //First loaded
                InitializeDialog();
                isInitialize = true;
            }
            else
            {
                // Refresh!
                RenewComPortNameList(comboBox1);
            }
            // Done after the list is rebuilt, since the combo box width depends on the new names.
            ResizeDialogWidth();

            if (currentDeviceList.Count > 0)
            {
                // The previous choice is restored only if that port still exists; otherwise the
                // binding's default selection stays.
                if (currentDeviceList.Exists((device => device.PortNumber == selectPortNo)))
                {
                    comboBox1.SelectedValue = selectPortNo;
                }
            }
            else     // If device list is empty,  cancel dialog.
            {

                // With no ports there is nothing to choose, so the selection is cleared, an error
                // is recorded and the dialog result is set to Cancel while loading.
                comboBox1.SelectedIndex = -1;
                isOK = false;


                //"No device."
                SetLastError(4535);

                DialogResult = DialogResult.Cancel;
            }

            // Cleared on every load so that OnDlgClosing treats any close other than OK as Cancel.
            isOK = false;
        }

        /// <summary>
        /// Measures each DeviceName with an unattached auto-sizing Label in the combo box font and
        /// adds room for the arrow and both 3D borders; e.g. arrow 17 and border 2 give padding 21,
        /// so a 180-pixel name needs 201.
        /// </summary>
        private void ChangeComboBoxSize()
        {

            int comboBoxWidth = comboBox1.PreferredSize.Width;

            Label lbl = new Label();
            lbl.AutoSize = true;
            lbl.Font = comboBox1.Font;

            int scrollBarWidth = SystemInformation.HorizontalScrollBarArrowWidth;
            int border3DWidth = SystemInformation.Border3DSize.Width;
            int paddingRight = scrollBarWidth + border3DWidth * 2;

            foreach (PortItem item in comboBox1.Items)
            {
                lbl.Text = item.DeviceName;

                // Set width.
                if (comboBoxWidth < lbl.PreferredSize.Width + paddingRight)
                    comboBoxWidth = lbl.PreferredSize.Width + paddingRight;

                // Set height.
                if (comboBox1.PreferredHeight < lbl.PreferredHeight + border3DWidth * 2)
                {
                    // The dialog grows by the same height the combo box gains, so the controls
                    // below it keep their spacing.
                    this.Height += (lbl.PreferredHeight + border3DWidth * 2) - comboBox1.PreferredHeight;
                    comboBox1.Height = lbl.PreferredHeight + border3DWidth * 2;
                }
            }

            comboBox1.Width = comboBoxWidth;
            // Matches the drop-down to the new width so no entry is cut off in the open list.
            comboBox1.DropDownWidth = comboBox1.PreferredSize.Width;
        }

        private void ResizeDialogWidth()
        {
            // Example: with a gap of 120 and a combo box now 201 wide, the dialog becomes 321
            // wide.
            this.Width = comboBox1.PreferredSize.Width + ctlWidthGapSize;



        }
        #endregion

        #region public functions
        /// <summary>
        /// Set before showing to preselect a port and read after OK for the choice; the value is
        /// not checked against the list until load.
        /// </summary>
        public int SelctPortNo
        {
            get { return selectPortNo; }
            set { selectPortNo = value; }
        }

        /// <summary>
        /// render portname attached portno.
        /// </summary>
        /// <param name="portNo"></param>
        /// <returns>The name is attached to resource file.</returns>
        public string GetPortName(int portNo)
        {
            //update port name list.
            RenewComPortNameList(comboBox1);

            // The refresh above also rebinds and resizes comboBox1, so calling this while the
            // dialog is shown changes its list.
            PortItem deviseItem = currentDeviceList.Find(item => item.PortNumber == portNo);

            if (deviseItem == null)
            {
                // A port that is not present falls back to the ComNumWord text followed by the
                // number, e.g. that text plus "12".
                return resourceTable[ComNumWord].ToString() + portNo;
            }

            return deviseItem.DeviceName;

        }

        #endregion


        #region member variable
        
        /// <summary>
        /// WM_QUERYENDISSION Massage in order to detect shutdown.
        /// </summary>
        private const int WM_QUERYENDSESSION = 0x0011;

        /// <summary>
        /// Tells OnDlgLoaded whether texts were already set on an earlier show.
        /// </summary>
        private bool isInitialize = false;
        private int selectPortNo = 0;
        private bool isOK;
        private int ctlWidthGapSize;

        private int lastError = 0;
        /// <summary>
        /// Convert error code to a code of this library.
        /// </summary>
        private int GetLastError(int errorCode)
        {
            // Example: code 896 becomes 896 + 201326592 + 131072 = 201458560.
            return errorCode
                + 201326592
                + 131072;
        }


        /// <summary>
        /// Set Last error code.
        /// </summary>
        private void SetLastError(int errorCode)
        {
            // Only the latest code is kept; each new error replaces the previous one.
            lastError = GetLastError(errorCode);
        }
        #endregion

        #region "WndProc"

        //1002.PortOptionDialogのWndProcプロシージャーにシステムシャットダウンを抑止する処理を追加
        /// <summary>
        ///     ウィンドウプロシージャ
        /// </summary>
        /// <remarks>
        /// 終了メッセージ受信時にシステムシャットダウンセット
        /// </remarks>
        /// <param name="m">
        ///     Windowメッセージ
        /// </param>
        protected override void WndProc(ref Message m)
        {
            //終了メッセージを受信した場合、
            if (m.Msg == WM_QUERYENDSESSION)
            {
                //システムシャットダウンをセットする
                ErrorMessageManager.GetErrorMessageManager().SystemShutDownSet();

                //継続するオペレーションがないので、ダイアログを閉じる
                //終了メッセージ仕様によって動作を変更する
                this.DialogResult = DialogResult.Cancel;

                //終了メッセージに対する応答
                m.Result = new IntPtr(1);
            }

            // 何もせず基本クラスのウィンドウプロシージャを呼び出す
            base.WndProc(ref m);
        }

        #endregion

    }  
}
