/*
 * Stores the basic resolution of the mechanism together with its allowed range. The range is
 * checked when the object is built and cannot change afterwards, because all three fields are
 * readonly. Contains then tests decimal resolutions against that range.
 */
using System;
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// メカ仕様の分解能を格納するクラス
    /// </summary>
    public class MechaSpecResolutionInfo : ILastError
    {
        public readonly int Basic;
        public readonly int Min;
        public readonly int Max;

        public MechaSpecResolutionInfo(int basic, int min, int max)
        {
            // The basic value must lie within its own limits; for example (5, 1, 10) is accepted,
            // while (0, 1, 10) or a range whose min exceeds its max throws ArgumentException.
            if (min <= basic && basic <= max) {
                this.Basic = basic;
                this.Min = min;
                this.Max = max;
            }
            else {
                throw new ArgumentException();
            }
        }

        /// <summary>
        /// 渡した分解能が制限内かを返すメソッド
        /// </summary>
        public virtual bool Contains(decimal resol)
        {
            // Both limits are inclusive, and the int limits are widened to decimal for the
            // comparison, so with Min 1 and Max 10 both 1 and 10.0 pass, while 10.5 does not.
            return Min <= resol && resol <= Max;
        }

        // ----------------------------
        // ILastErrorの実装
        // ----------------------------
		public int LastError { get; protected set; }

        public virtual void ClearError()
        {
            LastError = 0;
        }

        private int GetLastError(int errorCode)
        {
            return errorCode + 0x18000000 + 0x2AD0000;
        }

        private void SetLastError(int errorCode)
        {
            LastError = GetLastError(errorCode);
        }

    }
}
