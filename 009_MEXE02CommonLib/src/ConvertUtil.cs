/*
 * Static helpers for grid text and sizing. They convert between twips and pixels using the
 * control's horizontal DPI. They also split or rewrite clipboard text between line break, tab and
 * list separator forms.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace MEXE02CommonLib
{
	/// <summary>
	/// 単位・文字列の変換処理(twip/ピクセル、改行、区切り文字)
	/// </summary>
	public static class ConvertUtil
	{
		private const int TwipsPerInch = 1440;

		private static float GetDpiX(Control control)
		{
			// Every conversion creates and disposes a Graphics to read the current DPI.
			using (Graphics g = control.CreateGraphics())
			{
				return g.DpiX;
			}
		}

		/// <summary>
		/// twip からピクセルへ変換
		/// </summary>
		public static int ConvertToPixel(Control control, int twips)
		{
			// At 96 DPI, 1440 twips are one inch, so 1440 twips give 96 pixels and 15 twips give
			// one pixel.
			return (int)Math.Round(twips * GetDpiX(control) / TwipsPerInch);
		}

		/// <summary>
		/// ピクセルから twip へ変換
		/// </summary>
		public static int ConvertToTwip(Control control, int pixel)
		{
			// The inverse of ConvertToPixel: 100 pixels at 96 DPI give 144000 / 96 = 1500 twips.
			return (int)Math.Round(pixel * TwipsPerInch / GetDpiX(control));
		}

		/// <summary>
		/// ラベルのフォントで文字列を表示する幅(twip)
		/// </summary>
		public static int CalcColumnWidth(Label label, string maxLengthString)
		{
			using (Graphics g = label.CreateGraphics())
			{
				SizeF size = g.MeasureString(maxLengthString, label.Font);
				// The measured width is rounded up to whole pixels before conversion, so the
				// column is not narrower than the measured text.
				return ConvertToTwip(label, (int)Math.Ceiling(size.Width));
			}
		}

		/// <summary>
		/// グリッドのクリップ文字列の行区切り(CR)を CR LF にする
		/// </summary>
		public static string ConvertLineFeedCode(string text)
		{
			// Every break first collapses to a lone CR, then each CR becomes CR LF. So
			// "a\r\nb\nc\r" becomes "a\r\nb\r\nc\r\n" without doubling the existing CR LF.
			return text.Replace("\r\n", "\r").Replace("\n", "\r").Replace("\r", "\r\n");
		}

		/// <summary>
		/// タブ区切りを現在のカルチャのリスト区切り文字(CSV)にする
		/// </summary>
		public static string ConvertListSeparatorCode(string text)
		{
			// The separator comes from the current culture, for example a comma under en-US.
			return text.Replace("\t", CultureInfo.CurrentCulture.TextInfo.ListSeparator);
		}

		/// <summary>
		/// テキストを行に分ける。最後の改行の後ろの空行は含めない
		/// </summary>
		public static void SplitLineData(string text, ref string[] lines)
		{
			string normalized = text.Replace("\r\n", "\n").Replace("\r", "\n");
			if (normalized.EndsWith("\n"))
			{
				// Only one trailing break is dropped, so "a\n\n" gives ["a", ""]. Empty text or a
				// lone break gives an empty array rather than one empty line.
				normalized = normalized.Substring(0, normalized.Length - 1);
			}
			lines = (normalized.Length == 0) ? new string[0] : normalized.Split('\n');
		}

		/// <summary>
		/// 1行をタブ区切りのセルに分ける
		/// </summary>
		public static void SplitSeparateData(string line, ref string[] cells)
		{
			// Empty cells are kept, so "x\t\ty" gives three cells.
			cells = line.Split('\t');
		}
	}
}
