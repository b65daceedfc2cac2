/*
 * Keeps one process-wide table from color names to Color values. Parsers register entries with
 * AddProperty and views read them with GetProperty. The mono helpers turn any color into a gray
 * for monochrome display or print. Registration clears LastError first and sets a code offset by
 * 0xDB0000 only on failure, so LastError reflects just the latest call.
 */
using System.Collections;
using System.Drawing;

namespace MEXE02CommonLib
{
	/// <summary>
	/// 色管理クラス（シングルトン）。色は名前で登録し、名前で取得する。
	/// </summary>
	public class ColorManager : IColorManager, ILastError
	{
		private static ColorManager singleton = new ColorManager();

		protected Hashtable colorTable = new Hashtable();
		protected int lastError = 0;

		protected ColorManager()
		{
		}

		public static ColorManager GetInstance()
		{
			return singleton;
		}

		public int LastError
		{
			get { return lastError; }
		}

		/// <summary>
		/// 色を登録する。同じ名前は後から登録した色で置き換える。
		/// </summary>
		public bool AddProperty(string name, Color color)
		{
			lastError = 0;
			if(name == null || name.Equals(""))
			{
				// 290 is 0x122, so LastError becomes 0xDB0122.
				SetLastError(290);
				return false;
			}
			colorTable[name] = color;
			return true;
		}

		/// <summary>
		/// 名前で色を取得する。未登録の名前は Color.Empty。
		/// </summary>
		public virtual Color GetProperty(string name)
		{
			// A null name throws from the Hashtable indexer instead of returning Color.Empty.
			object color = colorTable[name];
			return (color == null) ? Color.Empty : (Color)color;
		}

		/// <summary>
		/// モノクロ表示・印刷用の背景色（輝度を保った灰色）
		/// </summary>
		public virtual Color GetMonoBackColor(Color color)
		{
			return ToGray(color);
		}

		/// <summary>
		/// モノクロ表示・印刷用の文字色。明るい色は灰色、それ以外は黒にする。
		/// </summary>
		public virtual Color GetMonoForeColor(Color color)
		{
			Color gray = ToGray(color);
			// With the threshold at 128, red (gray 76) yields black, while white (gray 255) stays
			// white.
			return (gray.R >= 128) ? gray : Color.Black;
		}

		protected static Color ToGray(Color color)
		{
			// Weighted luma with integer division keeps the alpha. For pure red (255,0,0) the
			// level is 76245/1000 = 76, and white gives exactly 255 because the weights sum to
			// 1000.
			int level = (color.R * 299 + color.G * 587 + color.B * 114) / 1000;
			return Color.FromArgb(color.A, level, level, level);
		}

		private int GetLastError(int errorCode)
		{
			return errorCode + 0xDB0000;
		}

		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
