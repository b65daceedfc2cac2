namespace MEXE02CommonLib
{
    /// <summary>
    /// ドキュメント生成ロジックインターフェイス
    /// </summary>
    public interface ICreateDocumentLogic : ILastError
    {
        /// <summary>
        /// システムのドキュメントを生成します。開いたファイルのヘッダがあれば渡します。
        /// </summary>
        IDocument CreateDocument(ISeries series, SystemItem systemItem, HeaderItem openedHeader = null);
    }
}
