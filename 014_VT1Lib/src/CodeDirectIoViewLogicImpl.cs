using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// Shows the physical I/O state stored with the selected history entry: every button named in
    /// a bitdig2 element lights (lime) when its bit is on, white when off.
    /// </summary>
    public class CodeDirectIoViewLogicImpl : IInitializeLogic, IResourceData, ILastError
    {
        protected HistoryViewDataManager vdataMan;
        protected int lastError = 0;

        /// <summary>
        /// button name → bit number (text).
        /// </summary>
        protected Hashtable ioTbl = new Hashtable();

        public CodeDirectIoViewLogicImpl(HistoryViewDataManager vdataMan)
        {
            this.vdataMan = vdataMan;
        }

        public bool AddResource(string keyName, object resource)
        {
            if (keyName.Equals("") || resource == null || ioTbl.ContainsKey(keyName))
            {
                SetLastError(801);
                return false;
            }
            ioTbl.Add(keyName, resource);
            return true;
        }

        public virtual bool Initialize(Control ctrl)
        {
            ShowBits(ctrl, GetIoValue());
            return true;
        }

        public bool Finalize()
        {
            return true;
        }

        /// <summary>
        /// The I/O value of the selected history row.
        /// </summary>
        protected virtual int GetIoValue()
        {
            return vdataMan.GetDirectIo();
        }

        private void ShowBits(Control ctrl, int data)
        {
            foreach (Control ctl in ctrl.Controls)
            {
                if (ctl is Button && ioTbl.ContainsKey(ctl.Name))
                {
                    int bit = int.Parse((string)ioTbl[ctl.Name]);
                    ctl.BackColor = (data & (1 << bit)) != 0 ? Color.Lime : Color.White;
                }
                ShowBits(ctl, data);
            }
        }

        public int LastError
        {
            get { return lastError; }
        }

        private int GetLastError(int errorCode)
        {
            return errorCode + 0x18000000 + (119 << 16);
        }
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
