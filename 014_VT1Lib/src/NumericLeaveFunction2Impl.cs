/*
 * Handles Leave on a NumericUpDown whose text is edited directly. The text is checked for digits,
 * the culture's decimal separator and minus sign, and a length limit; failing text is replaced by
 * the current Value. Accepted text is parsed as a decimal and clamped to Minimum/Maximum. When the
 * document provides a "MechaSpecViewManager", the value is also snapped down to a multiple of the
 * step that manager returns and clamped again. The result is stored in Value and shown as text.
 */
using System.Globalization;
using System.Windows.Forms;

using MEXE02CommonLib;

namespace VT1Lib {
	/// <summary>
	/// NumericUpDownが有効でない場合に、値を入力した時に数値か否かを判断します。
	/// 有効でない場合で、特に何か充てたい場合に使用
	/// </summary>
	public class NumericLeaveFunction2Impl : IFunctionPrm {
		private bool breakOperation = false;
		private int lastError;
		private IDocument doc;
		/// <summary>
		/// Longest accepted text, replaced through SetLimitLength.
		/// </summary>
		private int lengthLimit = 100;
		
		public NumericLeaveFunction2Impl(IDocument doc) {
			this.doc = doc;
		}
		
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
			
			string dotString = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator; //小数点
			string minusString = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NegativeSign;			//マイナス
			char[] dotArray = dotString.ToCharArray();
			char[] minusArray = minusString.ToCharArray();
			
			if (!(ctl is NumericUpDown)) {
				return true;
			}
			
			string s = ctl.Text;
			foreach(char c in s.ToCharArray()) {
				// The scan only limits which characters appear; order is checked by TryParse, so
				// "1-2" passes here but is restored below.
				if(!char.IsDigit(c) && c != dotArray[0] && c != minusArray[0]) {
					//制限外の文字が入力されたので元に戻す
					ctl.Text = ((NumericUpDown)ctl).Value.ToString();
					return true;
				}
			}
			//空文字だったら強制的に元に戻す
			if(s == "" || s.Length > this.lengthLimit) {
				ctl.Text = ((NumericUpDown)ctl).Value.ToString();
				return true;
			}
			
			
			//値を抽出する
			decimal d = ((NumericUpDown)ctl).Value;
			// TryParse uses the current culture and overwrites d, so the Value read above is not
			// what the restore uses; trailing signs are allowed, e.g. "5-" reads as -5.
			if(!decimal.TryParse(s, out d)) {
				//制限外の文字が入力されたので元に戻す
				ctl.Text = ((NumericUpDown)ctl).Value.ToString();
				return true;
			}
			
			//最大値チェック
			if(d > ((NumericUpDown)ctl).Maximum) {
				d = ((NumericUpDown)ctl).Maximum;
			}
			//最小値チェック
			if(d < ((NumericUpDown)ctl).Minimum) {
				d = ((NumericUpDown)ctl).Minimum;
			}
			
			//座標値変換
			IMechaSpecViewManager mechaSpecViewManager = doc.GetProperty("MechaSpecViewManager") as IMechaSpecViewManager;
			if(mechaSpecViewManager != null) {
				// Asks the manager for the document value that corresponds to one view unit, used
				// as the snapping step.
				decimal? c = mechaSpecViewManager.Doc2View(1, MEC_CALC.REVERSE);
				if(c == null) {
					// Returns before Value is assigned, so the clamped d is not stored and the
					// typed text stays.
					return true;
				}
				// Snaps toward zero, e.g. step 0.5 and d 3.7 gives 7 × 0.5 = 3.5.
				d = ((int)(d / c) * c).Value;
				// The snapped value is kept within Minimum/Maximum.
				if(d > ((NumericUpDown)ctl).Maximum) {
					d = ((NumericUpDown)ctl).Maximum;
				}
				// Snapping can fall below Minimum, e.g. Minimum 0.3 and step 0.5 gives 0, so
				// Minimum is restored.
				if(d < ((NumericUpDown)ctl).Minimum) {
					d = ((NumericUpDown)ctl).Minimum;
				}
			}
			
			((NumericUpDown)ctl).Value = d;
			// Rewrites the text from the stored Value, so the display matches the clamped and
			// snapped number.
			ctl.Text = ((NumericUpDown)ctl).Value.ToString();

			return true;
		}
		/// <summary>
		/// Called by NumericLeaveFunction2ParserImpl from a "limit" element's length attribute.
		/// </summary>
		public void SetLimitLength(int length) {
			this.lengthLimit = length;
		}
		#endregion		
		
		#region Error操作
		private int GetLastError(int errorCode) {
			// Adds this class's fixed offset to a local error code to form lastError.
			return errorCode + 402653184 + 38862848;
		}
		private void SetLastError(int errorCode) {
			this.lastError = this.GetLastError(errorCode);
		}
		#endregion
	}
}
