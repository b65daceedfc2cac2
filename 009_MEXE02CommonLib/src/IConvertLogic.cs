namespace MEXE02CommonLib
{
    /// <summary>
    /// コード変換ロジックインターフェイス（XMLのコード文字列をエラーコード値に変換）
    /// </summary>
    public interface IConvertLogic : ILastError
    {
        /// <summary>
        /// 変換に失敗した場合は -1 を返します。
        /// </summary>
        int ConvertCodeData(string codeStr);
    }
}
