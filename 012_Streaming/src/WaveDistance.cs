/*
 * Represents a signed offset counted in steps, with a fixed number of steps per division. It can
 * be read back as whole divisions plus a remaining step. WaveLocation reads its Division, Step and
 * StepsPerDivision to shift a position.
 */
using System;
using System.Windows.Forms;

namespace Streaming
{
    public class WaveDistance : IGridLocation
    {
        private decimal innerValue;

        private readonly int stepsPerDivision;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public WaveDistance(int divs, int steps, int stepsPerDivision)
        {
            this.stepsPerDivision = stepsPerDivision;
            // With 10 steps per division, 2 divisions and 3 steps give 23; negative inputs give
            // negative totals.
            innerValue = (decimal)stepsPerDivision * (decimal)divs + (decimal)steps;
        }

        public decimal Division
        {
            get
            {
                return Math.Floor(innerValue / (decimal)StepsPerDivision);
            }
        }
        public int Step
        {
            get
            {
                var mod = (int)(innerValue % (decimal)StepsPerDivision);
                if (mod >= 0) { return mod; }

                // Keeps Step within 0 to StepsPerDivision-1 for negative totals: -3 with 10 per
                // division gives Division -1 and Step 7.
                return stepsPerDivision + mod;
            }
        }

        public int StepsPerDivision
        {
            get
            {
                return stepsPerDivision;
            }
        }

        /// <summary>
        /// 近い次の目盛りへ移動する
        /// </summary>
        public void GoToNearestNextDivision()
        {
            innerValue += StepsPerDivision;
            // Adding a division and then flooring lands on the next boundary: 23 becomes 33 and
            // then 30, and 20 becomes 30.
            innerValue = StepsPerDivision * Division;
        }

        public void GoStep()
        {
            innerValue++;
        }

        /// <summary>
        /// 近い前の目盛りへ移動する
        /// </summary>
        public void GoToNearestPreviousDivision()
        {
            if (innerValue % StepsPerDivision == 0)
            {
                innerValue -= StepsPerDivision;
            }
            else
            {
                innerValue = StepsPerDivision * Division;
            }
        }

        /// <summary>
        /// １ステップ前の目盛りへ移動する
        /// </summary>
        public void BackStep()
        {
            innerValue--;
        }

        /// <summary>
        /// 単位値に変換する
        /// </summary>
        internal decimal ToValue()
        {
            // The result is in divisions and may be fractional: 25 steps with 10 per division
            // gives 2.5.
            return innerValue / StepsPerDivision;
        }

        internal void ValueOffset(WaveDistance offset)
        {
            // Adds the offset's raw step count without rescaling it by either StepsPerDivision.
            innerValue += offset.innerValue;
        }
    }
}
