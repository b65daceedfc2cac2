using System;
using System.Collections;
using System.Globalization;
using System.Windows.Forms;

using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// Editable grid cell of the local data buffer: SetValue takes hex text (pasted or typed)
	/// into the value of gid; Initialize puts the value back to its initial value; Update shows
	/// it in hex (format, default "X8").
	/// </summary>
	public class GridEditableHexValueSetLogic : ISetLogic, IInitializeLogic, IUpdateLogic
	{
		protected int gid;
		protected ElectroDamperInformationDataManagerImpl dataMan;
		protected int row;
		protected int col;
		protected string format;
		protected int lastError;

		public GridEditableHexValueSetLogic(int gid, ElectroDamperInformationDataManagerImpl dataMan, int row, int col, string format)
		{
			this.gid = gid;
			this.dataMan = dataMan;
			this.row = row;
			this.col = col;
			this.format = format.Equals("") ? "X8" : format;
		}

		public bool SetValue(string viewData)
		{
			lastError = 0;
			int value;
			if (!int.TryParse(viewData.Trim(), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value))
			{
				SetLastError(5826);
				return false;
			}
			if (!dataMan.SetValue(gid, value))
			{
				lastError = dataMan.LastError;
				return false;
			}
			return true;
		}

		public bool Initialize(Control ctrl)
		{
			lastError = 0;
			dataMan.InitializeValue(new ArrayList { gid });
			if (dataMan.LastError != 0)
			{
				lastError = dataMan.LastError;
				return false;
			}
			return true;
		}

		public bool Finalize()
		{
			return true;
		}

		public bool Update(object ctrl)
		{
			lastError = 0;
			if (ctrl is IGridView)
			{
				return ((IGridView)ctrl).SetTextMatrix(row, col, dataMan.GetValue(gid).ToString(format));
			}
			return true;
		}

		public int LastError
		{
			get { return lastError; }
		}

		private void SetLastError(int errorCode)
		{
			lastError = errorCode + 0x18000000 + 0x04580000;
		}
	}
}
