/*
 * Shows one value from the command data manager (GetValue) as text in the grid cell at the row and
 * column fixed at construction.
 */
using System;
using System.Windows.Forms;
using MEXE02CommonLib;

namespace VT1Lib {
	#region Impl
	public class GridMonitorViewLogicExImpl : MonitorViewLogicExImpl {
		protected int row;
		protected int col;

		public GridMonitorViewLogicExImpl(int row, int col, string cmdKey, int axis, int indexNo, CmdDataManagerExImpl dataMan)
			: base(cmdKey, axis, indexNo, dataMan) {

			this.row = row;
			this.col = col;
		}

		/// <summary>
		/// This method has no Conditional attribute, so the call in Update runs in every build.
		/// </summary>
		protected void SetTestInfo(IGridView ctrl) {
		}

		public override bool Update(Object ctrl) {
			lastError = 0;

			int value = ((CmdDataManagerExImpl)dataMan).GetValue(cmdKey, axis, indexNo);
			if (dataMan.LastError != 0) {
				lastError = dataMan.LastError;
				return false;
			}

			string str = ChangeValueString(ConvertToViewData(value));
			// lastError was cleared at the start of Update, so a nonzero value can only come from
			// ConvertToViewData or ChangeValueString.
			if (lastError != 0) {
				return false;
			}

			bool ret = true;
			// A control that is not an IGridView is left untouched, and Update returns true.
			if (ctrl is IGridView) {
				ret = ((IGridView)ctrl).SetTextMatrix(row, col, str);
				SetTestInfo((IGridView)ctrl);
			}

			return ret;
		}

		#region ILastError

		private int GetLastError(int errorCode) {
			return (errorCode + 402653184 + 23003136);
		}

		private void SetLastError(int errorCode) {
			lastError = GetLastError(errorCode);
		}
		#endregion
	}
	#endregion
}
