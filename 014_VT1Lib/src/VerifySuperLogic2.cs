/*
 * Adds a serial-number update step to VerifySuperLogic, run only when a verify finds no
 * differences. The constructor registers a "SerialLogic" setter in LgcTbl, and CheckSetLogic
 * rejects the setup with code 836 when that logic was never supplied. Verify uploads the data
 * behind a progress dialog and compares the upload with the document's DataManager. On a clean
 * result it updates the serial, clears the download-modify marks and the undo/redo buffer,
 * refreshes every view and marks the document synchronized. retDialogResult and lastError are
 * reset at each call and describe the outcome beside the returned bool.
 */
using System;
using System.Collections ;
using System.Windows.Forms ;

using MEXE02CommonLib ;
using VTCommonLib ;


namespace VT1Lib
{
    public class VerifySuperLogic2 : VerifySuperLogic
    {
        /// <summary>
        /// Filled only through the "SerialLogic" entry in LgcTbl; CheckSetLogic refuses the setup
        /// while it is null.
        /// </summary>
        protected SerialLogic serialLgc = null ;
        protected CommuFunctionUtil commuFunctionUtil = null ;

        public VerifySuperLogic2(IDocument doc) : base( doc )
        {
            this.LgcTbl.Add("SerialLogic",   new SetLogic(SetSerialLgc));  // シリアルNo更新ロジック
            
            commuFunctionUtil = new CommuFunctionUtil(doc);

        }
        public override bool CheckSetLogic()
        {
            if(this.serialLgc == null){
                this.SetLastError(836) ;
                return false ;
            }

            return base.CheckSetLogic();
        }

        public override bool Verify(DataManager dMan, Data[] datas)
        {
            this.lastError = 0 ;
            this.retDialogResult = DialogResult.None ;
            if(datas.Length == 0)
            {
                this.SetLastError(5646); //対象となる検証項目が存在しません
                this.retDialogResult = DialogResult.Abort;
                return false;
            }
            
            // Only the low 16 bits are compared, so 5646 matches whatever offset the upload logic
            // added above them.
            if(this.uplLgc.Upload(datas) == false)
            {
                // 対象となる検証項目が存在しないは、Verifyの失敗とは見做さない。
                if((uplLgc.LastError & 0xFFFF) == 5646){ //対象となる検証項目が存在しません
                  this.retDialogResult = DialogResult.OK; 
                  return true;
                }

                this.lastError = uplLgc.LastError ;
                this.retDialogResult = DialogResult.Abort;
                return false;
            }

            ProgressDialog pd = uplLgc.GetDialog();
            // The dialog gets this object as its cancel handler, and ShowDialog blocks until the
            // dialog closes, owned by the error manager's window.
            pd.SetCancelLogic(this);
            retDialogResult = pd.ShowDialog(MEXE02CommonLib.ErrorMessageManager.GetErrorMessageManager().OwnerWindow); ;

            // Runs for every dialog result, before any branch below returns.
            uplLgc.ClearWriteMultiCommand();
            
            if(this.retDialogResult == DialogResult.OK){
                ArrayList ary = uplLgc.GetUploadData();
                Cursor.Current = Cursors.WaitCursor;
                DataManager LdMan = (DataManager) doc.GetProperty("DataManager") ;
                
                if(this.cmpLgc.Compares(LdMan, ary) == false)
                {
                    this.lastError = cmpLgc.LastError ;
                    this.retDialogResult = DialogResult.Abort;
                    return false;
                }

                this.verifyResultList = cmpLgc.GetComparesResult();
            
                // An empty result list is the only path to a serial update and IsSynchro = true;
                // any entry leaves the document marked unsynchronized.
                if( verifyResultList.Count == 0){
                    if(serialLgc.UpdateSerial() == false){
                        this.lastError = serialLgc.LastError ;
                        return false;
                    }
                    
                    LdMan.ClearDownloadModify();

                    LdMan.ClearUndoRedoBuffer();
                    
                    if(this.commuFunctionUtil.UpdateAllView() == false)
                    {
                        this.lastError = commuFunctionUtil.LastError ;
                        Cursor.Current = Cursors.Default;
                        return false;
                    }
                  doc.IsSynchro = true;  
                  }
                else{
                  this.doc.IsSynchro = false;
                }

              Cursor.Current = Cursors.Default;  
            }
            else{
                // Cancel returns false with lastError still 0, and Abort reports the upload error.
                // Any other result falls through and returns true.
                if(retDialogResult == DialogResult.Cancel){
                    return false ;
                }
                else if(retDialogResult == DialogResult.Abort){
                    this.lastError = uplLgc.LastError ;
                    return false; 
                }
            }
                
            return true ;
        }

        private void SetSerialLgc(Object o)
        {
            this.serialLgc = (SerialLogic)o ;
        }

        /// <summary>
        /// Hides the base version with this class's offset; for example, 836 becomes 0x18000000 +
        /// 0x01430000 + 0x344 = 0x19430344.
        /// </summary>
        private new int GetLastError(int errorCode)
        {
            return errorCode + 0x18000000 + 0x01430000 ;
        }

        private new void SetLastError(int errorCode)
        {
            this.lastError = GetLastError(errorCode);
        }
    }
}
