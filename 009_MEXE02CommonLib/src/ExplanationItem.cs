/*
 * Abstract base that holds an explanation text and its mark. GetTextWithMark prefixes a mark, and
 * ToString returns only the bare text.
 */
namespace MEXE02CommonLib
{
    /// <summary>
    /// 説明文（記号付き文字列）の基底クラス
    /// </summary>
    abstract class ExplanationItem
    {
        /// <summary>
        /// 説明文
        /// </summary>
        protected string text = "";

        /// <summary>
        /// 説明記号
        /// </summary>
        protected ExplanationMarkData markData = null;

        /// <summary>
        /// 記号を先頭に付けた説明文を返します。
        /// </summary>
        protected string GetTextWithMark(ExplanationMarkData markData, string text)
        {
            // The parameter is used, not the field. For mark "※1" and text "abc" the result is "※1
            // abc", and a null or empty mark returns the text unchanged.
            if (markData == null || string.IsNullOrEmpty(markData.Mark))
            {
                return text;
            }
            return markData.Mark + " " + text;
        }

        public override string ToString()
        {
            return text;
        }
    }
}
