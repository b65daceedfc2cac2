/*
 * Static helpers convert between twips and pixels for a given control and compute a grid column
 * width in twips. They pass the measuring and unit conversion to ConvertUtil. The private
 * constructor means instances can only be created inside this class. The error code kept here is
 * written only through the private SetLastError.
 */
using System.Windows.Forms;
using VTCommonLib;
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// MSFlexGrid関連のユーティリティクラス
    /// </summary>
    public class MSFlexGridUtil : ILastError
    {
        /// <summary>
        /// 最終エラー
        /// </summary>
        protected int lastError;
        /// <summary>
        /// コンストラクタ
        /// </summary>
        private MSFlexGridUtil()
        {
        }
        /// <summary>
        /// 最終エラー
        /// </summary>
        public int LastError
        {
            get
            {
                return lastError;
            }
        }
        /// <summary>
        /// twipスケールからピクセルへ変換
        /// </summary>
        /// <param name="control">対象のコントロール</param>
        /// <param name="twips">twip値</param>
        /// <returns>ピクセル</returns>
        public static int ConvertToPixel(Control control, int twips)
        {
            return ConvertUtil.ConvertToPixel(control, twips);
        }
        /// <summary>
        /// ピクセルからtwipスケールへ変換
        /// </summary>
        /// <param name="control">対象のコントロール</param>
        /// <param name="pixel">ピクセル値</param>
        /// <returns>twip値</returns>
        public static int ConvertToTwip(Control control, int pixel)
        {
            return ConvertUtil.ConvertToTwip(control, pixel);
        }
        /// <summary>
        /// 指定された長さの文字列でのカラムの幅を算出します
        /// </summary>
        /// <param name="label">基準となるラベル</param>
        /// <param name="maxLengthString">最大長の文字列</param>
        /// <returns>算出したカラムの幅(twips)</returns>
        public static int CalcColumnWidth(Label label, string maxLengthString)
        {
            // Text width of maxLengthString, measured by ConvertUtil against the label and
            // returned in twips, as the summary says.
            int width = ConvertUtil.CalcColumnWidth(label, maxLengthString);

            // The extra room is the scroll bar arrow width plus the 3D border counted on both
            // sides, all in pixels.
            int vsbWidth = SystemInformation.HorizontalScrollBarArrowWidth + SystemInformation.Border3DSize.Width * 2;
            // The margin is converted with the same label so both parts are in twips before they
            // are summed.
            vsbWidth = ConvertUtil.ConvertToTwip(label, vsbWidth);

            // For example, a text width of 1500 twips and a margin of 300 twips give 1800.
            return width + vsbWidth;
        }

        /// <summary>
        /// エラーコード取得
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        /// <returns>エラーコード</returns>
        private int GetLastError(int errorCode)
        {
            // The stored code is the raw code plus two fixed offsets. Each class in this library
            // uses the same first offset and its own second one, so codes from different classes
            // fall in separate ranges.
            return errorCode + 402653184 + 6684672;
        }

        /// <summary>
        /// 最終エラー設定
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
