using System.Windows.Forms;
using MEXE02CommonLib;
using VTCommonLib;

namespace VT1Lib {
    /// <summary>
    /// The compatibility check returns false when the data does not match. OverwriteData takes data
    /// by ref so it can write the altered entries back to the caller's array.
    /// </summary>
    public interface ICompatibilityCheckLogic : ILastError {
        /// <summary>
        /// データの互換性確認
        /// </summary>
        /// <returns>互換性有りの場合True。無い場合False</returns>
        bool CompatibilityCheck(ref Data[] data);

        /// <summary>
        /// データを上書きしても良いか(現状データを初期化)
        /// </summary>
        /// <returns>上書きOKの場合 True NGの場合 False</returns>
        bool CheckTheIntention();

        /// <summary>
        /// 互換性がない旨のメッセージを表示
        /// </summary>
        void ErrorMessageShow();



        /// <summary>
        /// 互換性無いデータが有った場合に一部データを"停止"等に改変して上書きする。
        /// </summary>
        /// <param name="data">データ配列</param>
        /// <returns>true:成功 false:失敗</returns>
        bool OverwriteData(ref Data[] data);

    }
}
