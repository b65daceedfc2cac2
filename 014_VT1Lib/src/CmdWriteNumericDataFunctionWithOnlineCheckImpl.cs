/*
 * Limits the numeric data write to times when the online mode manager reports online. When
 * offline, DoFunction does nothing and returns true. When online, it delegates to the base
 * DoFunction and returns the base result. The manager comes through the constructor and must not
 * be null, because DoFunction reads its IsOnline property directly.
 */
using MEXE02CommonLib;
using System.Windows.Forms;

namespace VT1Lib
{
    /// <summary>
    /// オンライン状態にある場合のみ、数値データを書き込む処理のクラスです。
    /// </summary>
    public class CmdWriteNumericDataFunctionWithOnlineCheckImpl : CmdWriteNumericDataFunctionImpl
    {
        private IOnlineModeManager onlineModeMan;
        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="onlineModeMan">オンライン状態を管理するIOnlineModeManagerインターフェース</param>
        /// <param name="doc">Document</param>
        /// <param name="dataManName">GSmanager・プロパティ に登録してある CmdDataManagerImplオブジェクトのキー名</param>
        public CmdWriteNumericDataFunctionWithOnlineCheckImpl(IOnlineModeManager onlineModeMan,
                                                              IDocument doc,
                                                              string dataManName)
            : base(doc, dataManName)
        {
            this.onlineModeMan = onlineModeMan;
        }
        #endregion

        #region IFunctionPrm メンバ

        #region DoFunction メソッド
        /// <summary>
        /// 処理を実行します。
        /// </summary>
        /// <param name="ctl">制御部品</param>
        /// <returns>処理に成功すれば、Trueを返します。</returns>
        public override bool DoFunction(Control ctl)
        {
            bool result = true;
            // Being offline is not a failure: result stays true and no write is attempted.
            if (this.onlineModeMan.IsOnline == true)
            {
                result = base.DoFunction(ctl);
                if (result == false)
                {
                    this.lastError = this.LastError;
                }
            }
            return result;
        }
        #endregion
        #endregion

        #region エラー処理
        /// <summary>
        /// エラーコードに、自クラスのID情報を付加したエラーコードを算出します。
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        /// <returns>自クラスのID情報を付加したエラーコード</returns>
        private int GetLastError(int errorCode)
        {
            // Uses ID 806, the same ID as CmdWriteNumericDataFunctionWithOnlineCheckParserImpl, so
            // codes from the two classes share the same upper bits.
            return errorCode + 0x18000000 + (806 << 16);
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
