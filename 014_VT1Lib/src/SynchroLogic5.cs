/*
 * Synchronisation logic that, before downloading a range, compares parameters and may check the
 * range's data for compatibility. A parameter mismatch is shown to the user, who can continue or
 * cancel. The data for a range come from the edit data managers listed for it through
 * AddEditManTable. The comparison and compatibility objects are set through LgcTbl entries bound
 * in the constructor. CheckSetLogic requires the comparison logic and at least one range, but the
 * compatibility check is optional.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Windows.Forms;
using VTCommonLib;
using MEXE02CommonLib;

namespace VT1Lib
{
    public class SynchroLogic5 : SynchroLogic3
    {
        /// <summary>
        /// パラメータ比較ロジック
        /// </summary>
        protected ParametersCompareLogicImpl paramCompLogic;

        /// <summary>
        /// 互換性チェック
        /// </summary>
        protected CompatibilityCheckLogicImpl compatibilityCheckLogic;

        /// <summary>
        /// 編集データマネージャーへのテーブル
        /// </summary>
        protected Hashtable editManTable = new Hashtable();

        public SynchroLogic5(IDocument doc)
            :base(doc)
        {
            // Each key binds a setter that casts the given object to its concrete type. An object
            // of a different type throws InvalidCastException.
            this.LgcTbl.Add("ParametersCompareLogic",
                new SynchroLogic3.SetLogic(this.SetParamCompLgc));

            this.LgcTbl.Add("CompatibilityCheckLogic",
                 new SynchroLogic3.SetLogic(this.SetCompatibilityCheckLgc));
        }

        #region abstract の定義
        public override bool AddLogic(string key, object o)
        {
            // An empty key or null object is refused here with 800, before the base class sees it.
            if (key.Equals("") || o == null) { this.SetLastError(800); return false; }

            return base.AddLogic(key, o);
        }
        public override bool CheckSetLogic()
        {
            // compatibilityCheckLogic is not required, and SynchroDownload skips that step when it
            // is null.
            if (this.paramCompLogic == null || this.editManTable.Count == 0) 
            { 
                this.SetLastError( 800 ); 
                return false; 
            }

            return base.CheckSetLogic();
        }
        #endregion

        #region メソッド
        public virtual bool AddEditManTable(string key, object o)
        {
            // Keys are range numbers as text. An empty key, a null value or a repeated key each
            // give 802. GetGidList later casts the value to string[].
            if( key.Equals( "" ) || o == null ) { this.SetLastError( 802 ); return false; }
            if( this.editManTable.ContainsKey( key ) ) { this.SetLastError( 802 ); return false; }
            this.editManTable.Add( key, o );

            return true;
        }
        #endregion

        #region override
        protected override bool SynchroDownload( int range )
        {
            //パラメーター不一致チェック
            if( !this.paramCompLogic.CompareParameters() )
            {
                // A false result with LastError 0 means the comparison ran and found differences.
                // A nonzero LastError means the comparison could not run, and the download stops
                // without asking the user.
                if (this.paramCompLogic.LastError != 0)
                {
                    this.lastError = this.paramCompLogic.LastError;
                    return false;
                }
                string msg = this.paramCompLogic.ResultMassage;
                // Message 5590 asks Yes or No and shows the comparison result text. No cancels
                // with 5441, and Yes continues to the download.
                if (this.errMesManager.SetError(5590, MessageBoxButtons.YesNo, msg) == DialogResult.No)
                {
                    this.SetLastError(5441);
                    return false;
                }
            }

            //Data配列を取得する
            VTCommonLib.Data[] datas = this.GetDatas( range );

            //互換性チェック
            if (this.compatibilityCheckLogic != null)
            {
                // The check receives the range's items by ref and may replace the array. The
                // download below works from the range number.
                if (!this.compatibilityCheckLogic.CompatibilityCheck(ref datas))
                {
                    this.lastError = this.compatibilityCheckLogic.LastError;
                    return false;
                }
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

                // Below 5 every item is taken; from 5 up only changed items are. For example,
                // range 1 collects all items and range 7 only those with DownloadModifyFlag.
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
            // The lookup key is range.ToString(), so range 3 reads the entry stored under "3".
            string[] editManProps = (string[])this.editManTable[range.ToString()];

            foreach( string editManKeyName in editManProps )
            {
                MEXE02CommonLib.IEditDataManager editMan =
                    ( MEXE02CommonLib.IEditDataManager )this.doc.GetProperty( editManKeyName );
                // Names that resolve to no property are skipped, and duplicate GIDs across
                // managers are kept.
                if (editMan != null)
                {
                    ArrayList editManGids = editMan.GetGidList();
                    Gids.AddRange(editManGids);
                }
            }

            return Gids;
        }

        protected virtual void SetParamCompLgc(Object o)
        {
            // パラメーター比較
            this.paramCompLogic = (ParametersCompareLogicImpl)o;
        }

        protected virtual void SetCompatibilityCheckLgc(Object o)
        {
            // 互換性チェック
            this.compatibilityCheckLogic = (CompatibilityCheckLogicImpl)o;
        }
        #endregion

        #region エラー
        /// <summary>
        /// Example: 5441 becomes 0x1A6A0000 + 0x1541 = 0x1A6A1541.
        /// </summary>
        private int GetLastError(int errorCode) { return (errorCode + 0x18000000 + 0x26A0000); }

        private void SetLastError(int errorCode) { this.lastError = this.GetLastError(errorCode); }
        #endregion
    }
}
