using VT1Lib;

namespace VT1Lib
{
	/// <summary>
	/// VT1 V2波形アップロード用に、波形信号リストへの登録に必要な情報を持つクラスです。
	/// </summary>
	public class WaveSignalItemV2 : WaveSignalItem
	{
		/// <summary>
		/// 波形の設定値の数値表現
		/// </summary>
		protected int intId;
		/// <summary>
		/// コンストラクタ。
		/// </summary>
		/// <param name="id">波形の設定値の数値表現</param>
		public WaveSignalItemV2 (int id) : base ((byte)id)
		{
			// The base class keeps only the low byte of id, so full values above 255 are available
			// only through IntId.
			this.intId = id;
		}
		/// <summary>
		/// 波形の設定値の数値表現を返す。
		/// </summary>
		public virtual int IntId
		{
			get
			{
				return this.intId;
			}
		}
	}
}
