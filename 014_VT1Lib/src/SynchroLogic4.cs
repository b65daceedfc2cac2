/*
 * Synchronisation logic that, before downloading a range, collects the data items of that range
 * and runs a compatibility check on them. A range's items come from the edit data managers whose
 * property names were stored for it with AddEditManTable. The compatibility check object is set
 * through the "CompatibilityCheckLogic" entry in LgcTbl. CheckSetLogic fails until both are
 * present, then defers to the base class.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Windows.Forms;
using VTCommonLib;
using MEXE02CommonLib;

namespace VT1Lib
{
    public class SynchroLogic4 : SynchroLogic1
    {
        /// <summary>
        /// 互換性チェック
        /// </summary>
        protected CompatibilityCheckLogicImpl compatibilityCheckLogic;

        /// <summary>
        /// 編集データマネージャーへのテーブル
        /// </summary>
        protected Hashtable editManTable = new Hashtable();

        public SynchroLogic4(IDocument doc)
            :base(doc)
        {
            // Binds the key to SetCompatibilityCheckLgc, which casts the given object to
            // CompatibilityCheckLogicImpl. An object of another type throws InvalidCastException.
            this.LgcTbl.Add("CompatibilityCheckLogic",
                 new SynchroLogic.SetLogic(this.SetCompatibilityCheckLgc));
        }

        #region abstract の定義
        public override bool CheckSetLogic()
        {
            // Both requirements share error 800, so the code alone does not show which one was
            // missing.
            if (this.editManTable.Count == 0 || this.compatibilityCheckLogic == null) 
            { 
                this.SetLastError( 800 ); 
                return false; 
            }

            return base.CheckSetLogic();
        }
        #endregion

        #region メソッド
        /// <summary>
        /// Keys are range numbers as text, for example "3". An empty key, a null value or a key
        /// already present each give 802, so each range can be defined only once. GetGidList later
        /// casts the value to string[].
        /// </summary>
        public virtual bool AddEditManTable(string key, object o)
        {
            if( key.Equals( "" ) || o == null ) { this.SetLastError( 802 ); return false; }
            if( this.editManTable.ContainsKey( key ) ) { this.SetLastError( 802 ); return false; }
            this.editManTable.Add( key, o );

            return true;
        }
        #endregion

        #region override
        protected override bool SynchroDownload( int range )
        {
            
            //Data配列を取得する
            VTCommonLib.Data[] datas = this.GetDatas( range );

            //互換性チェック
            if (!this.compatibilityCheckLogic.CompatibilityCheck(ref datas))
            {
                this.lastError = this.compatibilityCheckLogic.LastError;
                return false;
            }

            //ダウンロードする
            if( !this.downSpLgc.DownloadSuperLogicCore( range ) )
            { this.lastError = this.downSpLgc.LastError; return false; }
            
            //ダウンロード終了
            ((DataManager)this.doc.GetProperty("DataManager")).ClearDownloadModify();
            this.doc.IsSynchro = true;

            //表示更新
            if (!this.commuFunctionUtil.UpdateAllView())
            {
                this.lastError = this.commuFunctionUtil.LastError;
                return false;
            }
            
            // No error code is set here, and a false result is returned as is.
            if( !this.DriverRebootCheck() ) 
            { 
                return false; 
            }

            return true;
        }
        #endregion

        #region メソッド
        protected virtual VTCommonLib.Data[] GetDatas(int range)
        {
            ArrayList Gids = this.GetGidList(range);
            DataManager dataMan = 
                (DataManager)this.doc.GetProperty("DataManager");
            ArrayList list = new ArrayList();

            foreach (int gid in Gids)
            {
                VTCommonLib.Data dat = dataMan.GetData(gid);

                // Ranges below 5 take every item, while range 5 and above take only items with
                // DownloadModifyFlag. For example, range 2 collects all items and range 6 only the
                // changed ones.
                if (dat.DownloadModifyFlag || range < 5)
                {
                    list.Add(dat.Clone());
                }
            }

            VTCommonLib.Data[] datas = new Data[list.Count];
            list.CopyTo(datas);

            return datas;
        }

        protected virtual ArrayList GetGidList(int range)
        {
            ArrayList Gids = new ArrayList();
            // The lookup key is range.ToString(), so range 4 reads the entry stored as "4". A key
            // written as "04" would not match.
            string[] editManProps = (string[])this.editManTable[range.ToString()];

            foreach( string editManKeyName in editManProps )
            {
                MEXE02CommonLib.IEditDataManager editMan =
                    ( MEXE02CommonLib.IEditDataManager )this.doc.GetProperty( editManKeyName );
                // Names that resolve to no property are skipped. GIDs from several managers are
                // appended without removing duplicates.
                if (editMan != null)
                {
                    ArrayList editManGids = editMan.GetGidList();
                    Gids.AddRange(editManGids);
                }
            }

            return Gids;
        }

        protected virtual void SetCompatibilityCheckLgc(Object o)
        {
            // 互換性チェック
            this.compatibilityCheckLogic = (CompatibilityCheckLogicImpl)o;
        }
        #endregion

        #region エラー
        /// <summary>
        /// Example: 800 becomes 0x1A5B0000 + 0x320 = 0x1A5B0320.
        /// </summary>
        private int GetLastError(int errorCode) { return (errorCode + 0x18000000 + 0x25B0000); }

        private void SetLastError(int errorCode) { this.lastError = this.GetLastError(errorCode); }
        #endregion
    }
}
