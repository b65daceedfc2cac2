/*
 * Shows, in a TreeView, the favorite path table of the group selected in the export list view.
 * Initialize clears the tree and maps ListViewSelectedGroupName through RegModelTable to a group
 * name. If FavoriteManager has that group, it builds one root node named after the selection,
 * fills it from the group's path table with treeViewAddItems, and expands everything. Update
 * reruns Initialize, so each call follows the data manager's current selection.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Xml.Serialization;
using MEXE02CommonLib;

namespace WaveLib
{
    public class ExportTreeViewLogicImpl : IRegistryLogic, ILastError, IInitializeLogic, IUpdateLogic
    {

        protected RegistryManager regMan = RegistryManager.GetRegistryManager();

        protected FavoriteManager favMan = FavoriteManager.GetFavoriteManager();

        protected RegistryItem regItem;

        protected WaveFavoriteImportExportDataManager dataMan;

        private int lastError;

        public ExportTreeViewLogicImpl(WaveFavoriteImportExportDataManager dataMan)
        {
            this.dataMan = dataMan;
        }

        /// <summary>
        /// Recursively turns a nested Hashtable into tree nodes. A Hashtable value becomes a child
        /// node filled by the recursive call, and a string value becomes a leaf labelled with its
        /// key. Null values and values of any other type are skipped. The same ParentNode passed in
        /// is returned.
        /// </summary>
        private TreeNode treeViewAddItems(Hashtable table, TreeNode ParentNode)
        {
            ArrayList arrayLists = new ArrayList();
            foreach (var key in table.Keys)
            {
                arrayLists.Add(key);
            }
            // Keys are sorted so siblings appear in order. ArrayList.Sort uses the default
            // comparer, so all keys must be comparable with each other (for example, all strings)
            // or it throws.
            arrayLists.Sort();
            foreach (var str in (IEnumerable)arrayLists)
            {
                if (table[str] != null && table[str].GetType() == typeof(Hashtable))
                {
                    TreeNode treeNode = new TreeNode((string)str);
                    ParentNode.Nodes.Add(this.treeViewAddItems((Hashtable)table[str], treeNode));
                }
                if (table[str] != null && table[str].GetType() == typeof(string))
                {
                    // A leaf gets an empty node key and image index 1 for both normal and selected
                    // states. The value string itself is not displayed.
                    ParentNode.Nodes.Add("", (string)str, 1, 1);
                }
            }
            return ParentNode;
        }

        public bool Initialize(Control ctrl)
        {
            ((TreeView)ctrl).Nodes.Clear();
            // An empty selection leaves the tree blank after the Clear.
            if (this.dataMan.ListViewSelectedGroupName != "")
            {
                // RegModelTable maps the list item text to a group name. A selection absent from
                // the table yields null here.
                var regModelTable = (string)this.dataMan.RegModelTable[this.dataMan.ListViewSelectedGroupName];
                if (this.favMan.CheckGroupExist((string)regModelTable))
                {
                    var pathTable = this.favMan.GetPathTable(regModelTable);
                    TreeNode treeNode = new TreeNode((string)this.dataMan.ListViewSelectedGroupName);
                    this.treeViewAddItems(pathTable, treeNode);
                    ((TreeView)ctrl).Nodes.Add(treeNode);
                    ((TreeView)ctrl).ExpandAll();
                }
            }
            return true;
        }

        public bool Finalize()
        {
            return true;
        }

        public bool AddRegistryItem(RegistryItem regItem)
        {
            if (this.regItem == null)
            {
                this.regItem = regItem;
            }
            return true;
        }

        public bool ReadRegistry()
        {
            return true;
        }

        public bool WriteRegistry()
        {
            this.lastError = 0;
            return true;
        }

        public bool Update(object ctrl)
        {
            return this.Initialize((Control)ctrl);
        }

        public virtual int LastError
        {
            get
            {
                return lastError;
            }
        }

        /// <summary>
        /// For example, 290 gives 290 + 268435456 + 14090240 = 282525986.
        /// </summary>
        private int GetLastError(int errorCode)
        {
            return errorCode + 268435456 + 14090240;
        }

        private void SetLastError(int errorCode)
        {
            this.lastError = this.GetLastError(errorCode);
        }
    }
}
