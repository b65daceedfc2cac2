/*
 * Describes an inclusive decimal interval with a membership test. Its bounds can be changed only
 * from within the assembly.
 */
using System;
using System.Windows.Forms;

namespace Streaming
{
    /// <summary>
    /// Range特性を持ったクラス
    /// </summary>
    public class Range
    {

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Range(decimal min, decimal max)
        {
            Minimum = min;
            Maximum = max;
        }

        /// <summary>
        /// 最小値
        /// </summary>
        public decimal Minimum { get; internal set; }
        /// <summary>
        /// 最大値
        /// </summary>
        public decimal Maximum { get; internal set; }

        /// <summary>
        /// Include:含まれているかどうかを返す
        /// </summary>
        internal bool Include(decimal val)
        {
            // Both ends count as inside: Range(0, 10) includes 0 and 10 but not 10.01. If Minimum
            // exceeds Maximum, no value is included.
            if (Minimum <= val && val <= Maximum)
            {
                return true;
            }
            return false;
        }

    }
}
