/*
 * Logic that opens the monitor dialog for a top view manager through a ClientWindowManager2,
 * copying the window manager's error when that fails; ViewManName only returns the name given at
 * construction.
 */
using MEXE02CommonLib;
using VTCommonLib;

namespace VT1Lib
{
	public class ShowDialogLogic2Impl : ILogic, ILastError
	{
		protected ClientWindowManager2 clientWinMan;
		protected ResourceManager resMan;
		protected int lastError;
		protected string topViewManName ="";
		protected string viewManName = "";

		public ShowDialogLogic2Impl(string topViewManName, ClientWindowManager2 clientWinMan,string viewManName)
		{
			this.topViewManName = topViewManName;
			this.viewManName = viewManName;
			this.clientWinMan = clientWinMan;
		}

		public virtual int LastError
		{
			get
			{
				return lastError;
			}
		}

		public virtual bool ShowDialog()
		{
			clientWinMan.CreateMonitorDialog(this.topViewManName);
			// Success is judged by the window manager's LastError being zero after the call.
			if (clientWinMan.LastError != 0)
			{
				lastError = clientWinMan.LastError;
				return false;
			}

			return true;
		}

		public string ViewManName{
			get{ return viewManName; }
		}

		private int GetLastError(int errorCode)
		{
			return (errorCode + 
				0x18000000 + 
				0x1D0000);
		}

		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
