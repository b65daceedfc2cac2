/*
 * Variant of ChItem that spaces channel rows at half a division and shows the scale in the label
 * for CH1 to CH4, not only CH1 and CH2; everything else is inherited.
 */
using System.Drawing;
using MEXE02CommonLib;

namespace WaveLib
{
    /// <summary>
    /// ChItem2 の概要の説明です。
    /// 
    /// ChItem の行表示数が通常の半分のもの
    /// </summary>
    public class ChItem2 : ChItem
    {
		public ChItem2(string chName , string signalType , DrawDefaultInfo drawInfo, int samplingCycle ) : base(chName , signalType, drawInfo, samplingCycle )
		{
		}


        // override methods

		/// <summary>
		/// 初期化する
		/// </summary>
		/// <returns>初期化の正否</returns>
		public override bool InitializeData(WavePictureBoxManager picMan)
		{
			this.textPoint = picMan.GetTextArea(this.drawInfo.Row , this.drawInfo.Col , this.drawInfo.StrCount );
			this.EditTextString();

			int baseX = picMan.WaveReactangle.Left;
			// The multiplication runs before the division, so RowPos 3 and DivHeight 50 give 150 /
			// 2 = 75, and an odd product is truncated: 3 * 25 = 75 gives 37.
			int baseY = picMan.WaveReactangle.Top + this.drawInfo.RowPos * picMan.DivHeight/2;
			this.gndPoint =  new Point(baseX , baseY);
			this.CalculateCatchMargin( );

			return true;
		}

		/// <summary>
		/// 表示文字列を編集する
		/// </summary>
		protected override void EditTextString()
		{
            if (this.chName == "CH1" || this.chName == "CH2" || this.chName == "CH3" || this.chName == "CH4")
            {
                this.textString = this.chName + "=" + this.signalName +
                    " SCALE=" + this.scale.ToString() + " " + this.signalUnit;
            }
            else
            {
                this.textString = this.chName + "=" + this.signalName;
            }
		}
	}
}
