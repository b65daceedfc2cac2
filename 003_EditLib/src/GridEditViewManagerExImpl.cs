using System.Collections;

using MEXE02CommonLib;


namespace EditLib
{
	/// <summary>
	/// 複数パネル対応のグリッド編集ビューマネージャ(GridEditViewEx を生成する)。
	/// The grid panels of one document share an edit lock (GetMutex/ReleaseMutex), so only one panel
	/// edits or runs its functions at a time; after an edit ends, the other panels registered by
	/// InitializeAutoExecFunction run their grid functions again (RunOtherPanelFunction).
	/// </summary>
	public class GridEditViewManagerExImpl : GridEditViewManagerImpl, IGridEditViewMan
	{
		// document → panels registered for automatic execution (ArrayList of GridEditViewManagerExImpl)
		private static Hashtable autoExecPanels = new Hashtable();
		// document → panel holding the edit lock
		private static Hashtable mutexOwners = new Hashtable();

		// Functions a panel runs for the others: the one registered under the grid control's name.
		private const string GridControlName = "axMSFlexGrid1";

		public GridEditViewManagerExImpl(string viewManagerName,
			IViewManager topViewMan,
			GridEditViewResourceManager resMan,
			GridEditViewDataManager viewDataMan,
			IEditDataManager dataMan)
			: base(viewManagerName, topViewMan, resMan, viewDataMan, dataMan)
		{
		}

		protected override GridEditView CreateGridView()
		{
			return new GridEditViewEx(this, resMan, viewDataMan, dataMan);
		}

		#region IGridEditViewMan メンバ

		public virtual ICellInfo GetCellInfo(int col, int row)
		{
			return (ICellInfo)viewDataMan.GetCellObject(col, row);
		}

		public virtual IEditDataManager GetEditDataManager()
		{
			return dataMan;
		}

		public virtual IGridEditViewDataMan GetEditViewDataManager()
		{
			return viewDataMan as IGridEditViewDataMan;
		}

		public virtual void InitializeAutoExecFunction()
		{
			lock (autoExecPanels)
			{
				ArrayList panels = (ArrayList)autoExecPanels[doc];
				if (panels == null)
				{
					panels = new ArrayList();
					autoExecPanels[doc] = panels;
				}
				if (!panels.Contains(this))
				{
					panels.Add(this);
				}
			}
		}

		public virtual bool GetMutex()
		{
			lastError = 0;
			lock (mutexOwners)
			{
				object owner = mutexOwners[doc];
				if (owner != null && owner != this)
				{
					// 他のパネルが編集中・機能実行中
					SetLastError((int)EDIT_ERROR.USER_DISEBLE_EDITTING);
					return false;
				}
				mutexOwners[doc] = this;
				return true;
			}
		}

		public virtual void ReleaseMutex()
		{
			// Callers release even when GetMutex failed; only the owner's release counts.
			lock (mutexOwners)
			{
				if (mutexOwners[doc] == this)
				{
					mutexOwners.Remove(doc);
				}
			}
		}

		public virtual bool Paste(string[] setStr, int row, uint[] col, uint[] gidTbl)
		{
			lastError = 0;
			IGridEditViewDataMan gridViewDataMan = GetEditViewDataManager();
			if (gridViewDataMan == null || !gridViewDataMan.Paste(setStr, row, col, gidTbl, this))
			{
				lastError = viewDataMan.LastError;
				return false;
			}
			return true;
		}

		public virtual IViewManager TopViewManager
		{
			get { return topViewMan; }
		}

		#endregion

		/// <summary>
		/// 他のパネルのグリッド機能を実行する
		/// </summary>
		public virtual void RunOtherPanelFunction()
		{
			ArrayList panels;
			lock (autoExecPanels)
			{
				panels = (ArrayList)autoExecPanels[doc];
				if (panels == null)
				{
					return;
				}
				panels = (ArrayList)panels.Clone();
			}
			ArrayList keynameList = new ArrayList();
			keynameList.Add(GridControlName);
			foreach (GridEditViewManagerExImpl panel in panels)
			{
				if (panel != this && panel.view is GridEditViewEx)
				{
					((GridEditViewEx)panel.view).DoInnerFunction(keynameList);
				}
			}
		}

		private int GetLastError(int errorCode)
		{
			return errorCode + (int)LibraryCode.EDITLIB_DLL + (int)ClassCode.GRIDEDITVIEWMANAGEREXIMPL;
		}

		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
