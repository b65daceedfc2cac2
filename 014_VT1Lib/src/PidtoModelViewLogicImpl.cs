/*
 * Shows on a Windows Forms control the model name for a PID read from the data manager. Update
 * reads the PID through cmdKey and shifts it into the upper 16 bits. It then asks the view data
 * manager, cast to Rs485ViewDatamangerV2Impl, for the matching name and writes it to the control's
 * Text.
 */
using System.Windows.Forms;

using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// PID→モデル名表示機能の実現クラス．<br/>
    /// </summary>
    public class PidtoModelViewLogicImpl : IUpdateLogic, ILastError
    {


        /// <summary>
        /// 最も新しく発生したエラーのコード．
        /// </summary>
        protected int lastError;

        /// <summary>
        /// データ領域への書き込みキー
        /// </summary>
        private readonly string cmdKey;

        /// <summary>
        /// データマネージャ
        /// </summary>
        private CmdDataManagerImpl dataMan;

        /// <summary>
        /// Must be an Rs485ViewDatamangerV2Impl at run time, because Update casts it to reach
        /// GetIdtoModelName.
        /// </summary>
        private CmdViewDataManager vdataMan;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public PidtoModelViewLogicImpl(string cmdKey, CmdDataManagerImpl dataMan, CmdViewDataManager vdataMan)
        {
            this.cmdKey = cmdKey;
            this.dataMan = dataMan;
            this.vdataMan = vdataMan;
        }

        /// <summary>
        /// テスト情報をフォームに設定する．<br/>
        /// </summary>
        [System.Diagnostics.Conditional("TEST")]
        protected void SetTestInfo(Control ctrl)
        {
        }

        #region IUpdateLogic メンバ

        /// <summary>
        /// 表示の更新を行う．
        /// </summary>
        /// <param name="ctrl">コントロールオブジェクト(Label)</param>
        public virtual bool Update(object ctrl)
        {
            // PIDコードを取得
            int pidcode = dataMan.GetValue(this.cmdKey);
            // The PID is moved into the upper 16 bits before the lookup, so PID 3 becomes
            // 0x00030000.
            pidcode = pidcode << 16;

            // PIDコードからモデル名に変換
            string modelname = ((Rs485ViewDatamangerV2Impl)this.vdataMan).GetIdtoModelName(pidcode);

            // An unknown PID gives an empty string, so the control is cleared instead of keeping
            // old text.
            if (modelname == null)
            {
                modelname = "";
            }

            //ラベルに出力する
            ((Control)ctrl).Text = modelname;

            // Returns true whenever it completes; a failed cast or lookup surfaces as an
            // exception, not as false.
            return true;
        }

        #endregion
        #region ILastError Members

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
            return errorCode + (int)ErrorKind.VT1_FUNCTION
                      + (int)ErrorKind.PID_MODEL_VIEW_LOGIC;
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
