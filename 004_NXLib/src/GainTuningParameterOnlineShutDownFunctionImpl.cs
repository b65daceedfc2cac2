using MEXE02CommonLib;
using VT1Lib;
using System.Windows.Forms;

namespace NXLib
{
    /// <summary>
    /// Simulink i/f 切断(オンライン)機能実装クラス
    /// </summary>
    public class GainTuningParameterOnlineShutDownFunctionImpl : VT1Lib.GainTuningParameterOnlineFunctionImpl
    {
      /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="doc">対象ドキュメントのインスタンス</param>
        public GainTuningParameterOnlineShutDownFunctionImpl(IDocument doc) : base(doc)
        {
        }

        /// <summary>
        /// i/fの切断の実行
        /// </summary>
        /// <returns> true : 成功　　false : 失敗</returns>
        public override bool DoFunction()
        {
            // Clears errors from an earlier run so logout does not report a stale code.
            lastError = 0;
            bool ret = false;

            // ダウンロードチェック
            ret = onlineDataManageLogic.CheckDownloaded();
            if (ret)    //ダウンロード済みの場合
            {
                // メッセージボックス表示（i/f切断）
                DialogResult res = errMesManager.SetError(this.GetLastError(5024), MessageBoxButtons.YesNo);
                // ログイン
                if (loginLgc != null)
                {
                    // The login happens after the dialog closes; errors reported by
                    // OnErrorResponse land in lastError, so a later failure can overwrite them.
                    CommandRequestResponseHandler handler = new CommandRequestResponseHandler(OnErrorResponse);
                    loginLgc.Login(handler);
                }

                if (res == DialogResult.Yes)    //「はい」が選択された場合
                {
                    // ドライバ書込み
                    ret = driverWriteSuperLogic.WriteDriver();;
                    if (!ret)
                    {
                        lastError = driverWriteSuperLogic.LastError;
                        return Logout(ret);
                    }

                    // オンラインダウンロードフラグ初期化
                    if (onDMan == null)
                    {
                        onDMan = (OnlineDataManager)(doc.GetProperty("OnlineDataManager"));
                    }
                    onDMan.ClearDownloadModify();
                    // オンラインビューリフレッシュ
                    if (onVMan == null)
                    {
                        onVMan = (IEditViewManager)(doc.GetProperty(onVManName));
                    }
                    onVMan.UpdateView();
                    // オフラインダウンロードフラグ初期化
                    if (offDMan == null)
                    {
                        offDMan = (DataManager)(doc.GetProperty("DataManager"));
                    }
                    offDMan.ClearDownloadModify();
                    // オフラインビューリフレッシュ
                    foreach (string offViewManName in offViewManNameList)
                    {
                        // Each named offline view is looked up again on every pass, so offVMan
                        // holds only the last view found.
                        offVMan = (IEditViewManager)(doc.GetProperty(offViewManName));
                        if (offVMan == null)
                        {
                            // A missing view stops the refresh of the remaining views, but the
                            // write has already succeeded, so the method goes on and marks the
                            // document synchronized.
                            this.SetLastError(393);
                            break;
                        }
                        offVMan.UpdateView();
                    }

                    // This is set only after the write and the flag clears; the read branch and a
                    // cancelled dialog leave it unchanged.
                    doc.IsSynchro = true;
                }
                else if (res == DialogResult.No)    //「いいえ」が選択された場合
                {
                    // ドライバ読込み
                    ret = driverReadSuperLogic.ReadDriver();
                    if (!ret)
                    {
                        lastError = driverReadSuperLogic.LastError;
                        return Logout(ret);
                    }

                    // オンラインデータのオフライン反映
                    ret = onlineDataManageLogic.ReflectionOfflineData();
                    if (!ret)
                    {
                        lastError = onlineDataManageLogic.LastError;
                        return Logout(ret);
                    }
                }
            }

            // ログアウト
            // Returns true even when a view was missing; that failure shows only through lastError and
            // logout.
            return Logout(true);
        }

        // Logout runs on every way out and receives lastError: 0 when nothing has failed, or the code set
        // by a callback, a failed step or a missing view.
        private bool Logout(bool ret)
        {
            if (loginLgc != null)
            {
                loginLgc.Logout(this.lastError);
            }
            return ret;
        }

        /// <summary>
        /// コールバック関数
        /// </summary>
        /// <param name="result"></param>
        public void OnErrorResponse(int result)
        {
            lastError = result;
        }

        /// <summary>
        /// エラーコードをintで返却エラーコードを取得する関数
        /// </summary>
        /// <param name="errorCode">エラーコードクラス</param>
        /// <returns>エラーコード</returns>
        private int GetLastError(int errorCode)
        {
            // Turns a class-local code into the full error code by adding fixed offsets; for
            // example, 5024 becomes 469762048 + 1638400 + 5024 = 471405472.
            return (errorCode + 469762048 + 1638400);
        }

        /// <summary>
        /// 自クラス内部でのエラーコードを設定する関数
        /// </summary>
        /// <param name="errorCode">エラーコードクラス</param>
        private void SetLastError(int errorCode)
        {
            // エラーコード設定
            lastError = GetLastError(errorCode);
        }

    }
}
