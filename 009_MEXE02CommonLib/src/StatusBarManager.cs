/*
 * Process-wide manager for the application's status bar. The single instance returned by
 * GetStatusBarManager works on a static StatusBar, which SetStatusBar must supply before any
 * method that touches panels. Panel 0 serves as the online indicator: SetOnline writes a status
 * there only while it is empty and remembers an error code, SetOffline clears both, and
 * GetErrorCode reports the code only while the panel shows text. Update logic objects are
 * registered by panel name, and UpdateView runs them over the panels.
 */
namespace MEXE02CommonLib
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Windows.Forms;

    public class StatusBarManager : ILastError
    {
        /// <summary>
        /// Created when the type initializes; the private constructor keeps other code from making
        /// more instances.
        /// </summary>
        private static StatusBarManager singleton = new StatusBarManager();
        /// <summary>
        /// Static, so SetStatusBar replaces the bar for every caller. Until it is set, SetOnline,
        /// SetOffline, UpdateView and GetErrorCode throw NullReferenceException.
        /// </summary>
        private static StatusBar statusBar = null;
        protected int lastError = 0;
        private static ArrayList addPanelList = new ArrayList();
        private static string serialNoTitleStr = "";
        /// <summary>
        /// The error code given with the current online status; SetOffline resets it to 0.
        /// </summary>
        private int errorCode = 0;

        /// <summary>
        /// Maps a panel Name to its update logic. Each name may be registered once, and lookups are
        /// case-sensitive under the default string comparer.
        /// </summary>
        private Dictionary<string, IUpdateLogic> updateLgcTable = new Dictionary<string, IUpdateLogic>();

        private StatusBarManager()
        {

        }

        public int LastError
        {
            get
            {
                return lastError;
            }
        }

        private int GetLastError(int errorCode)
        {
            // Moves the code into this class's range, e.g. 480 becomes 0x3801E0.
            return (int)(errorCode + 0x380000);
        }

        /// <summary>
        /// エラーコードを保持する
        /// 他クラスから使用する場合はGetLastErrorを使用
        /// </summary>
        /// <param name="errorCode">errorCode.</param>
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }

        /// <summary>
        /// StatusBarManager を取得する
        /// </summary>
        /// <returns>The status bar manager.</returns>
        public static StatusBarManager GetStatusBarManager()
        {
            return singleton;
        }

        public void SetStatusBar(StatusBar statusbar)
        {
            StatusBarManager.statusBar = statusbar;
        }

        /// <summary>
        /// Onlineステータスのセット
        /// </summary>
        /// <returns> true:セットできた、 false:できなかった.</returns>
        /// <param name="status">タイトル名.</param>
        public bool SetOnline(string status, int errorCode)
        {
            lastError = 0;

            // A second SetOnline while panel 0 still shows text fails and reports the code stored
            // by the earlier call, not the new one. For example, going online with 5 and then
            // calling with 7 returns false with LastError 5.
            if (StatusBarManager.statusBar.Panels[(0)].Text == "")
            {
                StatusBarManager.statusBar.Panels[(0)].Text = status;
                this.errorCode = errorCode;
                return true;
            }
            else
            {
                lastError = this.errorCode;
                return false;
            }
        }

        /// <summary>
        /// Offlineステータスのセット
        /// </summary>
        public void SetOffline()
        {
            StatusBarManager.statusBar.Panels[0].Text = "";
            this.errorCode = 0;
        }

        /// <summary>
        /// ステータスパネルの追加
        /// </summary>
        public void AddPanel()
        {
            // いまは追加処理しない
        }

        /// <summary>
        /// ステータスパネルの削除
        /// </summary>
        public void RemoveAllPanel()
        {
            // いまは追加処理しない
        }


        /// <summary>
        /// Serial No. の表示
        /// </summary>
        /// <param name="serialNo">Serial no..</param>
        public void SetSerialNo(int serialNo)
        {
            // いまは追加処理しない
        }

        /// <summary>
        /// Serial No. の非表示
        /// </summary>
        public void ClearSerialNo()
        {
            // いまは追加処理しない
        }

        /// <summary>
        /// UpdateLogicの登録
        /// </summary>
        /// <param name="ctrlName">Control名.</param>
        /// <param name="updateLgc">Update logic.</param>
        public bool AddUpdateLogic(string ctrlName, IUpdateLogic updateLgc)
        {
            lastError = 0;

            // A duplicate control name is rejected with code 480, and the logic already registered
            // is kept.
            if (this.updateLgcTable.ContainsKey(ctrlName))
            {
                SetLastError(480);
                return false;
            }
            this.updateLgcTable.Add(ctrlName, updateLgc);
            return true;
        }

        /// <summary>
        /// Updateロジック計算とViewへの設定
        /// </summary>
        /// <returns>リターンコード(true：成功、false：失敗).</returns>
        public bool UpdateView()
        {
            lastError = 0;

            // Panels are updated in collection order, and the loop stops at the first failure.
            // Later panels are then left unupdated, and LastError holds the failing logic's code.
            foreach (StatusBarPanel panel in StatusBarManager.statusBar.Panels)
            {
                if (!DoUpdate(panel))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Statusパネルイベント
        /// ・名前の一致するUpdateを呼び出して、各Panelに表示
        /// </summary>
        /// <returns>リターンコード(true：成功、false：失敗)</returns>
        /// <param name="panel">ステータスのPanel</param>
        protected bool DoUpdate(StatusBarPanel panel)
        {
            // A panel with no registered logic, or with null registered for its name, counts as a
            // success.
            if (this.updateLgcTable.ContainsKey(panel.Name) && this.updateLgcTable[panel.Name] != null)
            {
                IUpdateLogic uLgc = this.updateLgcTable[panel.Name];
                if (!uLgc.Update(panel))
                {
                    lastError = uLgc.LastError;
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// エラーコードを取得する
        /// </summary>
        /// <returns>エラーコード</returns>
        public int GetErrorCode()
        {
            int retCode = 0;
            // Returns 0 whenever panel 0 is empty, whatever code is stored.
            if (StatusBarManager.statusBar.Panels[0].Text != "")
            {
                retCode = errorCode;
            }
            return retCode;
        }
    }
}
