/*
 * Contract for converting decimal values between document and view form, in both directions.
 */
using MEXE02CommonLib;

namespace VT1Lib {
    public interface IMechaSpecCalc {
        decimal Magnification { get; set; }

        /// <summary>
        /// The nullable result lets an implementation return no value.
        /// </summary>
        decimal? Doc2View(decimal val, MechaSpecViewParam param);

        decimal? Doc2View(decimal val, decimal param);

        decimal? View2Doc(decimal val, MechaSpecViewParam param);

        decimal? View2Doc(decimal val, decimal param);

    }
}
