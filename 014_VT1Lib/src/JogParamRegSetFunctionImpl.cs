using MEXE02CommonLib;
using System.Windows.Forms;

namespace VT1Lib
{
    /// <summary>
    /// Function that stores a jog parameter entered in a numeric field. Only DoFunction(Control)
    /// does any work. AddLogic and CheckSetLogic always return false.
    /// </summary>
    public class JogParamRegSetFunctionImpl : MEXE02CommonLib.IFunctionPrm
    {
        /// <summary>
        /// ブレークオペレーションフラグ
        /// </summary>
        private bool breakOperation = false;

        /// <summary>
        /// ラストエラー
        /// </summary>
        private int lastError = 0;

        /// <summary>
        /// ビュードキュメントマネージャー
        /// </summary>
        private IBaseViewManager viewMan;

        private IDocument doc;
        private string viewManKey;

        /// <summary>
        /// 構築処理
        /// </summary>
        public JogParamRegSetFunctionImpl(IDocument doc, string viewManKey)
        {
            // The view manager named viewManKey receives the control name in DoFunction(Control).
            this.doc = doc;
            this.viewManKey = viewManKey;
        }

        #region IFunction メンバ

        /// <summary>
        /// ロジックの追加を行います。
        /// </summary>
        /// <param name="key">キー</param>
        /// <param name="o">オブジェクト</param>
        /// <returns></returns>
        public bool AddLogic(string key, object o)
        {
            // No logic objects are accepted.
            return false;
        }

        /// <summary>
        /// ブレークオペレーションの状態を設定/取得します。
        /// </summary>
        public bool BreakOperation { get { return breakOperation; } set { breakOperation = value; } }

        /// <summary>
        /// ロジックのチェックを行います。
        /// </summary>
        /// <returns>
        /// 以下のいずれかの値が返ります。
        /// false = 失敗。<br/>
        /// true = 成功
        /// </returns>
        public bool CheckSetLogic()
        {
            // This always returns false, so a caller that requires CheckSetLogic to succeed will
            // reject this function.
            return false;
        }

        /// <summary>
        /// 機能を実行します。
        /// </summary>
        /// <returns>
        /// 以下のいずれかの値が返ります。
        /// false = 失敗。<br/>
        /// true = 成功
        /// </returns>
        /// <remarks>
        /// 機能を実行前にこのメソッドを一度呼び出して下さい。
        /// エラーの場合、returnで処理を返して下さい。
        /// </remarks>
        public bool DoFunction()
        {
            // The overload without parameters does nothing and always reports success.
            return true;
        }


        /// <summary>
        /// 現在のラストエラーを取得します。
        /// </summary>
        public int LastError  {  get { return lastError; }  }

        #endregion
      
        #region IFunctionPrm メンバ

        /// <summary>
        /// 機能を実行します。
        /// </summary>
        /// <returns>
        /// 以下のいずれかの値が返ります。
        /// false = 失敗。<br/>
        /// true = 成功
        /// </returns>
        /// <remarks>
        /// 機能を実行前にこのメソッドを一度呼び出して下さい。
        /// エラーの場合、returnで処理を返して下さい。
        /// </remarks>
        public bool DoFunction(Control ctl)
        {
            //必ず結果をチェック
            bool result = true;
            if (viewMan == null)
            {
                viewMan = (IBaseViewManager)doc.GetProperty(viewManKey);
            }
            // ctl must be a NumericUpDown, otherwise the cast throws. Only the control's Name is
            // passed on, not its value.
            viewMan.RegSetValue(((NumericUpDown)ctl).Name);
            // The result is always true. Whether the value was stored is not reported here.
            return result;
        }
        

        #endregion

        /// <summary>
        /// 述語関係のエラーを設定します。
        /// </summary>
        /// <param name="errorCode">ERROR固有コード</param>
        /// <returns>エラーコードを返す</returns>
        private int GetLastError(int errorCode)
        {
            // Example: 290 becomes 0x18D70122.
            return errorCode + 0x18000000 + 0x00D70000;
        }

        /// <summary>
        /// 述語関係のエラーを設定します。
        /// </summary>
        /// <param name="errorCode">ERROR固有コード</param>
        /// <returns>エラーコードを返す</returns>
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }

    }
}
