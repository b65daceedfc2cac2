using System.Drawing;
using System.Windows.Forms;
using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// デジタル表示クラス
	/// </summary>
	public class DigitalViewLogicImpl : IUpdateLogic, ILastError
	{
		/// <summary>デジタル信号ステータス</summary>
		public enum DigitalStatus
		{
			/// <summary>ON状態</summary>
			ON = 0,
			/// <summary>OFF状態</summary>
			OFF = 1,
		}
		/// <summary>アクティブ状態</summary>
		protected readonly int activeLevel;
		/// <summary>コマンドキー</summary>
		protected readonly string cmdKey;
		/// <summary>制御命令保持オブジェクト</summary>
		protected CmdDataManagerImpl dataMan;
		/// <summary> 最終エラー値 </summary>
		protected int lastError;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <remarks> コマンドキーと文字列の長さの取得 </remarks>
		/// <param name="cmdKey">コマンドキー</param>
		/// <param name="activeLevel">アクティブ状態</param>
		public DigitalViewLogicImpl(string cmdKey, int activeLevel)
		{
			this.cmdKey = cmdKey;
			this.activeLevel = activeLevel;
		}
		
		/// <summary>
		/// 制御命令保持オブジェクトを格納する
		/// </summary>
		/// <param name="dataMan">制御命令保持オブジェクト</param>
		public void SetDataManager(CmdDataManagerImpl dataMan)
		{
			this.dataMan = dataMan;
		}

		/// <summary>
		/// テスト情報をセットする
		/// </summary>
		/// <param name="ctrl"></param>
		[System.Diagnostics.Conditional("TEST")]
		protected void SetTestInfo(Control ctrl)
		{
		}

		#region インターフェースメソッド
		/// <summary>
		/// ビューアのデータを更新する
		/// </summary>
		/// <param name="ctrl">更新対象コントロールオブジェクトの参照値</param>
		/// <returns>ビュー更新の結果</returns>
		public virtual bool Update(object ctrl)
		{
			lastError = 0;

			int val = dataMan.GetValue(cmdKey);
			// GetValue's return is only trusted when the data manager reports no error.
			if (dataMan.LastError != 0)
			{
				lastError = dataMan.LastError;
				return false;
			}
			// 取得したデータよりデジタル信号のステータスを判定
			DigitalStatus digStatus = ConvertToDigitalData(val);
			UpdateControl(digStatus, ctrl);
			return true;
		}

		/// <summary>
		/// 最終エラーを返す
		/// </summary>
		public int LastError
		{
			get
			{
				return lastError;
			}
		}
		#endregion

		#region protected メソッド

		/// <summary>
		/// 取得したデータよりデジタル信号のステータスを判定する
		/// </summary>
		/// <param name="val">取得したデータ</param>
		/// <returns>デジタル信号のステータス</returns>
		protected DigitalStatus ConvertToDigitalData(int val)
		{
			// Only an exact match with activeLevel counts as ON; any other value, e.g. 2 when
			// activeLevel is 1, is OFF.
			if (activeLevel != val)
			{
				return DigitalStatus.OFF;
			}
			return DigitalStatus.ON;
		}

		/// <summary>
		/// コントロールを更新する
		/// </summary>
		/// <param name="digStatus">デジタル信号のステータス</param>
		/// <param name="ctrl">コントロール</param>
		protected void UpdateControl(DigitalStatus digStatus, object ctrl)
		{
			ColorManager colorManager = ColorManager.GetInstance();	
			// Defaults to the off colour, so every status other than ON is drawn as off.
			Color col = colorManager.GetProperty("SignalOff");
			if (digStatus == DigitalStatus.ON) 
			{
				col = colorManager.GetProperty("SignalOn");
			}
			((Control)ctrl).BackColor = col;
		}

		#endregion

		#region private メソッド
		/// <summary>最終エラー取得</summary>
		/// <param name="errorCode"></param>
		/// <returns></returns>
		private int GetLastError(int errorCode){
			return errorCode + 402653184 + 3211264;
		}

		/// <summary>最終エラー設定</summary>
		/// <param name="errorCode"></param>
		private void SetLastError(int errorCode){
			lastError = GetLastError(errorCode);
		}
		#endregion
	}
}
