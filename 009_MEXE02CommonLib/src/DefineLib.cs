namespace MEXE02CommonLib.Define
{
    /// <summary>
    /// ライブラリ共通の定義
    /// </summary>
    public class DefineLib
    {
        /// <summary>
        /// モジュールオフセットを除いたエラー種別
        /// </summary>
        public enum ErrorKind
        {
            /// <summary>ユーザによる中断（親アップロードのキャンセルと同じ値）</summary>
            USERCANCEL = 0x801,
        }
    }
}
