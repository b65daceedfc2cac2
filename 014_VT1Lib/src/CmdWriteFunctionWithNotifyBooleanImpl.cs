/*
 * Extends the base write function so that a named parent control is notified after a successful
 * write. The parser supplies the control name and the notice value once each through
 * AddControlName and AddNotice, and CheckSetParameter confirms that both arrived. The first
 * DoFunction(Control) call looks up the named control from the given control and caches it. Each
 * call then asks for optional confirmation, runs the write logic, and shows an error dialog for
 * failures other than port errors. On success it calls Notify with the configured value, while the
 * parameterless DoFunction always returns false.
 */
using MEXE02CommonLib;
using System.Windows.Forms;

namespace VT1Lib
{
    /// <summary>
    /// 部品通知付きの書き込み操作を行うクラスです。
    /// </summary>
    public class CmdWriteFunctionWithNotifyBooleanImpl : CmdWriteFunctionImpl, IFunctionPrm, IFunction, IAddLogic, ILastError
    {
        private ControlOperationUtil util = new ControlOperationUtil();

        /// <summary>
        /// Set once by AddControlName, which refuses a second call.
        /// </summary>
        private string controlName = null;
        /// <summary>
        /// Records whether AddNotice has run, because notice defaults to true and cannot show that
        /// by itself.
        /// </summary>
        private bool setNoticeFlag = false;
        /// <summary>
        /// Resolved and cached by the first DoFunction call that finds an IPartsNotifyReciever.
        /// </summary>
        private IPartsNotifyReciever control = null;
        private bool notice = true;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="doc">Document</param>
        /// <param name="dataman">GSmanager.PropertyのデータマネージャのKEY情報</param>
        public CmdWriteFunctionWithNotifyBooleanImpl(IDocument doc, string dataman)
            : base(doc, dataman)
        {
        }

        #region IFunctionPrm メンバ

        #region DoFunction メソッド
        /// <summary>
        /// 書き込み処理実行メソッドです。
        /// </summary>
        /// <param name="ctl">制御部品</param>
        /// <returns>処理に成功すれば、Trueを返します。</returns>
        public bool DoFunction(Control ctl)
        {
            // The lookup runs only while nothing is cached. If the found control does not
            // implement IPartsNotifyReciever, nothing is written and false is returned.
            if (this.control == null)
            {
                Control _ctl = util.SearchControlParent(ctl, this.controlName);
                if (_ctl is IPartsNotifyReciever)
                {
                    this.control = (IPartsNotifyReciever)_ctl;
                }
                else
                {
                    return false;
                }
            }
            // A zero code skips confirmation. Any answer other than Yes ends the call with true
            // and no write.
            if (chkMessageCode != 0 &&
                this.errMesManager.SetError(chkMessageCode, MessageBoxButtons.YesNo) != DialogResult.Yes)
            {
                return true;
            }
            bool ret = this.writeLgc.WriteCmd();
            if (ret == false)
            {
                this.lastError = this.writeLgc.LastError;

                    // The data manager is fetched lazily from the document under dataManName the
                    // first time it is needed.
                    if (this.dataMan == null)
                    {
                        this.dataMan = (CmdDataManagerImpl)this.doc.GetProperty(this.dataManName);
                    }
                    // Port errors get no dialog here.
                    if (((DataManagerBaseImpl)this.dataMan).CheckPortError(this.lastError) == false)
                    {
                        int err = this.lastError;
                        // Swap keys are compared with the low 16 bits of the error, and the
                        // replacement is tagged with this class's ID. For example, a swapped code
                        // of 10 becomes 0x1B3B000A.
                        if (this.swapMessageCodeTbl.ContainsKey(err & 0xffff))
                        {
                            err = this.GetLastError((int)this.swapMessageCodeTbl[err & 0xffff]);
                        }
                        this.errMesManager.SetError(this.errorTitleCode,
                            err,
                            MessageBoxButtons.OK);
                    }

                return ret;
            }

            // Reached only after a successful write.
            this.control.Notify(this.notice);
            return ret;
        }
        /// <summary>
        /// Document無しのパラメータ取得を行います。
        /// </summary>
        /// <returns>False固定</returns>
        public override bool DoFunction()
        {
            // Always returns false without writing; writes go only through DoFunction(Control).
            return false;
        }
        #endregion
        #endregion

        /// <summary>
        /// 部品IDを追加登録します。
        /// </summary>
        /// <param name="name">部品ID</param>
        /// <returns>成功すればTrueを返します。</returns>
        public virtual bool AddControlName(string name)
        {
            // Only the first name is kept, and ParseNotify turns a false result into its 865
            // error.
            if (this.controlName == null)
            {
                this.controlName = name;
            }
            else
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 正常終了後に部品に対して通知するかを設定します。
        /// </summary>
        /// <param name="sw">通知する場合はTrue</param>
        /// <returns>成功すればTrueを返します。</returns>
        public virtual bool AddNotice(bool sw)
        {
            // Follows the same single-assignment rule as AddControlName, tracked by setNoticeFlag.
            if (this.setNoticeFlag == false)
            {
                this.notice = sw;
                this.setNoticeFlag = true;
            }
            else
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// パラメータ情報がすべて揃っているかを判断します。
        /// </summary>
        /// <returns>情報がすべて揃っていればTrue</returns>
        public virtual bool CheckSetParameter()
        {
            // Both values must have been added. The flag, not notice itself, shows whether
            // AddNotice ran.
            if (this.controlName == null ||
                this.setNoticeFlag == false)
            {
                return false;
            }
            return true;
        }

        #region エラー処理
        /// <summary>
        /// エラーコードに、自クラスのID情報を付加したエラーコードを算出します。
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        /// <returns>自クラスのID情報を付加したエラーコード</returns>
        private int GetLastError(int errorCode)
        {
            return errorCode + 0x18000000 + (827 << 16);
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
    }
}
