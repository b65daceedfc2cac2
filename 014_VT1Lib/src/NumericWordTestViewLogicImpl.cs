/*
 * Internal test-view logic that writes the entered value into one word of a write command.
 * SetValue clears lastError and converts the text with the inherited ConvertToCmdData, which
 * reports failure through lastError. On success, it queues the value through dataMan.SetWord at
 * the word position fixed in the constructor. A queue failure copies dataMan's error code
 * unchanged. It differs from the byte variant only in the word position and the SetWord call.
 */
using System.Windows.Forms;

using MEXE02CommonLib;
namespace VT1Lib
{
    class NumericWordTestViewLogicImpl : NumericTestViewLogicBaseImpl
    {
        #region メンバー

        // ライトコマンドのワード指定
        private readonly int wordNo;

        #endregion メンバー

        #region 初期化

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="cmdKey">ライトコマンドを指定します。</param>
        /// <param name="decimalPlaces">小数点位置を指定します。</param>
        /// <param name="wordNo">書き込むデータのWord位置を指定します。</param>
        /// <param name="min">取設定可能な最小値を指定します。</param>
        /// <param name="max">取設定可能な最大値を指定します。</param>
        public NumericWordTestViewLogicImpl(string cmdKey, int decimalPlaces, int wordNo, int min, int max)
            : base(cmdKey, decimalPlaces, min, max)
        {
            // The word position stays fixed and is passed to every SetWord call.
            this.wordNo = wordNo;
        }

        #endregion 初期化

        #region データの処理

        /// <summary>
        /// データを書き込みを行う
        /// </summary>
        /// <param name="viewData">テストビューのデータ</param>
        /// <returns>正常に取得できた場合はtrueを返します</returns>
        public override bool SetValue(string viewData)
        {
            // The reset is required because the next check reads any nonzero lastError as a failed
            // conversion.
            lastError = 0;

            // 任意数による読み取りデータを16進数に変換する
            int cmdData = ConvertToCmdData(viewData);

            if (lastError != 0)
            {
                return false;
            }

            // 送信予約
            bool ret = dataMan.SetWord(cmdKey, wordNo, cmdData);

            if (!ret)
            {
                // The data manager's code is kept as is, without this class's offset.
                lastError = dataMan.LastError;
            }
            return ret;
        }

        #endregion データの処理

        #region エラー番号

        private int GetLastError(int errorCode)
        {
            // 0x18000000 + 0x01040000 gives this class a range starting at 0x19040000.
            return errorCode + 0x18000000 + 0x01040000;
        }
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }

        #endregion エラー番号
    }
}
