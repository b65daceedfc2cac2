/*
 * Plain holder that pairs a list of data with a list of view manager names. Both start null, and
 * the setters store the given lists and the getters return them without copying.
 */
using System.Collections;

namespace VT1Lib
{
	/// <summary>
	/// UndoRedoItem の概要の説明です。
	/// </summary>
	public class UndoRedoItem
	{
		private ArrayList			dataList = null;
		private ArrayList			viewManagerNameList = null;
		public UndoRedoItem()
		{
		}

		public ArrayList		DataList
		{
			set
			{
				dataList = value;
			}
			get
			{
				return dataList;
			}
		}

		public ArrayList		ViewManagerNameList
		{
			set
			{
				viewManagerNameList = value;
			}
			get
			{
				return viewManagerNameList;
			}
		}
	}
}
