/*
 * Takes the input number from a NumericUpDown by converting the control's decimal Value to an int.
 */
using System.Windows.Forms;
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>NumericUpDown から画面IDのデータに必要な情報を取得する 関連データを格納する</summary>
    /// <remarks>すでに登録してある数値  あるいはユーザ入力数値から画面情報を取得して表示する場合</remarks>
    public class GetIdDataNumericLogicImpl : GetIdDataLogicBaseImpl
    {

        public GetIdDataNumericLogicImpl(IViewManager viewMan) : base(viewMan)  { }

        /// <summary>数値を取得する 呼び出し元と終了</summary>
        public override int  GetDataFromCtl(Control inctl)
        {
            // Casting decimal to int truncates toward zero, so 3.7 gives 3 and -3.7 gives -3.
            return (int)(inctl as NumericUpDown).Value;
        }

        private int GetLastError(int errorCode)
        {
            return errorCode + 0x18000000 + 0xD10000;
        }

        private void SetLastError(int errorCode)
        {
            this.fv = GetLastError(errorCode);
        }

    }
}
