/*
 * Base class for one grid cell that ties an edit-data value, looked up by an id, to a position in
 * an MSFlexGrid and paints its text and colours. Update reads the value from the edit data
 * manager, turns it into text through the subclass's ConvertToViewData and writes it at the cell's
 * offset past the fixed rows and columns; UpdateCellColor then picks fore and back colours from
 * the ColorManager by enabled, default and download-modified state. Each colour change first asks
 * the column show manager whether the column is shown, and returns early for hidden cells.
 * Subclasses supply the conversions, editing and tooltip text.
 */
using System;
using System.Windows.Forms;
using AxMSFlexGridLib;
using MSFlexGridLib;
using MEXE02CommonLib;
using System.Drawing;

/// @file
/// @brief セル情報クラス関連のソースファイルです。

namespace EditLib
{
	/// @brief セル情報の処理を行います。
	/// @note このクラスは、下層クラスにてその意味合いを拡張されます。
	public abstract class CellInfo : ICellInfo, ILastError, ITextAutoWrapperSettable
	{
		//==============================
		// フィールド
		//==============================
		/// @brief 内部GID
		protected int gid = 0;
		/// @brief 要求データ
		protected int data = 0;
		/// @brief デフォルトデータ
		protected int defData = 0;
		/// @brief グリッドコントロールクラスのインスタンス
		protected AxMSFlexGrid axMSFlexGrid;
		/// @brief 行番号
		protected int row = 0;
		/// @brief 列番号
		protected int col = 0;
		/// @brief 編集データ管理クラスのインスタンス
		protected IEditDataManager editDataMan;
		/// @brief 表示管理クラスのインスタンス
		protected string viewManagerName;
		/// @brief 最終エラー
		protected int lastError = 0;
		/// @brief キャンセル判定
		protected bool isCancel = false;
		/// @brief セル編集終了時のデリゲート
		protected EndEditCell endEditCell;
		/// @brief 行ごとの状態を保持しています。
		protected RowController rowCon;
		/// @brief データ入力の有効可否を保持しています。
		protected bool isEnable = true;
		/// @brief 書き込みが実施している状態かを保持しています。
		protected bool isOverride = false;
		/// @brief ステータスがデフォルトかを保持しています。
		protected bool isDefault = true;
		/// @brief ダウンロード済みデータから更新された状態かを保持しています。
		protected bool isDownloadModify = false;
		/// @brief セルの表示の有効可否を保持しています。
		protected bool isVisible = true;
		/// @brief ビュー制御クラスのインスタンス
		protected GridEditViewController viewController = null;
		/// @brief カラム表示管理クラスのインスタンス
		/// @note セルの表示としてセル色は変えられませんので、グリッド自体の色を変えて表示を消しています。
		/// @note 初期化時には下位クラスで引き渡します。
		protected ColumnsShowManagerImpl colShowMan = null;
		/// @brief 最大長の文字列
		protected string maxLengthString = "";
		/// @brief ツールチップ詳細文字列中の値の置換文字列
		protected const string VALUE_REPLACE_STRING = "<VAL>";
		/// @brief データセルの入出力単位の区切り時の単位結合文字
		protected const string UNIT_JOIN_CHAR = " ";
		/// @brief セルのツールチップデータ文字列
		protected string cellTipsStr = "";
		/// @brief 初期値のラベル文字列
		protected string initValueLabel = "";
		/// @brief 範囲のラベル文字列
		protected string rangeLabel = "";
		/// @brief コントロールの自動折り返保持クラス
		protected TextAutoWrapper textAutoWrapper;
		//==============================
		// メソッド
		//==============================
		/// @brief コンストラクタです。
		/// @param[in] viewManagerName 画面管理クラスのインスタンス
		/// @param[in] editDataMan     編集データ管理クラスのインスタンス
		/// @param[in] rowCon          行ごとの状態制御クラスのインスタンス
		public CellInfo(string viewManagerName, IEditDataManager editDataMan,
												RowController rowCon)
		{
			// Only references are stored here; the grid arrives later through
			// Update(AxMSFlexGrid), and until then Update fails with the no-control error.
			this.viewManagerName = viewManagerName;
			this.editDataMan = editDataMan;
			this.rowCon = rowCon;
		}
        /// @brief 枠数ラベル文字列のプロパティです。
		public string RangeLabel { set { rangeLabel = value; } }

        /// @brief 初期値ラベル文字列のプロパティです。
		public string InitValueLabel { set { initValueLabel = value; } }

		/// @brief 編集コントロールのフォントです。
		public abstract Font ControlFont { set; }

		/// @brief 編集コントロールの高さを規定します。
		public abstract int ControllHight { get; }

		/// @note 下層クラスの定義が使用できますので、そちらに記載します。
		public virtual int Col 
		{
			get { return col; }
			set { col = value; }
		}
		/// @note 下層クラスの定義が使用できますので、そちらに記載します。
		public virtual int Row 
		{
			get { return row; }
			set { row = value; }
		}

		/// @note 下層クラスの定義が使用できますので、そちらに記載します。
		public virtual bool Visible
		{
			get { return isVisible; }
			set { isVisible = value; }
		}

		/// @note 下層クラスの定義が使用できますので、そちらに記載します。
		public virtual int LastError { get { return lastError; } }

		/// @note 下層クラスの定義が使用できますので、そちらに記載します。
        public virtual string ValueConvertToTipsDetailsText(int value, string valueModify = "")
		{
            string valueStr = "";
            // An empty template means the subclass's view conversion is used; otherwise each
            // "<VAL>" in the template is replaced by the raw integer, so "<VAL> mm" with value 12
            // gives "12 mm".
            if (valueModify == "")
            {
                valueStr = this.ConvertToViewData(value);
            }
            else
            {
                valueStr = valueModify.Replace(VALUE_REPLACE_STRING, value.ToString());
            }
			return valueStr;
		}

		/// @brief 行列情報からデバッグモード用でgid情報を整えた文字列を返却する関連です。
		/// @return デバッグ用行列GID文字列
		protected string GetGidInfomationForDegugMode()
		{
			return "";
		}

		/// @brief 下層クラスの定義が使用できますので、そちらに記載します。
		/// @note ダウンロード済みデータの比較はこのメソッド下層では使用しません。
		public virtual object Clone()
		{
			// MemberwiseClone is a shallow copy, so a clone shares the grid, edit data manager,
			// row controller and column show manager with the original.
			return this.MemberwiseClone();
		}

		/// @brief 下層クラスの定義が使用できますので、そちらに記載します。
		public virtual bool Update(AxMSFlexGrid axMSFlexGrid)
		{
			// The grid passed in is used, so a view built anew (docking, view change) is drawn.
			this.axMSFlexGrid = axMSFlexGrid;
			return Update();
		}
		/// @brief 下層クラスの定義が使用できますので、そちらに記載します。
		public virtual bool Update()
		{
			// Without a grid nothing can be drawn; the error code is stored shifted by the class
			// offset in SetLastError.
			if (axMSFlexGrid == null)
			{
				SetLastError((int)EDIT_ERROR.CELL_INFO_NOT_CONTROL);
				return false;
			}

			// Returning true means a hidden cell does not count as a failure; its text and colours
			// are left as they were.
			if (isVisible == false)
			{	// 非表示中の場合は、表示を行わない
				return true;
			}

			// data is refilled from the edit data manager on each call, so the field mirrors the
			// stored document value.
			data = editDataMan.GetValue(gid);
			string viewValue = ConvertToViewData(data);
			// A nonzero lastError blanks the cell instead of showing viewValue. row and col count
			// from the first data cell, so with one fixed row and one fixed column, cell (0,0) is
			// written at grid (1,1).
			if (lastError != 0)
				axMSFlexGrid.set_TextMatrix(row + axMSFlexGrid.FixedRows,
											col + axMSFlexGrid.FixedCols,
											""); // 失敗した場合
			else
				axMSFlexGrid.set_TextMatrix(row + axMSFlexGrid.FixedRows,
											col + axMSFlexGrid.FixedCols,
											viewValue); // 成功した場合
			// Colours are refreshed after the text on every visible update.
			UpdateCellColor();

			return true;
		}

		/// @copydoc ICellInfo::UpdateCellColor()
		public void UpdateCellColor()
		{
			Color color1, color2;
			ColorManager colorMan = ColorManager.GetInstance();
			// A disabled cell always gets the disable colour. An enabled cell gets the default
			// colour while its row (through rowCon) or, with no row controller, its own value is
			// at the default.
			if (isEnable == true)
			{	// 入力可の場合
				if (rowCon != null)
					isDefault = rowCon.IsDefault(row);
				else
					isDefault = IsDefault;

				if (isDefault == true)
					color1 = colorMan.GetProperty("CellDefaultForeColor");
				else
					color1 = colorMan.GetProperty("CellForeColor");
			}
			else
			{	// 入力不可の場合
				color1 = colorMan.GetProperty("CellDisableForeColor");
			}

			// The change back colour appears only when the value differs from the downloaded data
			// and the cell is enabled. isDefault and isDownloadModify are updated as a side
			// effect.
			isDownloadModify = editDataMan.IsDownloadModify(gid);
			if (isDownloadModify == true && isEnable == true)
			{	// ダウンロード済データから更新があり、入力可の場合
				color2 = colorMan.GetProperty("CellChangeBackColor");
			}
			else
			{	// 上記以外の場合
				color2 = colorMan.GetProperty("CellBackColor");
			}

			// One call sets both colours, so the grid's current cell is selected once.
			ChangeForeBackColor(color1, color2);
		}

		/// @brief 編集中セルの色を変更するための色更新処理
		public void UpdateEditCellColor()
		{
			// Works like UpdateCellColor except that the fore colour ignores isEnable, so a
			// disabled cell in edit still gets the default or normal colour, never the disable
			// colour.
			Color color1, color2;
			ColorManager colorMan = ColorManager.GetInstance();

			if (rowCon != null)
				isDefault = rowCon.IsDefault(row);
			else
				isDefault = IsDefault;

			if (isDefault == true)
				color1 = colorMan.GetProperty("CellDefaultForeColor");
			else
				color1 = colorMan.GetProperty("CellForeColor");

			isDownloadModify = editDataMan.IsDownloadModify(gid);
			if (isDownloadModify == true && isEnable == true)
				color2 = colorMan.GetProperty("CellChangeBackColor");
			else
				color2 = colorMan.GetProperty("CellBackColor");

			ChangeForeBackColor(color1, color2);
		}

		/// @brief 入力可不可状態による色の判定処理
		protected virtual void UpdateEnable()
		{
			// Only the fore colour changes; unlike UpdateCellColor, an enabled cell gets the
			// normal colour here, not the default colour.
			Color color;
			if (isEnable == true)
			{	// 入力可の場合
				color = ColorManager.GetInstance().GetProperty("CellForeColor");
			}
			else
			{	// 入力不可の場合
				color = ColorManager.GetInstance().GetProperty("CellDisableForeColor");
			}

			ChangeForeColor(color);
		}

		/// @brief 行のステータス状態の判定処理
		protected virtual void UpdateDefaultStatus()
		{
			// The initial false is always overwritten by one of the two branches below.
			isDefault = false;
			if (rowCon != null)
				isDefault = rowCon.IsDefault(row);
			else
				isDefault = IsDefault;

			Color color = ColorManager.GetInstance().GetProperty("CellDefaultForeColor");
			if (isDefault == false)
				color = ColorManager.GetInstance().GetProperty("CellForeColor");

			ChangeForeColor(color);
		}

		/// @brief デフォルト状態の判定処理
		public virtual bool IsDefault
		{
			get
			{
				bool ret = true;
				// The value is read from the edit data manager on each access, not from the cached
				// data field; with defData 0, a stored 0 counts as default and 5 does not.
				if (editDataMan.GetValue(gid) != defData)
					ret = false;
				return ret;
			}
		}

		/// @brief ダウンロード済みデータから更新があるかの判定処理
		protected virtual void UpdateDownloadStatus()
		{
			// Same rule as the back colour in UpdateCellColor: the change colour only for an
			// enabled cell whose value differs from the downloaded data.
			isDownloadModify = editDataMan.IsDownloadModify(gid);
			Color color = ColorManager.GetInstance().GetProperty("CellBackColor");
			if (isDownloadModify == true && isEnable == true)
				color = ColorManager.GetInstance().GetProperty("CellChangeBackColor");

			ChangeBackColor(color);
		}

		/// @brief 表示用色の設定処理(前景色)
		protected virtual void ChangeForeColor(Color color)
		{
			// When a column show manager is set, IndicationHidden both tests the column and, for a
			// hidden column, repaints the cell itself; the method then returns without applying
			// the colour.
			if (colShowMan != null)
			{	// 設定がされている
				if (IndicationHidden() == false)
					return;
			}

			if (isVisible == false)
				return;

			// CellForeColor acts on the grid's current cell, so Col and Row must be selected
			// first, each shifted past the fixed columns and rows.
			axMSFlexGrid.Col = col + axMSFlexGrid.FixedCols;
			axMSFlexGrid.Row = row + axMSFlexGrid.FixedRows;
			axMSFlexGrid.CellForeColor = color;		// 設定
		}

		/// @brief 表示用色の設定処理(背景色)
		/// @attention BackColor = 背景色ではなく、BackColor = 境界線の色となります。
		protected virtual void ChangeBackColor(Color color)
		{
			if (colShowMan != null)
			{	// 設定がされている
				if (IndicationHidden() == false)
					return;
			}

			if (isVisible == false)
				return;

			axMSFlexGrid.Col = col + axMSFlexGrid.FixedCols;
			axMSFlexGrid.Row = row + axMSFlexGrid.FixedRows;
			axMSFlexGrid.CellBackColor = color;		// 設定
		}

		/// @brief 表示用色の設定処理(前景色・背景色)
		protected virtual void ChangeForeBackColor(Color colorFore, Color colorBack)
		{
			if (colShowMan != null)
			{	// 設定がされている
				if (IndicationHidden() == false)
					return;
			}

			if (isVisible == false)
				return;

			// The current cell is selected once and both colours are then applied to it.
			axMSFlexGrid.Col = col + axMSFlexGrid.FixedCols;
			axMSFlexGrid.Row = row + axMSFlexGrid.FixedRows;

			axMSFlexGrid.CellBackColor = colorBack;
			axMSFlexGrid.CellForeColor = colorFore;
		}

		/// @note 下層クラスの定義が使用できますので、そちらに記載します。
		public virtual string MaxLengthString { get { return maxLengthString; } }

		/// @note 下層クラスの定義が使用できますので、そちらに記載します。
		public virtual int Id
		{
			get { return gid; }
			set { gid = value; }
		}
		/// @note 下層クラスの定義が使用できますので、そちらに記載します。
		public virtual bool Enable
		{
			get { return isEnable; }
			set { isEnable = value; }
		}
		/// @note 下層クラスの定義が使用できますので、そちらに記載します。
		public virtual int Defdata
		{
			get { return defData; }
			// Setting the default also resets the cached data to it; the next Update overwrites
			// data with the value from the edit data manager.
			set { defData = value; data = defData; }
		}
		/// @note 下層クラスの定義が使用できますので、そちらに記載します。
		public virtual bool Override
		{
			get { return isOverride; }
			set { isOverride = value; }
		}
		/// @note 下層クラスの定義が使用できますので、そちらに記載します。
		public virtual int DocData { get { return editDataMan.GetValue(gid); } }

		/// @note 下層クラスの定義が使用できますので、そちらに記載します。
		public abstract string ConvertToViewData(int docData);

		/// @note 下層クラスの定義が使用できますので、そちらに記載します。
		public abstract int ConvertToDocData(string viewData);

		/// @note 下層クラスの定義が使用できますので、そちらに記載します。
		public abstract void Accept(ICellVisitor v);

		/// @note 下層クラスの定義が使用できますので、そちらに記載します。
		public abstract bool BeginEdit(AxMSFlexGrid axMSFlexGrid, Keys key, EndEditCell endEditCell);

		/// @note 下層クラスの定義が使用できますので、そちらに記載します。
		public abstract bool EndEdit();

		/// @note 下層クラスの定義が使用できますので、そちらに記載します。
		public abstract string GetCellTips(int maxRenderingWidth);

		/// @note 下層クラスの定義がないので、ここでvirtualにしています。
		public virtual GridEditViewController ViewController
		{
			set { viewController = value; }
		}

		/// @brief カラム表示管理クラスのインスタンスのプロパティです。
		public virtual ColumnsShowManagerImpl ColShowMan
		{
			set { colShowMan = value; }
		}

		/// @brief 表示非表示のカラムの判定処理です。
		/// @note 編集用コントロールは変化出来ませんので、背景を変化させています。
		/// @retval true 表示対象です
		/// @retval false 非表示対象です
		protected virtual bool IndicationHidden()
		{
			// Columns at or past ColShow are hidden: with ColShow 3, data columns 0 to 2 return
			// true and column 3 returns false. For a hidden cell the fore colour is set to its
			// back colour, so the text cannot be seen, and the grid-wide ForeColor is set to the
			// grid BackColor.
			bool ret = true;
			int colShowNum = colShowMan.ColShow;
			if (col >= colShowNum)
			{	// 表示させないので、背景を変化させています。
				ret = false;
				axMSFlexGrid.Col = col + axMSFlexGrid.FixedCols;
				axMSFlexGrid.Row = row + axMSFlexGrid.FixedRows;
				axMSFlexGrid.CellForeColor = axMSFlexGrid.CellBackColor;
                axMSFlexGrid.ForeColor = axMSFlexGrid.BackColor;
			}

			return ret;
		}

		//==============================
		// エラー関連
		//==============================
		/// @brief 共通機能内でのエラーコード返却処理です。
		/// @param[in] errorCode エラーコード
		/// @return エラーコード
		private int GetLastError(int errorCode)
		{
			// The code is shifted by a fixed offset, so errorCode 5 becomes 134217733.
			return errorCode + 134217728;
		}
		/// @brief 共通機能内でのエラーコードのセット処理です。
		/// @param[in] errorCode エラーコード
		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}

		/// @brief コントロールの自動折り返クラスの設定です。
		/// @param textAutoWrapper テキスト自動折り返しクラス
		public void SetTextAutoWrapper(TextAutoWrapper textAutoWrapper)
		{
			this.textAutoWrapper = textAutoWrapper;
		}
	}
}
