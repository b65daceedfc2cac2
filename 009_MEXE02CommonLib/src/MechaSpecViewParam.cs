/*
 * Holds five decimal values used to convert a mechanism's specification for display; they are set
 * once by a constructor and cannot change afterwards because every setter is private.
 */
namespace MEXE02CommonLib
{
    /// <summary>
    /// メカ仕様の表示換算パラメータ
    /// </summary>
    public class MechaSpecViewParam
    {
        /// <summary>
        /// Argument order here is ga, gb, lead, gear, resolution, while the four-argument overload
        /// takes resolution first and fixes Gear at 1, so callers must match the order of the
        /// overload they use.
        /// </summary>
        public MechaSpecViewParam(decimal ga, decimal gb, decimal lead, decimal gear, decimal resolution)
        {
            this.GA = ga;
            this.GB = gb;
            this.Lead = lead;
            this.Gear = gear;
            this.Resolution = resolution;
        }

        /// <summary>
        /// ギア比を使わない換算用（Gear = 1）
        /// </summary>
        public MechaSpecViewParam(decimal resolution, decimal ga, decimal gb, decimal lead)
            : this(ga, gb, lead, 1m, resolution)
        {
        }

        public decimal GA { get; private set; }

        public decimal GB { get; private set; }

        public decimal Lead { get; private set; }

        public decimal Gear { get; private set; }

        public decimal Resolution { get; private set; }
    }
}
