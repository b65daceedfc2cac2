/*
 * Runs a configured write in online mode, entering that mode only when needed and leaving it
 * afterwards. DoFunction asks for optional confirmation and requests online mode when the manager
 * is not already online. It then runs the write logic and switches back offline only if this call
 * went online. Finally it shows either an error dialog or a completion message. Error codes are
 * tagged with this class's ID, and a swap table keyed by the low 16 bits of an error can replace
 * the code shown. The write logic must be supplied through AddLogic before use, and CheckSetLogic
 * reports when it is missing.
 */
using MEXE02CommonLib;
using System.Windows.Forms;
using System.Collections;

namespace VT1Lib
{
    /// <summary>
    /// オンラインにして書き込み処理後にオフラインに移行する処理を行うクラスです。(IFunction)
    /// </summary>
    public class CmdWriteRequestFunction2Impl : IFunction, IAddLogic, ILastError, IConfirmingMessageCode, IErrorMessageCode, ISwapMessageCode, ICompleteMessageCode, IMemoryRelease
    {

        #region 内部変数
        protected bool breakOperation = false;
        protected int lastError;
        protected CmdWriteLogic writeLgc;
        protected int completeMessageCode = 0;
        protected int errorTitleCode = 0;
        protected int chkMessageCode = 0;
        protected IOnlineModeManager onlineModeMan;
        /// <summary>
        /// True only when this DoFunction call switched to online mode, so that only that switch is
        /// undone afterwards.
        /// </summary>
        protected bool requestOnline;
        protected ErrorMessageManager errMesManager = ErrorMessageManager.GetErrorMessageManager();
        /// <summary>
        /// Maps an untagged error code, meaning the low 16 bits, to a replacement code. It is
        /// filled by AddSwapMessageCode, which refuses duplicate keys.
        /// </summary>
        protected Hashtable swapMessageCodeTbl = new Hashtable();
        #endregion

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="onlineModeMan">オンライン状態を管理するIOnlineModeManagerインターフェース</param>
        public CmdWriteRequestFunction2Impl(IOnlineModeManager onlineModeMan)
        {
            this.onlineModeMan = onlineModeMan;
        }
        #endregion

        #region IFunction メンバ

        #region DoFunction メソッド
        /// <summary>
        /// オンライン化、書き込み、オフラインの処理を実行し、終了後にメッセージダイアログを表示します。
        /// </summary>
        /// <returns>成功すればTrueを返します。</returns>
        public bool DoFunction()
        {
            // Cleared on each call, so the final dialog reflects only this call's errors.
            this.lastError = 0;
            // A zero code skips confirmation. Any answer other than Yes returns true with nothing
            // done.
            if (chkMessageCode != 0 &&
                errMesManager.SetError(chkMessageCode, MessageBoxButtons.YesNo) != DialogResult.Yes)
            {
                return true;
            }
            this.requestOnline = false;
            bool ret = true;
            if (this.onlineModeMan.IsOnline != true)
            {
                ret = this.onlineModeMan.RequestOnline();
                if (ret == false)
                {
                    this.lastError = ((ILastError)this.onlineModeMan).LastError;

                    // An error whose low 16 bits equal 5475 shows no dialog. Any other failure
                    // shows this class's 5654 code, or its swap, as the title together with the
                    // manager's error.
                    if ((this.lastError & 0xffff) != 5475)
                    {
                        // Example: 1019 << 16 is 0x03FB0000, so 5654 becomes 0x1BFB1616. Its low
                        // 16 bits, 5654, are the key checked in the swap table.
                        int err = this.GetLastError(5654);
                        if (this.swapMessageCodeTbl.ContainsKey(err & 0xffff))
                        {
                            err = this.GetLastError((int)this.swapMessageCodeTbl[err & 0xffff]);
                        }
                        this.errMesManager.SetError(err,
                            lastError,
                            MessageBoxButtons.OK);
                    }
                    // Returns false here without writing. requestOnline is still false, so no
                    // offline request is needed.
                    return ret;
                }
                // Set only after online mode was actually entered.
                this.requestOnline = true;
            }
            ret = this.writeLgc.WriteCmd();
            if (ret == false)
            {
                this.lastError = this.writeLgc.LastError;
                // Port errors are reported to the manager and shown at once. The call then returns
                // false without the offline step below.
                if (this.onlineModeMan.CheckPortError(this.lastError) == true)
                {
                    this.onlineModeMan.ErrorNotify(this.lastError);
                    this.errMesManager.SetError(this.errorTitleCode,
                        lastError,
                        MessageBoxButtons.OK);
                    return false;
                }
                // Other write errors are swapped if listed and kept in lastError, so the dialog
                // below shows them after going offline.
                int err = this.lastError;
                if (this.swapMessageCodeTbl.ContainsKey(err & 0xffff))
                {
                    err = this.GetLastError((int)this.swapMessageCodeTbl[err & 0xffff]);
                }
                this.lastError = err;
            }
            if (requestOnline == true)
            {
                // A failed offline request replaces any earlier write error in lastError.
                ret = ((IOnlineModeManager)this.onlineModeMan).RequestOffline(false);
                if (ret == false)
                {
                    this.lastError = ((ILastError)this.onlineModeMan).LastError;
                }
            }
            // Example: a non-port write failure followed by a successful offline request shows the
            // error dialog but returns true, because ret now holds the offline result.
            if (lastError != 0)
            {
                this.errMesManager.SetError(this.errorTitleCode,
                    lastError,
                    MessageBoxButtons.OK);
            }
            else if (completeMessageCode != 0)
            {
                errMesManager.SetError(this.completeMessageCode,
                    MessageBoxButtons.OK);
            }

            // Without an offline step, ret is the write result.
            return ret;
        }
        #endregion


        #region AddLogic メソッド
        /// <summary>
        /// IFunction への処理メソッドを登録します。
        /// </summary>
        /// <param name="key">キー</param>
        /// <param name="o">登録オブジェクト</param>
        /// <returns>True固定</returns>
        public bool AddLogic(string key, object o)
        {
            // The key is ignored, and a later call replaces the earlier logic. An object that is
            // not a CmdWriteLogic throws InvalidCastException, while null is stored and later
            // fails CheckSetLogic with 800.
            this.writeLgc = (CmdWriteLogic)o;
            return true;
        }
        #endregion
        #endregion
        #region IBreakOperation メンバ
        /// <summary>
        /// オンライン制御にIBreakOperationを利用して、中断された場合の処理を行うかどうかを設定します。
        /// </summary>
        public bool BreakOperation
        {
            get
            {
                return this.breakOperation;
            }
            set
            {
                this.breakOperation = value;
            }
        }
        #endregion IBreakOperation メンバ

        /// <summary>
        /// 動作クラスが登録済みかを判断します。
        /// </summary>
        /// <returns>登録系列に異常があれば False</returns>
        public bool CheckSetLogic()
        {
            bool sts = true;
            if (this.writeLgc == null)
            {
                this.SetLastError(800);
                sts = false;
            }
            return sts;
        }

        /// <summary>
        /// 書き込みコマンド実行前の確認メッセージを設定します。
        /// </summary>
        public int ConfirmingMessageCode
        {
            set
            {
                // The confirming and error codes are tagged with this class's ID (0 stays 0: no
                // confirmation), but the completion code is stored unchanged.
                this.chkMessageCode = value == 0 ? 0 : GetLastError(value);
            }
        }

        /// <summary>
        /// 完了メッセージを設定します。
        /// </summary>
        public int CompleteMessageCode
        {
            set
            {
                this.completeMessageCode = value;
            }
        }

        /// <summary>
        /// 書き込みコマンド実行中にエラーが発生したときのエラーメッセージを設定します。
        /// </summary>
        public int ErrorMessageCode
        {
            set
            {
                // Unlike ConfirmingMessageCode, a value of 0 is also tagged here and becomes a
                // nonzero title code.
                this.errorTitleCode = GetLastError(value);
            }
        }
        /// <summary>
        /// エラーメッセージを差し替えるキーと差し替え値を登録します。
        /// ver1.9.5以降 
        /// </summary>
        /// <param name="orgCode">元のエラーコード</param>
        /// <param name="newCode">メッセージを差し替えた結果値を登録するエラーメッセージコード</param>
        /// <returns>成功した場合はTrue</returns>
        public bool AddSwapMessageCode(int orgCode, int newCode)
        {
            // orgCode is matched against err & 0xffff in DoFunction, so it must be an untagged
            // code. A duplicate key fails with 801 and keeps the first mapping.
            if (this.swapMessageCodeTbl.ContainsKey(orgCode))
            {
                this.SetLastError(801);
                return false;
            }
            // newCode is stored as given and tagged with this class's ID only when it is used.
            this.swapMessageCodeTbl.Add(orgCode, newCode);
            return true;
        }
        #region ILastError メンバ
        /// <summary>
        /// 直近のエラーコードを供給します。
        /// </summary>
        public virtual int LastError
        {
            get
            {
                return this.lastError;
            }
        }
        #endregion

        #region エラー処理
        /// <summary>
        /// エラーコードに、自クラスのID情報を付加したエラーコードを算出します。
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        /// <returns>自クラスのID情報を付加したエラーコード</returns>
        private int GetLastError(int errorCode)
        {
            return errorCode + 0x18000000 + (1019 << 16);
        }
        /// <summary>
        /// エラーを設定します。
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        private void SetLastError(int errorCode)
        {
            this.lastError = this.GetLastError(errorCode);
        }
        #endregion
        #region IMemoryRelease メンバ
        /// <summary>
        /// メモリを解放
        /// 開放できない場合は、エラーログを表示
        /// </summary>
        public virtual void MemoryRelease()
        {
            // The release is delegated to a MemoryRelease helper, which is given this instance.
            MemoryRelease memoryRelease = new MemoryRelease();
            memoryRelease.MemRelease(this);
        }
        #endregion
    }
}
