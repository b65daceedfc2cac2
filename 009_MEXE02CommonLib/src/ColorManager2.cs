/*
 * A second singleton with ColorManager's behavior but its own color table. The hiding GetInstance
 * returns this instance, while ColorManager.GetInstance still returns the base one.
 */
namespace MEXE02CommonLib
{
	/// <summary>
	/// 第2の色管理クラス（シングルトン）。波形・ストリーミング表示の色を ColorManager とは別に持つ。
	/// </summary>
	public class ColorManager2 : ColorManager
	{
		private static ColorManager2 singleton2 = new ColorManager2();

		protected ColorManager2()
		{
		}

		public static new ColorManager2 GetInstance()
		{
			return singleton2;
		}
	}
}
