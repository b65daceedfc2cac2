/*
 * Collects per-control resources keyed by name, and applies changed data items to a data manager
 * before refreshing views. Update keeps only the items whose value differs from the data manager's
 * current value and writes them along with the names of every view manager. It then clears the
 * download-modify state for those gids and asks each view manager to redraw. Failures leave an
 * offset code in lastError, or a code copied from the failing data manager or view manager.
 */
using System;
using System.Collections;
using MEXE02CommonLib;
using VTCommonLib;

namespace VT1Lib
{
	/// <summary>
	/// 画面データ変更時の更新ロジッククラスです
	/// </summary>
	public class UpdateLogic : IResourceData, ILastError
	{
        private int lastError;
        /// <summary>
        /// Keys are control names and values are the resources stored by AddResource.
        /// </summary>
        Hashtable resourceTable = new Hashtable();

        /// <summary>
        /// 変更した画面のリソースをSettingします
        /// </summary>
        /// <param name="controlName"></param>
        /// <param name="resource"></param>
        /// <returns></returns>
        public bool AddResource(string controlName, object resource)
        {
            // An empty name or a null resource records parameter error 833 through the offset in
            // GetLastError, and nothing is stored.
            if (controlName.Equals("") || resource == null)
            {
                SetLastError(833); // error:パラメータ Error
                return false;
            }
            // A name that is already present is rejected instead of overwritten, so the first
            // resource for a control stays in the table.
            if (resourceTable.ContainsKey(controlName))
            {
                SetLastError(302); // error:バッファ Over Flow
                return false;
            }
            resourceTable.Add(controlName, resource);
            return true;
        }

        /// <summary>
        /// 最終エラー
        /// </summary>
        public int LastError
        {
            get { return lastError; }
        }

        /// <summary>
        /// 更新処理
        /// </summary>
        /// <param name="dMan"></param>
        /// <returns></returns>
        public bool Update(IDataManager dMan, ArrayList dataList, ArrayList viewManList)
        {
            try
            {
                ArrayList gidList = new ArrayList();

                bool result = true;
                // Reset so that a successful run reports 0.
                lastError = 0;

                // update all view
                ArrayList mast = new ArrayList();
                // The names of all view managers, in list order, are handed to SetValue along with
                // the changed items.
                foreach (IViewManager vMan in viewManList)
                {
                    mast.Add(vMan.ViewManagerName);
                }

                ArrayList tempDataList = new ArrayList();
                // Items whose value equals the current one are dropped, so they are neither
                // written nor cleared below.
                foreach(DataItem di in dataList)
                {
                    if(dMan.GetValue(di.Gid)!=di.Val)
                    {
                        tempDataList.Add(di);
                    }
                }
                
                result = dMan.SetValue(tempDataList, mast); //SetValueでチェックされるItemのみ更新する
                if (!result)
                {
                    // The data manager must implement ILastError; if it does not, the cast throws
                    // and the catch records error 417 instead.
                    lastError = ((ILastError)dMan).LastError;
                    return result;
                }
                foreach (DataItem di in tempDataList)
                {
                    int gid = di.Gid;
                    gidList.Add(gid);
                }
                
                // Only gids that were actually written are passed, so untouched items keep their
                // modify state.
                dMan.ClearDownloadModify(gidList);

                // Views are updated in list order, and the first failure stops the loop, so later
                // views are not redrawn and false is returned.
                foreach (IViewManager vMan in viewManList)
                {
                    result = vMan.UpdateView();
                    if (!result)
                    {
                        lastError = ((ILastError)vMan).LastError;
                        break;
                    }
                }
                return result;
            }
            catch
            {
                // Any exception thrown above, including a bad cast of a list element, ends here.
                SetLastError(417); // error:不明なエラー
                return false;
            }
        }

        #region LastError関連
        private int GetLastError(int errorCode)
        {
            // Adds a fixed offset to the local code, for example 833 becomes 833 + 402653184 +
            // 9043968 = 411697985.
            return (errorCode + 402653184 + 9043968);
        }

        private void SetLastError(int errorCode)
        {
            this.lastError = GetLastError(errorCode);
        }
        #endregion
    }
}
