/*
 * Keeps one grid cell in step with a driver value. Update first reads the mode key cmdKey2, and
 * while it equals swapValue the cell shows swapRes. Otherwise the cell shows the value of cmdKey,
 * formatted with format and followed by unit. Initialize clears the cell. Both write only when the
 * control is an IGridView and report success for any other control.
 */
using System;
using System.Windows.Forms;

using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// Grid cell (row, col) showing the value of cmdKey (format, unit); while the mode value
	/// (cmdKey2) equals swapValue the cell shows the text swapRes instead.
	/// </summary>
	public class GridModeChangeResrouceViewLogicImpl : IInitializeLogic, IUpdateLogic, ILastError
	{
		protected string cmdKey;
		protected string cmdKey2;
		protected CmdDataManagerImpl dataMan;
		protected int row;
		protected int col;
		protected string unit;
		protected string format;
		protected string swapRes;
		protected int swapValue;
		protected IDocument doc;
		protected int lastError;

		public GridModeChangeResrouceViewLogicImpl(string cmdKey, string cmdKey2, CmdDataManagerImpl dataMan, int row, int col, string unit, string format, string swapRes, int swapValue)
		{
			this.cmdKey = cmdKey;
			this.cmdKey2 = cmdKey2;
			this.dataMan = dataMan;
			this.row = row;
			this.col = col;
			this.unit = unit;
			this.format = format;
			this.swapRes = swapRes;
			this.swapValue = swapValue;
		}

		public virtual void SetDocument(IDocument doc)
		{
			this.doc = doc;
		}

		public virtual bool Initialize(Control ctrl)
		{
			lastError = 0;
			return SetCell(ctrl, "");
		}

		public bool Finalize()
		{
			return true;
		}

		public virtual bool Update(object ctrl)
		{
			lastError = 0;
			string text = GetText();
			// A read failure returns false and leaves the cell as it was.
			return lastError == 0 && SetCell(ctrl, text);
		}

		/// <summary>The cell text; sets lastError when a value cannot be read.</summary>
		protected virtual string GetText()
		{
			// An empty cmdKey2 turns the swap off. If the mode read fails, the swap is skipped and
			// cmdKey is still read, but the text is empty because lastError is already set.
			if (!cmdKey2.Equals("") && ReadValue(cmdKey2) == swapValue && lastError == 0)
			{
				return swapRes;
			}
			int value = ReadValue(cmdKey);
			// Example: value 42 with format "D5" and unit "ms" gives "00042ms".
			return lastError != 0 ? "" : value.ToString(format) + unit;
		}

		protected int ReadValue(string key)
		{
			// The value is returned even on failure. Callers must check lastError, which this
			// method only sets and never clears.
			int value = dataMan.GetValue(key);
			if (dataMan.LastError != 0)
			{
				lastError = dataMan.LastError;
			}
			return value;
		}

		protected bool SetCell(object ctrl, string text)
		{
			if (ctrl is IGridView)
			{
				return ((IGridView)ctrl).SetTextMatrix(row, col, text);
			}
			return true;
		}

		public int LastError
		{
			get { return lastError; }
		}
	}
}
