/*
 * Extends the download sequence with a configuration step. This step runs after a successful
 * download and non-volatile write that call for a reboot, and it may change the reboot flag. The
 * ConfigLogicImpl comes in through AddLogic under the key ConfigLogic, and CheckSetLogic requires
 * it in addition to the base class's logics. DownloadSuperLogicCore repeats the base sequence:
 * prohibit drive, transfer, write, then permit drive again. It differs only where noted below.
 */
using System.Windows.Forms;

using MEXE02CommonLib;
using VTCommonLib;

namespace VT1Lib
{
	/// <summary>
	/// DownloadSuperLogic2Impl の概要の説明です。
	/// </summary>
	public class DownloadSuperLogic2Impl : DownloadSuperLogicImpl
	{
		protected ConfigLogicImpl configLgc;

		public DownloadSuperLogic2Impl(IDocument doc) : base(doc)
		{
			// Registers one extra logic key beside the four that the base constructor adds.
			LgcTbl.Add("ConfigLogic", new SetLogic(SetConfigLgc));
		}
		public override bool CheckSetLogic()
		{
			if (configLgc == null)
			{
				SetLastError((int)ParserControl.XML_GENERATE_INIT_ERROR);
				return false;
			}
			return base.CheckSetLogic();
		}
		public override bool DownloadSuperLogicCore(int range)
		{
			getRange = range;

			retDialogResult = DialogResult.None;
			lastError = 0;
			Data[] datas = GetDatas(range);
			if (datas.Length == 0)
			{
				SetLastError((int)ParserControl.DATA_IS_NOTHING);
				return false;
			}

			/********************サーボ機能*************************/
			bool retval;

			if (!driveManLgc.ProhibitionDrive())
			{
				lastError = driveManLgc.LastError;
				int errNo = lastError & 0x0000FFFF;
				if (swapMessageCodeTbl.ContainsKey(errNo))
				{
					SetLastError((int)swapMessageCodeTbl[errNo]);
				}
				this.retDialogResult = DialogResult.Abort;
				return false;
			}
			dlData = (int)DlStatus.Transfer;
			
			// Unlike the base class, a failed Download always ends as an abort here, including the
			// case where nothing was left to send.
			retval = false;
			if (!dwlLgc.Download(datas))
			{
				lastError = dwlLgc.LastError;
				this.retDialogResult = DialogResult.Abort;
				retval = false;
			}
			else
			{
				ProgressDialog pDlg = dwlLgc.GetDialog();
				pDlg.SetCancelLogic(this);
				retDialogResult = pDlg.ShowDialog(ErrorMessageManager.GetErrorMessageManager().OwnerWindow);
				nvLgc.GetDialog().SetCancelLogic(this);
				dwlLgc.ClearWriteMultiCommand();
				if (retDialogResult == DialogResult.OK)
				{
					dlData = (int)DlStatus.Writing;
					if (!nvLgc.WriteNv(range))
					{
						this.lastError = nvLgc.LastError;
						this.retDialogResult = DialogResult.Abort;
						if (commuCommonLgc.CheckPortError(lastError))
						{
							return false;
						}
					}
					else if (nvLgc.ShutDownStatus)
					{
						retval = false;
					}
					else if (!nvLgc.CheckReboot(out isReboot))
					{
						this.lastError = nvLgc.LastError;
						this.retDialogResult = DialogResult.Abort;
						if (commuCommonLgc.CheckPortError(lastError))
						{
							return false;
						}
					}
					else
					{
						retval = true;
						// If the configuration step fails, its error replaces lastError and the
						// result is false. If its dialog ends with OK, its IsReboot replaces the
						// flag from CheckReboot; otherwise the earlier flag stays.
						if (isReboot)
						{
							if ( !configLgc.ConfigraionParameter() )
							{
								lastError = configLgc.LastError ;
								retval = false ;
							}
							else if ( configLgc.Result == DialogResult.OK)
							{
								isReboot = configLgc.IsReboot ;
							}
						}
					}
				}
				else if (retDialogResult == DialogResult.Cancel)
				{
					if ((this.lastError & 0x0000FFFF) != (int)ParserControl.USER_CANCEL)
					{
						return false;
					}
					retval = false;
				}
				else if (retDialogResult == DialogResult.Abort)
				{
					dlData = (int)DlStatus.ErrorEndProcess;
					lastError = dwlLgc.LastError;
					bool commErr = commuCommonLgc.CheckPortError(lastError);
					if (!commErr && !nvLgc.ReadNv(range))
					{
						commErr = commuCommonLgc.CheckPortError(nvLgc.LastError);
					}
					if (commErr)
					{
						return false;
					}
					retval = false;
				}
			}
			// Drive is permitted again unless either dialog reports ShutDownStatus. A failure here
			// overrides the earlier result with Abort.
			if (dwlLgc.GetDialog().ShutDownStatus == false
				&& nvLgc.ShutDownStatus == false
				&& !driveManLgc.PermissionDrive())
			{
				lastError = driveManLgc.LastError;
				this.retDialogResult = DialogResult.Abort;
				return false;
			}
			return retval;
			/********************************************************/
		}

		protected virtual void SetDwlLgc(object o)
		{
			this.dwlLgc = (DownloadLogic)o;
		}
		protected virtual void SetNvLgc(object o)
		{
			this.nvLgc = (NvLogic)o;
		}
		protected virtual void SetDriveManageLgc(object o)
		{
			this.driveManLgc = (DriveManageLogic)o;
		}
		protected virtual void SetShutDownNvLgc(object o)
		{
			this.shDnNvLgc = (NvLogic)o;
		}
		/// <summary>
		/// Receives the ConfigLogic entry. An object of another type makes the cast throw.
		/// </summary>
		protected virtual void SetConfigLgc(object o)
		{
			configLgc = (ConfigLogicImpl)o;
		}
		private int GetLastError(int errorCode)
		{
			return errorCode + LogManager.DOWNLOAD_SUPERLOGIC_2_ERROR +
				LogManager.GENERAL ;
		}
		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
