/*
 * A shut-down variant of the online gain-tuning function. Its DoFunction follows the base flow but
 * offers only Yes or No. When a login logic is present, it logs in after the user answers, reports
 * login failures through OnErrorResponse, and logs out on both the error path and the normal end,
 * passing the current error code. Errors raised in this class use its own offset, which differs
 * from the base class.
 */
using System;
using System.Windows.Forms;
using MEXE02CommonLib;
using VTCommonLib;

namespace VT1Lib
{
    /*
     * <summary>ゲインチューニング機能のIFunction実装クラス（オンライン編集エリア用）。</summary>
     * <history>Rev0.1 2009/01/30</history>
     */
    public class GainTuningParameterOnlineShutDownFunctionImpl : GainTuningParameterOnlineFunctionImpl
    {
    #region メソッド

    #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="doc">対象ドキュメント</param>
        public GainTuningParameterOnlineShutDownFunctionImpl(IDocument doc)
            : base(doc)
        {
        }
    #endregion

    #region 機能動作
        /// <summary>機能を実行します。</summary>
        /// <returns>成功 / 失敗</returns>
        public override bool DoFunction()
        {
            // Replaces the base DoFunction entirely; the base is not called.
            this.lastError = 0;

            //ポートが開かれていなかったら何もせずに終わる
            if (this.portLgc.IsOpen == false)
            {
                // With the port closed, the method returns before any login or logout.
                return true;
            }

            // Set to 5760 or 5761 (offset) depending on the branch, and used as the dialog's
            // headline code.
            int writeErrorCode = 0;

            // ダウンロード判定処理
            if (this.onlineDataManageLogic.CheckDownloaded())
            {
                // ダウンロードアリ。ダウンロード確認メッセージ。
                DialogResult dlgResult = errMesManager.SetError(GetLastError(5024), MessageBoxButtons.YesNo);

                // Login happens after the dialog, so the user's choice is made before any login,
                // and only when a download was pending.
                if (this.loginLgc != null)
                {
                    // ログイン
                    CommandRequestResponseHandler errHandler =
                        new CommandRequestResponseHandler(OnErrorResponse);

                    // The handler stores any response code it receives in lastError, which later
                    // blocks IsSynchro and leads to the error path.
                    this.loginLgc.Login(errHandler);
                }

                // 「はい」が選択された時
                if (dlgResult == DialogResult.Yes)
                {
                    // ドライバーに書き込み
                    writeErrorCode = this.GetLastError(5760);
                    // A write failure keeps the driver logic's code and skips refreshing.
                    if (this.driverWriteSuperLogic.WriteDriver() == false)
                    {
                        this.lastError = this.driverWriteSuperLogic.LastError;
                    }
                    else
                    {
                        //変更フラグクリア
                        if (this.onDMan == null)
                        {
                            // Same lazy lookups and caching as the base class, using the same
                            // fixed property names.
                            this.onDMan = (OnlineDataManager)this.doc.GetProperty("OnlineDataManager");
                        }
                        this.onDMan.ClearDownloadModify();

                        //オンライン編集エリアを更新
                        if (this.onVMan == null)
                        {
                            this.onVMan = (IViewManager)this.doc.GetProperty(this.onVManName);
                        }
                        this.onVMan.UpdateView();

                        //オフライン編集エリアを更新
                        if (this.offDMan == null)
                        {
                            this.offDMan = (DataManager)this.doc.GetProperty("DataManager");
                        }
                        this.offDMan.ClearDownloadModify();
				        // A missing offline view manager sets error 393 in this class's range and
				        // stops the loop.
				        foreach (String vManName in offViewManNameList)
				        {
                            this.offVMan = (IEditViewManager)this.doc.GetProperty(vManName);
					        if( this.offVMan == null )
					        {
						        SetLastError(393);
                                break;
					        }
					        this.offVMan.UpdateView();
				        }

                        // A nonzero code from login also prevents marking the document
                        // synchronized.
                        if (this.lastError == 0)
                        {
                            this.doc.IsSynchro = true;
                        }

                    }
                }
                // 「いいえ」が選択された時
                else if (dlgResult == DialogResult.No)
                {
                    // ドライバーから読み込み
                    writeErrorCode = this.GetLastError(5761);
                    // Reflection runs only after a successful read.
                    if (this.driverReadSuperLogic.ReadDriver() == false)
                    {
                        this.lastError = this.driverReadSuperLogic.LastError;
                    }
                    // オフライン編集エリアの反映
                    else if (this.onlineDataManageLogic.ReflectionOfflineData() == false)
                    {
                        this.lastError = this.onlineDataManageLogic.LastError;
                    }
                }

                // エラーチェック
                if (this.lastError != 0)
                {
                    // The error dialog is shown first; then the session is logged out with the
                    // same detail code before returning false.
                    errMesManager.SetError(writeErrorCode, this.lastError, MessageBoxButtons.OK);
                    if (this.loginLgc != null)
                    {
                        this.loginLgc.Logout(lastError);
                    }
                    return false;
                }
            }

            // Normal-end logout; lastError is normally 0 here, because any nonzero value returns
            // through the error path above.
            if (this.loginLgc != null)
            {
                // ログアウト
                this.loginLgc.Logout(lastError);
            }

            return true;
        }
    #endregion

        /// <summary>
        /// ログイン処理のエラーコードを取得するためのデリゲート
        /// </summary>
        /// <param name="result">エラーコード</param>
        public void OnErrorResponse(int result)
        {
            // Stores the raw response code without adding an offset.
            this.lastError = result;
        }

        /// <summary>
        /// エラーコードを更新します。
        /// </summary>
        /// <param name="errorCode">現在のエラーコード</param>
        /// <returns>エラーコードをGainTuningToolの基準に戻した値</returns>
        private int GetLastError(int errorCode)
        {
            // Private, so it is separate from the base class's version. For example, 5024 becomes
            // 5024 + 402653184 + 40173568 = 442831776.
            return errorCode + 402653184 + 40173568;
        }

        /// <summary>
        /// エラーコードを設定します。
        /// </summary>
        /// <param name="errorCode">セットしたいエラーコード</param>
        private void SetLastError(int errorCode)
        {
            this.lastError = GetLastError(errorCode);
        }
        #endregion
    }
}
