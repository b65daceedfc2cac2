using System.Collections;
using System.Windows.Forms;
using AxMSFlexGridLib;

namespace WaveLib
{
	/// <summary>
	/// 行制御クラス
	/// </summary>
	public class RowController : MEXE02CommonLib.ILastError
	{
		/// <summary>
		/// 最大列数
		/// </summary>
		private int colMax;

		/// <summary>
		/// データ管理クラス
		/// </summary>
		private ExGainTuningViewDataManager vdataMan;

		/// <summary>
		/// 最新エラーコード
		/// </summary>
		protected int lastError;

		/// <summary>
		/// 規定値フラグテーブル
		/// </summary>
		private Hashtable rowDefTable = new Hashtable();

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public RowController(ExGainTuningViewDataManager vdataMan)
		{
			this.vdataMan = vdataMan;
		}

		/// <summary>
		/// 最新エラーコード
		/// </summary>
		public int LastError
		{
			get {return lastError;}
		}

		/// <summary>
		/// 規定値フラグテーブルのクリア
		/// </summary>
		public void ClearIsDefault()
		{
			rowDefTable.Clear();
		}

		/// <summary>
		/// 全セルが規定値かを調べる
		/// </summary>
		public bool IsDefault(int row)
		{
			// デフォルトはtrue
			bool isDefault = true;

			// A cached flag for the row is returned as is, so cells changed later leave it stale
			// until UpdateIsDefault or ClearIsDefault runs.
			if (rowDefTable[row] is bool) {
				isDefault = (bool)rowDefTable[row];
			}else{
				// くり返し
				// 有効なセルを調べる
				for (int col=0; col<=colMax; col++) {
					object obj = vdataMan.GetCellObject(col, row);
					if (obj is ValueCellInfo) {
						if (((ValueCellInfo)obj).Enable) {
							isDefault &= ((ValueCellInfo)obj).IsDefault;
						}
					}
				}

				// 規定値フラグテーブルを登録
				rowDefTable.Add(row,isDefault);
			}

			return isDefault;
		}

		/// <summary>
		/// 規定値フラグテーブルの更新、同じ行の各セルの更新を行う
		/// </summary>
		public void UpdateIsDefault(int row, int col, bool isDefault, AxMSFlexGrid axMSFlexGrid)
		{
			// くり返し
			// 同じ行の値が規定値でないかを調べる
			bool prevRowIsDefault = isDefault;
			// As in IsDefault, disabled cells are skipped, and the edited cell contributes only
			// the flag passed in.
			for (int i=0; i<=colMax; i++) {
				if (i != col) {
					object obj = vdataMan.GetCellObject(i, row);
					if (obj is ValueCellInfo && ((ValueCellInfo)obj).Enable) {
						prevRowIsDefault &= ((ValueCellInfo)obj).IsDefault;
					}
				}
			}

			// 規定値フラグテーブルの更新
			if (rowDefTable.ContainsKey(row)) {
				rowDefTable[row] = prevRowIsDefault;
			}else{
				rowDefTable.Add(row, prevRowIsDefault);
			}

			// 同じ行の各セルの更新
			for (int i=0; i<=colMax; i++) {
				if (i != col) {
					object obj = vdataMan.GetCellObject(i, row);
					if (obj is ValueCellInfo) {
						((ValueCellInfo)obj).Update(axMSFlexGrid);
					}
				}
			}
		}

		/// <summary>
		/// 最大列数プロパティ
		/// </summary>
		public int ColMax
		{
			set{
				colMax = value;
			}
		}

		/// <summary>
		/// エラーコードの作成
		/// </summary>
		private int GetLastError(int errorCode)
		{
			// Adds a fixed offset for this class to the error code; the parser and view classes
			// each use their own offset.
			return errorCode + 268435456 + 15073280;
		}

		/// <summary>
		/// 最新エラーコードの保持
		/// </summary>
		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
