using System;

namespace VT1Lib
{
	/// <summary>
	/// One parameter (GID and value) as stored in a data file.
	/// </summary>
	[Serializable]
	public class SerializeGidItem
	{
		private int gid;
		private int value;

		public SerializeGidItem(VTCommonLib.Data data)
			: this((int)data.Gid, data.GetValue())
		{
		}

		public SerializeGidItem(int gid, int val)
		{
			this.gid = gid;
			this.value = val;
		}

		public int GID
		{
			get { return gid; }
		}

		public int Value
		{
			get { return value; }
		}
	}
}
