/*
 * Immutable load reading: a value, its maximum, and a percentage computed once in the constructor.
 * Same compares Value and Max, while the > and < operators compare percentages. So 1 of 2 and 50
 * of 100 are not Same, yet neither is greater than the other.
 */
namespace Streaming
{
    /// <summary>
    /// ビューモデル。
    /// 負荷を数値データとして保持。
    /// </summary>
    public class LoadData
    {
        readonly int val;
        readonly int max;
        readonly float percent;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="value"></param>
        /// <param name="max"></param>
        public LoadData(int value, int max)
        {
            this.val = value;
            this.max = max;

            // Because 100f is a float, the division is done in floating point: value 3 with max 8
            // gives 37.5. A max of 0 gives infinity, or NaN when value is also 0, instead of
            // throwing.
            this.percent = 100f * value / max;
        }

        /// <summary>
        /// 負荷の割合
        /// </summary>
        public float Percent
        {
            get
            {
                return percent;
            }
        }

        /// <summary>
        /// 値
        /// </summary>
        public int Value
        {
            get
            {
                return val;
            }
        }

        /// <summary>
        /// 最大値
        /// </summary>
        public int Max
        {
            get
            {
                return max;
            }
        }

        /// <summary>
        /// 同じデータを表しているかどうか
        /// </summary>
        /// <param name="loadData"></param>
        public bool Same(LoadData loadData)
        {
            return (loadData.Value == this.Value) && (loadData.Max == this.Max);
        }

        /// <summary>
        /// Compares Percent only, so readings with different maxima can still be ordered against
        /// each other.
        /// </summary>
        public static bool operator >(LoadData self, LoadData target)
        {
            return self.Percent > target.Percent;
        }

        public static bool operator <(LoadData self, LoadData target)
        {
            return self.Percent < target.Percent;
        }

    }
}
