using System;
using System.Collections;
using System.Windows.Forms;

using MEXE02CommonLib;
using VTCommonLib;

namespace VT1Lib
{
	/// <summary>
	/// Verify: uploads the data of a range from the drive and compares it with the project data.
	/// Logics: "UploadLogic" (UploadLogic), "ComparesLogic" (ComparesLogic).
	/// </summary>
	public class VerifySuperLogic : DataCommunicationSuperLogicImpl, ICancelLogic
	{
		protected IProtocolManager protocolMan;
		protected UploadLogic uplLgc;
		protected ComparesLogic cmpLgc;
		protected CommuCommonLogic commuCommonLgc;
		protected DialogResult retDialogResult = DialogResult.None;
		protected ArrayList verifyResultList = null;

		protected delegate void SetLogic(object o);
		protected Hashtable LgcTbl = new Hashtable();

		public VerifySuperLogic(IDocument doc)
			: base(doc)
		{
			LgcTbl.Add("UploadLogic", new SetLogic(SetUplLgc));
			LgcTbl.Add("ComparesLogic", new SetLogic(SetCmpLgc));
			this.protocolMan = (IProtocolManager)doc.GetProperty("ProtocolManager");
			this.commuCommonLgc = new CommuCommonLogic(this.protocolMan);
		}

		public override bool AddLogic(string key, object o)
		{
			if (o == null || !LgcTbl.ContainsKey(key))
			{
				SetLastError(832);
				return false;
			}
			((SetLogic)LgcTbl[key])(o);
			return true;
		}

		public override bool CheckSetLogic()
		{
			if (uplLgc == null || cmpLgc == null)
			{
				SetLastError(836);
				return false;
			}
			return true;
		}

		public virtual void CancelProcess()
		{
			SetLastError(5447);
			commuCommonLgc.Cancel();
		}

		public virtual void ShutDownClearSendData()
		{
		}

		public virtual void ShutDownCancelProcess()
		{
			SetLastError(5447);
			commuCommonLgc.Cancel();
		}

		/// <summary>Verifies the data of a range against the document's DataManager.</summary>
		public virtual bool Verify(int range)
		{
			return Verify((DataManager)doc.GetProperty("DataManager"), GetDatas(range));
		}

		/// <summary>
		/// Uploads datas and compares the upload with dMan. True when the comparison ran; the
		/// differences are in GetVerifyResult(). A cancel returns false with Result Cancel.
		/// </summary>
		public virtual bool Verify(DataManager dMan, Data[] datas)
		{
			lastError = 0;
			retDialogResult = DialogResult.None;
			if (!uplLgc.Upload(datas))
			{
				lastError = uplLgc.LastError;
				retDialogResult = DialogResult.Abort;
				return false;
			}
			ArrayList uploaded;
			if (!RunUpload(out uploaded))
			{
				return false;
			}
			Cursor.Current = Cursors.WaitCursor;
			bool res = cmpLgc.Compares(dMan, uploaded);
			Cursor.Current = Cursors.Default;
			if (!res)
			{
				lastError = cmpLgc.LastError;
				retDialogResult = DialogResult.Abort;
				return false;
			}
			verifyResultList = cmpLgc.GetComparesResult();
			return true;
		}

		/// <summary>
		/// Shows the progress dialog of the upload started by uplLgc.Upload and hands back the
		/// uploaded values when it ended with OK.
		/// </summary>
		protected bool RunUpload(out ArrayList uploaded)
		{
			uploaded = null;
			ProgressDialog pd = uplLgc.GetDialog();
			pd.SetCancelLogic(this);
			retDialogResult = pd.ShowDialog(ErrorMessageManager.GetErrorMessageManager().OwnerWindow);
			uplLgc.ClearWriteMultiCommand();
			if (retDialogResult == DialogResult.OK)
			{
				uploaded = uplLgc.GetUploadData();
				return true;
			}
			if (retDialogResult == DialogResult.Abort)
			{
				lastError = uplLgc.LastError;
			}
			return false;
		}

		public virtual void ClearResult()
		{
			retDialogResult = DialogResult.None;
			verifyResultList = null;
		}

		/// <summary>The VerifyResultItem list of the last comparison.</summary>
		public virtual ArrayList GetVerifyResult()
		{
			return verifyResultList;
		}

		public DialogResult Result
		{
			get { return retDialogResult; }
		}

		private void SetUplLgc(object o)
		{
			this.uplLgc = (UploadLogic)o;
		}

		private void SetCmpLgc(object o)
		{
			this.cmpLgc = (ComparesLogic)o;
		}

		protected int GetLastError(int errorCode)
		{
			return errorCode + 0x18000000 + 0x04470000;
		}

		protected void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
