using System.Collections.Generic;

namespace WaveLib
{
	/// <summary>
	/// セルリスト用の文字列リストクラス
	/// </summary>
	public class ScaleItems
	{
		/// <summary>
		/// セルに表示する文字のリスト
		/// </summary>
		protected List<string> scaleList;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public ScaleItems(List<string> scaleList)
		{
			this.scaleList = scaleList;
		}
		/// <summary>
		/// リストを取得
		/// </summary>
		/// <returns></returns>
		public List<string> GetScaleList()
		{
			// Callers get a copy, so changing the returned list leaves the stored list untouched.
			return new List<string>(scaleList); //コピー
		}

	}

	/// <summary>
	/// データ交換機能付き文字列リストクラス
	/// </summary>
	public class ScaleItemsWithSwapData : ScaleItems
	{
		/// <summary>
		/// データ交換用リスト
		/// </summary>
		protected Dictionary<string, string> swapScaleList;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="scaleList">セルに表示する文字のリスト</param>
		/// <param name="swapScaleTable">データ交換用リスト</param>
		public ScaleItemsWithSwapData(List<string> scaleList, Dictionary<string, string> swapScaleTable) : base(scaleList)
		{
			this.swapScaleList = swapScaleTable;
		}

		/// <summary>
		/// データ交換用リスト取得
		/// </summary>
		/// <returns></returns>
		public Dictionary<string, string> GetSwapScaleList()
		{
			// The dictionary is copied so callers cannot change the stored table.
			return new Dictionary<string, string>(swapScaleList); //コピー
		}
	}
}
