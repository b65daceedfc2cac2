/*
 * Wraps the base write function so that a successful write is followed by an animation on a given
 * control. AddLogic keeps any AnimationDoLogicImpl as the animation logic and passes every other
 * logic object to the base class. CheckSetLogic first requires that animation logic and then
 * defers to the base check. DoFunction runs the base write first and animates only after the write
 * succeeds.
 */
using System.Collections.Generic;
using MEXE02CommonLib;
using System.Windows.Forms;

namespace VT1Lib
{
    /// <summary>
    /// アニメーション有りの書き込み操作を行うクラスです。
    /// </summary>
    public class CmdWriteFunctionWithAnimationImpl : CmdWriteFunctionImpl, IFunctionPrm, IFunction, IAddLogic, ILastError
    {
        protected List<string> stopAnimCtrlNameList = new List<string>();
        protected List<string> startAnimCtrlNameList = new List<string>();
        protected AnimationDoLogicImpl animLgc;
        protected ControlOperationUtil util = new ControlOperationUtil();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="doc">Document</param>
        /// <param name="dataManName">GSmanager・プロパティ に登録してある CmdDataManagerImplオブジェクトのキー名</param>
        public CmdWriteFunctionWithAnimationImpl(IDocument doc, string dataManName)
            : base(doc, dataManName)
        {
        }

        #region IFunctionPrm メンバ

        #region DoFunction メソッド
        /// <summary>
        /// 処理を実行します。
        /// </summary>
        /// <param name="ctl">アニメーション対象の部品</param>
        /// <returns>処理に成功すれば、Trueを返します。</returns>
        public bool DoFunction(Control ctl)
        {
            // The base write comes first. If it fails, its error is copied and the animation is
            // skipped.
            if (base.DoFunction() == false)
            {
                this.lastError = base.LastError;
                return false;
            }
            // A failed animation only records its error. The method still returns true because the
            // write itself succeeded.
            if (this.animLgc.DoAnimation(ctl) == false)
            {
                this.lastError = this.animLgc.LastError;
            }
            return true;
        }
        #endregion
        #endregion

        #region IAddLogic メンバ
        /// <summary>
        /// IFunction へ 動作クラスを登録します。
        /// </summary>
        /// <param name="key">キー</param>
        /// <param name="o">登録オブジェクト</param>
        /// <returns>成功すればTrueを返します。</returns>
        public override bool AddLogic(string key, object o)
        {
            // A later AnimationDoLogicImpl replaces an earlier one, and the key is not used for
            // this type.
            if (o is AnimationDoLogicImpl)
            {
                this.animLgc = (AnimationDoLogicImpl)o;
                return true;
            }
            return (base.AddLogic(key, o));
        }
        /// <summary>
        /// IFunction へ 動作クラスが登録済みかを判断します。
        /// </summary>
        /// <returns>登録系列に異常があれば False を返します。</returns>
        public override bool CheckSetLogic()
        {
            // This is checked before the base check, so a missing animation logic reports this
            // class's 836 code even when base logic is also missing.
            if (this.animLgc == null)
            {
                this.SetLastError(836);
                return false;
            }
            return (base.CheckSetLogic());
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
            // Example: 804 << 16 is 0x03240000, so code 836 becomes 0x1B240344.
            return errorCode + 0x18000000 + (804 << 16);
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
