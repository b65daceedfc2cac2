/*
 * Asks the online mode manager given at construction to switch to online mode. On failure it takes
 * the manager's error code and shows an error message, except when the low 16 bits of that code
 * are 0x1563.
 */
using MEXE02CommonLib;
using System.Windows.Forms;

namespace VT1Lib
{
	public class OnlineModeFunctionImpl : IFunction, IAddLogic, ILastError, IMemoryRelease
	{
		protected bool breakOperation;
		protected int lastError ;
		protected MEXE02CommonLib.ErrorMessageManager errMesManager = MEXE02CommonLib.ErrorMessageManager.GetErrorMessageManager();
        protected IOnlineModeManager onlineModeMan;

		public OnlineModeFunctionImpl( IOnlineModeManager onlineModeMan) {
			this.onlineModeMan=onlineModeMan;
		}

		public bool BreakOperation {
			get { return breakOperation;}
			set { breakOperation=value;}
		}

		public bool DoFunction()
		{
			bool valid=onlineModeMan.RequestOnline();
			if (!valid) {
                lastError = ((ILastError)onlineModeMan).LastError;
                // Only the lower 16 bits are compared, so any code with 0x1563 there is returned
                // without a message box, though the caller still gets false.
                if ((lastError & 0xFFFF) != 0x1563)
				{
                    // The message box combines this class's composed ERR_ONLINEQUEST code with the
                    // manager's own code.
                    errMesManager.SetError(GetLastError(ErrorMessageManager.ERR_ONLINEQUEST), lastError, MessageBoxButtons.OK);
				}
			}
			return valid;
		}

		/// <summary>
		/// This function needs no logic, so AddLogic accepts any object and CheckSetLogic always
		/// passes.
		/// </summary>
		public bool AddLogic(string key, object o)
		{
			return true;
		}

		public bool CheckSetLogic()
		{
			return true;
		}

		public int LastError {
			get { return lastError; }
		}
		
		 //****************************
        private int GetLastError(int errorCode)
        {
            return errorCode + (int)ModuleNumber.BROWSER + (int)LogicType.ONLINE;
        }
 
        private void SetLastError(int errorCode)
        {
            this.lastError = GetLastError(errorCode);
        }
        //***************************
        // ﾒﾓﾘｰ解放処理
        public virtual void MemoryRelease()
        {
            MemoryRelease memRelease = new MemoryRelease();
            memRelease.MemRelease(this);
        }
        //***************************
	}
}
