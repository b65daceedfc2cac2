using System;
using System.Threading;
using System.Windows.Forms;

using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// Remote drive: shows the DrivingDialog (logic key "DrivingDialog"), sends the drive command
	/// once the PC is steady, and sends the stop command "RemoteStop" when the dialog is stopped.
	/// </summary>
	public class RemoteDrivingLogic : IAddLogic, ILastError
	{
		public const string REMOTESTOP = "RemoteStop";

		protected IProtocolManager protMan;
		protected string cmdKey;
		protected DrivingDialog drivingDlg;
		protected int stopCheckCountMax = 1;
		protected int lastError;

		public RemoteDrivingLogic(IProtocolManager protMan, string cmdKey)
		{
			this.protMan = protMan;
			this.cmdKey = cmdKey;
		}

		public bool AddLogic(string key, object o)
		{
			if (key == "DrivingDialog" && o is DrivingDialog)
			{
				drivingDlg = (DrivingDialog)o;
				return true;
			}
			SetLastError(800);
			return false;
		}

		public bool CheckSetLogic()
		{
			if (drivingDlg == null)
			{
				SetLastError(302);
				return false;
			}
			return true;
		}

		/// <summary>How many times a stop is sent until the drive accepts it.</summary>
		public void SetStopCheckCountMax(int max)
		{
			stopCheckCountMax = max;
		}

		/// <summary>
		/// Runs the drive with the dialog open: the drive command goes once the PC is steady, and the
		/// drive lasts until the dialog's Stop (or Cancel) sends the stop. True when the drive ran and
		/// stopped, false on an error (LastError).
		/// </summary>
		public virtual bool StartDrive()
		{
			lastError = 0;
			ManualResetEvent steady = new ManualResetEvent(false);
			drivingDlg.ParentObject = this;
			drivingDlg.SetManualResetEvent(steady);
			drivingDlg.SetStartDrive();

			Thread sender = new Thread(delegate ()
			{
				steady.WaitOne();
				if (drivingDlg.DialogResult != DialogResult.None)
				{
					return;
				}
				int result = protMan.Write(cmdKey);
				if (result != 0)
				{
					lastError = result;
					drivingDlg.BeginInvoke(new MethodInvoker(drivingDlg.SendCmdErrorClose));
				}
			});
			sender.IsBackground = true;
			sender.Name = "RemoteDrivingLogic StartDrive";
			sender.Start();

			DialogResult res = drivingDlg.ShowDialog(ErrorMessageManager.GetErrorMessageManager().OwnerWindow);
			// A dialog closed before the PC became steady still releases the sender thread.
			steady.Set();
			if (res == DialogResult.OK || (res == DialogResult.Cancel && lastError == 0))
			{
				return true;
			}
			if (res == DialogResult.Abort && lastError == 0)
			{
				SetLastError(5441);
			}
			return false;
		}

		/// <summary>Stops the drive, sending the stop up to the stop-check count until it is accepted.</summary>
		public virtual void SendRemoteStop()
		{
			int result = 0;
			for (int i = 0; i < Math.Max(stopCheckCountMax, 1); i++)
			{
				result = protMan.Write(REMOTESTOP);
				if (result == 0)
				{
					return;
				}
			}
			lastError = result;
		}

		/// <summary>Sends the stop once and ignores its result (the drive already failed).</summary>
		public virtual void SendRemoteStopNoChkError()
		{
			protMan.Write(REMOTESTOP);
		}

		/// <summary>The user stopped the function: closes the dialog with a stop.</summary>
		public virtual void Cancel()
		{
			if (drivingDlg != null && drivingDlg.Visible)
			{
				drivingDlg.BeginInvoke(new MethodInvoker(drivingDlg.CancelClose));
			}
		}

		/// <summary>A communication error: closes the dialog as aborted.</summary>
		public virtual void ErrorStop()
		{
			if (drivingDlg != null && drivingDlg.Visible)
			{
				drivingDlg.BeginInvoke(new MethodInvoker(drivingDlg.ErrorClose));
			}
		}

		public virtual void ReleaseObject()
		{
			if (drivingDlg != null)
			{
				drivingDlg.MemoryRelease();
			}
		}

		public int LastError
		{
			get { return lastError; }
		}

		private void SetLastError(int errorCode)
		{
			lastError = errorCode + 0x18000000 + 0x04490000;
		}
	}
}
