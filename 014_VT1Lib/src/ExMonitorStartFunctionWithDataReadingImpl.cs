using System.Windows.Forms;
using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// モニターを開始するファンクションクラスです。
	/// </summary>
	public class ExMonitorStartFunctionWithDataReadingImpl : MonitorStartFunctionImpl
	{
		/// <summary>
		/// CmdReadMultiLogicクラスのオブジェクト
		/// </summary>
		protected CmdReadMultiLogic cmdReadLgc;

		/// <summary>
		/// ExMonitorStartFunctionWithDataReadingImplクラスのコンストラクタです。
		/// </summary>
		/// <param name="dataMan">BasicDataManagerのオブジェクト</param>
		public ExMonitorStartFunctionWithDataReadingImpl(BasicDataManager dataMan) : base(dataMan)
		{
		}

		#region ロジック割当
		/// <summary>
		/// ロジックを登録する
		/// </summary>
		/// <param name="key">キー</param>
		/// <param name="o">ロジック</param>
		/// <returns>処理結果(登録に成功した場合はtrue、そうでなければfalse)</returns>
		public override bool AddLogic(string key, object o)
		{
			bool status = true;
			// A CmdReadMultiLogic is kept here instead of in the base table, and a later one
			// replaces an earlier one. DoFunction throws if none was ever registered.
			if(o is CmdReadMultiLogic) {
				cmdReadLgc = (CmdReadMultiLogic)o;
				status = true;
			} else {
				status = base.AddLogic(key, o);
			}
			return status;
		}

		#endregion

		#region Overidable Method

		/// <summary>
		/// 機能を実行する.
		/// </summary>
		/// <returns>処理結果</returns>
		public override bool DoFunction()
		{
			lastError = 0;

			// Data Read
			if(!cmdReadLgc.ReadData()) {
				lastError = cmdReadLgc.LastError;
				// If the low 16 bits of the read error are in the swap table, the error is
				// replaced by a code from that table with this class's prefix; otherwise the
				// original code is kept.
				if(swapMessageCodeTbl.ContainsKey((lastError&0xffff))) {
                    lastError = GetLastError((int)swapMessageCodeTbl[(lastError&0xffff)]);
				}
				return false;
			}

			dataMan.ViewManager.UpdateView();

			return base.DoFunction();
		}
		#endregion

		/// <summary>
		/// 最終エラーの取得
		/// </summary>
		/// <param name="errorCode">エラーコード</param>
		/// <returns></returns>
		private int GetLastError(int errorCode)
		{ return errorCode + (24<<24) + (265<<16); }

		/// <summary>
		/// 最終エラーの設定
		/// </summary>
		/// <param name="errorCode">エラーコード</param>
		private void SetLastError(int errorCode)
		{ lastError = GetLastError(errorCode); }
	}
}
