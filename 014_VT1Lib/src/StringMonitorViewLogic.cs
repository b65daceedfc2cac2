using System;
using System.Text;
using System.Windows.Forms;
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// Monitor of a text the drive returns spread over several commands (strmon): the values of
    /// the command keys, in order, each as four little-endian bytes, decoded with the given
    /// encoding; NUL characters are dropped.
    /// </summary>
    public class StringMonitorViewLogic : IInitializeLogic, IUpdateLogic, ILastError
    {
        protected string[] cmdKeys;
        protected Encoding encoding;
        protected CmdDataManagerImpl dataMan;
        protected int lastError;

        public StringMonitorViewLogic(string[] cmdKeys, string encoding, CmdDataManagerImpl dataMan)
        {
            this.cmdKeys = cmdKeys;
            this.encoding = Encoding.GetEncoding(encoding);
            this.dataMan = dataMan;
        }

        public virtual bool Initialize(Control ctrl)
        {
            lastError = 0;
            return true;
        }

        public virtual bool Finalize()
        {
            lastError = 0;
            return true;
        }

        public virtual bool Update(object ctrl)
        {
            lastError = 0;
            string text = GetText();
            if (text == null)
            {
                return false;
            }
            ((Control)ctrl).Text = text;
            return true;
        }

        /// <summary>
        /// The decoded text, or null with lastError set when a value cannot be read.
        /// </summary>
        protected virtual string GetText()
        {
            byte[] bytes = new byte[cmdKeys.Length * 4];
            for (int i = 0; i < cmdKeys.Length; i++)
            {
                int val = dataMan.GetValue(cmdKeys[i]);
                if (dataMan.LastError != 0)
                {
                    lastError = dataMan.LastError;
                    return null;
                }
                Array.Copy(BitConverter.GetBytes(val), 0, bytes, i * 4, 4);
            }
            return encoding.GetString(bytes).Replace("\0", "");
        }

        public int LastError
        {
            get { return lastError; }
        }
    }
}
