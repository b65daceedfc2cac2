using System;
using System.Collections;
using System.Globalization;

namespace MEXE02CommonLib
{
	/// <summary>
	/// ネットワークアドレスと表示名(メモ)の変換。
	/// Known addresses show their memo text; other values show (and are read back from) the number.
	/// </summary>
	public class NetworkAddressManager
	{
		// address value → memo text
		protected Hashtable memorizeTable = new Hashtable();

		public NetworkAddressManager()
		{
		}

		/// <summary>
		/// 表示文字列からアドレス値を得る。読めなければ -1
		/// </summary>
		public virtual int AnalysisMemorize(string text)
		{
			foreach (DictionaryEntry entry in memorizeTable)
			{
				if ((string)entry.Value == text)
				{
					return (int)entry.Key;
				}
			}
			int value;
			string s = text.Trim();
			if (s.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
			{
				if (int.TryParse(s.Substring(2), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out value) && value >= 0)
				{
					return value;
				}
				return -1;
			}
			if (int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out value) && value >= 0)
			{
				return value;
			}
			return -1;
		}

		/// <summary>
		/// アドレス値の表示文字列
		/// </summary>
		public virtual string GetTextMemorize(int value)
		{
			string text = (string)memorizeTable[value];
			return text ?? value.ToString(CultureInfo.InvariantCulture);
		}
	}
}
