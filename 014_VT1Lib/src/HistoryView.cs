using System;
using System.Windows.Forms;

using AxMSFlexGridLib;
using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// Alarm-history view: its grids get one heading row (the HistoryResourceManager's fixed
	/// columns) and one heading column (its fixed rows); each column is as wide as its widest text,
	/// the last one at least as wide as the rest of the grid.
	/// </summary>
	public class HistoryView : HistoryBaseView
	{
		private const short FlexAlignCenterCenter = 4;

		public HistoryView(IViewManager viewMan, ResourceManager resMan, CmdViewDataManager vdataMan, CmdDataManagerImpl dataMan)
			: base(viewMan, resMan, vdataMan, dataMan)
		{
		}

		protected override void InitializeMsFlexGrid(AxMSFlexGrid ctl)
		{
			HistoryResourceManager hrsman = resMan as HistoryResourceManager;
			if (hrsman == null)
			{
				return;
			}
			ctl.Font = new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 8.25F);
			ctl.FixedRows = 0;
			ctl.FixedCols = 0;
			ctl.Cols = 1 + Math.Max(hrsman.FixedCols, 1);
			ctl.Rows = 1 + Math.Max(hrsman.FixedRows, 1);
			ctl.FixedRows = 1;
			ctl.FixedCols = 1;
			for (int i = 0; i < hrsman.FixedCols; i++)
			{
				ctl.set_TextMatrix(0, i + 1, hrsman.GetFixedCol(i));
			}
			for (int i = 0; i < hrsman.FixedRows; i++)
			{
				ctl.set_TextMatrix(i + 1, 0, hrsman.GetFixedRow(i));
			}

			Label lab = new Label();
			lab.AutoSize = true;
			lab.Font = ctl.Font;
			for (int c = 0; c < ctl.Cols; c++)
			{
				ctl.set_FixedAlignment(c, FlexAlignCenterCenter);
				ctl.set_ColAlignment(c, FlexAlignCenterCenter);
				int width = MSFlexGridUtil.CalcColumnWidth(lab, "00");
				for (int r = 0; r < ctl.Rows; r++)
				{
					width = Math.Max(width, MSFlexGridUtil.CalcColumnWidth(lab, ctl.get_TextMatrix(r, c)));
				}
				ctl.set_ColWidth(c, width);
			}
			// The last column (the codes' messages, written later) takes what the grid has left, as in
			// InformationBaseView.
			int rest = MSFlexGridUtil.ConvertToTwip(this, ctl.Width - SystemInformation.VerticalScrollBarWidth - SystemInformation.Border3DSize.Width * 2);
			for (int c = 0; c < ctl.Cols - 1; c++)
			{
				rest -= ctl.get_ColWidth(c);
			}
			ctl.set_ColWidth(ctl.Cols - 1, Math.Max(ctl.get_ColWidth(ctl.Cols - 1), rest));
			ctl.Row = ctl.FixedRows;
			ctl.Col = ctl.FixedCols;
		}
	}
}
