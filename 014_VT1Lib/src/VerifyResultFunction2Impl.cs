/*
 * Formats verification results against cells found through a view-list manager stored as a
 * document property. Results whose gate IDs belong to one multi-ID text cell are merged into a
 * single row. The rebuilt resultList then goes to the inherited DoFunction(), which shows the
 * dialog. TagJump later reuses the ViewManager that the formatting pass stored on each item.
 */
using System;
using System.Collections;
using MEXE02CommonLib;


namespace VT1Lib
{
    public class VerifyResultFunction2Impl : VerifyResultFunctionImpl
    {
		//	ヴューリスト管理
		private string viewlistman;

		/// <param name="doc">ドキュメント</param>
		/// <param name="viewlistman">ヴューリスト管理</param>
		public VerifyResultFunction2Impl(IDocument doc, string viewlistman) : base(doc)
		{
			this.viewlistman = viewlistman;
		}

        /// <summary>
        /// 検証結果一覧内容整形
        /// </summary>
        /// <param name="resultList">検証結果一覧内容</param>
		public override void DoFunction(System.Collections.ArrayList resultList)
		{
			this.resultList = new ArrayList();
			object obj = doc.GetProperty(viewlistman);
			// With no manager property the fresh list stays empty and the dialog is never opened.
			if (obj == null) {
				SetLastError(393);
				return;
			}
			//	ビューマネージャ検索
            Hashtable viewTable = (Hashtable)((EditViewListManager)obj).GetEditViewManager();
            foreach (VerifyResultItem item in resultList)
			{
				ICellInfo findCellInfo = null;
                // The first edit view manager that knows the gate ID wins, and the item keeps it
                // for naming and for TagJump.
                foreach (IViewManager man in viewTable.Values)
				{
					if (man is IEditViewManager) {
						findCellInfo = ((IEditViewManager)man).GetCellInfo(item.Gid);
						if (findCellInfo != null) {
							item.ViewManager = man;
							break;
						}
					}
				}
				if (findCellInfo != null) {
					//	リソースから取得した検証結果一覧情報と同じゲートＩＤの情報は更新する
					bool flag = false;
					// Merge example with cell Ids {10, 11}: the item for 10 is added holding both
					// IDs. When the item for 11 arrives, CheckID(11) matches it, slot 11 takes its
					// driver value and the combined string is rebuilt. Item 11 itself is never
					// added.
					foreach (VerifyResultItem verifyResultItem in this.resultList) {	//	更新を試みる
						if (verifyResultItem.CheckID(item.Gid)) {
							((VerifyResultItem)verifyResultItem).SetDriverValue(item.Gid, item.DriverValue);
							((VerifyResultItem)verifyResultItem).DriverValueStr = ((ITextCellInfo)findCellInfo).ConvertToViewDataMulti(((VerifyResultItem)verifyResultItem).GetDriverValues());
							flag = true;
							break;
						}
					}
					if (!flag) {	//	更新情報がなければ追加する
						//	親名称とパラメータ名称を設定する
						string colFixedName = ((IEditViewManager)(item.ViewManager)).GetFixedCol(findCellInfo.Col);
						string rowFixedName = ((IEditViewManager)(item.ViewManager)).GetFixedRow(findCellInfo.Row);
						String paramName = "";
						// Joins the fixed headings: column "A" and row "B" give "A : B", an empty
						// column gives "B", and an empty row gives "A".
						if (colFixedName.Equals("")) {
							paramName = rowFixedName;
						}
						else {
							paramName = colFixedName;
							if (!rowFixedName.Equals("")) {
								paramName += " : " + rowFixedName;
							}
						}
						item.ParamName = paramName;
						//	値の文字列は解析情報から文字列に変更する
						if (findCellInfo is ITextCellInfo) {
							DataManager dtMan = (DataManager)doc.GetProperty("DataManager");
							item.SetGids(((ITextCellInfo)findCellInfo).Ids);
							// Every ID's PC and driver slots start from the DataManager value. The
							// next line then overwrites only this item's own driver slot.
							foreach (int id in ((ITextCellInfo)findCellInfo).Ids) {
								item.SetPcValue(id, dtMan.GetValue(id));
								item.SetDriverValue(id, dtMan.GetValue(id));
							}
							item.SetDriverValue(item.Gid, item.DriverValue);
							item.PcValueStr = ((ITextCellInfo)findCellInfo).ConvertToViewDataMulti(item.GetPcValues());
							item.DriverValueStr = ((ITextCellInfo)findCellInfo).ConvertToViewDataMulti(item.GetDriverValues());
						}
						else {
							item.PcValueStr = findCellInfo.ConvertToViewData(item.PcValue);
							item.DriverValueStr = findCellInfo.ConvertToViewData(item.DriverValue);
						}

						this.resultList.Add(item);
					}
				}
			}
			// The bool result is dropped, so a dialog failure shows only through LastError.
			DoFunction();
		}

        /// <summary>
        /// タブジャンプ
        /// </summary>
        /// <param name="item">本体プログラム詳細リストアイテム</param>
        /// <returns></returns>
		public override bool TagJump(VerifyResultItem item)
		{
			IEditViewManager viewMan = (IEditViewManager)(item.ViewManager);
			string viewManName = viewMan.ViewManagerName;

			// A grid nested under a top view manager switches to the top view by name, but the
			// cell is still found and activated on the item's own manager.
			if ((viewMan is IGridEditViewMan) && (((IGridEditViewMan)viewMan).TopViewManager != null))
			{
				viewManName = ((IGridEditViewMan)viewMan).TopViewManager.ViewManagerName;
			}

			ClientWindowManager windMan = (ClientWindowManager)doc.GetProperty("ClientWindowManager");
            // A failed switch only records the error, and the cell lookup still goes on.
            if (!windMan.ChangeView(viewManName))
            {
				lastError = windMan.LastError;
			} else {
				viewMan.CreateView().Select();
			}

			int gid = item.Gid;
			ICellInfo cell = viewMan.GetCellInfo(gid);
			// Hidden gates return true even when the view switch failed.
			if (!cell.Visible) {	// 非表示のゲートであればここで戻る
				return true;
			}

			bool flag = viewMan.SetActiveCell(cell.Col, cell.Row);
			if (!flag)
			{
                lastError = ((ILastError)viewMan).LastError;
			}

			return flag;
		}

        private int GetLastError(int errorCode)
        {
			// Each class uses its own offset, so the same local code gives a different stored
			// value here.
			return errorCode + 402653184 + 15007744;
		}
		
		private void SetLastError(int errorCode)
        {
			lastError = GetLastError(errorCode);
        }
    }
}
