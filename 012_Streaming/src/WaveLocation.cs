/*
 * Represents a grid position as a step count, where StepsPerDivision steps make one division and
 * the valid range runs from 0 to MaxDivision divisions. Construction, the arithmetic operators and
 * ValueOffset clamp into that range. They record the side that was exceeded in IsOver or IsLower,
 * which Round later reapplies. The step and division moves stop at either end, and every change
 * made after construction raises Moved.
 */
using System;

namespace Streaming
{
    class WaveLocation : IGridLocation
    {
        private const int minStep = 0;
        private const int minDivision = 0;
        public event Action Moved;

        private readonly int maxStep;
        private readonly int maxDivision;
        private readonly int defaultDivision;
        private readonly int defaultStep;
        /// <summary>
        /// Only construction and ValueOffset set these flags; the step and division moves and
        /// MoveTo leave them as they are.
        /// </summary>
        private bool isOver = false;
        private bool isLower = false;

        /// <summary>
        /// innerValue:内部の値
        /// </summary>
        private decimal innerValue;

        /// <summary>
        /// isMoved：移動済むフラグ
        /// </summary>
        private bool isMoved = false;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public WaveLocation(decimal defaultDivision, int defaultStep, int maxStep, int maxDivision)
            : this((decimal)maxStep * defaultDivision + (decimal)defaultStep, maxStep, maxDivision)
        {
        }

        /// <summary>
        /// The public constructor passes maxStep times the division plus the step: division 2 and
        /// step 3 with 10 steps per division give 23.
        /// </summary>
        private WaveLocation(decimal innerValue, int maxStep, int maxDivision)
        {
            this.maxStep = maxStep;
            this.maxDivision = maxDivision;
            this.innerValue = innerValue;

            // Out-of-range counts are clamped and flagged. With 10 steps and 10 divisions, -5
            // becomes 0 with IsLower set and 130 becomes 100 with IsOver set.
            if (this.innerValue < 0)
            {
                this.IsLower = true;
                this.innerValue = 0;
            }
            else if (this.innerValue > maxDivision * (decimal)StepsPerDivision)
            {
                this.IsOver = true;
                this.innerValue = maxDivision * (decimal)StepsPerDivision;
            }
        }

        /// <summary>
        /// Reapplies the clamp for the remembered side and always raises Moved; Round itself does not
        /// reset the flags.
        /// </summary>
        internal void Round()
        {
            if (isOver)
            {
                innerValue = (decimal)maxDivision * StepsPerDivision;
            }
            else if (isLower)
            {
                innerValue = 0;
            }
            RaiseMoveEvent();
        }

        public int MaxDivision
        {
            get
            {
                return this.maxDivision;
            }
        }
        public int MaxStep
        {
            get
            {
                return this.maxStep;
            }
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

                return StepsPerDivision + mod;
            }
        }

        public bool IsOver
        {
            get
            {
                return isOver;
            }
            private set
            {
                isOver = value;
            }
        }

        public bool IsLower
        {
            get
            {
                return isLower;
            }
            private set
            {
                isLower = value;
            }
        }
        /// <summary>
        /// Same:同じ数値かどうかを返す
        /// </summary>
        internal bool Same(WaveLocation value)
        {
            return innerValue == value.innerValue;
        }




        public int StepsPerDivision
        {
            get
            {
                // maxStep is the number of steps per division, not an upper bound on the step
                // count.
                return maxStep;
            }
        }

        /// <summary>
        /// 近い次の目盛りへ移動する
        /// </summary>
        public void GoToNearestNextDivision()
        {
            // At the top boundary Division equals MaxDivision, so the method returns without
            // moving or raising Moved.
            if ((Division == MaxDivision))
            {
                return;
            }

            innerValue += StepsPerDivision;
            // Adding a division and removing the remainder lands on the next boundary: 23 becomes
            // 33 and then 30, and 20 becomes 30.
            innerValue -= Math.Abs(innerValue % StepsPerDivision);
            RaiseMoveEvent();
        }

        /// <summary>
        /// 次のステップへ移動する
        /// </summary>
        public void GoStep()
        {
            // Stepping is blocked only once Division reaches MaxDivision. With 10 steps and 10
            // divisions, 99 steps to 100, and 100 stays.
            if ((Division == MaxDivision))
            {
                return;
            }

            innerValue++;

            RaiseMoveEvent();
        }

        /// <summary>
        /// 近い前の目盛りへ移動する
        /// </summary>
        public void GoToNearestPreviousDivision()
        {
            if (Division == 0 && Step == 0)
            {
                return;
            }

            // On a boundary the move is a whole division, 20 to 10; between boundaries it floors,
            // 23 to 20.
            if (innerValue % StepsPerDivision == 0)
            {
                innerValue -= StepsPerDivision;
            }
            else
            {
                innerValue = StepsPerDivision * Division;
            }
            RaiseMoveEvent();
        }

        /// <summary>
        /// １ステップ前の目盛りへ移動する
        /// </summary>
        public void BackStep()
        {
            if (Division == 0 && Step == 0)
            {
                return;
            }

            innerValue--;

            RaiseMoveEvent();
        }

        /// <summary>
        /// イベントを発生させる
        /// </summary>
        private void RaiseMoveEvent()
        {
            if (Moved != null)
            {
                Moved();
            }
        }

        /// <summary>
        /// 単位値に変換する
        /// </summary>
        internal decimal ToValue()
        {
            return innerValue / StepsPerDivision;
        }

        /// <summary>
        /// オフセット分のグリッド位置を変更する。offsetに動くだけの数値を渡す。+方向に動く数値
        /// </summary>
        public void ValueOffset(WaveDistance offset)
        {
            //innerValueの度量衡と、offsetのDivision、Stepの度量衡が違うので、変換している
            var curV = innerValue;
            // Rebuilds the offset's own step count: 2 divisions of 10 plus 3 steps add 23.
            var offsetV = (decimal)offset.StepsPerDivision * offset.Division + (decimal)offset.Step;
            curV += offsetV;
            int max = MaxDivision * StepsPerDivision;
            int min = 0;
            // Both flags are cleared first, so a move back into range forgets an earlier overflow.
            // With 10 steps and 10 divisions, 95 plus 23 clamps to 100 with IsOver set. Moved
            // fires even when the value does not change.
            IsOver = false;
            IsLower = false;

            if (curV > max)
            {
                curV = max;
                IsOver = true;
            }
            else if (curV < min)
            {
                curV = min;
                IsLower = true;
            }

            innerValue = curV;
            RaiseMoveEvent();
        }

        /// <summary>
        /// 初期化する。0では各画面からのイベント購読が間に合わないので、独自に呼び出すことにしてある
        /// </summary>
        public void Initialize()
        {
            if (Moved != null)
            {
                Moved();
            }
        }

        /// <summary>
        /// 移動する
        /// </summary>
        internal void MoveTo(WaveLocation yLocation)
        {
            // Copies the other location's Division and Step into this scale without clamping or
            // touching the flags. Division 2 and Step 2 of a 5-step location become 22 here with
            // 10 steps per division.
            innerValue = yLocation.Division * StepsPerDivision + yLocation.Step;
            RaiseMoveEvent();
        }

        /// <summary>
        /// 引いた結果のWaveLocationを返す
        /// </summary>
        public static WaveLocation operator -(WaveLocation waveLocation1, IGridLocation waveLocation2)
        {
            var v1 = waveLocation1.innerValue;
            // The result goes through the clamping constructor, so 30 minus 45 gives 0 with
            // IsLower set; neither operand changes.
            var v2 = waveLocation2.Division * waveLocation2.StepsPerDivision + waveLocation2.Step;

            return new WaveLocation(v1 - v2, waveLocation1.MaxStep, waveLocation1.MaxDivision);
        }

        /// <summary>
        /// 足した結果のWaveLocationを返す
        /// </summary>
        public static WaveLocation operator +(WaveLocation waveLocation1, IGridLocation waveLocation2) 
        {
            var v = waveLocation1.innerValue + waveLocation2.Division * waveLocation2.StepsPerDivision + waveLocation2.Step;
            var d = (int)Math.Floor(v / waveLocation1.StepsPerDivision);
            int s = (int)(v % waveLocation1.StepsPerDivision);
            // The sum is split into a division and a non-negative step, and the public constructor
            // rebuilds the same count before clamping. 95 plus 23 gives division 11 and step 8,
            // which rebuild to 118 and then clamp to 100 with IsOver set.
            s = (s < 0) ? waveLocation1.StepsPerDivision + s : s;
            return new WaveLocation(d, s, waveLocation1.maxStep, waveLocation1.maxDivision);
        }

        /// <summary>
        /// 除数での商を返す
        /// </summary>
        internal int IndexOf(int divisor)
        {
            // Maps the position onto 0 to divisor by its share of MaxDivision, truncating the
            // result. With 25 steps, 10 per division, 10 divisions and divisor 256, this gives
            // 256*2.5/10 = 64. A MaxDivision of 0 throws DivideByZeroException.
            return (int)(divisor * ToValue() / MaxDivision);
        }

        /// <summary>
        /// 除数での商の剰余を返す
        /// </summary>
        internal int LastOf(int divisor)
        {
            // The part of divisor left after IndexOf, e.g. 256 - 64 = 192.
            return (divisor - IndexOf(divisor));
        }
    }
}
