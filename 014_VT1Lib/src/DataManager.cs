/*
 * Keeps a table of Data objects keyed by gid and routes batch edits through methods that snapshot
 * each item's old value and flags, apply the new values, and roll back if a value is refused. A
 * successful edit pushes an UndoRedoItem onto the undo stack, holding those snapshots and the
 * names of the view managers to refresh, and clears the redo stack. Undo and Redo move items
 * between the two stacks through UndoRedoCore, which restores the snapshots and records the
 * current state for the reverse step. Gids registered with AddModeGid also pass each new value to
 * the document's ModeManager. After each change the manager refreshes the MechaSpecViewManager,
 * the undo/redo buttons, the document's save flag and title, and its synchro flag.
 */
using System;
using System.Collections.Generic;
using MEXE02CommonLib;
using VTCommonLib;

namespace VT1Lib
{
    public class DataManager : IDataManager, ILastError, IModeDataManager, IDataManagerSetter, IMemoryRelease
    {
        /// <summary>
        /// Document that supplies the ModeManager, ClientWindowManager, MechaSpecViewManager and
        /// view managers by property name, and whose IsSave and IsSynchro flags this class keeps
        /// current.
        /// </summary>
        protected IDocument doc;
        protected int lastError;
        /// <summary>
        /// Looked up from the document on the first UpdateUndoRedoEnable call and kept;
        /// UpdateSaveStatus uses it without a lookup, so that call has to come first.
        /// </summary>
        protected ClientWindowManager clientWindowManager;
        /// <summary>
        /// Resolved lazily from the document property "MechaSpecViewManager"; while that property
        /// is absent it stays null and the mecha-spec refresh is skipped.
        /// </summary>
        protected IMechaSpecViewManager MsViewMan;

        /// <summary>
        /// Maps each gid (int) to its Data; AddData refuses a second entry for the same gid.
        /// </summary>
        protected System.Collections.Hashtable dataTable = new System.Collections.Hashtable();
        /// <summary>
        /// Gids whose value changes are forwarded to the ModeManager by CheckMode; only membership
        /// is ever tested.
        /// </summary>
        protected System.Collections.ArrayList modeDataTable = new System.Collections.ArrayList();
		/// <summary>
		/// Each entry is an UndoRedoItem: DataItem snapshots (gid, value, download flag, save flag)
		/// taken before a change, plus the view manager names to refresh when the entry is
		/// replayed.
		/// </summary>
		protected System.Collections.Stack undoTable = new System.Collections.Stack();
        /// <summary>
        /// Filled only by UndoRedoCore during Undo, and cleared by every edit that records an undo
        /// entry, so it only holds steps undone since the last recorded edit.
        /// </summary>
        protected System.Collections.Stack redoTable = new System.Collections.Stack();

        #region IDataManager メンバ

        public DataManager(IDocument doc)
        {
            this.doc = doc;
        }
        /// <summary>
        /// 対象データの追加
        /// </summary>
        /// <param name="data">対象データ</param>
        /// <retvals>エラー時はfalse</retvals>
        /// <remarks>対象データをデータテーブルに追加する</remarks>
        public virtual bool AddData(Data data)
        {
            // A null item is refused with code 545, which GetLastError turns into 545 + 0x18290000
            // = 0x18290221.
            if (data == null)
            {
                SetLastError(545);
                return false;
            }

            int gid = data.Gid;

            // A duplicate gid is rejected with code 385 instead of overwriting, so the first Data
            // registered for a gid is kept.
            if (dataTable.ContainsKey(gid))
            {
                // エラー：キーが追加できない
                SetLastError(385);		// エラーコード：３８５
                return false;
            }
            dataTable.Add(gid, data);

            return true;
        }
        /// <summary>
        /// 対象データの取得
        /// </summary>
        /// <param name="gid">取得する対象データのgid</param>
        /// <retvals>エラー時はnull</retvals>
        /// <remarks>対象データをデータテーブルから取得する</remarks>
		public virtual Data GetData(int gid)
		{
            // The Hashtable indexer yields null for an unknown gid, so this returns null instead
            // of throwing.
            return (Data)dataTable[gid];
		}

        /// <summary>
        /// ダウンロード更新フラグのクリア
        /// </summary>
        /// <param name="gidList">クリアする対象gidを含んだArrayList</param>
        /// <retvals>なし</retvals>
        /// <remarks>対象内のオブジェクトのダウンロード更新フラグをクリアする</remarks>
        public virtual void ClearDownloadModify(System.Collections.ArrayList gidList)
        {
            // Every gid in the list must already be registered; an unknown gid gives a null Data
            // and the call throws.
            System.Collections.IEnumerator e = gidList.GetEnumerator();
            while (e.MoveNext())
            {
                int gid = (int)e.Current;
                ((Data)dataTable[gid]).ClearDownloadModify();
            }
        }

        public void SetDownloadModify()
        {
            foreach (object o in dataTable.Values)
            {
                ((Data)o).SetDownloadModify();
            }
        }

		/// <summary>
		/// Forces the download flag on in every saved undo snapshot; because SetValue(DataItem)
		/// copies a snapshot's flags back onto the Data, data restored by a later Undo is still
		/// marked as needing download.
		/// </summary>
		public virtual void SetUndoBufferDownloadModify()
		{
			foreach (object o in undoTable)
			{
				foreach (object o2 in ((UndoRedoItem)o).DataList)
				{
					((DataItem)o2).IsDownloadModify = true;
				}
			}
		}
		/// <summary>
		/// Unlike GetData, an unknown gid throws here.
		/// </summary>
		public virtual int GetValue(int gid)
        {
            return ((Data)dataTable[gid]).GetValue();
        }

        public virtual bool IsDownloadModify(int gid)
        {
            // Reset first so LastError reads 0 on success; an unknown gid sets code 547
            // (0x18290223) and returns false, which a caller can only tell apart from a cleared
            // flag by checking LastError.
            lastError = 0;

            Data data = (Data)dataTable[gid];
            if (data == null)
            {
                // エラー：指定した対象データが見つからない
                SetLastError(547);
                return false;
            }
            return data.DownloadModifyFlag;
        }
		/// <summary>
		/// Applies the items in order and snapshots each one before setting it, so undoArray always
		/// includes the item that fails. Example: items for gids 1, 2 and 3 where gid 2 refuses its
		/// value. Snapshots exist for 1 and 2, the loop stops, and both are restored. A null
		/// viewManagerName applies the values without recording an undo entry or clearing redo.
		/// </summary>
		public virtual bool SetValue(System.Collections.ArrayList dataItemList, string viewManagerName)
        {
            bool flag = true;
            lastError = 0;

            System.Collections.ArrayList undoArray = new System.Collections.ArrayList();
            List<int> gidList = new List<int>(dataItemList.Count);

            for (int i = 0; dataItemList.Count > i; i++)
            {
                int gid = ((DataItem)dataItemList[i]).Gid;
                // Every gid in the list must already be registered; an unknown gid throws here.
                Data data = (Data)dataTable[gid];

                DataItem undoData = new DataItem();
                undoData.Gid = data.Gid;
                undoData.Val = data.GetValue();
                undoData.IsDownloadModify = data.DownloadModifyFlag;
                undoData.IsSaveModify = data.SaveModifyFlag;
                undoArray.Add(undoData);

                int val = ((DataItem)dataItemList[i]).Val;
                // A nonzero return from Data.SetValue means the value was refused; it becomes
                // LastError and ends the batch.
                lastError = data.SetValue(val);


                if (lastError != 0)
                {
                    flag = false;
                    break;
                }
                // Check Mode Object 
                flag = CheckMode(data.Gid, val);
                if (!flag)
                {
                    break;
                }
                // Only gids that passed both checks are handed to UpdateMechaParam.
                gidList.Add(data.Gid);
            }

            // Rollback depends on lastError, not on flag. It restores the value, save flag and
            // download flag of every snapshot in order and leaves the stacks and document flags
            // untouched.
            if (lastError != 0)
            {
                // エラー処理
                foreach (DataItem undoData in undoArray)
                {
                    int tmpGid = undoData.Gid;
                    Data undo = (Data)dataTable[tmpGid];
                    undo.Gid = (short)undoData.Gid;
                    undo.SetValue(undoData.Val);
                    undo.SaveModifyFlag = undoData.IsSaveModify;
                    undo.DownloadModifyFlag = undoData.IsDownloadModify;
                }

                return flag;
            }

            UpdateMechaParam(gidList);

            // ひとつも更新しないデータの場合(ダウンロード／アップロード以外)
            if(viewManagerName != null)
            {
                // アンドゥバッファ
                System.Collections.ArrayList tmpArray = new System.Collections.ArrayList();
                // The single name is wrapped in a one-element list, so this entry has the same
                // shape as those built by the list overload.
                tmpArray.Add(viewManagerName);

                UndoRedoItem uri = new UndoRedoItem();
                uri.DataList = undoArray;
                uri.ViewManagerNameList = tmpArray;
                // After a fresh entry is pushed the redo stack is emptied, so steps undone earlier
                // can no longer be redone.
                undoTable.Push(uri);

                // リドゥバッファクリア
                redoTable.Clear();
            }

            // アンドゥリドゥの状態更新
            UpdateUndoRedoEnable();
            // セーブフラグ状態更新
            UpdateSaveStatus();
            // シンクロフラグ状態更新
            doc.IsSynchro = false;

            // By this point the document has been marked out of sync without consulting the
            // download flags, whereas UndoRedoCore recomputes that state from the flags.
            return flag;
        }
		/// <summary>
		/// Same steps and rollback as the single-name overload, except that the caller's name list
		/// object is stored in the entry as is, and an undo entry is always recorded on success, so
		/// redo is always cleared.
		/// </summary>
		public virtual bool SetValue(System.Collections.ArrayList dataItemList, System.Collections.ArrayList viewManagerNameList)
        {
            bool flag = true;
            // 初期化
            lastError = 0;

            System.Collections.ArrayList undoArray = new System.Collections.ArrayList();
            List<int> gidList = new List<int>(dataItemList.Count);

            // 入力データチェック
            for (int i = 0; dataItemList.Count > i; i++)
            {
                // データの取得
                int gid = ((DataItem)dataItemList[i]).Gid;
                Data data = (Data)dataTable[gid];

                DataItem undoData = new DataItem();
                undoData.Gid = data.Gid;
                undoData.Val = data.GetValue();
                undoData.IsDownloadModify = data.DownloadModifyFlag;
                undoData.IsSaveModify = data.SaveModifyFlag;
                undoArray.Add(undoData);


                // データの設定
                int val = ((DataItem)dataItemList[i]).Val;
                lastError = data.SetValue(val);


                if (lastError != 0)
                {
                    flag = false;
                    break;
                }
                // Check Mode Object 
                flag = CheckMode(data.Gid, val);
                if (!flag)
                {
                    break;
                }
                gidList.Add(data.Gid);
            }

            // As in the other overload, every snapshot is restored, including the failing item's.
            if (lastError != 0)
            {
                // エラー処理
                foreach (DataItem undoData in undoArray)
                {
                    int tmpGid = undoData.Gid;
                    Data undo = (Data)dataTable[tmpGid];
                    undo.Gid = (short)undoData.Gid;
                    undo.SetValue(undoData.Val);
                    undo.SaveModifyFlag = undoData.IsSaveModify;
                    undo.DownloadModifyFlag = undoData.IsDownloadModify;
                }

                // エラー時はいったん抜ける
                return flag;
            }

			// 修正 20071107
			UpdateMechaParam(gidList);

            // アンドゥバッファへの格納(Gidのリストとビューマネージャのリストをタプルで格納する)
            UndoRedoItem uri = new UndoRedoItem();
            uri.DataList = undoArray;
            uri.ViewManagerNameList = viewManagerNameList;
            undoTable.Push(uri);

            // リドゥバッファクリア
            redoTable.Clear();

            // アンドゥリドゥの状態更新
            UpdateUndoRedoEnable();
            // セーブフラグ状態更新
            UpdateSaveStatus();
            // シンクロフラグ状態更新
            doc.IsSynchro = false;

            return flag;
        }
		/// <summary>
		/// Codes set by this class carry the 0x18290000 offset; codes copied from Data, the
		/// ModeManager or a view manager are passed on unchanged.
		/// </summary>
		public virtual int LastError
        {
            get { return lastError; }
        }
		/// <summary>
		/// Duplicates are ignored so each gid appears once.
		/// </summary>
		public virtual void AddModeGid(int gid)
        {
            if(!modeDataTable.Contains(gid))
            {
                modeDataTable.Add(gid);
            }
        }
		/// <summary>
		/// Same as SetUndoBufferDownloadModify, applied to the redo stack.
		/// </summary>
		public virtual void SetRedoBufferDownloadModify()
		{
			foreach (object o in redoTable)
			{
				foreach (object o2 in ((UndoRedoItem)o).DataList)
				{
					((DataItem)o2).IsDownloadModify = true;
				}
			}
		}
		public virtual void ClearDownloadModify()
        {
            System.Collections.IDictionaryEnumerator e = dataTable.GetEnumerator();
            while(e.MoveNext())
            {
                ((Data)e.Value).ClearDownloadModify();
            }
        }
		/// <summary>
		/// Also marks the document saved, but unlike UpdateSaveStatus it does not refresh the
		/// window title.
		/// </summary>
		public virtual void ClearSaveModify()
        {
            System.Collections.IDictionaryEnumerator e = dataTable.GetEnumerator();
            while(e.MoveNext())
            {
                ((Data)e.Value).ClearSaveModify();
            }
            doc.IsSave = true;
        }
		/// <summary>
		/// The button refresh afterwards leaves both Undo and Redo disabled.
		/// </summary>
		public virtual void ClearUndoRedoBuffer()
        {
            undoTable.Clear();
            redoTable.Clear();
            UpdateUndoRedoEnable();
        }
		/// <summary>
		/// Resets each listed Data with InitValue, then runs the mode check with the resulting
		/// value. There is no rollback: if a mode change is refused the loop stops and earlier
		/// items stay reset. The undo entry still holds snapshots of every item processed,
		/// including the failing one, so Undo can restore them.
		/// </summary>
		public virtual bool DataClear(System.Collections.ArrayList gidList, System.Collections.ArrayList viewManagerNameList)
        {
            bool flag = true;   // 戻り値用

            // 初期化
            lastError = 0;

            System.Collections.ArrayList undoArray = new System.Collections.ArrayList();
            List<int> gidList2 = new List<int>();

            foreach (int gid in gidList)
            {
                // An unknown gid throws here.
                Data data = (Data) dataTable[gid];

                // アンドゥバッファ作成
                DataItem undoData = new DataItem();
                undoData.Val = data.GetValue();      // Get数値取得
                undoData.Gid = gid;
                undoData.IsDownloadModify = data.DownloadModifyFlag;
                undoData.IsSaveModify = data.SaveModifyFlag;
                undoArray.Add(undoData);

                // 初期化
                data.InitValue();

                // Check Mode Object
                flag = CheckMode(data.Gid, data.GetValue());
                if(!flag)
                {
                    break;
                }
                gidList2.Add(gid);
            }

			// 修正 20071107
			UpdateMechaParam(gidList2);

            // アンドゥバッファへの格納(Gidのリストとビューマネージャのリストをタプルで格納する)
            UndoRedoItem uri = new UndoRedoItem();
            uri.DataList = undoArray;
            uri.ViewManagerNameList = viewManagerNameList;
            // An entry is pushed even after the loop stops early, and for an empty gid list it
            // holds no snapshots.
            undoTable.Push(uri);

            // リドゥバッファクリア
            redoTable.Clear();

            // アンドゥリドゥの状態更新
            UpdateUndoRedoEnable();
            // セーブフラグ状態更新
            UpdateSaveStatus();
            // シンクロフラグ状態更新
            doc.IsSynchro = false;

            return flag;
        }
		/// <summary>
        /// 対象データの一覧取得
        /// </summary>
        /// <remarks>データテーブル内の対象データをすべて取得する</remarks>
		public virtual System.Collections.ArrayList GetDatas()
        {
            // The order follows Hashtable enumeration, so it is not sorted by gid.
            System.Collections.ArrayList arrayList = new System.Collections.ArrayList();

            System.Collections.IDictionaryEnumerator e = dataTable.GetEnumerator();
            while (e.MoveNext())
            {
                object obj = e.Value;
                if (obj is Data)
                {
                    arrayList.Add(obj);
                }
            }

            return arrayList;
        }
        /// <summary>
        /// 対象データのセット
        /// </summary>
        /// <param name="setData">処理を行う対象データ,数値</param>
        /// <remarks>指定したデータに引数で指定された数値をセットする</remarks>
		public virtual void SetValue(DataItem setData)
        {
            // 規定値の返却
            lastError = 0;  // エラーNo：０

            // Used by UndoRedoCore and SetData to write a single item with no snapshot, undo entry
            // or status refresh; an unknown gid throws.
            Data data = (Data)dataTable[setData.Gid];

            // Setデータの変更
            lastError = data.SetValue(setData.Val);
            // The item's flags are written even if Data.SetValue refused the value, which is how a
            // restore also puts back the save and download flags; the CheckMode result below is
            // discarded, and a failure only shows in LastError.
            data.SaveModifyFlag = setData.IsSaveModify;
            data.DownloadModifyFlag = setData.IsDownloadModify;

            // Mode-Object系の処理
            CheckMode(setData.Gid, setData.Val);
        }
        /// <summary>
        /// ダウンロード更新フラグ状態取得
        /// </summary>
        /// <retvals>更新されたデータがあればtrue</retvals>
        /// <remarks>対象データのダウンロード更新フラグ状態を返す</remarks>
		public virtual bool IsDownloadModify()
        {
            // Stops at the first Data that has the download flag set; an empty table gives false.
            bool flag = false;

            System.Collections.IDictionaryEnumerator e = dataTable.GetEnumerator();
            while (e.MoveNext())
            {
                if (((Data)e.Value).DownloadModifyFlag == true)
                {
                    flag = true;
                    break;
                }
            }

            return flag;
        }
		public virtual bool IsRedo()
        {
            if (redoTable.Count == 0)
            {
                return false;
            }
            return true;
        }
		/// <summary>
		/// Same lookup and 547 error as IsDownloadModify(int gid), but for the save flag.
		/// </summary>
		public virtual bool IsSaveModify(int gid)
        {
            lastError = 0;

            Data data = (Data)dataTable[gid];
            if (data == null)
            {
                // エラー：指定した対象データが見つからない
                SetLastError(547);
                return false;
            }
            return data.SaveModifyFlag;
        }
		/// <summary>
		/// True if any Data carries the save flag; UpdateSaveStatus derives IsSave from this.
		/// </summary>
		public virtual bool IsSaveModify()
        {
            bool flag = false;

            System.Collections.IDictionaryEnumerator e = dataTable.GetEnumerator();
            while (e.MoveNext())
            {
                if (((Data)e.Value).SaveModifyFlag == true)
                {
                    flag = true;
                    break;
                }
            }

            return flag;
        }
		public virtual bool IsUndo()
        {
            if (undoTable.Count == 0)
            {
                return false;
            }
            return true;
        }
		/// <summary>
		/// An empty stack returns false without touching lastError.
		/// </summary>
		public virtual bool Redo()
        {
            if (!IsRedo())
            {
                return false;
            }

            // Pops from redo and pushes the reverse step onto undo.
            return UndoRedoCore(redoTable, undoTable);
        }
		public virtual bool Undo()
        {
            if (!IsUndo())
            {
                return false;
            }

            // Pops from undo and pushes the reverse step onto redo, which is the only place the
            // redo stack is filled.
            return UndoRedoCore(undoTable, redoTable);
        }

        /// <summary>
        /// アンドゥ・リドゥ処理の共通部分
        /// </summary>
        protected virtual bool UndoRedoCore(System.Collections.Stack poptable, System.Collections.Stack pushTable)
        {
            // Stays true unless a view manager's UpdateView fails.
            bool flag = true;       // 戻り値

            // ポップ及びプッシュ用
            System.Collections.ArrayList popArray = new System.Collections.ArrayList();
            System.Collections.ArrayList pushArray = new System.Collections.ArrayList();
            System.Collections.ArrayList viewManagerName;
            List<int> gidList = new List<int>();

            // ポップ
            UndoRedoItem uri = (UndoRedoItem)poptable.Pop();
            popArray = uri.DataList;
            viewManagerName = uri.ViewManagerNameList;

            // ポップしたアイテムに対応するデータを書き換える
            for (int i = 0; i < popArray.Count; i++)
            {
                DataItem popDataItem = (DataItem)popArray[i];

                DataItem pushDataItem = new DataItem();
                // The current state is captured before restoring, so the entry pushed onto the
                // other stack reverses this step. Undoing a change from 5 to 8 records 8 and
                // writes 5 back; redoing it records 5 and writes 8.
                Data data = (Data)dataTable[popDataItem.Gid];
                pushDataItem.Gid = data.Gid;
                pushDataItem.Val = data.GetValue();
                pushDataItem.IsDownloadModify = data.DownloadModifyFlag;
                pushDataItem.IsSaveModify = data.SaveModifyFlag;
                pushArray.Add(pushDataItem);

                // Goes through SetValue(DataItem), so the stored flags are restored as well and
                // mode gids go through the ModeManager again.
                this.SetValue(popDataItem);

                gidList.Add(data.Gid);
            }

            // リドゥ用プッシュ
            UndoRedoItem RedoUri = new UndoRedoItem();
            RedoUri.DataList = pushArray;
            // The same name list object is carried over, so the reverse step refreshes the same
            // views.
            RedoUri.ViewManagerNameList = viewManagerName;
            pushTable.Push(RedoUri);

            // チャートモード描画部分の再描画
            foreach (string tmp in viewManagerName)
            {
                // Names the document cannot resolve are skipped; the first failing UpdateView
                // stops the loop and its error becomes LastError.
                IViewManager beView = doc.GetViewManager(tmp);
                if (beView != null)
                {
                    flag = beView.UpdateView();
                    if (!flag)
                    {
                        // エラー情報の取得
                        this.lastError = ((ILastError)beView).LastError;
                        // エラー時はいったん抜ける
                        break;
                    }
                }
            }

			// Same lazy lookup as UpdateMechaParam; the toolbar is only refreshed when a
			// MechaSpecViewManager exists.
			MsViewMan = MsViewMan ?? doc.GetProperty("MechaSpecViewManager") as IMechaSpecViewManager;
			if (MsViewMan != null)
			{
				UpdateMechaParam(gidList);

				// ツールバーの更新
				MsViewMan.UpdateToolBar();
			}

			// アンドゥリドゥボタン状態更新
			UpdateUndoRedoEnable();
			// セーブフラグ状態更新
			UpdateSaveStatus();
			// 同期フラグ状態更新
			UpdateSynchroStatus();

			// The status updates run even after a view failure. Unlike the edit paths, the synchro
			// flag is recomputed from the download flags, so undoing back to downloaded data can
			// put the document back in sync.
			return flag;
		}

        #endregion



        #region 内部関数部
        /// <summary>
        /// Modeオブジェクトの切替え
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        protected virtual bool CheckMode(int gid, int data)
        {
            // Gids not registered through AddModeGid pass with true. For registered gids the
            // ModeManager is fetched from the document on every call and decides whether the value
            // is accepted; on refusal its LastError is copied here.
            bool flag = true;
            // ModeオブジェクトのGidリストの参照
            if (modeDataTable.Contains(gid))
            {
                ModeManager ModeMan = (ModeManager)doc.GetProperty("ModeManager");
                flag = ModeMan.ChangeMode(gid, data);
                if (!flag)
                {
                    // ラストエラーの取得
                    this.lastError = ModeMan.LastError;
                }
            }

            return flag;
        }
        /// <summary>
        /// 機種別仕様画面パラメータ更新
        /// </summary>
        /// <param name="gidList"></param>
        public virtual bool UpdateMechaParam(List<int> gidList)
        {
            // Returns true on every path, and a missing MechaSpecViewManager is not treated as an
            // error. The views are redrawn only when CheckUpdateGID reports that the changed gids
            // concern them.
            if (MsViewMan == null)
            {
                MsViewMan = doc.GetProperty("MechaSpecViewManager") as IMechaSpecViewManager;
                if (MsViewMan == null)
                {
                    return true;
                }
            }

            if (MsViewMan.CheckUpdateGID(gidList))
            {
                MsViewMan.SetDisplayResource(true);
                MsViewMan.UpdateAllView();
            }

            return true;
        }

        /// <summary>
        /// アンドゥリドゥボタンの使用可能状態更新
        /// </summary>
        public virtual void UpdateUndoRedoEnable()
        {
            // Caches the ClientWindowManager; UpdateSaveStatus relies on this lookup having
            // already happened.
            if (clientWindowManager == null)
            {
                clientWindowManager = (ClientWindowManager)doc.GetProperty("ClientWindowManager");
            }
            bool flag = false;
            // アンドゥボタンの更新
            if (undoTable.Count != 0)
            {
                flag = true;
            }
            // Undo is enabled exactly when the undo stack is non-empty, and Redo likewise below.
            clientWindowManager.SetFunctionEnable("UndoFunction", flag);

            flag = false;
            // リドゥボタンの更新
            if (redoTable.Count != 0)
            {
                flag = true;
            }
            clientWindowManager.SetFunctionEnable("RedoFunction", flag);
        }
        /// <summary>
        /// セーブフラグ状態更新
        /// </summary>
        protected virtual void UpdateSaveStatus()
        {
            // IsSave is the inverse of "any Data has the save flag".
            bool flag = true;

            if (IsSaveModify())
            {
                flag = false;
            }
            doc.IsSave = flag;
            // Uses the cached clientWindowManager, so UpdateUndoRedoEnable must have run first, as
            // it does in every caller here.
            clientWindowManager.UpdateTitle();
        }
        /// <summary>
        /// シンクロフラグ状態更新
        /// </summary>
        protected virtual void UpdateSynchroStatus()
        {
            // The document counts as in sync only when no Data carries the download flag.
            bool flag = IsDownloadModify();
            doc.IsSynchro = !flag;
        }

        private int GetLastError(int errorCode)
        {
            // Maps a local code into this class's range; for example, 547 (0x223) becomes
            // 0x18290223.
            return errorCode + 0x18000000 + 0x00290000;
        }

        private void SetLastError(int errorCode)
        {
            this.lastError = GetLastError(errorCode);
        }
        #endregion

		/// <summary>
		/// Writes one value through SetValue(DataItem), so there is no undo entry, rollback or
		/// status refresh, and the flags come from a fresh DataItem.
		/// </summary>
		public void SetData(int address, int val)
		{
			SetValue(new DataItem(){ Gid = address, Val = val });
		}

		/// <summary>
		/// メモリの解放処理
		/// </summary>
		/// <remarks>登録対象のメモリを解放します。</remarks>
		public virtual void MemoryRelease()
		{
			// Hands this instance to a MemoryRelease object, which does the release work.
			MemoryRelease tRelease = new MemoryRelease();
			tRelease.MemRelease(this);
		}
	}
}
