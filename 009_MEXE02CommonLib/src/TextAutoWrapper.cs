using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace MEXE02CommonLib
{
	/// <summary>
	/// 文字列を描画幅に収まるように改行するクラス（ツールチップ用）
	/// </summary>
	public class TextAutoWrapper
	{
		private Font font;

		public TextAutoWrapper(Font font)
		{
			this.font = font;
		}

		/// <summary>
		/// 各行の描画幅が maxRenderingWidth (pixel) 以下になるように改行を挿入する。
		/// 既存の改行は保つ。幅が 0 以下なら改行しない。
		/// </summary>
		public string BreakText(string text, int maxRenderingWidth)
		{
			if(text == null || maxRenderingWidth <= 0)
				return text;

			string[] lines = text.Split(new string[] { Environment.NewLine }, StringSplitOptions.None);
			StringBuilder result = new StringBuilder();
			for(int i = 0; i < lines.Length; i++)
			{
				if(i > 0)
					result.Append(Environment.NewLine);
				BreakLine(lines[i], maxRenderingWidth, result);
			}
			return result.ToString();
		}

		// Breaks one line at the last space that fits, or between characters when a word is wider
		// than the limit.
		private void BreakLine(string line, int maxWidth, StringBuilder result)
		{
			while(line.Length > 0 && Measure(line) > maxWidth)
			{
				int fit = 1;
				while(fit < line.Length && Measure(line.Substring(0, fit + 1)) <= maxWidth)
					fit++;
				int cut = line.LastIndexOf(' ', fit - 1, fit);
				if(cut <= 0)
					cut = fit;
				result.Append(line.Substring(0, cut).TrimEnd(' '));
				result.Append(Environment.NewLine);
				line = line.Substring(cut).TrimStart(' ');
			}
			result.Append(line);
		}

		private int Measure(string s)
		{
			return TextRenderer.MeasureText(s, font, Size.Empty, TextFormatFlags.NoPadding).Width;
		}
	}
}
