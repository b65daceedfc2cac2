/*
 * Reads the input number from the control's text, parsed as decimal with int.Parse.
 */
using System.Windows.Forms;
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>Text から画面IDのデータに必要な情報を取得する</summary>
    /// <remarks>TextBoxに入力された数値から画像情報を取得して表示する場合</remarks>
    /// <see cref="VT1Lib.GetIdDataTextLogicImpl"/>
    public class GetIdDataTextLogicImpl : GetIdDataLogicBaseImpl
    {

        public GetIdDataTextLogicImpl(IViewManager viewMan) : base(viewMan)  { }

        /// <summary>数値を取得する 呼び出し元と終了</summary>
        public override int  GetDataFromCtl(Control inctl)
        {
            // Whitespace and a sign are accepted, so " 7 " gives 7. Empty or non-numeric text
            // throws FormatException, and values beyond the int range throw OverflowException.
            return int.Parse(inctl.Text);
        }

        private int GetLastError(int errorCode)
        {
            return errorCode + 0x18000000 + 0xD30000;
        }

        private void SetLastError(int errorCode)
        {
            this.fv = GetLastError(errorCode);
        }
    }
}
