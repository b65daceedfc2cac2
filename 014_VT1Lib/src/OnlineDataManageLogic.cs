/*
 * Moves edited parameter values between one online edit data manager and any number of offline
 * edit data managers, in both directions. A parser first supplies the online manager, each offline
 * manager with its GID list, and the UpdateLogic through AddLogic. Both reflection methods use all
 * three without checking for null, so all three must be set before either method runs.
 * Offline-to-online reflection pushes each offline manager's values for its GIDs into the online
 * store while IsWriteDisable is set. Online-to-offline reflection clears the online download marks
 * and pushes every online value to all offline views. A false result means failure, and LastError
 * then holds the code.
 */
using System.Collections;
using MEXE02CommonLib;
using VTCommonLib;
using System.Windows.Forms;

namespace VT1Lib
{
    //*******************************************************
    // *MODULE NAME:OnlineDataManageLogic
    // *source     :OnlineEditLogic.cs
    // *comment    :オンライン実行モードのデータ管理クラスです。
    //*******************************************************
    //***** GUIDからデータインスタンスを求める時には、DataManagerImpl.GetData()を        
    //***** 使用してください。　onlineMan.Data[gid]は使わないように。
    public class OnlineDataManageLogic
    {
        //==================
        //KEY object save関連
        //==================
        int lastError;

        /// <summary>
        /// Iteration over this Hashtable has no defined order, so the order in which offline
        /// managers are reflected is not fixed.
        /// </summary>
        Hashtable dataManTable = new Hashtable(); // <EditMemoryDataManagerImpl, ArrayList<int>>
        //******************update data
        EditDataManagerImpl onlineDataMan; // online表示画面のデータForm
        /// <summary>
        /// Set only through AddLogic, and both reflection methods call it directly.
        /// </summary>
        UpdateLogic updateLgc;

        //***************************
        //ロジック作成関数
        public OnlineDataManageLogic()
        {
        }
        //***************************
        //set data manager
        public virtual void SetOnlineDataMan(EditDataManagerImpl onlineDataMan)
        {
            this.onlineDataMan = onlineDataMan;
        }
        /// <summary>
        /// A manager that is already registered keeps its first GID list, and a repeated call is
        /// ignored without an error.
        /// </summary>
        public virtual void SetOfflineDataMan(EditDataManagerImpl offlineDataMan, ArrayList gidList)
        {
            if (!dataManTable.ContainsKey(offlineDataMan))
            {
                dataManTable.Add(offlineDataMan, gidList);
            }
        }
        //ダウンロード修飾が施されているかを検出。修飾がなければfalseを返す。
        public virtual bool CheckDownloaded()
        {
            // Stays false when the online GID list is empty or when no GID carries the mark. The
            // loop stops at the first marked GID.
            bool check = false;
            IDataManager dataMan = onlineDataMan.GetDataManager(); // データマネージャを取得
            foreach (int gid in onlineDataMan.GetGidList()) // GIDリストを取得
            {
                if (dataMan.IsDownloadModify(gid)) // ダウンロード修飾が施してあるのか 
                {
                    check = true; // 修飾があったらくらいにしておく
                    break;
                }
            }
            return check;
        }
        //***************************
        //反映処理        
        public virtual bool ReflectionOfflineData()
        {
            ArrayList dataItemList;
            OnlineDataManager onlineDataMan_DataManager;
            IViewManager viewMan;
            bool valid = true;
            lastError = 0;

            // The cast requires the online edit manager to wrap an OnlineDataManager, which is how
            // the edit data manager parser builds it.
            onlineDataMan_DataManager = (OnlineDataManager) this.onlineDataMan.GetDataManager();
            IDictionaryEnumerator e = dataManTable.GetEnumerator();
            while (e.MoveNext())
            {
                EditDataManagerImpl key = (EditDataManagerImpl)e.Key;
                ArrayList gidList = (ArrayList)e.Value;
                // Only the values for the GIDs registered with this offline manager are taken; for
                // example, a list {3, 5} yields the items for GIDs 3 and 5.
                dataItemList = key.GetValues(gidList);
                viewMan = this.onlineDataMan.ViewManager;
                //***************************
                //Offline → Onlineの反映時は上書きする値の重複チェックをしない
                //再度オンラインに上げてもデータを反映させるようにする
                onlineDataMan_DataManager.IsWriteDisable = true;   //オフライン→オンライン反映中は書き込みを行わない
                // A new one-element list is built on every pass, so each offline manager's values
                // go only to the online view.
                ArrayList viewManList = new ArrayList();
                viewManList.Add(viewMan);
                bool updated = updateLgc.Update(onlineDataMan_DataManager, dataItemList, viewManList);
                onlineDataMan_DataManager.IsWriteDisable = false;   //反映処理が終わったら、以後は通常通りの処理へ戻す
                //***************************

                if (!updated)
                {
                    // Only the last failing manager's error is kept, and valid becomes false if
                    // any manager fails.
                    valid = false;
                    this.lastError = updateLgc.LastError;
                }
            }
            // True only when every offline manager's update succeeded. With no offline managers
            // registered, it stays true and nothing is sent.
            return valid;
        }
        //***************************
        public virtual bool ReflectionOnlineData() // Online→Offline
        {
            ArrayList dataItemList;
            ArrayList gidList;
            DataManager dataMan = null;
            IViewManager viewMan;
            bool valid = true;
            lastError = 0;
            OnlineDataManager onlineDataMan_DataManager = (OnlineDataManager)this.onlineDataMan.GetDataManager();
            gidList = this.onlineDataMan.GetGidList(); // GIDリスト取得
            onlineDataMan_DataManager.ClearDownloadModify(gidList); // ダウンロード修飾を取る
            // The values are read after the download marks are cleared.
            dataItemList = this.onlineDataMan.GetValues();
            ArrayList viewManList = new ArrayList();

            IDictionaryEnumerator e = dataManTable.GetEnumerator();

            while (e.MoveNext())
            {
                EditDataManagerImpl key = (EditDataManagerImpl)e.Key;
                // dataMan is overwritten on every pass, so after the loop it holds the DataManager
                // of the last enumerated offline manager. The single update below goes through
                // that manager while reaching every collected view manager.
                dataMan = (DataManager)key.GetDataManager();
                viewMan = key.ViewManager;
                viewManList.Add(viewMan);
            }

            // With no offline managers, no update runs and dataMan stays null. The method then
            // returns true, having only cleared the marks.
            if (viewManList.Count != 0)
            {
                valid = updateLgc.Update(dataMan, dataItemList, viewManList);
                if (!valid)
                {
                    this.lastError = updateLgc.LastError;
                }
                dataMan.SetUndoBufferDownloadModify();    //UNDOバッファの初期化
                dataMan.SetRedoBufferDownloadModify();    //REDOバッファの初期化
            }
            return valid;
        }
        //***************************
        public virtual bool AddLogic(string key, object o)
        {
            // A null argument leaves any earlier UpdateLogic in place. The key is not used, and a
            // later successful call replaces the stored logic.
            if (o == null)
            {
                SetLastError(ErrorMessageManager.ERR_NULL_LOGIC);
                return false;
            }
            // The cast throws InvalidCastException for any object that is not an UpdateLogic.
            updateLgc = (UpdateLogic)o;
            return true;
        }
        //***************************
        //外部アクセスメソッド
        public int LastError
        {
            get { return lastError; }
        }
        //***************************
        //共通メソッド
        private int GetLastError(int errorCode)
        {
            // The module and logic-type offsets are added to the base code, so the same base error
            // gives a different final code in each class.
            return errorCode + (int)ModuleNumber.BROWSER + (int)LogicType.DMAN;
        }

        private void SetLastError(int errorCode)
        {
            this.lastError = GetLastError(errorCode);
        }
        //***************************
    }
}
