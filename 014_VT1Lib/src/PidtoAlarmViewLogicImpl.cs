/*
 * Shows an alarm code and its message on a Windows Forms control, for a device identified by a
 * PID. Update reads the alarm code from the data manager through cmdKey, and the PID through the
 * key set with PidCode. It maps the shifted PID to a model key through the view data manager and
 * uses that key to pick a CodeManager registered in the document under "AlarmManager" plus the
 * key. PidCode must be set before Update runs.
 */
using System.Windows.Forms;

using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// PID→アラーム名称表示機能の実現クラス．<br/>
    /// </summary>
    public class PidtoAlarmViewLogicImpl : IUpdateLogic, ILastError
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
        /// Documentクラスのインスタンス
        /// </summary>
        protected IDocument doc;

        /// <summary>
        /// データマネージャ
        /// </summary>
        private CmdDataManagerImpl dataMan;

        /// <summary>
        /// Must be an Rs485ViewDatamangerV2Impl at run time, because Update casts it to reach
        /// GetIdtoModelKey.
        /// </summary>
        private CmdViewDataManager vdataMan;

        /// <summary>
        /// PID
        /// </summary>
        private string pidCode;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public PidtoAlarmViewLogicImpl(string cmdKey, IDocument doc,
                                       CmdDataManagerImpl dataMan, CmdViewDataManager vdataMan)
        {
            this.doc = doc;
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
        /// <param name="ctrl">コントロールオブジェクト(Label, TextBox)</param>
        public virtual bool Update(object ctrl)
        {
            // Alarmコードを取得
            int iAcode = dataMan.GetValue(this.cmdKey);
            // "X2" gives uppercase hexadecimal padded to at least two digits: 10 becomes "0A:" and
            // 300 becomes "12C:".
            string str = iAcode.ToString("X2") + ":";

            // PIDコードを取得
            int pidcode = dataMan.GetValue(this.pidCode);
            // The PID is moved into the upper 16 bits before the lookup, so 0x0005 becomes
            // 0x00050000.
            pidcode = pidcode << 16;

            // PIDコードからモデルキーに変換
            string modelname = ((Rs485ViewDatamangerV2Impl)this.vdataMan).GetIdtoModelKey(pidcode);

            // When no model is found, the property key becomes plain "AlarmManager".
            if (modelname == null)
            {
                modelname = "";
            }

            // 設定の取得
            CodeManager AlarmManager = (CodeManager)doc.GetProperty("AlarmManager" + modelname);

            // If there is no CodeManager, or it has no item for the code, the text is only the
            // hexadecimal prefix, such as "0A:".
            if (AlarmManager != null)
            {
                CodeItem item = AlarmManager.GetCodeItem(iAcode);
                if (item != null)
                {
                    str = str + item.Message;
                }
            }
            //ラベルに出力する
            ((Control)ctrl).Text = str;

            return true;
        }

        /// <summary>
        /// PIDの読み出しキーをセットする．<br/>
        /// </summary>
        public string PidCode
        {
            // Write-only. The value is a key into the data manager, not the PID itself.
            set
            {
                this.pidCode = value;
            }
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
                      + (int)ErrorKind.PID_ALARM_VIEW_LOGIC;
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
