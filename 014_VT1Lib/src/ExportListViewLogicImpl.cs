/*
 * Fills a ListView with the distinct device keys of every table in the data manager's export
 * monitor list, and checks every item when the check flag is set. Finalize and Update do nothing
 * and report success.
 */
using System.Collections;
using System.Windows.Forms;

using MEXE02CommonLib;
using VTCommonLib;

namespace VT1Lib
{
    public class ExportListViewLogicImpl : IInitializeLogic, ILastError, IUpdateLogic
    {
        protected int lastError;
        // プロパティ
        public int LastError { get { return lastError; } }
        protected RegistryItem regItem;
        protected MonitorInformationExportDataManager dataMan;

        /// <summary>
        /// Read by the next Initialize call; CheckList lets callers change it after construction.
        /// </summary>
        public bool checkFlg;
        public bool CheckList
        {
            set
            {
                checkFlg = value;
            }
        }
        
        // コンストラクタ
        public ExportListViewLogicImpl(MonitorInformationExportDataManager dataMan, bool checkFlg)
        {
            this.dataMan = dataMan;
            this.checkFlg = checkFlg;
        }

        // 実行モジュール
        public virtual bool Initialize(Control ctrl)
        {
            // Throws InvalidCastException if the control is not a ListView.
            ListView listview = (ListView)ctrl;
            // コントロール参照
            listview.Items.Clear();

            //データソースから情報を取得
            Hashtable monitorListTable = dataMan.ExportMonitorListTable;
            // The outer table is read with the keys "0", "1" and so on up to its count, so it must
            // hold consecutive decimal string keys; a gap yields a null device table.
            for (int i = 0; i < monitorListTable.Count; i++)
            {
                Hashtable deviceTable = (Hashtable)monitorListTable[i.ToString()];
                foreach (string key in deviceTable.Keys)
                {
                    // The key serves as both item name and text, so a device key present in
                    // several tables is listed once, at its first position.
                    if (!listview.Items.ContainsKey(key))
                    {
                        listview.Items.Add(key, key, "");
                    }
                }
            }
            // 出力情報抽出の場合
            if((checkFlg) && (listview.Items.Count != 0))
            {
                for (int i = 0; i < listview.Items.Count; i++)
                {
                    listview.Items[i].Checked = true;
                }
            }
            return true;
        }

        // 後処理モジュール
        public virtual bool Finalize()
        {
            
            return true;
        }

        public bool Update(object ctrl)
        {
            return true;
        }

        #region "Error管理"
        private int GetLastError(int errorCode)
        {
            // e.g. code 1 gives 0x58110001.
            int level = 0x58000000;

            return (errorCode + level + 0x110000);
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
        #endregion
    }
}
