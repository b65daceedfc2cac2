/*
 * Focus-leave handler that normalizes text typed into a NumericUpDown. DoFunction(Control) puts
 * back the control's current Value when the text has characters other than digits, the culture's
 * decimal separator or negative sign, is empty or longer than lengthLimit, or does not parse.
 * Otherwise it clamps the parsed number to Minimum and Maximum, truncates it toward zero to a
 * multiple of Increment, and writes both Value and Text back. The limit starts at 100 and is
 * changed through SetLimitLength by the parser. Every path of DoFunction(Control) returns true,
 * and the parameterless IFunction members return fixed values.
 */
using System.Windows.Forms;

using System.Globalization;

using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// フォーカスリーブ時に値の評価を行う機能クラス
	/// </summary>
	public class NumericLeaveFunctionImpl : IFunctionPrm
	{
		#region メンバー

		private bool breakOperation;		// 処理中断フラグ
		private int  lastError	 = 0;		// 最後に発生した処理結果（エラーを含む）
		/// <summary>
		/// Counts characters of the raw text, including sign and separator, and is checked before
		/// parsing.
		/// </summary>
		private int  lengthLimit = 100;		// 入力可能な長さの上限

		#endregion メンバー

		#region 初期化
		
		public NumericLeaveFunctionImpl()
		{
		}

		/// <summary>
		/// 機能生成後に呼ばれます
		/// </summary>
		/// <param name="key">キー（ここで設定したものが引数として戻ってきます）</param>
		/// <param name="o">任意のオブジェクト（設定する側がキャストを行う）</param> 
		/// <returns>結果</returns>
		public bool AddLogic(string key, object o)
		{
			return false;
		}
		
		#endregion 初期化

		#region IFunction メンバ

		public bool BreakOperation
		{
			get { return breakOperation; }
			set { breakOperation = value; }
		}

		/// <summary>
		/// 各種ロジックの設定がセットされているかのチェック。
		/// </summary>
		/// <returns>true:チェックOK</returns>
		public bool CheckSetLogic()
		{
			return false;
		}

		public bool DoFunction()
		{
			return true;
		}
		
		/// <summary>
		/// 最後に発生した処理結果（エラーを含む）
		/// </summary>
		public int LastError
		{
			get
			{
				return lastError;
				}
		}	
		
		#endregion
		
		#region IFunctionPrm メンバ

		public bool DoFunction(Control ctl)
		{
		    // CultureInfo情報より"."と"-"を取得
            string dec = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            string neg = CultureInfo.CurrentCulture.NumberFormat.NegativeSign;

            char[] delimiterDec = dec.ToCharArray();
            char[] delimiterNeg = neg.ToCharArray();

            // Controls of other types are left untouched and still report success.
            if (!(ctl is NumericUpDown))
            {
                return true;
            }

            string sTgt = ctl.Text;

            // 0～9、小数点、負符号以外の文字列が含まれている場合は最後に設定した値に戻します
            foreach (char c in sTgt.ToCharArray())
            {
                // Each character is checked on its own, so "1-2" passes this loop and is rejected
                // only later by TryParse.
                if (!char.IsDigit(c) && c != delimiterDec[0] && c != delimiterNeg[0])
                {

                    ctl.Text = ((NumericUpDown)ctl).Value.ToString();
                    return true;
                }
            }

            // With a limit of 0, any non-empty text exceeds it and is reverted.
            if (sTgt == "" || sTgt.Length > lengthLimit)
            {
                //空白または長さ超過の場合は最後に設定した値に戻します
                ctl.Text = ((NumericUpDown)ctl).Value.ToString();
                return true;
            }

            decimal dTgt = ((NumericUpDown)ctl).Value;          // 入力値を格納

            // TryParse uses the current culture, so the accepted separator matches the one this
            // check allowed.
            if (!decimal.TryParse(sTgt, out dTgt))
            {
                //取得に失敗した場合は最後に設定した値に戻します
                ctl.Text = ((NumericUpDown)ctl).Value.ToString();
                return true;
            }

            //最大値と最小値の範囲内に収める
            if (dTgt > ((NumericUpDown)ctl).Maximum)
            {
                dTgt = ((NumericUpDown)ctl).Maximum;
            }
            // Clamping happens before rounding so the division below works on an in-range value.
            if (dTgt < ((NumericUpDown)ctl).Minimum)
            {
                dTgt = ((NumericUpDown)ctl).Minimum;
            }

            // incrementで割り切れない数字が入力された場合は
            // incrementで割り切れる直前の値に設定する（範囲外となる場合は範囲の端とする）
            dTgt = System.Math.Min(System.Math.Max((decimal)(int)(dTgt/((NumericUpDown)ctl).Increment)*((NumericUpDown)ctl).Increment, ((NumericUpDown)ctl).Minimum), ((NumericUpDown)ctl).Maximum);

            ((NumericUpDown)ctl).Value = dTgt;
            // The line above truncates toward zero. For example, with Increment 0.5 and input 2.7,
            // 2.7/0.5 = 5.4, which becomes 5, then 2.5; -2.7 becomes -2.5. Truncation can land
            // below Minimum when Minimum is not a multiple of Increment, so the result is clamped
            // again. Text is then rebuilt from Value so the display matches the stored number.
            ctl.Text = ((NumericUpDown)ctl).Value.ToString();

            return true;
		}

		/// <summary>
		/// The value is not checked and is compared directly against the text length in
		/// DoFunction(Control).
		/// </summary>
		public void SetLimitLength(int length)
		{
			lengthLimit = length;
		}

		#endregion
		
		#region エラー番号

		private int GetLastError(int errorCode)
		{
			return errorCode + 0x18000000 + 0x00D90000;
		}
		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}

		#endregion エラー番号
	}
}
