/*
 * Holds a mark string that only the constructor sets and that is read through Mark.
 */
namespace MEXE02CommonLib
{
    /// <summary>
    /// 説明文に付ける記号（例 "※1"）
    /// </summary>
    public class ExplanationMarkData
    {
        public ExplanationMarkData(string mark)
        {
            this.Mark = mark;
        }

        public string Mark { get; private set; }
    }
}
