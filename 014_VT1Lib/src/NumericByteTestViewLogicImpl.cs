/*
 * Numeric test-view logic that writes the entered value into one byte of a write command. SetValue
 * clears lastError and converts the text with the inherited ConvertToCmdData, which reports
 * failure only through lastError. If conversion succeeds, the value is queued through
 * dataMan.SetByte at the byte position fixed in the constructor. On a queue failure, dataMan's own
 * error code is copied unchanged.
 */
namespace VT1Lib
{
    public class NumericByteTestViewLogicImpl : NumericTestViewLogicBaseImpl
    {
        #region メンバー

        // ライトコマンドのバイト指定
        private readonly int byteNo;

        #endregion メンバー

        #region 初期化

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="cmdKey">ライトコマンドを指定します。</param>
        /// <param name="decimalPlaces">小数点位置を指定します。</param>
        /// <param name="byteNo">書き込むデータのByte位置を指定します。</param>
        /// <param name="min">取設定可能な最小値を指定します。</param>
        /// <param name="max">取設定可能な最大値を指定します。</param>
        public NumericByteTestViewLogicImpl(string cmdKey, int decimalPlaces, int byteNo, int min, int max)
            : base(cmdKey, decimalPlaces, min, max)
        {
            // The byte position is fixed for the object's lifetime and is passed to every SetByte
            // call.
            this.byteNo = byteNo;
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
            // The reset is required because the check below treats any nonzero lastError as a
            // conversion failure, so a code left from an earlier call would reject valid input.
            lastError = 0;

            // 任意数による読み取りデータを16進数に変換する
            int cmdData = ConvertToCmdData(viewData);

            if (lastError != 0)
            {
                return false;
            }

            // 送信予約
            bool ret = dataMan.SetByte(cmdKey, byteNo, cmdData);

            if (!ret)
            {
                // The data manager's code is passed through as is, without this class's offset.
                lastError = dataMan.LastError;
            }
            return ret;
        }

        #endregion データの処理

        #region エラー番号

        private int GetLastError(int errorCode)
        {
            // Codes in this class fall in the 0x18670000 range, for example 0x18670000 plus the
            // private code.
            return errorCode + 0x18000000 + 0x00670000;
        }
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }

        #endregion エラー番号
    }
}
