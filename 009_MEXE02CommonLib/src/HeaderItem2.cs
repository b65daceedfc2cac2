/*
 * Extends HeaderItem with two unsigned values, sid0 and sid1, which the constructor fixes and Sid0
 * and Sid1 expose read-only.
 */
namespace MEXE02CommonLib
{
	/// <summary>
	/// アクチュエータ識別子(SID0/SID1)付きヘッダー情報
	/// </summary>
	public class HeaderItem2 : HeaderItem
	{
		private uint sid0;
		private uint sid1;

		public HeaderItem2(string applicationName, uint pid, uint sid, string revision, uint sid0, uint sid1)
			: base(applicationName, pid, sid, revision)
		{
			this.sid0 = sid0;
			this.sid1 = sid1;
		}

		public uint Sid0
		{
			get { return sid0; }
		}

		public uint Sid1
		{
			get { return sid1; }
		}
	}
}
