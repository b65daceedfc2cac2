/*
 * Switches the document's client window to a named view. The ClientWindowManager is read from the
 * document's properties once, in the constructor, so it must be registered before this function is
 * created. ViewManagerName must be set before DoFunction, which asks that manager to change to the
 * named view.
 */
using MEXE02CommonLib;
using System.Windows.Forms;

namespace MEXE02
{
	public class ViewControlFunctionImpl : IFunctionEx3, IAddLogic, ILastError, IMemoryRelease
	{
		private bool breakOperation;
		private int lastError;
		private ClientWindowManager clientWinMan;
		private IDocument doc;
		private string viewManName = "";
		
		public ViewControlFunctionImpl(IDocument doc)
		{
			this.doc = doc;
			this.clientWinMan = (ClientWindowManager)doc.GetProperty("ClientWindowManager");
		}
		
		public string ViewManagerName
		{
			set
			{
				this.viewManName = value;
			}

			get
			{
				return viewManName;
			}
		}

		#region IAddLogic のメンバ
		public bool AddLogic(string key, object o)
		{
			// No logic is accepted; this returns false without setting an error code.
			return false;
		}

		#endregion
		#region IFunction のメンバ
		public bool BreakOperation
		{
			get
			{
				return this.breakOperation;
			}
			set
			{
				this.breakOperation = value;
			}
		}

		public bool CheckSetLogic()
		{
			return false;
		}

		public bool DoFunction()
		{
			bool ret = clientWinMan.ChangeView(viewManName);
			if (ret == false)
			{
				// On failure the window manager's error becomes LastError, and it is shown
				// together with the status bar's current error code.
				lastError = clientWinMan.LastError;
				int code = StatusBarManager.GetStatusBarManager().GetErrorCode(); 
				ErrorMessageManager.GetErrorMessageManager().SetError(lastError ,code ,MessageBoxButtons.OK);
			}
			return ret;
		}
		#endregion

		#region ILastError のメンバ
		public int LastError
		{
			get
			{
				return lastError;
			}
		}
		#endregion

		#region other
		private int GetLastError(int errorCode)
		{
			return errorCode + 0x4000000 + 0x290000;
		}


		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
		#endregion

		#region IMemoryRelease のメンバ
		virtual public void MemoryRelease()
		{
			new MemoryRelease().MemRelease(this);
		}
		#endregion
	}
}
