namespace MEXE02CommonLib
{
	/// <summary>
	/// 軸番号を保持するクラス（シリーズの軸一覧、軸選択ダイアログで使用）
	/// </summary>
	public class AxisItem
	{
		private int axis;

		public AxisItem(int axis)
		{
			this.axis = axis;
		}

		public int Axis
		{
			get { return axis; }
		}

		// The selection dialogs list AxisItem objects directly.
		public override string ToString()
		{
			return "ID=" + axis.ToString();
		}
	}
}
