using System.Collections.Generic;
using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// A 64-bit file value to and from an int setting through a table of pairs, e.g. the column
	/// appearance of an .mx2 header (HeaderItem3) to the number of columns shown.
	/// </summary>
	public class UlongIntConverterImpl : IUlongVariableConverter<int>
	{
		protected int lastError;
		protected Dictionary<ulong, int> table = new Dictionary<ulong, int>();

		public virtual bool AddPairItem(ulong item1, int item2)
		{
			lastError = 0;
			if (table.ContainsKey(item1))
			{
				SetLastError(801);
				return false;
			}
			table.Add(item1, item2);
			return true;
		}

		public virtual bool TryConvert(ulong input, out int result)
		{
			lastError = 0;
			if (!table.TryGetValue(input, out result))
			{
				SetLastError(802);
				return false;
			}
			return true;
		}

		public virtual bool TryConvertBack(int input, out ulong result)
		{
			lastError = 0;
			foreach (KeyValuePair<ulong, int> pair in table)
			{
				if (pair.Value == input)
				{
					result = pair.Key;
					return true;
				}
			}
			result = 0;
			SetLastError(802);
			return false;
		}

		public virtual int LastError
		{
			get { return lastError; }
		}

		private void SetLastError(int errorCode)
		{
			lastError = errorCode + 0x18000000 + 0x04080000;
		}
	}
}
