/*
 * Shows a command's whole value in one grid cell at a fixed row and column. Update reads the value
 * with GetValue, formats it through ConvertToViewData and ChangeValueString, and writes it with
 * SetTextMatrix. GridVariableMonitorViewLogicImpl reuses this Update and replaces only the
 * conversion.
 */
using MEXE02CommonLib;
using VTCommonLib;

namespace VT1Lib
{
	/// <summary>
	/// GridMonitorViewLogicImpl の概要の説明です。
	/// </summary>
	public class GridMonitorViewLogicImpl : MonitorViewLogic
	{
		protected int row;
		protected int col;

		/// <param name="cmdKey">コマンドキー</param>
		/// <param name="dataMan">条件オブジェクト</param>
		public GridMonitorViewLogicImpl( string cmdKey, CmdDataManagerImpl dataMan, int row, int col )
            : base(cmdKey, dataMan)
		{
			this.row = row;
			this.col = col;
		}

		/// <summary>
		/// テストのための関数
		/// </summary>
		/// <param name="ctrl"></param>
		[System.Diagnostics.Conditional("TEST")]
		protected void SetTestInfo( IGridView ctrl )
		{
		}

        public override bool Update(object ctrl)
        {
            lastError = 0;

            int val = dataMan.GetValue(cmdKey);
            // A read error or a conversion error ends Update with false before the grid is
            // touched.
            if (dataMan.LastError != 0)
            {
                lastError = dataMan.LastError;
                return false;
            }

            // バイトデータ表示字数を設定
            string s = ChangeValueString(ConvertToViewData( val ));
            if (lastError != 0)
            {
                return false;
            }

            // テキストメソッドを取得し、設定する
            bool isResult = true;
            if (ctrl is IGridView)
            {
                // The result of SetTextMatrix becomes the return value; controls that are not
                // grids return true unchanged.
                isResult = ((IGridView)ctrl).SetTextMatrix(row, col, s);
            }

            return isResult;
        }

        private int GetLastError(int errorCode)
        {
            return errorCode | (int)VT100LIBRARY.ファンクション | (int)VT100LIBRARY.変数のグリッド用モニター設定;
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }

    }
}
