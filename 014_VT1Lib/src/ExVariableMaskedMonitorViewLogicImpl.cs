/*
 * Displays a monitor value whose units, range and decimal places can be read from the data manager
 * on every update instead of being fixed. Each of the three keys is optional: an empty key keeps
 * the value given to the constructor or left by the last update. The values read are written into
 * the inherited fields before base.Update shows the value.
 */
using System;
using System.Windows.Forms;

using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// モニター表示のバリアブルViewLogicクラスです。<br/>
	/// </summary>
	public class ExVariableMaskedMonitorViewLogicImpl : VariableMaskedMonitorViewLogic
	{
		/// <summary>
		/// 単位のKey
		/// </summary>
		protected readonly string unitsCmdKey;
		
		/// <summary>
		/// レンジのKey
		/// </summary>
		protected readonly string rangeCmdKey;
		
		/// <summary>
		/// 小数のKey
		/// </summary>
		protected readonly string decimalCmdKey;

		/// <summary>
		/// ExVariableMaskedMonitorViewLogicImplクラスのコンストラクタです。
		/// </summary>
		/// <param name="unitsCmdKey">単位のデバイスのロケーションコード</param>
		/// <param name="rangeCmdKey">レンジのデバイスのロケーションコード</param>
		/// <param name="decimalCmdKey">小数のデバイスのロケーションコード</param>
		/// <param name="units">単位</param>
		/// <param name="range">レンジ</param>
		/// <param name="commandky">モニター表示の制御信号系のキーデータ</param>
		/// <param name="dataMan">CmdDataManagerのオブジェクト</param>
		public ExVariableMaskedMonitorViewLogicImpl(
			string unitsCmdKey, string rangeCmdKey, string decimalCmdKey, int units, int range, 
            string commandky, CmdDataManagerImpl dataMan) : 
            base(units, range, commandky, dataMan)
		{
			this.unitsCmdKey    = unitsCmdKey;
			this.rangeCmdKey    = rangeCmdKey;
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

			// A read error on any key stops the update before base.Update and keeps the data
			// manager's error. Units or range already read in this call stay changed.
			if(!unitsCmdKey.Equals(""))
			{
				int iUnits = dataMan.GetValue(unitsCmdKey);
				if(dataMan.LastError != 0) {
					lastError = dataMan.LastError;
					return false;
				}
				units     = iUnits;
			}

			if(!rangeCmdKey.Equals(""))
			{
				int iRange = dataMan.GetValue(rangeCmdKey);
				if(dataMan.LastError != 0) {
					lastError = dataMan.LastError;
					return false;
				}
				range     = iRange;
			}

			if(!decimalCmdKey.Equals(""))
			{
				int iDecimalPlaces = dataMan.GetValue(decimalCmdKey);
				if(dataMan.LastError != 0) {
					lastError = dataMan.LastError;
					return false;
				}
				
				// format is emptied only when the count changes, for example from 2 to 3; with the
				// same count, the earlier format stays in place.
				if(decimalPlaces != iDecimalPlaces) {
					decimalPlaces = iDecimalPlaces;
					format        = "";
				}
			}

			// Returns whatever base.Update returns once all configured keys have been read.
			return base.Update(ctrl);
		}

		/// <summary>
		/// 最終エラーの取得
		/// </summary>
		/// <param name="errorCode">エラーコード</param>
		/// <returns></returns>
		private int GetLastError(int errorCode)
		{ return errorCode + (24<<24) + (200<<16); }

		/// <summary>
		/// 最終エラーの設定
		/// </summary>
		/// <param name="errorCode">エラーコード</param>
		private void SetLastError(int errorCode)
		{ lastError = GetLastError(errorCode); }
	}
}
