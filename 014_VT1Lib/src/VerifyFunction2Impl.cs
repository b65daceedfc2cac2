/*
 * Adds a protocol version check and a download-permission path to the base verify function.
 * DoFunction requires a closed port, goes online through the status bar and asks the range dialog
 * what to do; unless the user cancels or asks only for the result view, it runs DoFunction(range).
 * Afterwards it either writes the result through VerifyResultFunction or shows an error.
 * DoFunction(range) opens the port, logs in and compares systems, then consults the permit table
 * and the user when the systems differ. It then checks the protocol version, verifies the chosen
 * data and stores the result list. The inner method reports failure only through lastError, and
 * the outer method bases everything it shows on that value.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using MEXE02CommonLib;
using VTCommonLib;

namespace VT1Lib
{
    /// <summary>
    /// ベリファイ機能（確認型）2の定義クラス
    /// </summary>
    public class VerifyFunction2Impl : VerifyFunctionImpl
    {
        /// <summary>
        /// プロトコルバージョン確認ロジック2
        /// </summary>
        protected VersionCheckLogicV2Impl versionCheckLogic;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="doc">ドキュメントインスタンス</param>
        public VerifyFunction2Impl(IDocument doc)
            : base(doc)
        {
            // このクラスが管理するロジック呼び出し情報を追加する
            this.LgcTbl.Add("VersionCheckLogic", new SetLogic(this.SetVersionCheckLgc));
        }

        /// <summary>
        /// ロジックセットの妥当性を判定
        /// </summary>
        /// <returns>判定結果(true:有効、false:無効)</returns>
        public override bool CheckSetLogic()
        {
            // The version check logic has to arrive through the "VersionCheckLogic" entry in
            // LgcTbl. Without it the check fails with 800 (0x1A770320) before the base checks run.
            if (this.versionCheckLogic == null)
            {
                this.SetLastError(800);
                return false;
            }
            return base.CheckSetLogic();
        }

        public override bool DoFunction()
        {
            // NoChecked takes the dialog's ViewResult. When it is true, the port is never opened
            // and the result function later runs without a list.
            bool NoChecked = false;			// ベリファイ先頭アドレスが終了アドレスより大きいときの照合結果表示
            this.lastError = 0;

            // ベリファイ結果クリア
            this.vrfSpLgc.ClearResult();

            // 回線オープン中?
            if (this.portLgc.IsOpen)
            {
                // An open port stops the run with 5800 without touching the status bar.
                this.SetLastError(5800);
            }
            else
            {
                // オンライン化処理
                string str = (string)this.resourceTable["StatusBarTxt"];
                // The status text comes from resourceTable. If SetOnline fails, the status bar
                // manager's own code is copied.
                if (!this.statusBarMan.SetOnline(str, 5459))
                {
                    this.lastError = this.statusBarMan.LastError;
                }
                else if (this.dataRangeSelectDlg.ShowDialog() == DialogResult.Cancel)
                {
                    // オフライン化
                    this.SetLastError(5448);
                    // Cancel records 5448 and goes back offline. The error branch below recognises
                    // this code by its low 16 bits.
                    this.statusBarMan.SetOffline();
                }
                else
                {
                    NoChecked = dataRangeSelectDlg.ViewResult;
                    if (NoChecked)
                    {
                        // オフライン化
                        this.statusBarMan.SetOffline();
                    }
                    else
                    {
                        int col = this.dataRangeSelectDlg.Range;
                        // DoFunction(range) returns nothing, so whether it succeeded is read from
                        // lastError below.
                        this.DoFunction(col);
                    }
                }
            }

            // ベリファイ結果書き込み機能取得
            if (lastError == 0)
            {
                // The result writer is fetched only when no error occurred. If it is missing, 5634
                // and 394 are shown and false is returned.
                VerifyResultFunctionImpl vResultFunc = (VerifyResultFunctionImpl)this.fu.GetFunction("VerifyResultFunction");
                if (vResultFunc == null)
                {
                    this.errMesManager.SetError(GetLastError(5634), GetLastError(394), MessageBoxButtons.OK);
                    return false;
                }

                // ベリファイ結果書き込み
                if (!NoChecked)
                {
                    // After a real verification the list gathered by DoFunction(range) is passed
                    // on. In the view-only case the overload without arguments is used.
                    vResultFunc.DoFunction(this.verifyResultList);
                }
                else
                {
                    vResultFunc.DoFunction();
                }
            }
            else
            {
                // 送受信機能側で問題が起きた場合のメッセージボックス表示処理

                // メッセージボックスの表示分類を取得する
                DialogResult lResult = this.vrfSpLgc.Result;

                // The choice depends on vrfSpLgc.Result. None shows the error alone for 5448 and
                // otherwise pairs it with 5634. Cancel shows the error alone. Any other result
                // shows the pair and is the only error case that returns false.
                if (lResult == DialogResult.None)
                {
                    // lastErrorの下位16bitがオフライン化キャンセル(5448)の場合は、エラーのみを表示する
                    if (((this.lastError & 0xFFFF) == 5448))
                    {
                        this.errMesManager.SetError(this.lastError, MessageBoxButtons.OK);
                    }
                    else
                    {
                        this.errMesManager.SetError(GetLastError(5634), this.lastError, MessageBoxButtons.OK);
                    }
                }
                else if (lResult == DialogResult.Cancel)
                {
                    this.errMesManager.SetError(this.lastError, MessageBoxButtons.OK);
                }
                else
                {
                    this.errMesManager.SetError(GetLastError(5634), this.lastError, MessageBoxButtons.OK);
                    return false;
                }
            }

            // true is also returned after an error has been shown under a None or Cancel result.
            return true;
        }

        /// <summary>
        /// ベリファイ本体処理
        /// </summary>
        /// <param name="range">ベリファイ範囲(MODE_COL:拡張モード列 ROM_COL:通常ROM列)</param>
        public override void DoFunction(int range)
        {
            // 回線オープン処理
            if (!this.portLgc.Open())
            {
                // This path closes the port and sets offline itself instead of calling
                // CommonFinishVerify, because login has not happened yet.
                this.lastError = this.portLgc.LastError;
                this.portLgc.Close();
                this.statusBarMan.SetOffline();
                return;
            }

            CommandRequestResponseHandler handler = new CommandRequestResponseHandler(this.OnErrorResponse);

            // ログイン処理
            if (!loginoutLgc.Login(handler))
            {
                // The overload with an argument receives the failing component's LastError. The
                // overload without arguments is used after SetLastError has already set the code.
                this.CommonFinishVerify(this.loginoutLgc.LastError);
                return;
            }

            // システム確認処理
            bool ret;
            bool IsSame;
            bool IsSameDevice;
            bool IsSameOnlyCpu;

            // システム確認ロジックがCPU単体の一致確認に対応しているか
            if (this.chkSysLgc is CheckSystemLogic2V2Impl)
            {
                // Only CheckSystemLogic2V2Impl reports a match of the CPU alone. For any other
                // logic IsSameOnlyCpu is taken as true, so that check cannot fail.
                ret = ((CheckSystemLogic2V2Impl)this.chkSysLgc).CheckSystem(out IsSame, out IsSameDevice, out IsSameOnlyCpu);
            }
            else
            {
                ret = this.chkSysLgc.CheckSystem(out IsSame, out IsSameDevice);
                IsSameOnlyCpu = true;
            }
            if (!ret)
            {
                this.CommonFinishVerify(this.chkSysLgc.LastError);
                return;
            }

            // ダウンロード権限判別
            chkDlPermit = false;
            // The permit table is consulted only when the whole system or the device differs. For
            // example, an entry holding pid 0x10 and sid 0x2 grants permission only if the
            // system's Pid and Sid are exactly those values.
            if (!IsSame || !IsSameDevice)
            {
                SystemItem si = this.chkSysLgc.GetSystem();

                // 保持する pid sid を取得する
                uint pid = si.Pid;
                uint sid = si.Sid;

                // ダウンロード権限情報を問い合わせてダウンロード権限を取得する
                if (this.downloadPermitTbl != null)
                {
                    foreach (Hashtable ht in this.downloadPermitTbl)
                    {
                        // Entries are Hashtables holding boxed uint "pid" and "sid" values, as the
                        // parser builds them. The loop goes on after a match, which does not
                        // change the outcome.
                        if ((uint)ht["pid"] == pid
                            && (uint)ht["sid"] == sid)
                        {
                            chkDlPermit = true;
                        }
                    }
                }
            }

            // このベリファイで、ダウンロード権限が有る構成の場合
            if (chkDlPermit == true)
            {
                // The confirmation message is 5550 by default and 5551 when fu.ModeList has an
                // entry whose pid and sid equal those of fu.GetSystem().
                int lastErrorCode = 5550;
                if (this.fu.ModeList != null)
                {
                    // モードリストに現在のシステムの PID と SID があるか確認する
                    foreach (Hashtable modeItemTable in this.fu.ModeList)
                    {
                        // PID と SID を確認する
                        if ((uint)modeItemTable["pid"] == this.fu.GetSystem().Pid
                            && (uint)modeItemTable["sid"] == this.fu.GetSystem().Sid)
                        {
                            lastErrorCode = 5551;
                        }
                    }
                }

                // ダウンロード権限による続行を確認し、Noの場合は権限なしとする
                if (errMesManager.SetError(this.GetLastError(lastErrorCode), MessageBoxButtons.YesNo) == DialogResult.No)
                {
                    // Answering No withdraws the permission, so the mismatch checks below apply.
                    chkDlPermit = false;
                }
            }

            // Without permission, the first mismatch decides the code: the system gives 5648, then
            // the device 5649, then the CPU alone 5657. With permission all three checks are
            // skipped.
            if (!chkDlPermit)
            {
                // ダウンロード権限が無い場合
                if (!IsSame)
                {
                    this.SetLastError(5648);
                    this.CommonFinishVerify();
                    return;
                }
                if (!IsSameDevice)
                {
                    this.SetLastError(5649);
                    this.CommonFinishVerify();
                    return;
                }
                // This check can fail even when IsSame and IsSameDevice are both true, because the
                // permit table is only consulted when one of those two is false.
                if (!IsSameOnlyCpu)
                {
                    this.SetLastError(5657);
                    this.CommonFinishVerify();
                    return;
                }
            }

            // プロトコルバージョン確認
            ret = this.versionCheckLogic.ConfirmTheVersion();
            // The protocol version is checked only after login and the system checks have passed.
            if (!ret)
            {
                this.CommonFinishVerify(this.versionCheckLogic.LastError);
                return;
            }

            // ベリファイ対象データ列取得
            Data[] data = GetDatas(range);
            // No data for the chosen range ends the run with 5646 before any verification request.
            if (data.Length == 0)
            {
                this.SetLastError(5646);
                this.CommonFinishVerify();
                return;
            }

            // ベリファイ処理
            DataManager dMan = (DataManager)this.fu.GetProperty("DataManager");
            // The DataManager is taken from fu at this point and checked together with the
            // selected data.
            ret = this.vrfSpLgc.Verify(dMan, data);
            if (!ret)
            {
                this.CommonFinishVerify(this.vrfSpLgc.LastError);
                return;
            }

            // ベリファイ結果リスト取得
            this.verifyResultList = this.vrfSpLgc.GetVerifyResult();

            // 終了処理
            this.CommonFinishVerify();
        }

        /// <summary>
        /// プロトコルバージョン確認ロジック２設定
        /// </summary>
        /// <param name="o">ロジック２情報</param>
        protected virtual void SetVersionCheckLgc(Object o)
        {
            // The cast throws for an object of another type, so a wrong "VersionCheckLogic" entry
            // fails when the logic is set.
            this.versionCheckLogic = (VersionCheckLogicV2Impl)o;
        }

        /// <summary>
        /// 拡張エラーコード取得
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        /// <returns>拡張エラーコード</returns>
        private int GetLastError(int errorCode)
        {
            // For example, 5648 (0x1610) becomes 0x18000000 + 0x02770000 + 0x1610 = 0x1A771610.
            return errorCode + 0x18000000 + 0x02770000;
        }

        /// <summary>
        /// 拡張エラーコード設定
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        private void SetLastError(int errorCode)
        {
            this.lastError = this.GetLastError(errorCode);
        }
    }
}
