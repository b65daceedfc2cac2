/*
 * Runs an upload of device data through a modal progress dialog and then writes the received
 * values into the document's DataManager. A parser hands in an UploadLogic through AddLogic and
 * then calls CheckSetLogic to confirm it arrived. UploadSuperLogicCore uses it to prepare the Data
 * of a range, shows the dialog with this object as its cancel handler, and maps the dialog's
 * result to success or failure. Cancel requests reach the shared CommuCommonLogic.
 */
using System;
using System.Windows.Forms;
using VTCommonLib;
using MEXE02CommonLib;
using System.Collections;

namespace VT1Lib
{
	public class UploadSuperLogicImpl : DataCommunicationSuperLogicImpl ,ICancelLogic
	{
		protected IProtocolManager protocolMan;
		protected UploadLogic uplLgc;
		protected CommuCommonLogic commuCommonLgc;
		protected DialogResult retDialogResult;

		//=============================================
		//		Delegate
		//=============================================
		protected delegate void ChkSysResultFunc();	//受信結果チェック関数
		/// <summary>
		/// Setter type for the dispatch table: AddLogic looks up one of these by key and passes it
		/// the supplied object.
		/// </summary>
		protected delegate void SetLogic( object o );
		//=============================================
		//		メンバ変数
		//=============================================
	    protected Hashtable LgcTbl = new Hashtable();

		public UploadSuperLogicImpl( IDocument doc ) 
			: base(doc)
		{
			// "UploadLogic" is the only key registered, so it is the one logic this class accepts.
			LgcTbl.Add( "UploadLogic",new SetLogic(SetUplLgc) );
			this.protocolMan = (IProtocolManager)doc.GetProperty("ProtocolManager");
			this.commuCommonLgc = new CommuCommonLogic(this.protocolMan);
		}
		public override bool AddLogic( string key , object o )
		{
			if( o == null )
			{
				SetLastError(832);
				return false;
			}
			((SetLogic)LgcTbl[key])( o );
			return true;
		}
		public override bool CheckSetLogic()
		{
			bool result = true;
			// UploadSuperLogicCore dereferences uplLgc directly, so this check has to pass before
			// an upload is run.
			if( uplLgc == null )
			{
				SetLastError(836);
				result = false;
			}
			return result;
		}
		public virtual void CancelProcess()
		{
			SetLastError( 5447 );	//キャンセルスルー
			commuCommonLgc.Cancel();
		}

		public virtual void ShutDownClearSendData()
		{	//受信で、Cancel押下以外で終了した時にキャンセルする
		}
		public virtual void ShutDownCancelProcess()
		{	//受信でCancel押下で終了した時にキャンセル
			SetLastError( 5447 );	//キャンセルスルー
			commuCommonLgc.Cancel();
		}
		/// <summary>
		/// Returns false on a preparation failure, a write failure, Cancel or Abort. Cancel leaves
		/// lastError at whatever CancelProcess set. Any other dialog result, such as None, returns
		/// true without storing data.
		/// </summary>
		public virtual bool UploadSuperLogicCore( int range )
		{
			lastError = 0;
			retDialogResult = DialogResult.None;
			Data[] editData = GetDatas( range );
			if( !uplLgc.Upload( editData ) )
			{
				lastError = uplLgc.LastError;
				return false;
			}

			ProgressDialog sendDlg = uplLgc.GetDialog();
			sendDlg.SetCancelLogic( this );	//Cancel動作の登録
			retDialogResult = sendDlg.ShowDialog(ErrorMessageManager.GetErrorMessageManager().OwnerWindow);
			// Runs after the dialog closes, whatever its result.
			uplLgc.ClearWriteMultiCommand();

			if( retDialogResult == DialogResult.OK )
			{
				//sendDataをdataに格納する
				System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
				foreach( Data data in editData )
					data.InitValue();
				ArrayList al = uplLgc.GetUploadData();
				DataManager docDataMan = ((DataManager)doc.GetProperty("DataManager"));
				if( !docDataMan.SetValue(al,"") )
				{
					lastError = docDataMan.LastError;
					return false;
				}
				// After a successful store, the download-modified marks for the range's ids are
				// cleared, and so is the undo/redo history, because the upload replaced the
				// values.
				docDataMan.ClearDownloadModify(GetGidList(range));
				docDataMan.ClearUndoRedoBuffer();
				System.Windows.Forms.Cursor.Current = Cursors.Default;
			}
			else if( retDialogResult == DialogResult.Cancel )
			{
				return false;
			}
			else if( retDialogResult == DialogResult.Abort )
			{
				lastError = uplLgc.LastError;
				return false;
			}
			return true;
		}

		/// <summary>
		/// Holds the last dialog result. It is None until a dialog closes and is reset at the start
		/// of each upload.
		/// </summary>
		public DialogResult Result
		{
			get{return this.retDialogResult;}
		}
		private void SetUplLgc( object o )
		{
			this.uplLgc = (UploadLogic)o;
		}
		private int GetLastError( int errorCode )
		{
			return errorCode + ( 24 << 24 ) + ( 144 << 16 );
		}
		private void SetLastError( int errorCode )
		{
			lastError = GetLastError(errorCode);
		}
	}
}
