namespace MEXE02CommonLib
{
	/// <summary>
	/// 描画・印刷の色モード
	/// </summary>
	public enum ColorMode
	{
		NORMAL = 0,
		Mono = 1,
		// Both spellings are used by callers; monochrome printing draws in Mono.
		MONO = Mono,
		BLACK_WHITE_PRINT = Mono,
	}
}
