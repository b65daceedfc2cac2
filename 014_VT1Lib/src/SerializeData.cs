using System;
using System.Collections;

namespace VT1Lib
{
	/// <summary>
	/// The parameter list of a data file, written and read with the BinaryFormatter.
	/// </summary>
	[Serializable]
	public class SerializeData
	{
		private ArrayList gidItems = new ArrayList();

		public void AddGidItem(SerializeGidItem item)
		{
			gidItems.Add(item);
		}

		public IEnumerator GetGidItems()
		{
			return gidItems.GetEnumerator();
		}
	}
}
