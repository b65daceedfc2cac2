using System.Windows.Forms;
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// Monitor of a whole command value (mon2) written to the control text; without a format
    /// it shows eight hex digits, like its byte and word siblings show two and four.
    /// </summary>
    internal class MonitorViewLogic2Impl : MonitorViewLogic
    {
        public MonitorViewLogic2Impl(string cmdKey, CmdDataManagerImpl dataMan)
            : base(cmdKey, dataMan)
        {
        }

        public override bool Update(object ctrl)
        {
            lastError = 0;
            int val = dataMan.GetValue(cmdKey);
            if (dataMan.LastError != 0)
            {
                lastError = dataMan.LastError;
                return false;
            }
            string s = ChangeValueString(ConvertToViewData(val));
            if (lastError != 0)
            {
                return false;
            }
            ((Control)ctrl).Text = s;
            return true;
        }

        protected override string ConvertToViewData(int val)
        {
            if (format.Equals(""))
            {
                format = "X8";
            }
            return base.ConvertToViewData(val);
        }
    }
}
