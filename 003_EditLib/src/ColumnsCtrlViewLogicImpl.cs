/*
 * Saves and restores grid column widths through the registry. Initialize must run first with the
 * grid control and lets the user resize columns; AddRegistryItem keeps only the first registry
 * item, whose group and key prefix name the stored values. ReadRegistry passes each stored width
 * to the view data manager as a default width, and WriteRegistry stores the grid's current width
 * for each non-fixed column.
 */
using System.Windows.Forms;
using MEXE02CommonLib;
using AxMSFlexGridLib;
using MSFlexGridLib;

/// @file
/// @brief カラム位置制御クラス関連のソースファイルです。

namespace EditLib
{
	/// @brief カラム位置制御クラスの処理を行います。
	public class ColumnsCtrlViewLogicImpl
	:	IRegistryLogic,
		ILastError,
		IInitializeLogic
	{
		//==============================
		// フィールド
		//==============================
		/// @brief グリッドビューコントロールクラスのインスタンスです。
		private AxMSFlexGrid axMSFlexGrid;

		/// @brief エラーコードです。
		private int lastError = 0;

		/// @brief レジストリオペレーションのフィールドです。
		private RegistryItem regItem;

		/// @brief グリッドビューを制御する画面管理クラスのインスタンスです。
		private GridEditViewDataManager vdataMan = null;

		//==============================
		// メソッド
		//==============================
		/// @brief コンストラクタです。
		/// @param[in] vdataMan グリッドビューを制御する画面管理クラスのインスタンス
		public ColumnsCtrlViewLogicImpl(GridEditViewDataManager vdataMan)
		{
			this.vdataMan = vdataMan;
		}

		/// @copydoc IRegExecute::Finalize()
		public bool Finalize()
		{
			return false;
		}

		/// @copydoc IRegExecute::AddRegistryItem()
		public bool AddRegistryItem(RegistryItem regItem)
		{
			// Later items are ignored; a null first item leaves the field empty, so a later call
			// can still set it.
			if (this.regItem == null)
				this.regItem = regItem;

			return true;
		}

		/// @copydoc IInitializeLogic::Initialzie()
		public bool Initialize(Control ctrl)
		{
			// Any control other than an AxMSFlexGrid is refused and no grid is kept, so the
			// registry methods would have no grid to read.
			if (!(ctrl is AxMSFlexGrid))
			{
				SetLastError((int)EDIT_ERROR.COLUMNS_CTRL_VIEW_LOGIC_NO_OBJECT);
				return false;
			}

			axMSFlexGrid = (AxMSFlexGrid)ctrl;
			axMSFlexGrid.AllowUserResizing = AllowUserResizeSettings.flexResizeColumns;
			return true;
		}

		/// @copydoc IRegistryLogic::ReadRegistry()
		public bool ReadRegistry()
		{
			try
			{
				RegistryManager regMan = RegistryManager.GetRegistryManager();
				string strGroup = regItem.Group;

				int maxCols = axMSFlexGrid.Cols;
				int curCols = axMSFlexGrid.FixedCols;
				for ( ; curCols < maxCols; curCols++)
				{
					// The key is the item's key prefix followed by the grid column index, fixed
					// columns included: with prefix K and one fixed column, the first data column
					// uses "K1".
					string key = (regItem.Key) + curCols.ToString();
					string value = regMan.GetRegistryValue(strGroup, key);
					// Columns without a stored value keep their current width.
					if (value != null)
					{
						int width = int.Parse(value);
						vdataMan.AddDefColWidth(curCols, width);
					}
				}

				return true;
			}
			catch
			{
				// Any exception, such as a value int.Parse cannot read or a missing registry item,
				// ends the loop and still returns true; widths added before it remain.
				return true;
			}
		}

		/// @copydoc IRegistryLogic::WriteRegistry()
		public bool WriteRegistry()
		{
			RegistryManager regMan = RegistryManager.GetRegistryManager();
			string strGroup = regItem.Group;

			int maxCols = axMSFlexGrid.Cols;
			int curCols = axMSFlexGrid.FixedCols;
			for ( ; curCols < maxCols; curCols++)
			{
				string key = (regItem.Key) + curCols.ToString();
				int Width = axMSFlexGrid.get_ColWidth(curCols);
				// On the first failed write the registry manager's code is kept and the loop
				// stops, but the method still returns true, so a failure shows only in LastError.
				if (regMan.AddRegistryValue(strGroup, key, Width.ToString()) == false)
				{
					lastError = regMan.LastError;
					break;
				}
			}

			return true;
		}

		/// @copydoc ErrorDefine::LastError
		public int LastError
		{
			get { return lastError; }
		}

		//==============================
		// エラー関連
		//==============================
		/// @brief 共通機能内でのエラーコード返却処理です。
		/// @param[in] errorCode エラーコード
		/// @return エラーコード
		private int GetLastError(int errorCode)
		{
			return errorCode + 134217728     // EditLib
							+ 1114112;   // ViewControl
		}
		/// @brief 共通機能内でのエラーコードのセット処理です。
		/// @param[in] errorCode エラーコード
		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
