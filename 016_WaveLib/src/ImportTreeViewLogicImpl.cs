/*
 * Shows the imported contents of the group chosen in the list view as a tree. Initialize looks up
 * the selected group's path in the data manager's model table, fetches that path's table from
 * FavoriteManager, and turns nested hashtables into nodes recursively. Update rebuilds the tree in
 * the same way, so it can be called after the selection changes. Registry members accept calls
 * without work, keeping only the first item.
 */
using System;

using System.Collections;
using System.Windows.Forms;

using AxMSFlexGridLib;

using MEXE02CommonLib;

namespace WaveLib
{
	public class ImportTreeViewLogicImpl : IRegistryLogic, ILastError, IInitializeLogic, IUpdateLogic
	{
		private const int MEXERR_NOERROR = 0;
		private const int MEXERR_LEVEL_ERROR = 0x10000000;
		private const int MEXERR_FACILITY_MEXE02 = 0xCB0000;

		protected int lastError;
		protected RegistryItem regItem;
		protected WaveFavoriteImportExportDataManager dataMan;

		protected RegistryManager regMan = RegistryManager.GetRegistryManager();
		protected FavoriteManager favMan = FavoriteManager.GetFavoriteManager();

		public ImportTreeViewLogicImpl(WaveFavoriteImportExportDataManager dataMan)
		{
			this.dataMan = dataMan;
		}

		/// <summary>
		/// Adds one node per key in sorted order: a Hashtable value becomes a named child filled by
		/// recursion, and a string value becomes a leaf with an empty key and image index 1. For
		/// example {"b": "c", "a": {...}} gives the "a" subtree first and then the "b" leaf.
		/// </summary>
		private System.Windows.Forms.TreeNode treeViewAddItems(Hashtable table, System.Windows.Forms.TreeNode ParentNode)
		{
			ArrayList arrayList = new ArrayList();

			foreach (string dirName in table.Keys)
			{
				arrayList.Add(dirName);
			}

			// Sorting with the default comparer gives a stable display order, which hashtable key
			// order does not.
			arrayList.Sort();

			foreach (string key in arrayList)
			{
				// Null values match neither type check, so they add no node.
				if ((table[key] != null) && (table[key].GetType() == typeof(Hashtable)))
				{
					TreeNode newNode = new TreeNode(key);
					ParentNode.Nodes.Add(treeViewAddItems((Hashtable)table[key], newNode));
				}
				
				if ((table[key] != null) && (table[key].GetType() == typeof(string)))
				{
					ParentNode.Nodes.Add("", key, 1, 1);
				}
			}

			// Returns the same node it was given, now filled, which lets the caller add it in one
			// step.
			return ParentNode;
		}
		#region IInitializeLogic ÉÅÉìÉo

		public virtual bool Initialize(Control ctrl)
		{
			((TreeView)ctrl).Nodes.Clear();

			// With no group selected, the tree is left empty after the clear.
			if (dataMan.ListViewSelectedGroupName != "")
			{
				string groupPath = (string)dataMan.RegModelTable[dataMan.ListViewSelectedGroupName];
				
				// A group whose path is absent from the imported data also leaves the tree empty.
				if (favMan.ImportPathTable.ContainsKey(groupPath))
				{
					Hashtable groupTable = favMan.GetImportPathTable(groupPath);
					
					TreeNode rootNode = new TreeNode(dataMan.ListViewSelectedGroupName);
					treeViewAddItems(groupTable, rootNode);
					
					((TreeView)ctrl).Nodes.Add(rootNode);
					((TreeView)ctrl).ExpandAll();
				}
			}

			return true;
		}

		public virtual bool Finalize()
		{
			return true;
		}

		#endregion

		#region IRegistryLogic ÉÅÉìÉo

		public virtual bool AddRegistryItem(RegistryItem regItem)
		{
			if (this.regItem == null)
			{
				this.regItem = regItem;
			}

			return true;
		}

		public virtual bool ReadRegistry()
		{
			return true;
		}

		public virtual bool WriteRegistry()
		{
			lastError = MEXERR_NOERROR;

			return true;
		}

		#endregion

		#region IUpdateLogic ÉÅÉìÉo

		public virtual bool Update(object ctrl)
		{
			// Update does a full rebuild, discarding the existing nodes and expansion state.
			return Initialize((Control)ctrl);
		}

		#endregion

		public virtual int LastError
		{
			get { return lastError; }
		}

		private int GetLastError(int errorCode)
		{
			int lastError;

			lastError = errorCode + MEXERR_LEVEL_ERROR + MEXERR_FACILITY_MEXE02;

			return lastError;
		}

		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
