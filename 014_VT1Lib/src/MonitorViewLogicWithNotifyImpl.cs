/*
 * Update logic that turns one command key's value into an on or off notification for a control
 * implementing IPartsNotifyReciever. A value equal to notifyActiveLevel gives Notify(true), and
 * any other value gives Notify(false). The key and active level are fixed by the constructor, and
 * the data manager must be supplied through SetDataManager before Update is called.
 */
using System;
using MEXE02CommonLib;
using System.Windows.Forms;

namespace VT1Lib
{
    /// <summary>
    /// 監視ビューロジッククラスWithNotify(INDI通知変換型) 
    /// </summary>
    /// <remarks>
    /// コマンドキーとアクティブレベルは初期化時以外は変更できない
    /// </remarks>
    public class MonitorViewLogicWithNotifyImpl : IUpdateLogic, ILastError
    {
        // コマンドキーのデータマネージャーを保持するホルダー変数
        protected CmdDataManagerImpl dataMan;

        // 最終エラーテーブルのキー格納ホルダー
        protected int lastError;

        // 登録するコマンドキーの初期化取得
        protected readonly String cmdKey;

        // 制御取得ユーティリティのインスタンス
        protected ControlOperationUtil util = new ControlOperationUtil();

        /// <summary>
        /// ニュートラル判定のアクティブレベル
        /// </summary>
        /// <remarks>
        /// 初期値は「-1(アクティブレベルでない)」とする
        /// </remarks>
        protected int notifyActiveLevel = -1;

        /// <summary> 
        /// 通知ステータスの列挙型
        /// </summary>
        public enum Status
        {
            /// <summary>
            /// Update compares the integer values, so ON (0) is the only result that sends
            /// Notify(true).
            /// </summary>
            ON = 0, OFF = 1  //ON:ニュートラル
        }

        //-----------------------------------------------------------------------
        #region 機能単位のロジッククラスを作成する限り、コンストラクタ及び引継ぎ処理は必
        //-----------------------------------------------------------------------

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="cmdKey">コマンドキー</param>
        /// <param name="notifyActiveLevel">NOTIFIEDがActiveとなる時のコマンドキーのデータ値</param>
        public MonitorViewLogicWithNotifyImpl(String cmdKey, int notifyActiveLevel)
        {
            this.cmdKey = cmdKey;
            // Replaces the field's initial -1 with the caller's level.
            this.notifyActiveLevel = notifyActiveLevel;
        }

        #endregion

        #region インスタンスメソッド

        /// <summary>
        /// Because of the Conditional attribute, calls to this method are compiled away unless TEST
        /// is defined where they are made; the body is empty.
        /// </summary>
        [System.Diagnostics.Conditional("TEST")]
        protected void SetTestInfo(Control ctrl)
        {

        }

        /// <summary>
        /// データマネージャ引継ぎメソッド
        /// </summary>
        /// <param name="dataMan">トークン無しのデータマネージャー</param>
        public void SetDataManager(CmdDataManagerImpl dataMan)
        {
            // Must be set before Update, which reads dataMan without a check.
            this.dataMan = dataMan;
        }

        /// <summary>
        /// 画面更新メソッド
        /// </summary>
        /// <param name="ctrl">対象制御オブジェクト</param>
        /// <returns>true：成功、false：失敗</returns>
        /// <remarks>
        /// 対象制御オブジェクトはIPartsNotifyRecieverインターフェースを
        /// 実装していること
        /// 
        /// 
        /// 対応パーツは　IndiButton
        /// </remarks>
        public virtual bool Update(object ctrl)
        {
            // 型チェック
            if (!(ctrl is IPartsNotifyReciever))
            {
                // IPartsNotifyRecieverでなかったとき
                SetLastError(258);
                // The prefix is 0x1BFE0000; 258 (0x102) becomes 0x1BFE0102.
                return false;
            }

            //対象制御オブジェクトで解釈してあるIPartsNotifyReciever型にキャストしてNotifyメソッドを実行で実装する
            IPartsNotifyReciever myCtrl = (IPartsNotifyReciever)ctrl;

            // コマンドキーと参照するデータマネージャーから値を取得する
            int value = dataMan.GetValue(cmdKey);
            // 最終エラーがあったとき
            if (dataMan.LastError != 0)
            {
                // 最終エラーを設定し、falseで返す
                lastError = dataMan.LastError;
                // The data manager's error is copied unchanged. lastError is not cleared at the
                // start of Update, so a successful call leaves any earlier code in place.
                return false;
            }

            // ConvertToNotifyStatus関数
            if ((int)ConvertToNotifyStatus(value) == (int)Status.ON)
            {
                // For example, with active level 3, a value of 3 gives ON and Notify(true), while
                // 0 or 4 gives Notify(false).
                myCtrl.Notify(true);
            }
            else
            {
                myCtrl.Notify(false);
            }

            // 正常終了
            return true;
        }
        
        /// <summary>
        /// notifyStatusチェックメソッド
        /// </summary>
        /// <param name="val">値</param>
        /// <returns>notifyStatus値</returns>
        protected Status ConvertToNotifyStatus(int val)
        {
            // The match must be exact, so any value other than the active level counts as OFF.
            if (notifyActiveLevel != val)
            {
                return Status.OFF;
                
            }
            return Status.ON;
        }
        
        #endregion

        #region プロパティ

        /// <summary>
        /// 最終エラーコードプロパティ
        /// </summary>
        public int LastError
        {
            // Returns the last composed or copied code.
            get { return lastError; }
        }

        #endregion

        #region 内部メソッド
        /// <summary>
        /// 最終エラーコードレベル取得メソッド
        /// </summary>
        /// <param name="errorCode">エラーコード番号</param>
        /// <returns>最終エラーレベル</returns>
        private int GetLastError(int errorCode)
        {
            // Composes codes with prefix 0x1BFE0000.
            return errorCode + 0x18000000 + 0x03FE0000;
        }
        
        /// <summary>
        /// 最終エラーコードレベルのセットメソッド
        /// </summary>
        /// <param name="errorCode">エラーコード番号</param>
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }

        #endregion
    }
}
