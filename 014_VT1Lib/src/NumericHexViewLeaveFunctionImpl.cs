/*
 * Handles Leave on a NumericUpDown that shows hexadecimal. The typed text is checked character by
 * character and against a length limit, and bad input is replaced with the current Value in
 * uppercase hex. Accepted text is read as a hex number, clamped to Minimum/Maximum, snapped down
 * to a multiple of Increment, stored in Value and shown again as hex. Other controls and non-hex
 * NumericUpDowns are left untouched, and the parameterless DoFunction does nothing.
 */
using System.Windows.Forms;
using System.Globalization;

using MEXE02CommonLib;

namespace VT1Lib {
	/// <summary>
	/// NumericUpDown(Hexadecimal=true)のLeave時の処理
	/// </summary>
	public class NumericHexViewLeaveFunctionImpl : IFunctionPrm {
		private bool breakOperation = false;
		private int lastError;
		/// <summary>
		/// Longest text accepted on Leave; SetLimitLength replaces this default.
		/// </summary>
		private int lengthLimit = 8;
		
		public NumericHexViewLeaveFunctionImpl() {}
		
		#region IAddLogic メンバ
		
		public bool AddLogic(string key, object o) {
			return false;
		}
		#endregion
		
		#region IFunction メンバ
		
		public bool BreakOperation {
			get {
				return breakOperation;
			}
			set {
				breakOperation = value;
			}
		}
		
		public bool CheckSetLogic() {
			return false;
		}

		/// <summary>
		/// Docパターンで処理した場合は呼ばれることが無い
		/// </summary>
		public bool DoFunction() {
			return true;
		}
		#endregion
		
		#region ILastError メンバ
		
		public int LastError {
			get {
				return this.lastError;
			}
		}
		#endregion
		
		#region IFunctionPrm メンバ
		
		public bool DoFunction(Control ctl) {
				
			string dotString = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator; //小数点
			string minusString = CultureInfo.CurrentCulture.NumberFormat.NegativeSign;			//マイナス
			// Only the first character of each culture string is compared in the scan below.
			char[] dotArray = dotString.ToCharArray();
			char[] minusArray = minusString.ToCharArray();
				
			if (!(ctl is NumericUpDown)) {
				return true;
			}
			
			NumericUpDown nud = (NumericUpDown)ctl;		// Leave時通知部品を取得する
			
			if(!nud.Hexadecimal) {
				return true;
			}
						
			//1文字ずつ走査
			string s = ctl.Text;
			foreach(char c in s.ToCharArray()) {
				// Accepts decimal digits, A–F in either case, the decimal separator and the minus
				// sign; any other character restores the text and leaves Value unchanged.
				if(!char.IsDigit(c) && !(c >= 'A' && c <= 'F') && !(c >= 'a' && c <= 'f') && c != dotArray[0] && c != minusArray[0]) {
					//制限外の文字が入力されたので元に戻す
					ctl.Text = ((int)nud.Value).ToString("X");
					return true;
				}
			}
			
			//空文字だったら強制的に元に戻す
			if(s == "" || s.Length > lengthLimit || s == "-") {
				// With the default limit of 8, text such as "123456789" (9 characters) is rejected
				// and replaced by the current value.
				ctl.Text = ((int)nud.Value).ToString("X");
				return true;
			}
			
			//値を抽出する
			decimal d = nud.Value;
			long hex;
			// The text is read as hexadecimal digits, so typed "10" becomes the value 16.
			if(!long.TryParse(s, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out hex)) {
				//制限外の文字が入力されたので元に戻す
				ctl.Text = ((int)nud.Value).ToString("X");
				return true;
			}
			
			d = hex;
			
			// 最大値チェック
			if(d > nud.Maximum) {
				d = nud.Maximum;
			}
			
			//最小値チェック
			if(d < nud.Minimum) {
					d = nud.Minimum;
			}
				
			//Incrementの整数倍に合わせる
			d = (int)(d / nud.Increment) * nud.Increment;
			// Truncation can fall below Minimum, e.g. Minimum 5, Increment 4 and input 5 gives 4,
			// so Minimum is restored.
			if(d < nud.Minimum) {
				d = nud.Minimum;
			}
			nud.Value = d;	
			
			// Text プロパティに表示設定
			ctl.Text = ((int)nud.Value).ToString("X");		
			
			return true;
		}
		/// <summary>
		/// Called by NumericHexViewLeaveFunctionParserImpl with the value of a "limit" element's
		/// length attribute.
		/// </summary>
		public void SetLimitLength(int length) {
			this.lengthLimit = length;
		}
		#endregion		
		
		#region Error操作
		private int GetLastError(int errorCode) {
			// Adds this class's fixed offset to a local error code to form lastError.
			return errorCode + 402653184 + 52035584;
		}
		private void SetLastError(int errorCode) {
			this.lastError = this.GetLastError(errorCode);
		}
		#endregion
	}
}
