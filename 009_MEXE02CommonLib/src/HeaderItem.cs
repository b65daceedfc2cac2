using System;

namespace MEXE02CommonLib
{
	/// <summary>
	/// ファイルヘッダー情報（アプリケーション名、PID、SID、リビジョン）
	/// </summary>
	public class HeaderItem
	{
		/// <summary>Length of the NUL-padded revision field written to data files.</summary>
		public const int REVISION_LENGTH = 8;

		private string applicationName;
		private uint pid;
		private uint sid;
		private char[] revisionBuffer = new char[REVISION_LENGTH];

		public HeaderItem(string applicationName, uint pid, uint sid, string revision)
		{
			this.applicationName = applicationName;
			this.pid = pid;
			this.sid = sid;
			// Longer revisions are cut to the field length; the rest of the field stays NUL.
			revision.CopyTo(0, revisionBuffer, 0, Math.Min(revision.Length, REVISION_LENGTH));
		}

		public string ApplicationName
		{
			get { return applicationName; }
		}

		public uint Pid
		{
			get { return pid; }
		}

		public uint Sid
		{
			get { return sid; }
		}

		public char[] RevisionBuffer
		{
			get { return revisionBuffer; }
		}
	}
}
