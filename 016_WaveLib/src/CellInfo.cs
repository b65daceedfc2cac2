/*
 * Base for one editable cell of an MSFlexGrid. Each cell holds the id of its value in an edit data
 * manager, its position in the grid's scrollable area and a default value, while subclasses supply
 * text conversion and in-place editing. Update reads the value by id, converts it to text, writes
 * it to the grid cell offset by the fixed rows and columns, then recolors it. Colors come from the
 * ColorManager singleton: the foreground shows disabled or default state, and the background shows
 * download-modified state. A grid must be attached through Update(AxMSFlexGrid) before the
 * parameterless Update or the color methods can reach it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using AxMSFlexGridLib;
using MEXE02CommonLib;

namespace WaveLib {
	/// <summary>
	/// GridEditのセル情報
	/// </summary>
	public abstract class CellInfo : ICellInfo, ILastError, ITextAutoWrapperSettable {
		/// <summary>
		/// Key given to editDataMan for reading this cell's value and its download-modified flag.
		/// </summary>
		protected int gid = 0;
		protected int data = 0;
		/// <summary>
		/// Compared with the manager's current value to decide default state when no row controller
		/// is set; assigned through Defdata.
		/// </summary>
		protected int defData = 0;
		protected AxMSFlexGrid axMSFlexGrid = null;
		protected int row = 0;
		protected int col = 0;
		protected IEditDataManager editDataMan = null;
		protected String viewManagerName = "";
		protected string maxLengthString = "";
		protected int lastError = 0;
		protected bool isCancel = false;
		protected EndEditCell endEditCell = null;
		protected RowController rowCon = null;
		/// <summary>
		/// Enable状態
		/// </summary>
		protected bool isEnable = true;
		/// <summary>
		/// ダウンロード修正状態
		/// </summary>
		protected bool isDownloadModify = false;
		/// <summary>
		/// Default判定
		/// </summary>
		protected bool isDefault = true;
		/// <summary>
		/// 表示判定
		/// </summary>
		protected bool isVisible = true;

		protected GridEditViewController viewController = null;

		protected string cellTipsStr = "";
		protected string initValueLabel = "";
		protected string rangeLabel = "";

		/// <summary>
		/// Placeholder that ValueConvertToTipsDetailsText replaces with the raw number in a tips
		/// template.
		/// </summary>
		protected const string VALUE_REPLACE_STRING = "<VAL>";
		protected const string UNIT_JOIN_CHAR = " ";
		protected TextAutoWrapper textAutoWrapper = null;

		public CellInfo(string viewManagerName, IEditDataManager editDataMan, RowController rowCon) {
			this.viewManagerName = viewManagerName;
			this.editDataMan = editDataMan;
			this.rowCon = rowCon;
		}

		public string RangeLabel {
			set { rangeLabel = value; }
		}

		public string InitValueLabel {
			set { initValueLabel = value; }
		}


		virtual public int Col {
			set { col = value; }
			get { return col; }
		}

		virtual public int Row {
			set { row = value; }
			get { return row; }
		}

		virtual public bool Visible {
			set { isVisible = value; }
			get { return isVisible; }
		}

		virtual public int LastError {
			get { return lastError; }
		}

		/// <summary>
		/// With no template the text comes from the subclass's ConvertToViewData. Otherwise every
		/// "&lt;VAL&gt;" is replaced by the number, e.g. template "&lt;VAL&gt; ms" with value 20
		/// gives "20 ms".
		/// </summary>
		virtual public string ValueConvertToTipsDetailsText(int value, string valueModify = "") {
			string cellTipsStr = "";
			if (valueModify == "") {
				cellTipsStr = ConvertToViewData(value);
			} else {
				cellTipsStr = valueModify.Replace(VALUE_REPLACE_STRING, value.ToString());
			}

			return cellTipsStr;
		}

		abstract public string ConvertToViewData(int docData);

		abstract public bool BeginEdit(AxMSFlexGrid axMSFlexGrid, Keys key, EndEditCell endEditCell);
		abstract public int ConvertToDocData(string viewData);
		abstract public bool EndEdit();
		abstract public string GetCellTips(int maxRenderingWidth);
		/// <summary>
		/// 表示フォントを設定する
		/// </summary>
		abstract public Font ControlFont {
			set;
		}

		abstract public int ControllHight { get;}

		/// <summary>
		/// ギッド情報を返す（デバッグ用）
		/// </summary>
		/// <returns></returns>
		protected String GetGidInfomationForDegugMode() {
			string gidInfo =  "";
			return gidInfo;
		}

		/// <summary>
		/// MemberwiseClone copies fields shallowly, so the clone shares the grid, edit data
		/// manager, row controller and view controller references with the original.
		/// </summary>
		virtual public Object Clone() {
			return this.MemberwiseClone();
		}

		/// <summary>
		/// 表示内容を更新する
		/// （AxMsFlexGridを外部当出しする場合）
		/// </summary>
		virtual public bool Update(AxMSFlexGrid axMSFlexGrid) {
			// Only the first grid passed in is kept; later calls with another grid still update
			// the grid stored earlier.
			if (this.axMSFlexGrid == null) {
				this.axMSFlexGrid = axMSFlexGrid;
			}
			return Update();
		}
		/// <summary>
		/// 表示内容を更新する
		/// </summary>
		virtual public bool Update() {
			//axMSFlexGridがnullなら処理を行わない
			if (axMSFlexGrid == null) {
				SetLastError(4867);
				return false;
			}

			// A hidden cell counts as updated without touching the grid.
			if (!isVisible) {
				return true;
			}

			data = editDataMan.GetValue(gid);
			string tempStr = ConvertToViewData(data);
			// A nonzero lastError after conversion leaves the cell blank instead of showing the
			// converted text.
			if (lastError != 0) {
				// row and col are relative to the non-fixed area, e.g. row 0 with one fixed row is
				// written to grid row 1.
				axMSFlexGrid.set_TextMatrix(row + axMSFlexGrid.FixedRows, col + axMSFlexGrid.FixedCols, "");
			} else {
				axMSFlexGrid.set_TextMatrix(row + axMSFlexGrid.FixedRows, col + axMSFlexGrid.FixedCols, tempStr);
			}

			UpdateCellColor();

			return true;
		}

		public void UpdateCellColor() {
			Color foreColor, backColor;
			ColorManager clrMan = ColorManager.GetInstance();

			if (isEnable) {
				// With a row controller the row decides default state; without one, this cell
				// compares its current value with defData.
				isDefault = rowCon != null ? rowCon.IsDefault(row) : IsDefault;
				foreColor = isDefault ? clrMan.GetProperty("CellDefaultForeColor") : clrMan.GetProperty("CellForeColor");
			} else {
				foreColor = clrMan.GetProperty("CellDisableForeColor");
			}
			////変更確認用
			isDownloadModify = editDataMan.IsDownloadModify(gid);
			// The changed background appears only on enabled cells; a disabled cell keeps the
			// plain background even when modified.
			if (isDownloadModify && isEnable) {
				backColor = clrMan.GetProperty("CellChangeBackColor");
			} else {
				backColor = clrMan.GetProperty("CellBackColor");
			}

			ChangeForeBackColor(foreColor, backColor);
		}

		/// <summary>
		/// Same coloring as UpdateCellColor except that the foreground ignores isEnable, so a
		/// disabled cell still gets the default or normal foreground.
		/// </summary>
		public void UpdateEditCellColor() {
			Color foreColor, backColor;
			ColorManager clrMan = ColorManager.GetInstance();

			isDefault = rowCon != null ? rowCon.IsDefault(row) : IsDefault;
			foreColor = isDefault ? clrMan.GetProperty("CellDefaultForeColor") : clrMan.GetProperty("CellForeColor");

			////変更確認用
			isDownloadModify = editDataMan.IsDownloadModify(gid);
			if (isDownloadModify && isEnable) {
				backColor = clrMan.GetProperty("CellChangeBackColor");
			} else {
				backColor = clrMan.GetProperty("CellBackColor");
			}

			ChangeForeBackColor(foreColor, backColor);
		}

		/// <summary>
		/// Enable状態更新
		/// </summary>
		virtual protected void UpdateEnable() {
			Color setColor;

			if (isEnable) {
				setColor = ColorManager.GetInstance().GetProperty("CellForeColor");
			} else {
				setColor = ColorManager.GetInstance().GetProperty("CellDisableForeColor");
			}

			ChangeForeColor(setColor);
		}
		/// <summary>
		/// Default状態更新
		/// </summary>
		virtual protected void UpdateDefaultStatus() {
			isDefault = false;
			if (rowCon != null) {
				isDefault = rowCon.IsDefault(row);
			} else {
				isDefault = IsDefault;
			}

			Color setColor = ColorManager.GetInstance().GetProperty("CellDefaultForeColor");
			if (isDefault == false) {
				setColor = ColorManager.GetInstance().GetProperty("CellForeColor");
			}
			ChangeForeColor(setColor);
		}
		/// <summary>
		/// Default状態を返す
		/// </summary>
		virtual public bool IsDefault {
			get {
				bool isDefault = true;
				// Reads the manager on every call, so the result follows the stored value rather
				// than the cached data field.
				if (editDataMan.GetValue(gid) != defData) {
					isDefault = false;
				}
				return isDefault;
			}
		}

		/// <summary>
		/// ダウンロード修正状態更新
		/// </summary>
		virtual protected void UpdateDownloadStatus() {
			isDownloadModify = false;
			if (editDataMan.IsDownloadModify(gid) == true) {
				isDownloadModify = true;
			}
			Color setColor = ColorManager.GetInstance().GetProperty("CellBackColor");
			if (isDownloadModify && isEnable) {
				setColor = ColorManager.GetInstance().GetProperty("CellChangeBackColor");
			}
			ChangeBackColor(setColor);
		}

		virtual protected void ChangeForeColor(Color color) {
			if (!isVisible) {
				return;
			}

			// Cell color properties act on the grid's current cell, so Col and Row are moved to
			// this cell first and stay there afterwards.
			axMSFlexGrid.Col = col + axMSFlexGrid.FixedCols;
			axMSFlexGrid.Row = row + axMSFlexGrid.FixedRows;
			axMSFlexGrid.CellForeColor = color;
		}

		virtual protected void ChangeBackColor(Color color) {
			if (!isVisible) {
				return;
			}

			axMSFlexGrid.Col = col + axMSFlexGrid.FixedCols;
			axMSFlexGrid.Row = row + axMSFlexGrid.FixedRows;
			axMSFlexGrid.CellBackColor = color;
		}

		virtual protected void ChangeForeBackColor(Color colorFore, Color colorBack) {
			if (!isVisible) {
				return;
			}

			axMSFlexGrid.Col = col + axMSFlexGrid.FixedCols;
			axMSFlexGrid.Row = row + axMSFlexGrid.FixedRows;
			axMSFlexGrid.CellBackColor = colorBack;
			axMSFlexGrid.CellForeColor = colorFore;
		}

		virtual public string MaxLengthString {
			get { return maxLengthString; }
		}
		virtual public int Id {
			get { return gid; }
			set { gid = value; }
		}
		virtual public bool Enable {
			get { return isEnable; }
			set { isEnable = value; }
		}
		virtual public int Defdata {
			get { return defData; }
			// Setting the default also resets the cached data to it.
			set { defData = value; data = defData; }
		}

		public virtual int DocData {
			get {
				return editDataMan.GetValue(gid);
			}
		}

		virtual public GridEditViewController ViewController {
			set { viewController = value; }
		}

		private int GetLastError(int errorCode) {
			// For example, 4867 becomes 0x10821303.
			return errorCode + (1 << 28) + (8 << 20) + (2 << 16);
		}
		private void SetLastError(int errorCode) {
			lastError = GetLastError(errorCode);
		}


		public void SetTextAutoWrapper(TextAutoWrapper textAutoWrapper) {
			this.textAutoWrapper = textAutoWrapper;
		}
	}
}
