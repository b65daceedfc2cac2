/*
 * Blocks an operation when its online view manager is active and a status check fails, and shows
 * an error message together with a confirming message. DoFunction skips the check and returns true
 * unless onlineModeMan reports viewManName as its online view manager. Otherwise it asks the
 * status logic, and when the status is not OK it shows both messages with an OK button and returns
 * false. The status logic arrives through AddLogic under the key "StatusCheckLogic", and
 * CheckSetLogic confirms it is present. The message codes come through the two setters and stay 0
 * if never set.
 */
using System;

using System.Windows.Forms;
using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
    /// 2回のステータスによるプレストップ機能を実現したクラス．<br/>
	/// </summary>
    public class PreStopFunctionCheckStatus2Impl
        : IFunction, IAddLogic, ILastError, IConfirmingMessageCode, IErrorMessageCode
    {

        /// <summary>
        /// 最も新しく発生したエラーのコード．<br/>
        /// </summary>
        protected int lastError;

		

        /// <summary>
        /// ステータスチェックロジックを保持する．<br/>
        /// </summary>
        protected IStatusCheckLogic statusCheckLogic;

        /// <summary>
        /// オンラインモード管理オブジェクトを保持する．<br/>
        /// </summary>
        protected IOnlineModeManager onlineModeMan;

        /// <summary>
        /// エラーによるメッセージコードの一時プロパティ．<br/>
        /// </summary>
        protected int errorMessageCode;

        /// <summary>
        /// 確認メッセージコードの一時プロパティ．<br/>
        /// </summary>
        protected int confirmingMessageCode;
        
       /// <summary>
       /// エラーメッセージ管理クラス．<br/>
       /// </summary>
       protected ErrorMessageManager errorMessageMan
            = ErrorMessageManager.GetErrorMessageManager();

       /// <summary>
       /// OnlineModeManagerで登録するために使われるのクライアントウィンドウ名．
       /// </summary>
       protected string viewManName = "";


		/// <summary>
		/// コンストラクタ．<br/>
		/// 
		/// プレストップファンクション．<br/>
		/// </summary>
		/// <param name="onlineModeMan">オンラインモードマネージャ</param>
        /// <param name="viewManName">OnlineModeManagerで登録するために使われるのクライアントウィンドウ名</param>
        public PreStopFunctionCheckStatus2Impl(
            IOnlineModeManager onlineModeMan, string viewManName)
        {
            this.onlineModeMan = onlineModeMan;
            // The window manager name is kept for IsCheckRequired, which asks the online mode
            // manager about it on each run.
            this.viewManName = viewManName;
        }

        #region ISubFunction3
        /// <summary>
        /// 中止フラグを取得する．<br/>
        /// 中止フラグがセットされている場合、サブファンクションは失敗する．<br/>
        /// </summary>        
        public Boolean BreakOperation
        {
            get;
            set;
        }
        #endregion
        

        /// <summary>
        /// ファンクションの実行を行う．
        /// </summary>
        /// <returns>実行結果(正常：true)</returns>
        public bool DoFunction()
        {
            // Cleared first so that a passing run reports 0.
            this.ClearLastError();

            // アクティブ判定
            if (!this.IsCheckRequired())
            {
                // When the view manager is not the online one, the function passes without
                // touching the status logic.
                return true;
            }

            // ステータス判定
            if (this.statusCheckLogic.IsStatusOk)
            {
                return true;
            }

            // エラーメッセージ＆確認メッセージ表示．
            ShowMessage(this.errorMessageCode, this.confirmingMessageCode,
                         MessageBoxButtons.OK);

            // Only an OK button is offered, so the dialog result is not examined; a failed status
            // always blocks the operation.
            return false;
        }

        /// <summary>
        /// 必要性判定
        /// </summary>
        /// <remarks>
        /// ロジックを保持するオンラインモードマネージャがアクティブかどうかを判定する．
        /// </remarks>
        /// <returns>判定結果(必要：true)</returns>
        protected virtual bool IsCheckRequired()
        {
			// Uses the viewManName passed to the constructor, so each instance checks one fixed
			// client window manager.
			if (this.onlineModeMan.CheckIsOnlineViewMan(this.viewManName))
			{
				return true;
			}
            return false;
        }

        /// <summary>
        /// エラーメッセージ＆確認メッセージ表示．
        /// </summary>
        protected virtual DialogResult ShowMessage(int firstMessage, int secondMessage
                                                   , MessageBoxButtons buttons)
        {
            // Passes the two message codes and the buttons to the shared ErrorMessageManager and
            // returns its dialog result.
            return this.errorMessageMan.SetError(firstMessage, secondMessage, buttons);
        }

		
		#region IAddLogic メンバ

		/// <summary>
		/// キーに対するロジックの添加を行う．
		/// </summary>
		/// <param name="key">キー</param>
		/// <param name="o">ロジック</param>
		/// <returns>true:正常 false:異常</returns>
		public Boolean AddLogic(String key, Object o)
		{
            this.ClearLastError();

            try
            {
                // The key comparison is exact and case-sensitive, so "statuschecklogic" fails. A
                // null key throws NullReferenceException and an object that is not an
                // IStatusCheckLogic throws InvalidCastException; the catch reports both as
                // LOGIC_ADD_FAILED. A later call with the right key replaces the stored logic.
                if (!key.Equals("StatusCheckLogic"))
                {
                    throw new System.ArgumentException("ロジックキー不一致");
                }
                this.statusCheckLogic = (IStatusCheckLogic)o;

                return true;
            }
            catch
            {
                this.SetLastError((int)ErrorKind.LOGIC_ADD_FAILED);
                return false;
            }
		}

		/// <summary>
		/// 必ず添加すべきロジックの添加チェックを行う．
		/// </summary>
		/// <returns>true:正常 false:異常</returns>
		public Boolean CheckSetLogic()
		{
            this.ClearLastError();
            // ret is true when the logic is missing, so the method returns its negation.
            bool ret = this.statusCheckLogic == null;
            if (ret == true)
            {
                this.SetLastError((int)ErrorKind.LOGIC_CHECK_FAILED);
            }
            return !ret;
		}

		#endregion

		#region ILastError メンバ

        /// <summary>
        /// 最も新しく発生したエラーのコードを取得する．<br/>
        /// </summary>
        public int LastError
        {
            get { return this.lastError; }
        }
		#endregion
        /// <summary>
        /// ラストエラーをクリアする．<br/>
        /// </summary>
        private void ClearLastError()
        {
            this.lastError = 0;
        }

        /// <summary>
        /// エラーコードをラストエラーにセットする．<br/>
        /// </summary>
        private void SetLastError(int errorCode)
        {
            this.lastError = GetLastError(errorCode);
        }

        /// <summary>
        /// ラストエラーの実際の値を求める．<br/>
        /// </summary>
        private int GetLastError(int errorCode)
        {
            // The code is a sum of the VT1_FUNCTION and PRESTOP_CHECK_STATUS2_FUNCTION values and
            // the given error kind.
            return (int)ErrorKind.VT1_FUNCTION +
                (int)ErrorKind.PRESTOP_CHECK_STATUS2_FUNCTION + errorCode;
        }

        #region IErrorMessageCode メンバ

        /// <summary>
        /// エラーメッセージコードをセットする．<br/>
        /// </summary>
        public int ErrorMessageCode
        {
            // Write-only. The code is passed as the first message to ShowMessage when the status
            // check fails.
            set { this.errorMessageCode = value; }
        }

        #endregion

        #region IConfirmingMessageCode メンバ

        /// <summary>
        /// 確認メッセージコードをセットする．<br/>
        /// </summary>
        public int ConfirmingMessageCode
        {
            set { this.confirmingMessageCode = value; }
        }

        #endregion
    }
}
