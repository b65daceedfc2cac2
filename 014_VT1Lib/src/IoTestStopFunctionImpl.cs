using MEXE02CommonLib;
using System.Windows.Forms;

namespace VT1Lib
{
    /// <summary>
    /// Stop function that switches I/O test mode off before passing the stop on to the base chain.
    /// </summary>
    public class IoTestStopFunctionImpl : BasicStopFunctionImpl
    {
        /// <summary>
        /// IOテストモードロジック
        /// </summary>
        private IoTestModeLogic ioTestModeLgc;

        /// <summary>
        /// エラーメッセージ
        /// </summary>
        ErrorMessageManager errMesManager = ErrorMessageManager.GetErrorMessageManager();

        /// <summary>
        /// 構築処理
        /// </summary>
        public IoTestStopFunctionImpl(BasicDataManager dataMan)
            : base(dataMan)
        {
        }

        /// <summary>
        /// ロジックの追加を行います。
        /// </summary>
        /// <param name="key">キー</param>
        /// <param name="o">オブジェクト</param>
        /// <returns>
        /// 以下のいずれかの値が返ります。
        /// false = 失敗。<br/>
        /// true = 成功。
        /// </returns>
        public override bool AddLogic(string key, object o)
        {
            // An IoTestModeLogic is kept here and is not handed to the base class. Any other
            // object goes to the base class.
            bool result = false;
            //IOテストモードロジックをサポートした場合
            if (o is IoTestModeLogic)
            {
                // Adding a second logic replaces the first one.
                ioTestModeLgc = (IoTestModeLogic)o;
                result = true;
            }
            else
            {
                result = base.AddLogic(key, o);
            }
            return result;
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
        public override bool DoFunction()
        {
            //エラーのクリア
            lastError = 0;

            //IOテストモードをOFFにする
            bool result = ioTestModeLgc.OffIoTestMode();

            //サクセッサーに通知
            bool baseResult = base.DoFunction();

            //必ず結果をチェック
            if (!result)
            {
                // The base stop has already run at this point, so a failed mode-off never blocks
                // the rest of the stop.
                lastError = ioTestModeLgc.LastError;

                //エラーコードを置き換え
                int code = lastError & 0xFFFF;
                // Only the low 16 bits of the error are looked up. For example, 0x18BA0122 is
                // looked up as 0x0122. If there is no entry, the logic's original code is kept.
                if (swapMessageCodeTbl.ContainsKey(code))
                {
                    SetLastError((int)(swapMessageCodeTbl[code]));
                }

                return false;
            }

            //すべてOKの場合
            return baseResult;
        }

        /// <summary>
        /// ロジックのチェックを行います。
        /// </summary>
        /// <returns>
        /// 以下のいずれかの値が返ります。
        /// false = 失敗。<br/>
        /// true = 成功。
        /// </returns>
        public override bool CheckSetLogic()
        {
            //必ず結果をチェック
            bool result = true;
            if (ioTestModeLgc == null)
            {
                // Error 800 means no I/O test mode logic was added. DoFunction depends on having
                // one.
                SetLastError(800);
                result = false;
            }

            //自分のエラーが無ければスーパークラスをコール
            if (lastError == 0)
            {
                // The base check runs only when this class has no error. lastError is not reset
                // here, so an error left from an earlier call also skips the base check.
                result = base.CheckSetLogic();
            }

            return result;
        }

        /// <summary>
        /// 述語関係のエラーを設定します。
        /// </summary>
        /// <param name="errorCode">ERROR固有コード</param>
        /// <returns>エラーコードを返す</returns>
        private int GetLastError(int errorCode)
        {
            // Example: 800 becomes 0x18BB0320.
            return errorCode + 0x18000000 + 0x00BB0000;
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
