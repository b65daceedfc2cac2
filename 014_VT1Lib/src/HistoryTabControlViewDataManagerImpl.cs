/*
 * Keeps, for each control name, the logic that initializes that control. It also keeps two named
 * tables of history data, code items and history info, which callers store and read back by name.
 * InitializeView finds the logic registered for a control and passes it the selected row when the
 * logic supports that. It then runs the logic and, on failure, copies the logic's error code.
 */
namespace VT1Lib
{
    using System;
    using System.Diagnostics;              // Debug..
    using System.Collections;
    using System.Windows.Forms;
    using MEXE02CommonLib;

    /// <summary>
    /// <br>Class Name   : VT1Lib.HistoryTabControlViewDataManagerImpl</br>
    /// <br>Note         : VT1Lib.HistoryTabControlViewDataManagerImpl[柔軟性テンプレート]</br>
    /// <br>Date         : 2007.***</br>
    /// </summary>
    public class HistoryTabControlViewDataManagerImpl : HistoryViewDataManager, IViewDataManager3
    {
        #region Private members 

        /// <summary>
        /// codeio用データテーブル
        /// </summary>
        protected Hashtable historyCodeItemTblTbl = new Hashtable();
        protected Hashtable girdInfo = new Hashtable();
        protected Hashtable historyInfoTbl = new Hashtable();

        #endregion
        #region Constructors

        public HistoryTabControlViewDataManagerImpl(CmdDataManagerImpl dataMan)
            : base(dataMan)
        {
        }

        #endregion
        #region IViewDataManager3 methods

        /// <summary>
        /// ViewDataManagerの初期化
        /// </summary>
        /// <param name="ctrl"> コントロール </param>
        /// <param name="selectRow">選択行</param>
        /// <returns></returns>
        public virtual bool InitializeView(Control ctrl, int selectRow)
        {
            // Cleared first, so a successful call leaves no error code from an earlier call.
            this.lastError = 0;
            IInitializeLogic initializeLgc = (IInitializeLogic)this.initializeLgcTable[ctrl.Name];
            // When no logic is registered under the control's name, the call fails with local code
            // 486, offset by SetLastError.
            if (initializeLgc == null)
            {
                this.SetLastError(486);
                return false;
            }

            // 選択行をコントロールにセット
            if (initializeLgc is IGridWith)
            {
                ((IGridWith)initializeLgc).SetSelectedRow(selectRow);
            }

            // Initialize runs only after any selected row has been handed over. On failure the
            // logic's own LastError is copied unchanged, which is why the logic is cast to
            // ILastError.
            if (initializeLgc.Initialize(ctrl) != true)
            {
                this.lastError = ((ILastError)initializeLgc).LastError;
                return false;
            }
            return true;
        }

        public virtual bool AddHistoryCodeItem(string name,Hashtable historyCodeItem)
        {
            // A name already present is refused with false and the first table stays stored.
            // lastError is not touched.
            if (this.historyCodeItemTblTbl.Contains(name))
            {
                return false;
            }
            this.historyCodeItemTblTbl.Add(name,historyCodeItem);
            return true;
        }
        public virtual bool AddHistoryInfo(string name, Hashtable historyInfo)
        {
            // Same rule as AddHistoryCodeItem: the first table stored under a name is kept.
            if (this.historyInfoTbl.Contains(name))
            {
                return false;
            }
            this.historyInfoTbl.Add(name, historyInfo);
            return true;
        }

        /// <summary>
        /// An unknown key gives null, because the Hashtable indexer returns null for a missing key.
        /// </summary>
        public virtual Hashtable GetHistoryCodeItemTbl(string keyname)
        {
            return ((Hashtable)(this.historyCodeItemTblTbl[keyname]));
        }
        public virtual Hashtable GetHistoryInfo(string keyname)
        {
            return ((Hashtable)this.historyInfoTbl[keyname]);
        }
        #endregion

        #region LastError Members

        /// <summary>
        /// 指定のエラーコードをMEXEのエラーに変更します
        /// </summary>
        private int GetLastError(int errorCode)
        {
            // Adds the local code to two fixed constants. For example, 486 becomes 486 + 402653184
            // + 58851328.
            return (errorCode + 402653184 + 58851328);
        }
        /// <summary>
        /// MEXEエラーコードをセットします
        /// </summary>
        /// <param name="errorCode"></param>
        private void SetLastError(int errorCode)
        {
            this.lastError = this.GetLastError(errorCode);
        }

        #endregion

    }
}
