/*
 * Wraps an icon and converts it to a new bitmap each time GenerateImage is called.
 */
using System.Drawing;

namespace MEXE02CommonLib
{
	/// <summary>
	/// セル背景などに描く画像（アイコン）
	/// </summary>
	public class Picture
	{
		private Icon icon;

		public Picture(Icon icon)
		{
			this.icon = icon;
		}

		public Image GenerateImage()
		{
			return icon.ToBitmap();
		}
	}
}
