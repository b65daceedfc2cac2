/*
 * Runs a position-lost alarm reset and, when the reset succeeds, rereads the alarm codes and
 * refreshes the view. Any failure is reported through the error message manager. DoFunction casts
 * alarmLgc to AlarmLogicExImpl before calling PosLostResetCode, so the logic assigned to it must
 * be of that type. ErrorMessageCode supplies the message code passed to SetError and is stored
 * with this class's prefix already added.
 */
using System.Windows.Forms;

using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// メッセージ付アラームリセットを機能するクラス
	/// </summary>
	public class ExPosLostAlarmResetFunctionImpl : ExAlarmResetFunctionImpl, IErrorMessageCode
	{
		#region Private Variable
        /// <summary>
        /// エラーメッセージコード
        /// </summary>
		private int errorMessageCode;
		#endregion		

		#region Public Method
        /// <summary>
		/// ExPosLostAlarmResetFunctionImplクラスのコンストラクタです。
        /// </summary>
		/// <param name="dataMan">CmdDataManagerImplのオブジェクト</param>
		public ExPosLostAlarmResetFunctionImpl(CmdDataManagerImpl dataMan) : base(dataMan)
        {
        }
		
        #region プロパティの宣言(IErrorMessageCode)
        /// <summary>
        /// エラーメッセージコード
        /// </summary>
        public int ErrorMessageCode
        {
            set
            {
                // The prefix is added when the value is set, so setting 12 stores 12 + (24<<24) +
                // (235<<16) = 418054156.
                errorMessageCode = GetLastError(value);
            }
        }
		#endregion

		/// <summary>
        /// 機能を実行する.
		/// </summary>
		/// <returns>処理結果</returns>
		public override bool DoFunction()
		{
			bool status62 = false;
            int tmpMessageCode = 0;

			// Reset Data
            status62 = ((AlarmLogicExImpl)alarmLgc).PosLostResetCode();
            // When the reset fails, the low 16 bits of the alarm error select a replacement
            // message code from swapMessageCodeTbl if one is listed. lastError itself keeps the
            // raw alarm error.
            if(!status62) {
                lastError = alarmLgc.LastError;
                tmpMessageCode = lastError;
                int tmpCode = (alarmLgc.LastError & 0xffff);
                if (swapMessageCodeTbl.ContainsKey(tmpCode))
                {
                    tmpMessageCode = GetLastError((int)swapMessageCodeTbl[tmpCode]);
                }
            } else {

                //alarmのfull read
                status62 = alarmLgc.ReadCode();
				// The reread and the view refresh run only after a successful reset, and each
				// failing step records its own error.
				if(!status62) {
					lastError = alarmLgc.LastError;
				} 
				else 
				{
					// Update Viewに直すために、ViewManagerにアップデートさせる。
					IViewManager viewMan = dataMan.ViewManager;
					if(viewMan == null) {
						// A missing view manager counts as a failure with this class's code 5394.
						this.SetLastError(5394);
						status62 = false;
					} 
					else 
					{
						// Update View
						status62 = viewMan.UpdateView();
						if(!status62) {
							lastError = viewMan.LastError;
						}
					}
				}

                // No swap table is consulted on this branch; the reported code is the error of the
                // step that failed.
                tmpMessageCode = lastError;
            }

			if(!status62) {
				// CheckPortPresenseでチェックされているので、再度のエラー出力は不要。
                if(!dataMan.CheckPortError(tmpMessageCode)) {
                    // SetError is skipped when CheckPortError returns true for the code, so a port
                    // error is not reported twice.
                    errMesManager.SetError(errorMessageCode, tmpMessageCode, MessageBoxButtons.OK);
			    }
			}

			return status62;
		}
		#endregion

		#region Private Method

		/// <summary>
		/// 最終エラーの取得
		/// </summary>
		/// <param name="errorCode">エラーコード</param>
		/// <returns></returns>
		private int GetLastError(int errorCode)
		{ return errorCode + (24<<24) + (235<<16); }

		/// <summary>
		/// 最終エラーの設定
		/// </summary>
		/// <param name="errorCode">エラーコード</param>
		private void SetLastError(int errorCode)
		{ lastError = GetLastError(errorCode); }
		#endregion		

	}
}
