using System.Windows.Forms;
using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// モニター表示のViewLogicクラスです。<br/>
	/// </summary>
	public class ExMonitorViewLogicImpl : MonitorViewLogic
	{
		/// <summary>
		/// 小数点以下桁数のKey
		/// </summary>
		readonly string decimalCmdKey;

		/// <summary>
		/// ExMonitorViewLogicImplクラスのコンストラクタです。
		/// </summary>
		/// <param name="cmdKey">デバイスのロケーションコード</param>
		/// <param name="decimalCmdKey">小数点以下桁数のデバイスのロケーションコード</param>
		/// <param name="dataMan">CmdDataManagerImplのオブジェクト</param>
		public ExMonitorViewLogicImpl(string cmdKey, string decimalCmdKey, CmdDataManagerImpl dataMan) : 
			base(cmdKey, dataMan)
		{
			this.decimalCmdKey  = decimalCmdKey;
		}

		/// <summary>
		/// モニター表示を更新します。
		/// </summary>
		/// <param name="ctrl">制御対象のコントロール</param>
		/// <returns>処理結果(更新に成功した場合はtrue、そうでなければfalse)</returns>
		public override bool Update(object ctrl)
		{
			lastError = 0;

			// The decimal places are read on every update so a change in the device setting shows
			// without a rebuild.
			int iDecimalPlaces = dataMan.GetValue(decimalCmdKey);
			if(dataMan.LastError != 0) {
				lastError = dataMan.LastError;
				return false;
			}

			if(decimalPlaces != iDecimalPlaces) {
				decimalPlaces = iDecimalPlaces;
				// Clearing format only when the digit count changes makes the base build the
				// format again; an unchanged count keeps the cached format.
				format        = "";
			}

			return base.Update(ctrl);
		}

		/// <summary>
		/// 最終エラーの取得
		/// </summary>
		/// <param name="errorCode">エラーコード</param>
		/// <returns></returns>
		private int GetLastError(int errorCode)
		{ return errorCode + (24<<24) + (80<<16); }

		/// <summary>
		/// 最終エラーの設定
		/// </summary>
		/// <param name="errorCode">エラーコード</param>
		private void SetLastError(int errorCode)
		{ lastError = GetLastError(errorCode); }

	}
}
