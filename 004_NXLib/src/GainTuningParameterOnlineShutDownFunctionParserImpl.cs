using MEXE02CommonLib;

namespace NXLib
{
    /// <summary>
    /// The NX gain tuning online shut-down function: parsed as VT1Lib's (offviewmans, onviewman, loadlogic).
    /// </summary>
    public class GainTuningParameterOnlineShutDownFunctionParserImpl : VT1Lib.GainTuningParameterOnlineShutDownFunctionParserImpl
    {
        protected override IFunction CreateFunction()
        {
            return new GainTuningParameterOnlineShutDownFunctionImpl(this.doc);
        }
    }
}
