using System.Collections;
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// Runs before a communicating screen stops: cancels what the protocol manager is still
    /// sending (waiting for the cancel to be confirmed) and drops the screen's own send requests,
    /// so that the stop finds the line idle. Logic: CommuCommonLogic (loadlogic).
    /// </summary>
    public class CommuPreStopFunctionImpl : IFunction, IAddLogic, ILastError
    {
        protected bool breakOperation;
        protected int lastError = 0;
        protected BasicDataManager dataMan;
        protected CommuCommonLogic commuComLgc;

        public CommuPreStopFunctionImpl(BasicDataManager dataMan)
        {
            this.dataMan = dataMan;
        }

        public virtual bool AddLogic(string key, object o)
        {
            if (!(o is CommuCommonLogic))
            {
                SetLastError(800);
                return false;
            }
            commuComLgc = (CommuCommonLogic)o;
            return true;
        }

        public virtual bool CheckSetLogic()
        {
            if (commuComLgc == null)
            {
                SetLastError(800);
                return false;
            }
            return true;
        }

        public bool BreakOperation
        {
            get { return breakOperation; }
            set { breakOperation = value; }
        }

        public virtual bool DoFunction()
        {
            lastError = 0;
            commuComLgc.Cancel();
            ArrayList sendDataList = dataMan.GetSendDataList();
            commuComLgc.DeleteSendDatas(sendDataList);
            dataMan.ClearSendDataList();
            return true;
        }

        public int LastError
        {
            get { return lastError; }
        }

        private int GetLastError(int errorCode)
        {
            return errorCode + 0x18000000 + (52 << 16);
        }
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
