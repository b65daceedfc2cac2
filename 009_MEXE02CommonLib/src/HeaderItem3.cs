/*
 * Extends HeaderItem2 with a 64-bit columnsAppearance value that is set once in the constructor
 * and exposed read-only. All other values go to the base constructors.
 */
namespace MEXE02CommonLib
{
	/// <summary>
	/// 列表示種別付きヘッダー情報
	/// </summary>
	public class HeaderItem3 : HeaderItem2
	{
		private ulong columnsAppearance;

		public HeaderItem3(string applicationName, uint pid, uint sid, string revision, uint sid0, uint sid1, ulong columnsAppearance)
			: base(applicationName, pid, sid, revision, sid0, sid1)
		{
			this.columnsAppearance = columnsAppearance;
		}

		public ulong ColumnsAppearance
		{
			get { return columnsAppearance; }
		}
	}
}
