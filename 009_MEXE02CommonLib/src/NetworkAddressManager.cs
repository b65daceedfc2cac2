/*
 * Keeps named network addresses grouped by series and converts between address values and the text
 * shown for them. AddAddress fills two tables. The per-series entry lists serve lookups by name,
 * and the value-to-memo table serves GetTextMemorize and AnalysisMemorize. A value that has a memo
 * is shown as that name, and any other value is shown as its decimal number. AnalysisMemorize
 * reads both forms back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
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

		// series name → ArrayList of AddressEntry (definition order)
		protected Hashtable seriesTable = new Hashtable();

		/// <summary>
		/// 名前付きアドレス（書込み・読出しアドレスと任意のオプション文字列）
		/// </summary>
		protected class AddressEntry
		{
			public string Name;
			public string Group;
			public int WriteAddress;
			public int ReadAddress;
			public Hashtable Options = new Hashtable();
		}

		/// <summary>
		/// アドレスが無いときの値
		/// </summary>
		public const int NO_ADDRESS = 0xffff;

		public NetworkAddressManager()
		{
		}

		/// <summary>
		/// 表示文字列からアドレス値を得る。読めなければ -1
		/// </summary>
		public virtual int AnalysisMemorize(string text)
		{
			// Memo names are compared exactly, before any numeric reading, so a name always wins
			// over a number; the scan is linear over every memo.
			foreach (DictionaryEntry entry in memorizeTable)
			{
				if ((string)entry.Value == text)
				{
					return (int)entry.Key;
				}
			}
			int value;
			// Examples: " 0x1A " trims to "0x1A" and gives 26, "26" gives 26, and "abc" or "-5"
			// gives -1.
			string s = text.Trim();
			if (s.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
			{
				// A hex value with its top bit set, such as 0xFFFFFFFF, parses as a negative int
				// and is therefore rejected with -1.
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
		/// シリーズに名前付きアドレスを追加する。書込みアドレスの表示文字列にもなる（先に登録された名前を優先）
		/// </summary>
		public virtual bool AddAddress(string series, string group, string name, int writeAddress, int readAddress, Hashtable options)
		{
			// Names must be unique within a series; a duplicate returns false before anything is
			// changed.
			if(FindEntry(series, name) != null)
			{
				return false;
			}
			ArrayList list = (ArrayList)seriesTable[series];
			if(list == null)
			{
				list = new ArrayList();
				seriesTable.Add(series, list);
			}
			AddressEntry entry = new AddressEntry();
			entry.Name = name;
			entry.Group = group;
			entry.WriteAddress = writeAddress;
			entry.ReadAddress = readAddress;
			// The caller's options table is stored by reference, replacing the empty table from
			// the field initializer.
			entry.Options = options;
			list.Add(entry);
			// Only the first name registered for a write address, in any series, becomes its memo;
			// if A and then B both write to 16, then 16 displays as A.
			if(!memorizeTable.ContainsKey(writeAddress))
			{
				memorizeTable.Add(writeAddress, name);
			}
			return true;
		}

		/// <summary>
		/// シリーズのグループに属するアドレス名の一覧（group が空なら全て）
		/// </summary>
		public virtual List<string> GetAddressNameList(string series, string group)
		{
			List<string> names = new List<string>();
			ArrayList list = (ArrayList)seriesTable[series];
			if(list != null)
			{
				foreach(AddressEntry entry in list)
				{
					// A null or empty group lists every name; otherwise the group must match
					// exactly, and the list keeps definition order.
					if(group == null || group.Equals("") || entry.Group == group)
					{
						names.Add(entry.Name);
					}
				}
			}
			return names;
		}

		/// <summary>
		/// 名前の書込みアドレス。無ければ NO_ADDRESS
		/// </summary>
		public virtual int GetWriteAddressFromName(string series, string name)
		{
			AddressEntry entry = FindEntry(series, name);
			return entry != null ? entry.WriteAddress : NO_ADDRESS;
		}

		/// <summary>
		/// 名前の読出しアドレス。無ければ NO_ADDRESS
		/// </summary>
		public virtual int GetReadAddressFromName(string series, string name)
		{
			AddressEntry entry = FindEntry(series, name);
			return entry != null ? entry.ReadAddress : NO_ADDRESS;
		}

		/// <summary>
		/// 名前のオプション文字列（optionKey の項目）。無ければ空文字
		/// </summary>
		public virtual string CreateAddressMemolize(string series, string name, string optionKey)
		{
			AddressEntry entry = FindEntry(series, name);
			if(entry == null || optionKey == null)
			{
				return "";
			}
			return (string)entry.Options[optionKey] ?? "";
		}

		protected virtual AddressEntry FindEntry(string series, string name)
		{
			// A null series finds no entry, since Hashtable does not accept a null key.
			ArrayList list = series != null ? (ArrayList)seriesTable[series] : null;
			if(list != null)
			{
				foreach(AddressEntry entry in list)
				{
					if(entry.Name == name)
					{
						return entry;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// アドレス値の表示文字列
		/// </summary>
		public virtual string GetTextMemorize(int value)
		{
			// With 16 mapped to "A", 16 gives "A" and 17 gives "17"; the fallback is always
			// decimal, which AnalysisMemorize reads back.
			string text = (string)memorizeTable[value];
			return text ?? value.ToString(CultureInfo.InvariantCulture);
		}
	}
}
