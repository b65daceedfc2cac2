/*
 * Runs one download-and-NV-save cycle against a device through logic objects that AddLogic stores
 * by key; CheckSetLogic confirms that all five are present. DownloadSuperLogicCore turns remote
 * mode off and prohibits drive. It then sends the range's data through the download logic and
 * shows its progress dialog. On OK it writes NV and asks whether a reboot is needed; on Abort it
 * reads NV back. The progress and NV dialogs are handed this object through SetCancelLogic, and
 * its cancel methods work from the getRange, dlData and lastError that the core method leaves
 * behind. Callers read the outcome afterwards through Result and IsReboot.
 */
using System.Windows.Forms;
using VTCommonLib;
using MEXE02CommonLib;
using DeftDataTable = System.Collections.Generic.List<VTCommonLib.Data>;

namespace VT1Lib
{
    /// <summary>
    /// R,Wパラメータ諸々からダウンロードまでを実施する
    /// </summary>
    public class ExDownloadSuperLogic1Impl : DataCommunicationSuperLogicImpl, ICancelLogic, ISwapMessageCode  //VT1 2012/01/25 for Cyclone/Saturn共通化(Class名変更)
    {
        /// <summary>
        /// Stored as an int in dlData, where Transfer is 0, Writing 1 and ErrorEndProcess 2 by
        /// declaration order. ShutDownCancelProcess writes NV only when the value is Writing and
        /// reads NV back for any other value.
        /// </summary>
        protected enum DlStatus
        {
            Transfer,         // DL中/転送中
            Writing,          // RESET受信後,メモリ書込中(RESET局がREBOOT指定ありだったら、ここからREBOOTも実行する)
            ErrorEndProcess,  // DL Canel処理
        }
        /// <summary>
        /// Read from the document's "ProtocolManager" property once, in the constructor. It also
        /// backs commuCommonLgc, and ShutDownCancelProcess clears its pending send data.
        /// </summary>
        protected IProtocolManager protocolMan;
        protected DownloadLogic dwlLgc;
        /// <summary>
        /// Used for the normal NV write, for the reboot check, and for the NV read in the Abort
        /// branch and in CancelProcess. Its dialog is given this object as cancel logic before any
        /// NV call.
        /// </summary>
        protected NvLogicEx nvLgc;          // 保存/終了処理(通常時) //VT1 2012/01/25 for Cyclone/Saturn共通化(Class名変更)
        /// <summary>
        /// Does NV work only in ShutDownCancelProcess, which skips all NV calls while this field is
        /// null.
        /// </summary>
        protected NvLogic shDnNvLgc;        // 保存/終了処理(CANCEL時)
        protected DriveManageLogic driveManLgc;     // 編集/メカ禁止、許可
        protected RemoteModeLogic remoteModeLgc;    // リモートモード
        /// <summary>
        /// Built in the constructor on protocolMan. Its Cancel stops communication in both cancel
        /// methods, and its CheckPortError classifies the failure codes that DownloadSuperLogicCore
        /// meets.
        /// </summary>
        protected CommuCommonLogic commuCommonLgc;

        /// <summary>
        /// Filled only by nvLgc.CheckReboot inside DownloadSuperLogicCore and not reset at the
        /// start of a run. After a run that stopped earlier, IsReboot still shows the previous
        /// answer.
        /// </summary>
        protected bool isReboot;                    // 再起動実行？
        /// <summary>
        /// Reset to None at the start of each DownloadSuperLogicCore. It is then taken from the
        /// progress dialog, or forced to OK or Abort by the failure handling, and is exposed
        /// through Result.
        /// </summary>
        protected System.Windows.Forms.DialogResult retDialogResult;
        /// <summary>
        /// Kept so that CancelProcess and ShutDownCancelProcess, which take no arguments, work on
        /// the same range as the download in progress.
        /// </summary>
        protected int getRange;     // ダウンロード範囲

        /// <summary>
        /// Set to Transfer before the download, to Writing just before the NV write, and to
        /// ErrorEndProcess on Abort.
        /// </summary>
        protected int dlData;       // 現在のダウンロード状態

        // ロジック格納Hastable。AddLogic()で使用する
        protected System.Collections.Hashtable LgcTbl = new System.Collections.Hashtable();
        // 受信电文の入れ替え定義用Hashtable
        protected System.Collections.Hashtable swapMessageCodeTbl = new System.Collections.Hashtable();
        protected delegate void ChkSysResultFunc();

        /// <summary>
        /// Signature of the private setters that LgcTbl maps from logic keys; each setter casts the
        /// object to its field's type.
        /// </summary>
        protected delegate void SetLogic(object o);


        /// <summary>
        /// コンストラクター
        /// </summary>
        /// <param name="doc">適用先Document</param>
        public ExDownloadSuperLogic1Impl(IDocument doc)
            : base(doc)
        {
            // LogicのSet関数登録
            LgcTbl.Add("DownloadLogic", new SetLogic(this.SetDwlLgc));
            // AddLogic looks up exactly these five keys, so callers must pass the same strings.
            // The protocol manager is read from the document once, below, and commuCommonLgc is
            // built on that instance.
            LgcTbl.Add("NvLogic", new SetLogic(this.SetNvConfLgc));
            LgcTbl.Add("DriveManageLogic", new SetLogic(this.SetDriveManageLgc));
            LgcTbl.Add("ShutDownNvLogic", new SetLogic(this.SetShutDownNvLgc));
            LgcTbl.Add("RemoteModeLogic", new SetLogic(this.SetRemoteModeLgc));
            
            // プロトコルのオブジェクト生成
            this.protocolMan = (IProtocolManager)doc.GetProperty("ProtocolManager");

            // 個々の通信共通ロジック作成
            commuCommonLgc = new CommuCommonLogic(protocolMan);
        }

        /// <summary>
        /// ロジック登録
        /// あらかじめ登録しておくメソッドを
        /// 事前に用意したHashtableから該当関数を検索して使用する
        /// </summary>
        /// <param name="key">ロジックキー</param>
        /// <param name="o">ロジックオブジェクト</param>
        /// <returns>処理結果false= 失敗 true= 成功</returns>
        public override bool AddLogic(string key, object o)
        {
            // A null object is refused with code 800 before the table lookup, so the matching
            // field keeps its old value. A second call with the same key replaces the stored
            // logic, because each setter simply assigns its field.
            if (o == null)
            {
                this.SetLastError(800);
                return false;
            }
            ((SetLogic)LgcTbl[key])(o);
            return true;
        }

        /// <summary>
        /// 必要なロジックのIDを登録しているかチェック
        /// </summary>
        /// <returns>処理結果false= 失敗 true= 成功</returns>
        public override bool CheckSetLogic()
        {
            // All five logic fields must be non-null. Any one missing gives code 836, which
            // GetLastError turns into 0x1A2A0344 (0x18000000 + 0x022A0000 + 0x344).
            bool ret = true;
            if (dwlLgc == null || nvLgc == null || driveManLgc == null || shDnNvLgc == null ||
                remoteModeLgc == null)
            {
                SetLastError(836);
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// Stops communication and records 5441, whose low 16 bits are what the Cancel branch of
        /// DownloadSuperLogicCore checks for. It then hands this object to the NV dialog and reads
        /// NV back over getRange. If the read fails, 5645 replaces 5441, and that branch then
        /// returns false.
        /// </summary>
        public virtual void CancelProcess()
        {
            commuCommonLgc.Cancel();
            SetLastError(5441);
            nvLgc.GetDialog().SetCancelLogic(this);
            if (!nvLgc.ReadNv(getRange))
            {
                SetLastError(5645);
            }
        }

        /// <summary>
        /// キャンセル処理
        /// </summary>
        public virtual void ShutDownCancelProcess()
        {
            commuCommonLgc.Cancel();
            protocolMan.ClearSendData();    // ←コメントされてたが、異常発生時にprotocolManから送信データが残ったままACT送信を防止するために必要では？(T.T)
            // 5441 marks a deliberate cancel; the NV calls below can replace it with their own
            // error.
            SetLastError(5441);
            if (shDnNvLgc != null)          // CANCEL指定以外は、nvLgc=setNvConfg(念のためのチェック)
            {
                // Once dlData has reached Writing, NV is written through the shutdown logic. In
                // Transfer or ErrorEndProcess state, NV is read back instead, and a failed read
                // leaves 5645.
                if (dlData == (int)DlStatus.Writing)
                {
                    if (!shDnNvLgc.WriteNv(this.getRange))
                    {
                        // The shutdown logic's own error code is copied as it is, not rebuilt
                        // through SetLastError.
                        lastError = shDnNvLgc.LastError;
                        return;
                    }
                }
                else if (!shDnNvLgc.ReadNv(getRange))
                {
                    SetLastError(5645);
                }
            }
        }

        /// <summary>キャンセル時後処理</summary>
        public virtual void ShutDownClearSendData()
        {
        }

        /// <summary>
        /// 受信电文の入れ替え定義
        /// </summary>
        /// <param name="orgCode">元の受信电文コード</param>
        /// <param name="newCode">入れ替え後の受信电文コード</param>
        /// <returns>処理結果 true= 成功, false= 失敗</returns>
        public bool AddSwapMessageCode(int orgCode, int newCode)
        {
            // A duplicate original code is refused with 801 and the first mapping is kept; without
            // this check Hashtable.Add would throw on the existing key.
            if (swapMessageCodeTbl.ContainsKey(orgCode))
            {
                SetLastError(801);
                return false;
            }
            swapMessageCodeTbl.Add(orgCode, newCode);
            return true;
        }

        /// <summary>
        /// ダウンロード動作共通ロジック
        /// 流れ1)保存確認ダイアログ表示
        /// 　　　保存OKの場合は進む。キャンセルの場合は何もせず終了。
        /// 流れ2)ダウンロード実行（ダイアログ表示）
        /// 　　　キャンセルの場合は、領域を一旦元に戻し、保存ダイアログを表示させる。
        /// 　　　ダウンロードエラーの場合、NVに保存するかどうか（無通断）を確認させ、保存する場合は領域を一旦元に戻す。
        /// 流れ3)NV保存実行（ダイアログ表示）
        /// 　　　回線復帰後に通信確立を行い、再度7Fにて編集禁止要求。
        /// 　　　その後、NV保存を実行し、結果に応じて再起動確認を行い終了する。
        /// </summary>
        /// <param name="range">ダウンロード範囲</param>
        /// <returns>ダウンロード結果</returns>
        public virtual bool DownloadSuperLogicCore(int range)
        {
            // getRange and lastError are set before anything else, so the cancel methods, which
            // can run while the dialogs below are open, see this run's range and a cleared error.
            getRange = range;
            retDialogResult = System.Windows.Forms.DialogResult.None;

            lastError = 0;

            // ダウンロードするデータ無し
            Data[] sendData = this.GetDatas(range);
            // An empty range fails with 5641 before remote mode or drive is touched, so nothing
            // needs to be turned back on.
            if (sendData.Length == 0)
            {
                SetLastError(5641);
                return false;
            }
            this.dlData = (int)DlStatus.Transfer;

            // Remote mode is switched off and drive is prohibited before the download. Each path
            // that reaches the end of this method turns both back on. The returns inside the OK,
            // Cancel and Abort branches leave before those closing calls.
            bool isCompleted = false;

            // 流れ0)リモート禁止指示
            remoteModeLgc.OffRemoteMode();          // リモートモード禁止
            // メカ禁止・編集禁止要求
            driveManLgc.ProhibitionDrive();

            //
            // 確認ダイアログ表示
            //
            if (!dwlLgc.Download(sendData))
            {
                // Only the low 16 bits of the download logic's error are compared. An error ending
                // in 0x1609 (5641) counts as a finished run: Result becomes OK and the method
                // returns true without showing a dialog.
                if ((dwlLgc.LastError & 0xffff) == 5641)
                {
                    retDialogResult = System.Windows.Forms.DialogResult.OK;
                    isCompleted = true;
                }
                else // NG
                {
                    // Any other download failure keeps the download logic's error as this object's
                    // error, reports Abort, and returns false.
                    lastError = dwlLgc.LastError;
                    retDialogResult = System.Windows.Forms.DialogResult.Abort;
                    isCompleted = false;
                }
                // Both outcomes of a failed download restore drive and remote mode here, because
                // no dialog follows.
                driveManLgc.PermissionDrive();
                remoteModeLgc.OnRemoteMode();          // リモートモード許可
            }
            else
            {
            //
            // ダウンロードロジック後の処理
            //
                ProgressDialog dialog = dwlLgc.GetDialog();
                // The progress dialog is shown against the error manager's owner window, with this
                // object as its cancel logic. Its result picks one of the three branches below;
                // any other result goes straight to the closing calls.
                dialog.SetCancelLogic(this);
                retDialogResult = dialog.ShowDialog(ErrorMessageManager.GetErrorMessageManager().OwnerWindow);
                // The NV dialog gets this object as cancel logic before any NV call below.
                // ClearWriteMultiCommand runs whatever the progress dialog returned.
                nvLgc.GetDialog().SetCancelLogic(this);
                dwlLgc.ClearWriteMultiCommand();

                //
                // OKボタン押下時(NV保存へ。但し無しの場合はDLのみ終了)
                //
                if (retDialogResult == System.Windows.Forms.DialogResult.OK)
                {
                //
                // NV保存ダイアログ表示
                //
                    this.dlData = (int)DlStatus.Writing;
                    // dlData turns to Writing just before the write, so a shutdown cancel from
                    // this point on writes NV rather than reading it.
                    if (!nvLgc.WriteNv(range))
                    {
                        lastError = nvLgc.LastError;
                        retDialogResult = System.Windows.Forms.DialogResult.Abort; // 処理中断
                        // A failed NV write ends the run with false either way. The port check
                        // only chooses between returning false directly and returning isCompleted,
                        // which is still false here.
                        if (commuCommonLgc.CheckPortError(lastError))
                        {
                            return false;
                        }
                        return isCompleted;
                    }
                //
                // NV保存ダイアログ後の処理
                //
                    // 回線異常でのシャットダウンの場合
                    else if (nvLgc.ShutDownStatus)
                    {
                        // A shutdown during the NV write ends the run here with false, while
                        // Result stays at the dialog's OK.
                        isCompleted = false;
                        // 何もしない（後で処理しないように、ここで終了）
                        return isCompleted;
                    }
                    // 処理に成功した場合（NV書込後にGCONFIGP再編集要求は不要）
                    else if (!nvLgc.CheckReboot(out isReboot))
                    {
                        // CheckReboot fills isReboot. When it fails, the NV logic's error is kept,
                        // Result becomes Abort, and both returns below give false.
                        lastError = nvLgc.LastError;
                        retDialogResult = System.Windows.Forms.DialogResult.Abort; // 処理中断
                        if (commuCommonLgc.CheckPortError(lastError))
                        {
                            return false;
                        }
                        return isCompleted;
                    }
                    else     // 処理成功
                    {
                        // Only this path and the 5641 case above end the method with true.
                        isCompleted = true;
                    }
                }
            //
            // キャンセルボタン押下時(正常通信中すむらにて押下)
            //
                else if (retDialogResult == System.Windows.Forms.DialogResult.Cancel)
                {
                    // キャンセルボタン押下するも正常時(必ずタイムアウトで起きる。色々と謎な仕様。)
                    if ((lastError & 0xffff) != 5441)
                    {
                        // lastError was cleared at the start, so its low 16 bits equal 5441 only
                        // if a cancel method set it during the dialog and nothing replaced it. Any
                        // other value, such as 5645 from a failed NV read, returns false at once;
                        // with 5441 the run still ends false, but only after the closing calls.
                        return false;
                    }
                    isCompleted = false;
                }
            //
            // 停止ボタン押下時(回線閉塞時に押下)
            //
                else if (retDialogResult == System.Windows.Forms.DialogResult.Abort)
                {
                    // ErrorEndProcess keeps a later shutdown cancel on the NV read path. The
                    // download logic's error is checked for a port error first, and NV is read
                    // back only when there is none. A port error from that read also ends the run
                    // early.
                    this.dlData = (int)DlStatus.ErrorEndProcess;
                    lastError = dwlLgc.LastError;
                    bool err = commuCommonLgc.CheckPortError(lastError);
                    if (!err)
                    {
                        if (!nvLgc.ReadNv(range))
                        {
                            err |= commuCommonLgc.CheckPortError(nvLgc.LastError);
                        }
                    }
                    if(err)
                    {
                        return false;
                    }
                    isCompleted = false;
                }
            //
            // 終了処理(編集禁止取消、メカ許可要求、リモート許可指示)
            //
                driveManLgc.PermissionDrive();
                remoteModeLgc.OnRemoteMode();          // リモートモード許可
            }

            // ダイアログ返却
            // ここの戻り値は、戻り値としてではなく、次画面の再起動通知ダイアログの呼出要否判断(DATAアクセスロックか否か)に使用される。
            return isCompleted;
        }

        /// <summary>
        /// 再起動要求取得処理
        /// </summary>
        public bool IsReboot
        {
            // Meaningful only after a run that reached a successful CheckReboot.
            get
            {
                return isReboot;
            }
        }

        /// <summary>
        /// 処理の結果
        /// </summary>
        public System.Windows.Forms.DialogResult Result
        {
            get
            {
                // None until a run sets it; ClearResult puts it back to None.
                return retDialogResult;
            }
        }

        /// <summary>
        /// Result戻り値のクリア処理
        /// DialogResult.OKが設定されている場合、ダウンロード時に再起動通知ダイアログが表示されないためクリアする処理を用意
        /// </summary>
        public void ClearResult()
        {
            retDialogResult = System.Windows.Forms.DialogResult.None;
        }

        /// <summary>
        /// ダウンロードロジックの取得
        /// </summary>
        /// <param name="o">ロジックオブジェクト</param>
        private void SetDwlLgc(object o)
        {
            dwlLgc = (DownloadLogic)o;
        }

        /// <summary>
        /// 編集/メカ禁止ロジックの取得
        /// </summary>
        /// <param name="o">ロジックオブジェクト</param>
        private void SetDriveManageLgc(object o)
        {
            driveManLgc = (DriveManageLogic)o;
        }

        /// <summary>
        /// シャットダウン時ＮＶ保存ロジックの取得
        /// </summary>
        /// <param name="o">ロジックオブジェクト</param>
        private void SetShutDownNvLgc(object o)
        {
            shDnNvLgc = (NvLogic)o;
        }

        /// <summary>
        /// ＮＶ保存ロジックの取得
        /// </summary>
        /// <param name="o">ロジックオブジェクト</param>
        private void SetNvConfLgc(object o)
        {
            nvLgc = (NvLogicEx)o;
        }

        /// <summary>
        /// リモートロジックの取得
        /// </summary>
        /// <param name="o">ロジックオブジェクト</param>
        private void SetRemoteModeLgc(object o)
        {
            remoteModeLgc = (RemoteModeLogic)o;
        }

        /// <summary>
        /// エラーコードをlastErrorに設定できる形に変換
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        /// <returns>lastErrorに設定できる形に変換</returns>
        private int GetLastError(int errorCode)
        {
            // Adds this class's fixed offset to a small code: 5441 (0x1541) becomes 0x1A2A1541,
            // and masking with 0xffff gives 5441 back for any code below 0x10000.
            return errorCode + 0x18000000 + 0x022A0000;
        }

        /// <summary>
        /// エラー設定
        /// </summary>
        /// <param name="errorCode">lastErrorにエラーコードを設定</param>
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
