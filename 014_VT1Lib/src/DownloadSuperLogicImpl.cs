/*
 * Runs one download from start to end. It prohibits drive, transfers a range's data through a
 * DownloadLogic under a modal progress dialog, writes or rereads non-volatile memory through an
 * NvLogic, and then permits drive again. Helper logics arrive through AddLogic, which looks up the
 * setter for each key in LgcTbl, and CheckSetLogic requires four of them. getRange and dlData
 * record the current range and stage. CancelProcess and ShutDownCancelProcess, which the dialogs
 * call through ICancelLogic, use them to restore or finish memory for the same range.
 */
using System.Collections;
using System.Windows.Forms;

using MEXE02CommonLib;
using VTCommonLib;

namespace VT1Lib
{
	/// <summary>
	/// DownloadSuperLogicImpl の概要の説明です。
	/// </summary>
	public class DownloadSuperLogicImpl : DataCommunicationSuperLogicImpl, ICancelLogic , ISwapMessageCode
	{
	    protected IProtocolManager protocolMan;

		protected DownloadLogic dwlLgc;
		protected NvLogic nvLgc;
		protected NvLogic shDnNvLgc;
		protected DriveManageLogic driveManLgc;
		protected CommuCommonLogic commuCommonLgc;

		protected bool isReboot;
		protected DialogResult retDialogResult;

		protected delegate void SetLogic(object o);
		protected Hashtable LgcTbl = new Hashtable();

		protected delegate void ChkSysResultFunc();

		/// <summary>
		/// Maps the low 16 bits of a drive prohibition error to a replacement code.
		/// AddSwapMessageCode fills it.
		/// </summary>
		protected Hashtable swapMessageCodeTbl = new Hashtable();

		protected int getRange;
		/// <summary>
		/// Holds a DlStatus value for the current stage. ShutDownCancelProcess writes memory when
		/// the stage is Writing and rereads it otherwise.
		/// </summary>
		protected int dlData;
		protected enum DlStatus
		{
			Transfer = 0,
			Writing = 1,
			ErrorEndProcess = 2,
		}
		public DownloadSuperLogicImpl(IDocument doc) : base(doc)
		{
			LgcTbl.Add("DownloadLogic", new SetLogic(SetDwlLgc));
			LgcTbl.Add("NvLogic", new SetLogic(SetNvLgc));
			LgcTbl.Add("DriveManageLogic", new SetLogic(SetDriveManageLgc));
			LgcTbl.Add("ShutDownNvLogic", new SetLogic(SetShutDownNvLgc));
			protocolMan = (IProtocolManager)doc.GetProperty("ProtocolManager");
			commuCommonLgc = new CommuCommonLogic(protocolMan);
		}
		public override bool AddLogic(string key, object o)
		{
			if (o == null)
			{
				SetLastError((int)ParserControl.XML_GENERATE_NULL_LOGIC_ERROR);
				return false;
			}
			((SetLogic)LgcTbl[key]).Invoke(o);
			return true;
		}
		public override bool CheckSetLogic()
		{
			bool ret = true;
			if (dwlLgc == null ||
				nvLgc == null ||
				driveManLgc == null ||
				shDnNvLgc == null)
			{
				SetLastError((int)ParserControl.XML_GENERATE_INIT_ERROR);
				ret = false;
			}
			return ret;
		}
		public virtual void CancelProcess()
		{
			commuCommonLgc.Cancel();
			// Marks the run as a user cancel, which lets DownloadSuperLogicCore take its Cancel
			// branch through to permitting drive again. Memory for the stored range is then
			// reread, and a failed read replaces the code with a resource error.
			SetLastError((int)ParserControl.USER_CANCEL);
			nvLgc.GetDialog().SetCancelLogic(this);
			if (!nvLgc.ReadNv(getRange))
			{
				SetLastError((int)ParserControl.SYSTEM_RESOURCE_INSUFFICIENT_DEVICE_ERROR);
			}
		}
		public virtual void ShutDownCancelProcess()
		{
			commuCommonLgc.Cancel();
			// Also drops queued send data. A failed shutdown write keeps that logic's error code,
			// while a failed read is replaced with a resource error.
			protocolMan.ClearSendData();
			SetLastError((int)ParserControl.USER_CANCEL);
			if (shDnNvLgc != null)
			{
				if (dlData == (int)DlStatus.Writing)
				{
					if (!shDnNvLgc.WriteNv(getRange))
					{
						lastError = shDnNvLgc.LastError;
						return;
					}
				}
				else
				{
					if (!shDnNvLgc.ReadNv(getRange))
					{
						SetLastError((int)ParserControl.SYSTEM_RESOURCE_INSUFFICIENT_DEVICE_ERROR);
					}
				}
			}
		}
		public virtual void ShutDownClearSendData()
		{
		}
		//エラーコードの入れ替えマップ

		public bool AddSwapMessageCode(int orgCode, int newCode)
		{
			// The first mapping registered for a code wins; a second one is refused as a duplicate
			// key.
			if (swapMessageCodeTbl.ContainsKey(orgCode))
			{
				SetLastError((int)ParserControl.XML_GENERATE_KEYNAME_DUPLICATE_ERROR);
				return false;
			}
			swapMessageCodeTbl.Add(orgCode , newCode);
			return true;
		}

		#region IDownloadMessageMap メンバ

		public virtual bool DownloadSuperLogicCore(int range)
		{
			// Stored for the cancel handlers, which run while the dialogs below are shown.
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

			// Drive is prohibited before any transfer. On failure, the error's low 16 bits select
			// a replacement code if one was registered. For example, AddSwapMessageCode(x, y)
			// turns a drive error whose low bits are x into y plus this class's offset.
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
            
			retval = false;
			if (!dwlLgc.Download(datas))
			{
				// Having nothing to send counts as a successful run with OK. This happens, for
				// example, when every Gid exceeded the maximum id or was excluded.
				if((dwlLgc.LastError & 0x0000FFFF) == (int)ParserControl.NO_TARGET_SWITCH)
				{
					retDialogResult = DialogResult.OK;
					retval = true;
				}
				else
				{
					lastError = dwlLgc.LastError;
					this.retDialogResult = DialogResult.Abort;
					retval = false;
				}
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
					// Recorded before writing so that a shutdown during the write finishes the
					// write instead of rereading.
					dlData = (int)DlStatus.Writing;
					if (!nvLgc.WriteNv(range))
	                {
                        this.lastError = nvLgc.LastError;
		                this.retDialogResult = DialogResult.Abort;
                        // A port error returns at once and skips permitting drive again.
                        if (commuCommonLgc.CheckPortError(lastError))
                        {
                            return false;
                        }
	                }
                    else if (nvLgc.ShutDownStatus)
                    {
                        retval = false;
                    }
                    else if(!nvLgc.CheckReboot(out isReboot))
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
					}
				}
				else if (retDialogResult == DialogResult.Cancel)
				{
					// Only a cancel made through CancelProcess, which sets USER_CANCEL, goes on to
					// permit drive. Any other code returns false at once.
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
					// After an aborted transfer, memory is reread for the range unless the port
					// has already failed. A port error from either step returns without permitting
					// drive.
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
			// Reached by every branch that did not return early, unless either dialog reports
			// ShutDownStatus. A failure overrides the result with Abort.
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
		#endregion

		#region IDownloadMessageMapの実装
		public bool IsReboot
		{
			get
			{
				return isReboot;
			}
		}
		public DialogResult Result
		{
			get
			{
				return retDialogResult;
			}
		}
		public void ClearResult()
		{
			retDialogResult = DialogResult.None;
		}
		#endregion

		private void SetDwlLgc(object o)
		{
			this.dwlLgc = (DownloadLogic)o;
		}
		private void SetNvLgc(object o)
		{
			this.nvLgc = (NvLogic)o;
		}
		private void SetDriveManageLgc(object o)
		{
			this.driveManLgc = (DriveManageLogic)o;
		}
		private void SetShutDownNvLgc(object o)
		{
			this.shDnNvLgc = (NvLogic)o;
		}
		private int GetLastError(int errorCode)
		{
			return errorCode + LogManager.DOWNLOAD_SUPERLOGIC_ERROR + 
				LogManager.GENERAL;
		}
		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
