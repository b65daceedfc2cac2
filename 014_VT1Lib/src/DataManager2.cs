/*
 * Variant of DataManager whose undo and redo refresh views through an EditViewListManager instead
 * of the document's own view managers. The constructor receives the document property name under
 * which that list manager is registered. UndoRedoCore looks it up once and caches it. Restoring
 * the data, moving entries between the stacks and the status updates after the refresh follow the
 * same steps as the base class.
 */
using System.Collections.Generic;
using MEXE02CommonLib;
using VTCommonLib;


namespace VT1Lib
{
    public class DataManager2 : DataManager
    {
        /// <summary>
        /// Property name of the EditViewListManager, which the parser takes from the viewlistman
        /// attribute.
        /// </summary>
        protected string viewlistman;
        /// <summary>
        /// Cached result of the lookup, held as object and cast to EditViewListManager when used.
        /// </summary>
        protected object editViewListMan;

        public DataManager2(IDocument doc,string viewlistman) : base(doc)
        {
            this.viewlistman = viewlistman;
        }

        protected override bool UndoRedoCore(System.Collections.Stack poptable, System.Collections.Stack pushTable)
        {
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
                Data data = (Data)dataTable[popDataItem.Gid];
                pushDataItem.Gid = data.Gid;
                pushDataItem.Val = data.GetValue();
                pushDataItem.IsDownloadModify = data.DownloadModifyFlag;
                pushDataItem.IsSaveModify = data.SaveModifyFlag;
                pushArray.Add(pushDataItem);

                this.SetValue(popDataItem);

                gidList.Add(data.Gid);
            }

            // リドゥ用プッシュ
            UndoRedoItem RedoUri = new UndoRedoItem();
            RedoUri.DataList = pushArray;
            RedoUri.ViewManagerNameList = viewManagerName;
            pushTable.Push(RedoUri);

            // チャートモード描画部分の再描画
            if (editViewListMan == null)
            {
                // If the property is missing, the call returns false with code 393 (0x18E30189).
                // By then the entry has already moved to the other stack and the data has been
                // restored, and the status updates below are skipped.
                editViewListMan = doc.GetProperty(viewlistman);
                if (editViewListMan == null)
                {
                    // エラー情報の取得
                    SetLastError(393);
                    return false;
                }
            }

            foreach (string tmp in viewManagerName)
            {
                // Names unknown to the list manager are skipped; a failed refresh stops the loop
                // and copies that manager's error.
                IEditViewManager beView = ((EditViewListManager)editViewListMan).GetEditViewManager(tmp);
                if (beView != null)
                {
                    flag = ((IViewManager)beView).UpdateView();
                    if (!flag)
                    {
                        // エラー情報の取得
                        this.lastError = ((ILastError)beView).LastError;
                        // エラー時はいったん抜ける
                        break;
                    }
                }
            }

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

            return flag;
        }

        private int GetLastError(int errorCode)
        {
            // This private pair hides the base class's, so only this override uses the 0x18E30000
            // range, while inherited methods still report codes in the base range.
            return errorCode + 0x18000000 + 0x00e30000;
        }

        private void SetLastError(int errorCode)
        {
            this.lastError = GetLastError(errorCode);
        }
    };
}
