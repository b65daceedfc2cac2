/*
 * Runs a firmware write for a connected drive. It first asks the user to confirm, then reads the
 * device information over a serial port. It then extracts a tool executable embedded in the
 * assembly resources to a temporary .exe and runs it with command-line arguments. The parser fills
 * this object before DoFunction can work: logic objects through AddLogic (checked by
 * CheckSetLogic), argument strings, resource strings, exit-code tables and swap codes. The shared
 * lastError field is written by most steps and by the login error callback. It decides the detail
 * code of the single result dialog DoFunction shows at the end, followed by CommonFinishUpdate on
 * every path.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using System.Diagnostics;
using MEXE02CommonLib;
using VT1Lib;

namespace ToolsLib
{
    /// <summary>
    /// 電動機ファームウェアアップデート機能実装
    /// </summary>
    public class FirmwareUpdateFunctionImpl : IFunction, IAddLogic, ILastError, IConfirmingMessageCode2, IResourceData, ISwapMessageCode
    {
        /// <summary>BREAK操作のフラグ</summary>
        private bool breakOperation;
        /// <summary>最終エラー</summary>
        private int lastError;

        /// <summary>コメントラインパラメータ</summary>
        protected string comArgumentText = "";
        /// <summary>オプションパラメータ</summary>
        protected string otherArgumentText = "";
        /// <summary>ファームUp前チェック用パラメータ</summary>
        protected string beforeChkArgumentText = "";
        /// <summary>リソーステーブル</summary>
        protected Hashtable resourceTable = new Hashtable();
        /// <summary>ドキュメント</summary>
        protected IDocument doc;
        /// <summary>エラーメッセージマネージャ</summary>
        protected ErrorMessageManager errMesManager = ErrorMessageManager.GetErrorMessageManager();
        /// <summary>ステータスバーマネージャ</summary>
        protected StatusBarManager statusBarMan = StatusBarManager.GetStatusBarManager();
        /// <summary>オンラインモードマネージャ</summary>
        protected IOnlineModeManager onlineModeMan;

        /// <summary>メッセージキーに対応したアップデート中止 Exeのリターンコードを保持したテーブル</summary>
        protected Dictionary<string, int> chkMessageCodeTbl = new Dictionary<string, int>();

        /// <summary>メッセージ置き換え用のコードを保持したテーブル</summary>
        protected Dictionary<int, int> swapMessageCodeTbl = new Dictionary<int, int>();

        /// <summary>
        /// ファームウェアアップデートに失敗したメッセージコード文字列
        /// </summary>
        protected const string FAILED_MESSAGEKEY = "UpdateFailedMessage";
        /// <summary>
        /// ファームウェアアップデートに中止したメッセージコード文字列
        /// </summary>
        protected const string STOPED_MESSAGEKEY = "UpdateStopedMessage";

        /// <summary>
        /// ログインアウトロジック
        /// </summary>
        protected ILoginLogoutLogic loginoutLgc;
        /// <summary>
        /// システムチェックロジック
        /// </summary>
        protected ICheckSystemLogic chkSysLgc;
        /// <summary>
        /// ポートロジック
        /// </summary>
        protected PortLogic portLgc;

        /// <summary>
        /// ドライブ管理ロジック
        /// </summary>
        protected IDriveManageLogic driveManageLogic;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="doc">ドキュメント</param>
        /// <param name="onlineModeMan">オンラインモードマネージャ</param>
        public FirmwareUpdateFunctionImpl(IDocument doc, IOnlineModeManager onlineModeMan)
        {
            // Only the document and online mode manager are stored. The logic fields stay null
            // until AddLogic supplies them, and DoFunction and CommonFinishUpdate dereference them
            // without checks.
            this.doc = doc;
            this.onlineModeMan = onlineModeMan;
        }
        #region IFunction メンバ
        /// <summary>
        /// BREAK操作中かどうかフラグプロパティ
        /// </summary>
        public bool BreakOperation
        {
            get
            {
                return breakOperation;
            }
            set
            {
                breakOperation = value;
            }
        }
        /// <summary>
        /// ファームウェアアップデート機能実行メソッド
        /// </summary>
        /// <returns>
        /// 正常終了時はtrue 異常終了時はfalse。
        /// </returns>
        /// <remarks>
        /// リソースに埋め込まれた書込みツールを実行して、ファームウェアを書き込みます。
        /// </remarks>
        public bool DoFunction()
        {
            // retval stays true on a user cancel, so a cancelled run returns true after showing
            // the cancelled dialog.
            bool retval = true; //結果リターン
            lastError = 0;
            bool breakFlag = false;     // 中止フラグ設定
            // Set only when the tool's negative exit code is registered under the stop key. In
            // that case retval stays true.
            bool end371Flg = false;    //中止エラーフラグ設定
            // Remains 0 unless ExecuteFileDo runs, so the exit-code mapping after the main branch
            // only acts on a real tool result.
            int retevalue = 0;      //本体ツールリターン値

            //---- ファームUp開始 確認メッセージ作成 ----
            if (errMesManager.SetError((int)TOOLS_ERROR.TOOLS_FIRMWARE_UPDATE_START_WARNING, MessageBoxButtons.OKCancel)
                != System.Windows.Forms.DialogResult.OK)
            {
                // Declining the first prompt skips all device access; the final dialog is the
                // cancelled one.
                breakFlag = true;
            }
            else
            {
                //---- 開始時情報収集用 オンライン開始 ----
                string statusBarTxt = (string)resourceTable["StatusBarTxt"];
                // GetLastError(0) passes this class's base code (0x4C020000) to the status bar as
                // the code to show while online.
                if (!statusBarMan.SetOnline(statusBarTxt, GetLastError(0)))
                {
                    retval = false;
                    // The status bar's error is stored without adding this class's offset.
                    lastError = statusBarMan.LastError;
                    // The status bar is set offline here, and again by CommonFinishUpdate at the
                    // end.
                    statusBarMan.SetOffline();
                }
                // シリアルオープン
                else if (!portLgc.Open())
                {
                    retval = false;
                    // FinishUpdate records the error and already runs the common cleanup; the
                    // cleanup runs a second time before DoFunction returns.
                    FinishUpdate(portLgc.LastError);
                }
                else
                {
                    //---- 機器情報収集処理 ----
                    bool chkSpdTypeResult = true;   // 速度周期モデルチェック結果(true:OK false:NG)
                    // Both checks default to true, so when CheckSystem is never reached the series
                    // check below passes and the flow falls to the forced-update prompt.
                    bool chkMultiTypeResult = true; // 多軸モデルチェック結果(true:OK false:NG)
                    // True only after offline, login, CheckSystem and logout all succeed. It
                    // selects the normal path that reads the version information.
                    bool reOpenFlg = false;         // シリアルチェック完了フラグ

                    // オフラインへ切り替え
                    if (!onlineModeMan.RequestOffline(false))
                    {
                        // A failure here records the error and cleans up, but retval stays true so
                        // the flow continues to the forced-update confirmation.
                        FinishUpdate(((ILastError)onlineModeMan).LastError);
                    }
                    else
                    {
                        //ログイン
                        CommandRequestResponseHandler handler = new CommandRequestResponseHandler(OnErrorResponse);
                        // The handler routes error responses to OnErrorResponse, which overwrites
                        // lastError with an offset code.
                        if (!loginoutLgc.Login(handler))
                        {
                            FinishUpdate(((ILastError)loginoutLgc).LastError);
                        }
                        // 機器情報取得
                        else if (!chkSysLgc.CheckSystem(out chkMultiTypeResult, out chkSpdTypeResult))
                        {
                            // CheckSystem reports through its out flags whether the connected
                            // drive is an accepted multi-axis and speed-cycle model.
                            FinishUpdate(((ILastError)chkSysLgc).LastError);
                        }
                        // ログアウト
                        else if (!loginoutLgc.Logout(0))
                        {
                            // The logout argument 0 is passed as is; its meaning lies in the
                            // logout logic.
                            FinishUpdate(((ILastError)loginoutLgc).LastError);
                        }
                        else
                        {
                            // シリアルチェック完了
                            reOpenFlg = true;
                        }
                    }

                    // シリアルクローズ
                    portLgc.Close();

                    // 多軸モデル、速度周期モデルチェック結果
                    if ((chkMultiTypeResult == false) || (chkSpdTypeResult == false))
                    {
                        retval = false;
                        // The enum value is stored as is, without the library and class offset,
                        // because FinishUpdate does not add one.
                        FinishUpdate((int)TOOLS_ERROR.TOOLS_FIRMWARE_NOTMATCH_SERIES_SYSTEM);
                    }
                    //---- ファームウェア書込み処理 ----
                    else if (!reOpenFlg)
                    {
                        // 機器情報が取得できなかった場合は強制アップデートを確認
                        if (errMesManager.SetError((int)TOOLS_ERROR.TOOLS_FIRMWARE_FORCE_UPDATE_WARNING, MessageBoxButtons.YesNo)
                            == System.Windows.Forms.DialogResult.No)
                        {
                            // Answering No to the forced-update prompt ends the run as a cancel.
                            breakFlag = true;
                        }
                        else
                        {
                            // エラー初期化
                            lastError = 0;
                            // 通信ポート取得
                            int portNo = doc.Series.Application.PortManager.Port;
                            // With a communication argument, the tool gets it followed by the port
                            // number alone. For example, "/P" and port 3 give "/P3". Otherwise it
                            // gets only the other arguments. This path never appends the other
                            // arguments or the window position.
                            string argstr = (comArgumentText != "") ? comArgumentText + String.Format("{0}", portNo) : otherArgumentText;
                            // The system's registered type name is used as the resource name of
                            // the embedded tool. retevalue receives its exit code.
                            retval = ExecuteFileDo(doc.GetSystem().RegTypeName, argstr, out retevalue);
                        }
                    }
                    else
                    {
                        // 置き換えメッセージ取得
                        string replaceString = GetReplaceMassage();
                        if (replaceString == null)
                        {
                            // GetReplaceMassage has already set lastError; the port was closed
                            // above, so no FinishUpdate call is needed.
                            retval = false;
                        }
                        // 中止確認
                        else if (errMesManager.SetError((int)TOOLS_ERROR.TOOLS_FIRMWARE_UPDATE_VERINFO_START, MessageBoxButtons.YesNo, replaceString)
                            == System.Windows.Forms.DialogResult.No)
                        {
                            // The prompt shows the assembled version text. No ends the run as a
                            // cancel.
                            breakFlag = true;
                        }
                        // シリアルオープン
                        else if (!portLgc.Open())
                        {
                            retval = false;
                            FinishUpdate(portLgc.LastError);
                        }
                        else
                        {
                            //ログイン
                            CommandRequestResponseHandler handler = new CommandRequestResponseHandler(OnErrorResponse);
                            // A second login, because the port was closed after the information
                            // pass.
                            retval = loginoutLgc.Login(handler);
                            if (retval == false)
                            {
                                FinishUpdate(((ILastError)loginoutLgc).LastError);
                            }
                            #region ドライブ禁止及び許可処理
                            //---- ドライブ禁止処理----
                            if (retval)
                            {
                                // Drive prohibition comes first. Its error code goes through
                                // GetSwapLastError so a registered replacement message code can be
                                // shown instead.
                                retval = driveManageLogic.ProhibitionDrive();
                                if (retval == false)
                                {
                                    FinishUpdate(GetSwapLastError(((ILastError)driveManageLogic).LastError));
                                }
                            }
                            //---- ドライブ許可処理 ----
                            if (retval)
                            {
                                // Drive permission runs only after a successful prohibition. Its
                                // error is stored unswapped.
                                retval = driveManageLogic.PermissionDrive();
                                if (retval == false)
                                {
                                    FinishUpdate(((ILastError)driveManageLogic).LastError);
                                }
                            }
                            #endregion
                            // ログアウト
                            if (retval)
                            {
                                // Each step runs only if every earlier step succeeded, and a
                                // failure calls FinishUpdate once.
                                retval = loginoutLgc.Logout(0);
                                if (retval == false)
                                {
                                    FinishUpdate(((ILastError)loginoutLgc).LastError);
                                }
                            }
                            // The port is closed before the tool starts with the port number in
                            // its arguments.
                            if (retval)
                            {
                                // シリアルクローズ
                                portLgc.Close();
                                // 通信ポート取得
                                int portNo = doc.Series.Application.PortManager.Port;
                                // The full command line is the communication argument, then the
                                // port, the other arguments and the frame-centre position. For
                                // example, "/P", port 3, other arguments " /X" and a centre at
                                // 500,350 give "/P3 /X  /POSX 500 /POSY 350".
                                string argstr = (comArgumentText != "") ? comArgumentText + String.Format("{0}", portNo) + otherArgumentText + GetSetPositionArgument() : otherArgumentText;
                                // On failure ExecuteFileDo has set lastError. On success a
                                // negative retevalue is examined after the main branch.
                                retval = ExecuteFileDo(doc.GetSystem().RegTypeName, argstr, out retevalue);
                            }
                        }
                    }
                }
            }

            //---- Exe戻り値からエラーメッセージ抽出 ----
            //システムツールExeのリターンコードがマイナス（コマンドエラー）
            if (retval && retevalue < 0)
            {
                // 2B、2CまたはC0(Exeで処理中止したエラーメッセージのチェック)
                if (chkMessageCodeTbl.ContainsKey(FAILED_MESSAGEKEY + retevalue.ToString()))
                {
                    // The lookup key is the message key followed by the exit code. For example,
                    // exit code -3 is looked up as "UpdateFailedMessage-3".
                    int failCode = chkMessageCodeTbl[FAILED_MESSAGEKEY + retevalue.ToString()];
                    // The registered code gets this class's offset and becomes the detail code of
                    // the failure dialog.
                    SetLastError(failCode);
                    retval = false;
                }
                else if (chkMessageCodeTbl.ContainsKey(STOPED_MESSAGEKEY + retevalue.ToString()))
                {
                    // The matching stop code is shown as the detail of the stopped dialog.
                    int stopCode = chkMessageCodeTbl[STOPED_MESSAGEKEY + retevalue.ToString()];
                    SetLastError(stopCode);
                    // A stop is not a failure: retval stays true and the stopped dialog is chosen
                    // below.
                    end371Flg = true;
                }
                else// ここへ入る時は変更漏れ
                {
                    // A negative exit code registered under neither key is reported as a general
                    // failure.
                    SetLastError((int)TOOLS_ERROR.TOOLS_FIRMWARE_UPDATE_FAILED);
                    retval = false;
                }
            }

            //---- 全エラー出口
            if (end371Flg)
                ErrorMessageManager.GetErrorMessageManager().SetError(GetLastError((int)TOOLS_ERROR .TOOLS_FIRMWARE_UPDATE_STOP), lastError, MessageBoxButtons.OK);
            else if (breakFlag)
                ErrorMessageManager.GetErrorMessageManager().SetError(GetLastError((int)TOOLS_ERROR.TOOLS_FIRMWARE_UPDATE_CANCELED), MessageBoxButtons.OK);
            else if(!retval)
                ErrorMessageManager.GetErrorMessageManager().SetError(GetLastError((int)TOOLS_ERROR.TOOLS_FIRMWARE_UPDATE_FAILED), lastError, MessageBoxButtons.OK);
            else
                ErrorMessageManager.GetErrorMessageManager().SetError(GetLastError((int)TOOLS_ERROR.TOOLS_FIRMWARE_UPDATE_COMPLITED), MessageBoxButtons.OK);

            // Runs on every path, including after FinishUpdate has already run it, so logout and
            // close happen only while the port is still open.
            CommonFinishUpdate();
            return retval;
        }
        #endregion
        #region IAddLogic メンバ
        /// <summary>
        /// ロジック追加メソッド
        /// </summary>
        /// <param name="key">キー文字列</param>
        /// <param name="o">オブジェクト</param>
        /// <returns>
        /// 正常終了時はtrue 異常終了時はfalse。
        /// 異常終了時、エラーコード取得プロパティから理由を取得できます。
        /// </returns>
        public virtual bool AddLogic(string key, object o)
        {
            // An empty key or null object fails with local code 800. A null key throws instead,
            // because Equals is called on it.
            if (key.Equals("") || o == null)
            {
                this.SetLastError(800);
                return false;
            }

            // システムチェックロジック追加
            if (o is ICheckSystemLogic)
            {
                // The checks are not exclusive: one object implementing several interfaces fills
                // several fields. A later object of the same kind replaces the earlier one.
                this.chkSysLgc = (ICheckSystemLogic)o;
            }
            // ログインアウトロジック追加
            if (o is ILoginLogoutLogic)
            {
                this.loginoutLgc = (ILoginLogoutLogic)o;
            }
            // ポート取得
            if (o is PortLogic)
            {
                portLgc = (PortLogic)o;
            }
            // ドライブ管理ロジック追加
            if (o is IDriveManageLogic)
            {
                driveManageLogic = (IDriveManageLogic)o;
            }
            // Returns true even when the object matches none of the four kinds and nothing is
            // stored.
            return true;
        }

        /// <summary>
        /// セットロジックチェックメソッド
        /// </summary>
        /// <returns>
        /// 正常終了時はtrue 異常終了時はfalse。
        /// 異常終了時、エラーコード取得プロパティから理由を取得できます。
        /// </returns>
        public virtual bool CheckSetLogic()
        {
            // All four logic objects must be present, because DoFunction and CommonFinishUpdate
            // use them without null checks.
            if (chkSysLgc == null || loginoutLgc == null || portLgc == null || driveManageLogic == null)
            {
                this.SetLastError(800);
                return false;
            }
            return true;
        }
        #endregion
        #region 内部メソッド
        /// <summary>
        /// メッセージ置き換え文字列取得
        /// </summary>
        /// <returns>
        /// 正常終了時は文字列 異常終了時はNULL。
        /// 異常終了時、エラーコード取得プロパティから理由を取得できます。
        /// </returns>
        protected string GetReplaceMassage()
        {
            int axisNo;                 //軸番号
            SearchSystemItem hitItem;   //機器情報
            // The return value is ignored. SearchSystem clears lastError first and sets it on any
            // failure, so the check below detects failure.
            SearchSystem(out axisNo, out hitItem);
            if (lastError != 0)
                return null;

            //機器情報取得
            SearchSystemItem2 sItem = (SearchSystemItem2)hitItem;
            // The CPU value is shown as four upper-case hex digits without a decimal point. For
            // example, 0x12 gives "0012".
            string systemVer = ConvertToViewString((int)sItem.Cpu, "X4", 0);
            // The version is shown in hex with a separator before the last two digits. For
            // example, 0x123 gives "1.23" with the current culture's separator.
            string apsVer = ConvertToViewString((int)sItem.Ver, "X", 2);
            //AZ1SDバージョン取得
            {
                // コマンド作成
                string argstr = beforeChkArgumentText;
                // Before the write, the tool runs with the pre-check arguments, and its exit code
                // carries the version and status.
                int retevalue = 0;      //本体ツールリターン値
                //実行
                if (!ExecuteFileDo(doc.GetSystem().RegTypeName, argstr, out retevalue))
                {
                    // ExecuteFileDo has already set lastError.
                    return null;
                }
                // 受信コマンドから版数とステータスを取得
                string strRetevalue = ConvertToViewString(retevalue, "X8", 2);
                // Keeps the first four hex digits ("0102" in that example) as the version. execStr
                // keeps everything from the sixth character, giving "3.04".
                string verStr = strRetevalue.Remove(4);
                string execStr = strRetevalue.Remove(0, 5);
                // 文字列作成
                string replaceMassage = resourceTable["Message0"] + systemVer + resourceTable["Message1"] + apsVer + "\n"
                                    + resourceTable["Message2"] + verStr + resourceTable["Message3"] + execStr;
                // The four message pieces come from the resource table. A missing key yields null,
                // which string concatenation treats as empty.
                return replaceMassage;
            }
        }
        /// <summary>
        /// ツール実行メソッド
        /// </summary>
        /// <param name="objectName">ツールのリソース名</param>
        /// <param name="argumentStr">コマンドライン引数</param>
        /// <param name="retValue">ツールのリターン値</param>
        /// <returns>
        /// 正常終了時はtrue 異常終了時はfalse。
        /// 異常終了時、エラーコード取得プロパティから理由を取得できます。
        /// </returns>
        /// <remarks>
        /// リソースに埋め込まれたツールを一時ファイルに展開して実行します。
        /// </remarks>
        protected bool ExecuteFileDo(string objectName, string argumentStr, out int retValue)
        {
            // createNoWindow hides any console window of the tool.
            bool retval = true;
            bool createNoWindow = true;     // ウィンドウ非表示
            retValue = 0;
            string exeFileName = "";

            // 一時ファイル作成
            try
            {
                // GetTempFileName creates an empty .tmp file, which is renamed to .exe so it can
                // be started as a program.
                exeFileName = Path.GetTempFileName();
                File.Move(exeFileName, exeFileName.Replace(".tmp", ".exe"));
                exeFileName = exeFileName.Replace(".tmp", ".exe");
            }
            catch
            {
                // If the temporary file cannot be created or renamed, nothing else is attempted.
                this.SetLastError((int)TOOLS_ERROR.TOOLS_FILE_TEMPFILE_CREATE_FAILED);
                return false;
            }

            // ツール展開と実行
            try
            {
                // GetObject returns null for an unknown resource name. exeData.Length then throws,
                // and the catch reports an execute error.
                byte[] exeData = (byte[])Properties.Resources.ResourceManager.GetObject(objectName);
                // FileMode.Create truncates the renamed empty file before the tool bytes are
                // written.
                using (FileStream fs = new FileStream(exeFileName, FileMode.Create))
                {
                    fs.Write(exeData, 0, exeData.Length);
                }
                using (Process proc = new Process())
                {
                    proc.StartInfo.FileName = exeFileName;
                    proc.StartInfo.CreateNoWindow = createNoWindow;
                    proc.EnableRaisingEvents = false;
                    proc.StartInfo.Arguments = argumentStr;
                    proc.Start();
                    // WaitForExit blocks the calling thread until the tool ends, so the exit code
                    // is complete when read.
                    proc.WaitForExit();
                    // A Unix exit status is one byte: read it back as the signed code the tool returned.
                    retValue = Environment.OSVersion.Platform == PlatformID.Unix ? (sbyte)proc.ExitCode : proc.ExitCode;
                }
            }
            catch
            {
                // Any failure in writing, starting or waiting leaves retValue at 0 and reports an
                // execute error.
                retval = false;
                this.SetLastError((int)TOOLS_ERROR.TOOLS_FILE_EXECUTE_ERROR);
            }

            // 一時ファイル削除
            try
            {
                // The temporary .exe is deleted whether or not the run succeeded.
                File.Delete(exeFileName);
            }
            catch
            {
                // On a first delete failure, collecting garbage and running finalizers releases
                // lingering handles before one retry. A second failure is not caught and
                // propagates to the caller.
                GC.Collect();
                GC.WaitForPendingFinalizers();
                File.Delete(exeFileName);
            }
            return retval;
        }
        /// <summary>
        /// 機器情報検索
        /// </summary>
        /// <param name="axisNo">軸番号</param>
        /// <param name="hitItem">機器情報</param>
        /// <returns>
        /// 正常終了時はtrue 異常終了時はfalse。
        /// </returns>
        private bool SearchSystem(out int axisNo, out SearchSystemItem hitItem)
        {
            // The reset lets callers detect failure from lastError alone.
            lastError = 0;
            //戻り値格納エリアを初期化
            axisNo = 0;
            hitItem = null;

            //システム情報検索ロジック呼び出し
            ISystemSearchLogic sschObject = doc.Series.Application.GetSystemSearchLogic("SystemSearchLogicV2");
            // Searches through the application's search logic registered as "SystemSearchLogicV2".
            // The result table maps axis numbers to found items, with null for axes that were not
            // found.
            Hashtable table = null;
            if (!sschObject.SearchSystem())
            {
                lastError = ((ILastError)sschObject).LastError;
                return false;
            }
            table = sschObject.GetSearchResult();

            //システム情報を取得できたか確認
            bool hitflag = false;
            // At least one non-null entry is required; a table with only null entries counts as
            // nothing found.
            foreach (SearchSystemItem si in table.Values)
            {
                if (si != null)
                {
                    hitflag = true;
                    break;
                }
            }
            if (!hitflag)
            {
                //システム情報検索ツールで情報を取得できなかった
                this.SetLastError(2691);
                // Local code 2691 marks a search that found no device.
                return false;
            }

            //検索結果から有効な結果を抽出
            if (table.Count == 1)
            {
                //1軸：見つかった軸のみ返す
                hitItem = (SearchSystemItem)table[0];
            }
            else if (table.Count > 1)
            {
                //1軸以上：見つかっている軸を返す
                int hitcount = 0;
                // With several axes, the last non-null key in Hashtable enumeration order wins.
                // That order is not sorted by axis number.
                foreach (int key in table.Keys)
                {
                    if (table[key] != null)
                    {
                        hitcount++;
                        axisNo = key;
                    }
                }

                // axisNo also returns the chosen key to the caller.
                hitItem = (SearchSystemItem)table[axisNo];
            }
            else
            {
                //うまく軸数を取得できなかったときのエラー
                this.SetLastError(2661);
                // An empty table is reported with local code 2661.
                return false;
            }

            // Success leaves lastError at 0, as set at the start.
            return true;
        }
        /// <summary>
        /// 文字列変換
        /// </summary>
        /// <param name="value">変換値</param>
        /// <param name="format">フォーマット</param>
        /// <param name="decimalPlaces">小数点位置</param>
        /// <returns>変換後の文字列</returns>
        /// <remarks>
        /// 想定値以外が来ても、""(空文字)が来ます。
        /// </remarks>
        protected virtual string ConvertToViewString(int value, string format, int decimalPlaces)
        {
            // Stays empty on any error, so callers receive "" rather than an exception.
            string retval = "";
            string temp = "";

            // A null format throws inside the try and is reported like any other conversion error.
            try
            {
                // デフォルト指定対応
                if (format.Equals(""))
                    format = "F" + decimalPlaces.ToString();

                //通常ビュー
                if (format.Contains("x") || format.Contains("X")
                        || format.Contains("d") || format.Contains("D"))
                {
                    // Hex and decimal formats keep the integer digits, and the separator is
                    // inserted afterwards.
                    temp = value.ToString(format);
                    // 小数点位置が指定されている場合は小数点表示を付加
                    if (decimalPlaces != 0)
                    {
                        if (temp.Length - decimalPlaces <= 0)
                        {
                            // Padding keeps at least one digit before the separator. For example,
                            // "5" with 2 places becomes "005", then "0.05".
                            temp = temp.PadLeft(decimalPlaces + 1, '0');
                        }
                        // The separator comes from the current culture, so the text can show ","
                        // instead of ".".
                        temp = temp.Insert(temp.Length - decimalPlaces
                            , System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
                    }
                }
                //奇数小数点部
                else
                {
                    // Other formats scale the value instead. For example, 1234 with "F2" and 2
                    // places gives 12.34 as "12.34".
                    temp = (value / Math.Pow(10, decimalPlaces)).ToString(format);
                }
                retval = temp;
            }
            catch
            {
                // Local code 2562 is recorded, and the empty result is returned below.
                this.SetLastError(2562);
            }

            //エラー時は""(空白文字)を取得
            return retval;
        }

        /// <summary>
        /// エラー応答受け取りメソッド
        /// </summary>
        /// <param name="result">エラーコード</param>
        public virtual void OnErrorResponse(int result)
        {
            // The response code gets this class's offset added before it is stored.
            SetLastError(result);
        }

        /// <summary>
        /// エラー終了時メソッド
        /// </summary>
        /// <param name="lasterror">エラーコード</param>
        protected virtual void FinishUpdate(int lasterror)
        {
            // The code is stored exactly as given, without this class's offset.
            this.lastError = lasterror;
            CommonFinishUpdate();
        }
        /// <summary>
        /// エラー終了共通処理メソッド
        /// </summary>
        protected virtual void CommonFinishUpdate()
        {
            // Logout and close happen only while the port is open, so calling this twice is
            // harmless to the port.
            if (portLgc.IsOpen)
            {
                loginoutLgc.Logout(0);
                portLgc.Close();
            }
            // The status bar is always set offline, even if it was never set online.
            this.statusBarMan.SetOffline();
        }
        /// <summary>
        /// 位置指定コマンドライン文字取得
        /// </summary>
        /// <returns>フレームウィンドウ中央の位置指定引数</returns>
        protected string GetSetPositionArgument()
        {
            // 位置計算
            Form frame = (Form)doc.Series.Application.FrameWindow;
            // Uses the main frame window's screen position and size.
            Point fLoc = frame.Location;
            Size fSize = frame.Size;
            // Integer division gives the centre. For example, location (100,50) and size 800x600
            // give x=500 and y=350.
            int x = fLoc.X + fSize.Width / 2;
            int y = fLoc.Y + fSize.Height / 2;
            // 文字列作成
            string[] sTemp = { " ", "/POSX", x.ToString(), "/POSY", y.ToString() };
            // Because the first element is a space, the result starts with two spaces, for example
            // "  /POSX 500 /POSY 350". This separates it from the preceding arguments.
            return String.Join(" ", sTemp);
        }
        #endregion
        #region IFirmwareUpdateFunctionImpl メンバ
        /// <summary>
        /// 通信用引数追加メソッド
        /// </summary>
        /// <param name="comArgumentText">通信用引数</param>
        /// <returns>
        /// 必ず成功します。
        /// </returns>
        public bool AddComArgument(string comArgumentText)
        {
            // Replaces any earlier value. An empty string makes DoFunction use only the other
            // arguments.
            this.comArgumentText = comArgumentText;
            return true;
        }
        /// <summary>
        /// その他引数追加メソッド
        /// </summary>
        /// <param name="otherArgumentText">その他引数</param>
        /// <returns>
        /// 必ず成功します。
        /// </returns>
        public bool AddOtherArgument(string otherArgumentText)
        {
            // Replaces any earlier value. It is appended after the port on the normal path, and
            // used alone when no communication argument is set.
            this.otherArgumentText = otherArgumentText;
            return true;
        }

        /// <summary>
        /// ファームUp前チェック用パラメータ追加メソッド
        /// </summary>
        /// <param name="argumentText">ファームUp前チェック用パラメータ</param>
        /// <returns>
        /// 必ず成功します。
        /// </returns>
        public bool BeforeCheckArgumentText(string argumentText)
        {
            // Used as the whole command line of the pre-check run in GetReplaceMassage.
            this.beforeChkArgumentText = argumentText;
            return true;
        }

        #endregion
        #region IConfirmingMessageCode2 メンバ

        /// <summary>
        /// アップデート中止メッセージキーと対応するExeのリターンコード追加メソッド
        /// </summary>
        /// <param name="messageKey">メッセージキー</param>
        /// <param name="messageCode">アップデート中止メッセージキーと対応するExeのリターンコード</param>
        /// <returns>
        /// 正常終了時はtrue 異常終了時はfalse。
        /// 異常終了時、エラーコード取得プロパティから理由を取得できます。
        /// </returns>
        public virtual bool AddConfirmingMessageCode(string messageKey, int messageCode)
        {
            // Keys must be "UpdateFailedMessage" or "UpdateStopedMessage" followed by the exit
            // code, for example "UpdateStopedMessage-5". A duplicate key fails with local code
            // 302.
            if (chkMessageCodeTbl.ContainsKey(messageKey))
            {
                SetLastError(302);
                return false;
            }
            chkMessageCodeTbl.Add(messageKey, messageCode);
            return true;
        }
        #endregion
        #region IResourceData メンバ

        /// <summary>
        /// リソース追加メソッド
        /// </summary>
        /// <param name="controlName">コントロール名</param>
        /// <param name="resource">リソース</param>
        /// <returns>
        /// 正常終了時はtrue 異常終了時はfalse。
        /// 異常終了時、エラーコード取得プロパティから理由を取得できます。
        /// </returns>
        public bool AddResource(string controlName, object resource)
        {
            // Reset so a successful add also clears an earlier error.
            lastError = 0;
            if (controlName.Equals("") || resource == null)
            {
                // An empty name or null resource fails with local code 801. A null name throws
                // instead.
                this.SetLastError(801);
                return false;
            }
            // Duplicate names are rejected with the same code 801. The first value stays in the
            // table.
            if (resourceTable.ContainsKey(controlName))
            {
                this.SetLastError(801);
                return false;
            }
            // DoFunction reads "StatusBarTxt", and GetReplaceMassage reads "Message0" to
            // "Message3".
            resourceTable.Add(controlName, resource);
            return true;
        }
        #endregion
        #region ISwapMessageCode メンバ
        /// <summary>
        /// メッセージ置き換えコード追加メソッド
        /// </summary>
        /// <param name="orgCode">置き換え元コード</param>
        /// <param name="newCode">置き換え後コード</param>
        /// <returns>
        /// 正常終了時はtrue 異常終了時はfalse。
        /// 異常終了時、エラーコード取得プロパティから理由を取得できます。
        /// </returns>
        public virtual bool AddSwapMessageCode(int orgCode, int newCode)
        {
            // Keys are compared with the low 16 bits of an error code. A duplicate original code
            // fails with local code 801.
            if (swapMessageCodeTbl.ContainsKey(orgCode))
            {
                SetLastError(801);
                return false;
            }
            swapMessageCodeTbl.Add(orgCode, newCode);
            return true;
        }
        #region メッセージコード下位2バイトのSwap処理
        /// <summary>
        /// エラーコードのメッセージをSwapしたコードを返す
        /// </summary>
        /// <param name="lastError">エラーコード</param>
        /// <returns>Swapコード</returns>
        protected virtual int GetSwapLastError(int lastError)
        {
                // Example: 0x4C050123 gives codebase 0x0123 and cl_low 0x4C050000. If 0x0123 maps
                // to 0x0456, the result is 0x4C050456; an unmapped code comes back unchanged.
                int codebase = lastError & 0x0000FFFF; // 下位2バイトを残す
                int cl_low = lastError - codebase;
                if (swapMessageCodeTbl.ContainsKey(codebase))
                {
                    codebase = swapMessageCodeTbl[codebase];
                }
                return (cl_low + codebase);
        }
        #endregion
        #endregion
        #region テスト用のコード
        /// <summary>
        /// テスト用DUMMY EXEメソッド
        /// </summary>
        /// <param name="testRetValue">テスト用リターン値</param>
        protected void DummyExecuteFileDo(out int testRetValue)
        {
            // Always yields 0, which DoFunction treats as a tool run with no error code.
            testRetValue = 0;
        }
        #endregion
        /// <summary>
        /// 最終エラー取得
        /// </summary>
        public int LastError
        {
            // Holds the code of the latest failure, or 0 after a reset. Codes from other
            // components are stored as they were received.
            get { return lastError; }
        }
        /// <summary>
        /// 最終エラーコード取得
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        /// <returns>オフセットを追加したエラーコード</returns>
        private int GetLastError(int errorCode)
        {
            // This class's base is 0x20000. For example, local code 800 (0x320) becomes
            // 0x4C020320.
            return errorCode
                + (int)LibraryCode.TOOLSLIB_DLL
                + (int)ClassCode.FIRMWAREUPDATEFUNCTIONIMPL;
        }
        /// <summary>
        /// 最終エラー設定
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        private void SetLastError(int errorCode)
        {
            // Every local failure in this class is stored with the library and class offsets.
            lastError = GetLastError(errorCode);
        }
    }
}
