/*
 * Rebuilds a list of verification results by matching each incoming item to a grid cell among the
 * edit view managers held by a named view list manager. Items with no matching cell are dropped.
 * Items whose ID already belongs to an earlier entry are merged into that entry. New entries get a
 * display name from the grid's fixed column and row headers. PC and driver values are converted to
 * view text by the cell. The rebuilt list is then handed to the inherited parameterless
 * DoFunction.
 */
using System;
using System.Collections;
using System.Windows.Forms;

using MEXE02CommonLib;

namespace VT1Lib {
	public class VerifyResultFunction3Impl : VerifyResultFunction2Impl {
		private string viewlistman;

		public VerifyResultFunction3Impl(IDocument doc, string viewlistman)
			: base(doc, viewlistman) {
			this.viewlistman = viewlistman;
		}

		public override void DoFunction(ArrayList resultList) {
			// The incoming list is not changed; the result is a fresh list filled from its items.
			this.resultList = new ArrayList();
			IMechaSpecViewManager msViewMan = doc.GetProperty("MechaSpecViewManager") as IMechaSpecViewManager;

			object o = doc.GetProperty(this.viewlistman);
			// Without the view list manager, the method sets error 393 and returns, leaving the
			// result list empty and skipping the inherited DoFunction.
			if (o == null) {
				SetLastError(393);
				return;
			}
			Hashtable           hash    = (Hashtable)((EditViewListManager)o).GetEditViewManager();

			foreach (VerifyResultItem result in resultList) {
				ICellInfo cInfo = null;
				//すべてのViewManagerから、該当するCell情報を検索
				//一項目に対し、複数のidをもつものもあるので、検索はid
				foreach (IViewManager viewMan in hash.Values) {
					if (viewMan is IEditViewManager) {
						cInfo = ((IEditViewManager)viewMan).GetCellInfo(result.Gid);
						if (cInfo != null) {
							result.ViewManager = viewMan;
							break;
						}
					}
				}

				if (cInfo != null) {
					bool flag = false; //this.resultListに項目がすでにあるかどうか。
					foreach (VerifyResultItem oldResult in this.resultList) {
						// A cell can cover several IDs, so a later item for one of them only
						// updates that entry's driver value and reformats its driver text.
						if (oldResult.CheckID(result.Gid)) {
							oldResult.SetDriverValue(result.Gid, result.DriverValue);
							oldResult.DriverValueStr = ((ITextCellInfo)cInfo).ConvertToViewDataMulti(oldResult.GetDriverValues());
							flag = true;
							break;
						}
					}
					if (!flag) {
						//項目名
						string colStr = ((IEditViewManager)result.ViewManager).GetFixedCol(cInfo.Col);
						string rowStr = ((IEditViewManager)result.ViewManager).GetFixedRow(cInfo.Row);
						string fixStr = "";
						// Column "A" with row "B" gives "A : B"; an empty column gives just the
						// row, and an empty row gives just the column.
						if (colStr.Equals("")) {
							fixStr = rowStr;
						} else {
							fixStr = colStr;
							if (!rowStr.Equals("")) {
								fixStr = fixStr + " : " + rowStr;
							}
						}
						if (msViewMan != null) {
							fixStr = msViewMan.ReplaceWordRegex(fixStr);
						}
						result.ParamName = fixStr;
						if (cInfo is ITextCellInfo) {
							DataManager dm = (DataManager)doc.GetProperty("DataManager");
							result.SetGids(((ITextCellInfo)cInfo).Ids);
							// Every ID of the text cell is seeded from DataManager for both PC and
							// driver values. The item's own Gid then gets its reported driver
							// value, so only that ID can differ.
							foreach (int id in ((ITextCellInfo)cInfo).Ids) {
								result.SetPcValue(id, dm.GetValue(id));
								result.SetDriverValue(id, dm.GetValue(id));
							}
							result.SetDriverValue(result.Gid, result.DriverValue);
							result.PcValueStr = ((ITextCellInfo)cInfo).ConvertToViewDataMulti(result.GetPcValues());
							result.DriverValueStr = ((ITextCellInfo)cInfo).ConvertToViewDataMulti(result.GetDriverValues());
						} else {
							result.PcValueStr = cInfo.ConvertToViewData(result.PcValue );
							result.DriverValueStr = cInfo.ConvertToViewData(result.DriverValue );
						}
						this.resultList.Add(result);
					}
				}

			}//for

			// The inherited parameterless DoFunction runs only after this.resultList is complete.
			DoFunction();
		}

		private int GetLastError(int errorCode) {
			return errorCode + 402653184 + 51511296;
		}

		private void SetLastError(int errorCode) {
			lastError = GetLastError(errorCode);
		}
	}
}
