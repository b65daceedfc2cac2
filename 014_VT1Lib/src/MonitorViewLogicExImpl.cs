/*
 * Display logic that reads one value for its command key at a fixed axis and index from a
 * CmdDataManagerExImpl, formats it, and writes the text into a Windows Forms control. Update stops
 * at the first failing step, leaving the control's text unchanged and the cause in lastError.
 */
using MEXE02CommonLib;
using VTCommonLib;

namespace VT1Lib
{
    public class MonitorViewLogicExImpl : MonitorViewLogic
    {
        protected int axis;
        protected int indexNo;

        /// <summary>
        /// The axis and index are fixed for the object's lifetime; every Update reads the same
        /// slot.
        /// </summary>
        public MonitorViewLogicExImpl(string cmdKey,int axis, int indexNo, CmdDataManagerExImpl dataMan)
            : base(cmdKey, dataMan)
        {
            this.axis = axis;
            this.indexNo = indexNo;
        }

        /// <summary>
        /// コントロールの表示を更新します
        /// </summary>
        /// <param name="ctrl">表示更新対象のコントロール</param>
        /// <returns></returns>
        public override bool Update(object ctrl)
        {
            lastError = 0;
            // データの取得
            int d = ((CmdDataManagerExImpl)dataMan).GetValue(cmdKey, axis, indexNo);
            // GetValue returns a plain int, so failure is detected only through the data manager's
            // LastError, never through the value itself.
            if (((DataManagerBaseImpl)dataMan).LastError != 0)
            {
                lastError = ((DataManagerBaseImpl)dataMan).LastError;
                return false;
            }
            // 表示用の数値に加工
            string s = ChangeValueString(ConvertToViewData(d));
            // The conversion helpers report through lastError. It was cleared at the start, so
            // only errors from this call stop the update.
            if (lastError != 0)
            {
                return false;
            }
            // コントロールに表示
            ((System.Windows.Forms.Control)ctrl).Text = s;
            // The ctrl argument must be a Control; any other object throws on the cast above.
            return true;
        }

        private int GetLastError(int errorCode)
        {
            // The raw code plus two fixed offsets specific to this class.
            return errorCode + 402653184 + 22216704;
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }

    }
}
