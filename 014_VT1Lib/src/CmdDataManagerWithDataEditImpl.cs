using System;
using System.Collections;

namespace VT1Lib
{
	/// <summary>
	/// DataManagerの値操作を行うクラス（編集機能付き）
	/// </summary>
	public class CmdDataManagerWithDataEditImpl : CmdDataManagerImpl, MEXE02CommonLib.IEditDataManager2
	{
		/// <summary>
		/// データ管理
		/// </summary>
		protected VTCommonLib.IDataManager dMan;

		/// <summary>
		/// 編集用ビューマネージャ
		/// </summary>
		protected string editViewManagerName;

		/// <summary>
		/// GIDリスト
		/// </summary>
		protected ArrayList gidList = new ArrayList();

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="doc"></param>
		/// <param name="dMan"></param>
		public CmdDataManagerWithDataEditImpl(MEXE02CommonLib.IDocument doc, VTCommonLib.IDataManager dMan)
			: base(doc)
		{
			// Data is read and written through this manager; this class only adds the view name
			// and the list of GIDs.
			this.dMan = dMan;
		}

		/// <summary>
		/// GID一覧の取得
		/// </summary>
		/// <returns></returns>
		public virtual ArrayList GetGidList()
		{
			// Returns the internal list itself, so changes made by the caller affect GetValues().
			return this.gidList;
		}

		/// <summary>
		/// データを取得する
		/// </summary>
		/// <param name="gid"></param>
		/// <returns></returns>
		public virtual int GetValue(int gid)
		{
			return dMan.GetValue(gid);
		}

		/// <summary>
		/// GIDリストに格納されている値をすべて取得する
		/// </summary>
		/// <returns></returns>
		public virtual ArrayList GetValues()
		{
			ArrayList resultList = new ArrayList();
			// Items keep the order in which GIDs were added by SetGid, one DataItem per GID.
			foreach (int gid in gidList)
			{
				int value = GetValue(gid);
				MEXE02CommonLib.DataItem item = new MEXE02CommonLib.DataItem();
				item.Gid = gid;
				item.Val = value;
				resultList.Add(item);
			}
			return resultList;
		}

		/// <summary>
		/// 複数のデータを取得する
		/// </summary>
		/// <param name="gids"></param>
		/// <returns></returns>
		public virtual ArrayList GetValues(ArrayList gids)
		{
			ArrayList resultList = new ArrayList();
			foreach (int gid in gids)
			{
				int value = GetValue(gid);
				MEXE02CommonLib.DataItem item = new MEXE02CommonLib.DataItem();
				item.Gid = gid;
				item.Val = value;
				resultList.Add(item);
			}
			return resultList;
		}

		/// <summary>
		/// 値を初期化する
		/// </summary>
		/// <param name="gidList"></param>
		public virtual void InitializeValue(ArrayList gidList)
		{
			ArrayList viewNameList = new ArrayList();
			// Only the edit view is cleared and refreshed.
			viewNameList.Add(this.editViewManagerName);

			dMan.DataClear(gidList, viewNameList);

			// 各ビューマネージャの更新
			foreach (string viewManName in viewNameList)
			{
				MEXE02CommonLib.IViewManager viewMan = doc.GetViewManager(viewManName);
				// A view name that is not found is skipped without an error.
				if (viewMan != null)
				{
					if (!viewMan.UpdateView())
					{
						// Stops at the first failing view update and keeps that view's error code.
						lastError = ((MEXE02CommonLib.ILastError)viewMan).LastError;
						return;
					}
				}
			}

		}

		/// <summary>
		/// ダウンロードが未実行かどうかを返す
		/// </summary>
		/// <param name="gid"></param>
		/// <returns></returns>
		public virtual bool IsDownloadModify(int gid)
		{
			return dMan.IsDownloadModify(gid);
		}

		/// <summary>
		/// GIDをリストに格納する
		/// </summary>
		/// <param name="gid"></param>
		/// <returns></returns>
		public virtual bool SetGid(int gid)
		{
			// Duplicate GIDs are rejected, so each GID appears only once in GetValues().
			if (gidList.Contains(gid))
				return false;
			gidList.Add(gid);
			return true;
		}

		/// <summary>
		/// データを設定する
		/// </summary>
		/// <param name="gid"></param>
		/// <param name="val"></param>
		/// <returns></returns>
		public virtual bool SetValue(int gid, int val)
		{
			// The error is reset so that a successful call leaves lastError at 0.
			lastError = 0;
			MEXE02CommonLib.DataItem di = new MEXE02CommonLib.DataItem();
			ArrayList list = new ArrayList();
			di.Gid = gid;
			di.Val = val;
			list.Add(di);
			// A single value is wrapped in a one-item list so that both overloads use the same
			// dMan.SetValue path.
			bool result = dMan.SetValue(list, editViewManagerName);
			if (!result)
			{
				lastError = ((MEXE02CommonLib.ILastError)dMan).LastError;
			}
			return result;
		}

		/// <summary>
		/// データを設定する
		/// </summary>
		/// <param name="dataItemList"></param>
		/// <returns></returns>
		public virtual bool SetValue(ArrayList dataItemList)
		{
			lastError = 0;
			bool result = dMan.SetValue(dataItemList, editViewManagerName);
			if (!result)
			{
				lastError = ((MEXE02CommonLib.ILastError)dMan).LastError;
			}
			return result;
		}

		/// <summary>
		/// 編集用ビューマネージャの値を更新する
		/// </summary>
		/// <returns></returns>
		public virtual bool UpdateEditView()
		{
			// Throws if no view manager exists for editViewManagerName, unlike InitializeValue,
			// which skips missing views.
			return (doc.GetViewManager(editViewManagerName).UpdateView());
		}

		/// <summary>
		/// ダウンロード済みフラグをクリアする
		/// </summary>
		/// <param name="gidList"></param>
		public virtual void ClearDownloadModify(ArrayList gidList)
		{
			dMan.ClearDownloadModify(gidList);
		}

		/// <summary>
		/// 取り消し、やり直しバッファをクリアする
		/// </summary>
		public virtual void ClearUndoRedoBuffer()
		{
			dMan.ClearUndoRedoBuffer();
		}

		/// <summary>
		/// ダウンロード未反映フラグが存在するかどうかを取得する
		/// </summary>
		/// <returns></returns>
		public virtual bool IsDownloadModify()
		{
			bool existsModify = false;
			// Only a concrete DataManager can answer for all GIDs; any other implementation gives
			// false.
			if (dMan is DataManager)
			{
				existsModify = ((DataManager)dMan).IsDownloadModify();
			}
			return existsModify;
		}

		/// <summary>
		/// 編集用ビューマネージャ名
		/// </summary>
		public virtual string EditViewManagerName
		{
			get { return this.editViewManagerName; }
			set { this.editViewManagerName = value; }
		}

		/// <summary>
		/// VTCommonLib.IDataManagerを返す
		/// </summary>
		/// <returns></returns>
		public virtual VTCommonLib.IDataManager GetDataManager()
		{
			return this.dMan;
		}
		/// <summary>
		/// エラーコードをセットする
		/// </summary>
		/// <param name="errorCode"></param>
		/// <returns></returns>
		private int GetLastError(int errorCode)
		{
			// Error offset for this class.
			return (errorCode + 402653184 + 37224448);
		}

		/// <summary>
		/// エラーコードをセットする
		/// </summary>
		/// <param name="errorCode"></param>
		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}

	}
}
