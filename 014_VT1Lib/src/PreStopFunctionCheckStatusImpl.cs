/*
 * Guards an operation with a status check while the online mode manager is in one chosen mode.
 * When the status is not OK, it asks the user whether to write a command and wait. DoFunction
 * compares the current mode with the name from SetFunctionEnableModeName, checks the status logic
 * and shows a Yes/No confirm message. On Yes while online, or on Abort, cmdWriteLogic writes its
 * command and the status logic waits. Both logics arrive through AddLogic by type, and
 * CheckSetLogic requires both. The constructor also subscribes to the Windows session-ending
 * event, so the command is written when the user session ends.
 */
using System;

using System.Windows.Forms;
using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// ステータスチェックを用いたプレストップ機能を実現したクラス．<br/>
	/// </summary>
	public class PreStopFunctionCheckStatusImpl : IFunction, IAddLogic, ILastError, IConfirmingMessageCode, IPreStop
	{
        /// <summary>
        /// 最も新しく発生したエラーのコード．<br/>
        /// </summary>
        protected int lastError;

        /// <summary>
        /// オンラインモードマネージャを保持する．<br/>
        /// </summary>
        protected IOnlineModeManager onlineModeMan;
		
		/// <summary>
        /// コマンド書き込みロジックを保持する．<br/>
		/// </summary>
        protected CmdWriteLogic cmdWriteLogic;

        /// <summary>
        /// ステータスチェックロジックを保持する．<br/>
        /// </summary>
        protected IStatusCheckLogic statusCheckLogic;

		/// <summary>
        /// 確認メッセージコード．<br/>
		/// </summary>
		protected int confirmingMessageCode;

        /// <summary>
        /// エラーメッセージ管理クラス．<br/>
        /// </summary>
        protected ErrorMessageManager errMesManager
            = ErrorMessageManager.GetErrorMessageManager();

		/// <summary>
		/// ファンクションを実施できるモード
		/// </summary>
		protected string chkModeName;

		
		
		/// <summary>
		/// コンストラクタ．<br/>
		/// </summary>
		public PreStopFunctionCheckStatusImpl(IOnlineModeManager onlineModeMan)
		{
			this.onlineModeMan = onlineModeMan;
			// SystemEvents is static, so this subscription keeps the instance reachable for as
			// long as it stays registered.
			Microsoft.Win32.SystemEvents.SessionEnding += new Microsoft.Win32.SessionEndingEventHandler(this.OnSystemEnding);
			Microsoft.Win32.SystemEvents.SessionEnded += new Microsoft.Win32.SessionEndedEventHandler(this.OnSystemEnded);
		}

        #region イベント

        /// <summary>
        /// Windows終了時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnSystemEnding(object sender, Microsoft.Win32.SessionEndingEventArgs e)
        {
            // Runs on logoff or shutdown and needs cmdWriteLogic to have been added.
            this.cmdWriteLogic.WriteCmd();
        }
        /// <summary>
        /// Windows終了時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnSystemEnded(object sender, Microsoft.Win32.SessionEndedEventArgs e)
        {
        }
        #endregion

        #region ISubFunction2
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
        /// ファンクションを実施できるモードをセット
        /// </summary>
        public bool SetFunctionEnableModeName(string modeName)
		{
			// Stores the name that DoFunction compares with CurrentModeName; always returns true.
			this.chkModeName = modeName;
            return true;
		}

		/// <summary>
		/// ファンクションの実行を行う．<br/>
		/// </summary>
		/// <returns>実行結果(正常：true)</returns>
		public Boolean DoFunction()
		{
            // The check runs only in the chosen mode. With chkModeName "Run", a current mode of
            // "Run" is checked, while "Idle" or null returns true at once. String != compares
            // contents.
            if (this.onlineModeMan.CurrentModeName == null) return true;
            if (this.onlineModeMan.CurrentModeName != this.chkModeName) return true;
			
			// ステータスチェック.
			if (this.statusCheckLogic.IsStatusOk == true)
			{
				return true;
			}

			// 確認メッセージ表示
			DialogResult result =
				this.errMesManager.SetError(this.confirmingMessageCode, MessageBoxButtons.YesNo);

            // Only Yes goes on to the online test. Abort writes the command, waits and returns
            // true; any other result returns false.
            if (result != DialogResult.Yes)
            {
                if (result == DialogResult.Abort)
                {
                    this.cmdWriteLogic.WriteCmd();
                    bool isAbortWaitOk = this.statusCheckLogic.IsStatusWaitOk;
                    return true;
                }
				return false;
			}

			// OnLine判定
			if (!this.onlineModeMan.IsOnline)
			{
				// アクティブでない場合は, 正常終了とする．
				return true;
			}

			// On Yes while online, the command is written and the status logic waits. True is
			// returned after the wait whatever IsStatusWaitOk gives.
			this.cmdWriteLogic.WriteCmd();
			bool isWaitOk = this.statusCheckLogic.IsStatusWaitOk;
			return true;
		}

		/// <summary>
        /// 確認メッセージコードをセットする．<br/>
		/// </summary>
		public int ConfirmingMessageCode
		{
            set { this.confirmingMessageCode = value; }
		}

        #region IAddLogic メンバ

        /// <summary>
        /// キーに対するロジックの添加を行う．<br/>
        /// </summary>
        public virtual bool AddLogic(string key, object o)
        {
            // The target field is chosen by the object's type, and the key is ignored. The
            // CmdWriteLogic test comes first, so an object of both types is stored only as
            // cmdWriteLogic. Any other type returns false and leaves lastError unchanged.
            if (o is CmdWriteLogic)
            {
                this.cmdWriteLogic = (CmdWriteLogic)o;
            }
            else if (o is IStatusCheckLogic)
            {
                this.statusCheckLogic = (IStatusCheckLogic)o;
            }
            else
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 必ず添加すべきロジックの添加チェックを行う．<br/>
        /// </summary>
        public virtual bool CheckSetLogic()
        {
            // Both logics are required, because DoFunction uses the status logic and the Yes,
            // Abort and session-ending paths use the write logic.
            if ((this.cmdWriteLogic == null)
                || (this.statusCheckLogic == null))
            {
                return false;
            }
            return true;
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

        /// <summary>
        /// ラストエラーを取得する．<br/>
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        /// <returns>ラストエラー</returns>
        private int GetLastError(int errorCode)
        {
            // The code is a sum of the given error kind and the VT1_FUNCTION and
            // PRESTOP_CHECK_STATUS_FUNCTION values.
            return errorCode + (int)ErrorKind.VT1_FUNCTION 
                      + (int)ErrorKind.PRESTOP_CHECK_STATUS_FUNCTION;
        }

        /// <summary>
        /// ラストエラーをセットする．<br/>
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        private void SetLastError(int errorCode)
        {
            this.lastError = GetLastError(errorCode);
        }

        #endregion
    }
}
