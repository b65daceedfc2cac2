/*
 * Pads a string on the left with spaces so it looks roughly centred in a ComboBox. It measures
 * widths with a temporary auto-sized Label that uses the box's font.
 */
using System.Windows.Forms;

namespace WaveLib
{
	class WaveViewUtil	//余白調整処理
	{
		private static int lastError = 0;

		private WaveViewUtil()
		{
		}

		public int LastError
		{
			get { return lastError; }
		}

		public static string ConvertAddSpaseText(ComboBox cmbBox, string str)
		{
			// The usable width leaves out the space taken by the drop-down arrow.
			int valid = cmbBox.Width - SystemInformation.HorizontalScrollBarArrowWidth;
			Label lbl = new Label();
			lbl.AutoSize = true;
			lbl.Font = cmbBox.Font;
			lbl.Text = str;

			int spaseSrcWidth = valid - lbl.PreferredSize.Width;
			lbl.Text = " ";
			// Spaces are added while the padding width stays at or below half the free width. With
			// a free width of 60 it stops at the first width above 30. If the text is too wide,
			// one space is still added.
			while (lbl.PreferredSize.Width <= spaseSrcWidth/2) {
				lbl.Text = lbl.Text + " ";
			}
			return lbl.Text+str;
		}

		#region 後片付け
		private int GetLastError(int errorCode)
		{
			return errorCode + 0x10000000 + 0x00960000;
		}

		private void SetLastError(int errorCode)
		{
			WaveViewUtil.lastError = GetLastError(errorCode);
		}
		#endregion

	}
}
