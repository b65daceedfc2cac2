namespace MEXE02CommonLib
{
    /// <summary>
    /// 説明文を表すための文字列と、説明文の説明を表すための説明情報を保持する。
    /// </summary>
    class Summary : ExplanationItem
    {
        /// <summary>
        /// 説明文を表すための文字列と、説明文の説明を表すための説明情報を保持する。
        /// </summary>
        /// <param name="markData">説明文の説明を表すための説明情報。</param>
        /// <param name="text">説明文を表すための文字列。</param>
        public Summary(ExplanationMarkData markData, string text)
        {
            // 説明文を表すための文字列
            this.text += GetTextWithMark(markData, text);
            // 説明文の説明を表すための説明情報
            this.markData = markData;
        }
    }
}
