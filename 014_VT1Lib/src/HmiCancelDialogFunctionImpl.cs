/*
 * Runs the HMI cancel as a sequence while the status bar shows the online state. The steps are an
 * optional pre-check, an optional status check, the access-key dialog, a yes/no confirmation, and
 * then the cancel sub-function with the typed key. ShowMessage reports each step's outcome,
 * pairing the sub-function's MessageSubject with its error. The dialog is registered with AddLogic
 * and the cancel sub-function with AddSubFunc, and CheckSetLogic and CheckSetSubFunc confirm both.
 * The two checks may be absent.
 */
using System.Collections.Generic;
using System.Windows.Forms;

using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// Multi-axis HMI cancel: reads the drive's axis type ("PreCheckSubFunction", optional, as the
	/// backup's), checks the axes ("HmiStatusConfirmingSubFunction", optional), asks
	/// for the access key ("HMICancelDialog"), asks for confirmation (5602) and runs the cancel
	/// ("HmiCancelSubFunction"); the sub-functions' message codes report the result.
	/// </summary>
	public class HmiCancelDialogFunctionImpl : IFunction, IAddLogic, IAddSubFunc, ILastError, IResourceData
	{
		protected HMICancelDialog dlg;
		protected ISubFunction preCheckSubFunc;
		protected ISubFunction statusSubFunc;
		protected HmiCancelSubFunctionImpl cancelSubFunc;
		protected Dictionary<string, string> resourceTable = new Dictionary<string, string>();
		protected ErrorMessageManager errMesManager = ErrorMessageManager.GetErrorMessageManager();
		protected StatusBarManager statusBarMan = StatusBarManager.GetStatusBarManager();
		protected int lastError;

		public virtual bool BreakOperation { get; set; }

		public virtual bool DoFunction()
		{
			lastError = 0;
			string statusText;
			// StatusBarTxt is optional, and without it an empty text is passed.
			resourceTable.TryGetValue("StatusBarTxt", out statusText);
			if (!statusBarMan.SetOnline(statusText ?? "", 5471))
			{
				lastError = statusBarMan.LastError;
				ShowMessage(GetLastError(5652), lastError);
				return false;
			}
			bool ret = Run();
			// The status bar goes back offline after Run, whatever the result.
			statusBarMan.SetOffline();
			return ret;
		}

		protected virtual bool Run()
		{
			if (preCheckSubFunc != null && !preCheckSubFunc.DoSubFunction())
			{
				lastError = preCheckSubFunc.LastError;
				ShowMessage(preCheckSubFunc.MessageSubject, lastError);
				return false;
			}
			if (statusSubFunc != null)
			{
				bool ok = statusSubFunc.DoSubFunction();
				// A status check can succeed but still block the next step, for example when no
				// axis is a target. That case shows its message and ends the run with true.
				if (!ok || !statusSubFunc.IsAllowedToDoNextStep)
				{
					lastError = statusSubFunc.LastError;
					ShowMessage(statusSubFunc.MessageSubject, lastError);
					return ok;
				}
			}
			// Cancelling the dialog, or answering anything but Yes to 5602, skips the cancel. It
			// shows 5470 plus base and counts as success. The confirmation is not asked when the
			// dialog was cancelled.
			if (dlg.ShowDialog(errMesManager.OwnerWindow) == DialogResult.Cancel
				|| errMesManager.SetError(5602, MessageBoxButtons.YesNo) != DialogResult.Yes)
			{
				ShowMessage(GetLastError(5470), 0);
				return true;
			}
			// The key is handed over only here, so each run uses the text typed this time.
			cancelSubFunc.AccessKey = dlg.GetAccessKey();
			bool ret = cancelSubFunc.DoSubFunction();
			// lastError takes the cancel's error even on success, where it is zero.
			lastError = cancelSubFunc.LastError;
			ShowMessage(cancelSubFunc.MessageSubject, lastError);
			return ret;
		}

		/// <summary>A zero code is left out of the message.</summary>
		protected virtual void ShowMessage(int first, int second)
		{
			// Example: (0, 0) shows 5469 plus base, (0, e) shows e alone, (m, 0) shows m alone,
			// and (m, e) shows both.
			if (first == 0)
			{
				errMesManager.SetError(second == 0 ? GetLastError(5469) : second, MessageBoxButtons.OK);
			}
			else if (second == 0)
			{
				errMesManager.SetError(first, MessageBoxButtons.OK);
			}
			else
			{
				errMesManager.SetError(first, second, MessageBoxButtons.OK);
			}
		}

		public virtual bool AddLogic(string key, object o)
		{
			lastError = 0;
			// Only an HMICancelDialog under the key HMICancelDialog is accepted.
			if (key == "HMICancelDialog" && o is HMICancelDialog)
			{
				dlg = (HMICancelDialog)o;
				return true;
			}
			SetLastError(800);
			return false;
		}

		public virtual bool CheckSetLogic()
		{
			lastError = 0;
			if (dlg == null)
			{
				SetLastError(805);
				return false;
			}
			return true;
		}

		public virtual bool AddSubFunc(string key, ISubFunction subFunc)
		{
			lastError = 0;
			// Registering under the same key again replaces the earlier sub-function.
			if (key == "PreCheckSubFunction" && subFunc != null)
			{
				preCheckSubFunc = subFunc;
				return true;
			}
			if (key == "HmiStatusConfirmingSubFunction" && subFunc != null)
			{
				statusSubFunc = subFunc;
				return true;
			}
			if (key == "HmiCancelSubFunction" && subFunc is HmiCancelSubFunctionImpl)
			{
				cancelSubFunc = (HmiCancelSubFunctionImpl)subFunc;
				return true;
			}
			SetLastError(806);
			return false;
		}

		public virtual bool CheckSetSubFunc()
		{
			lastError = 0;
			if (cancelSubFunc == null)
			{
				SetLastError(808);
				return false;
			}
			return true;
		}

		public virtual bool AddResource(string keyName, object resource)
		{
			if (keyName.Equals("") || resource == null)
			{
				SetLastError(801);
				return false;
			}
			// Values are stored as their ToString text, and a repeated key overwrites the earlier
			// value.
			resourceTable[keyName] = resource.ToString();
			return true;
		}

		public virtual int LastError
		{
			get { return lastError; }
		}

		private int GetLastError(int errorCode)
		{
			return errorCode + 0x18000000 + 0x045C0000;
		}

		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
