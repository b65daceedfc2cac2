using System.Windows.Forms;
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// CmdWriteNumericDataFunctionImpl for a control with decimal places: the shown value is
    /// scaled by 10^DecimalPlaces to the driver's integer (1.25 with 2 places → 125).
    /// </summary>
    public class CmdWriteNumericDataFunction2Impl : CmdWriteNumericDataFunctionImpl
    {
        public CmdWriteNumericDataFunction2Impl(IDocument doc, string dataManName)
            : base(doc, dataManName)
        {
        }

        protected override int ConvertToDocData(NumericUpDown numericUpDown)
        {
            return (int)(numericUpDown.Value * (decimal)System.Math.Pow(10, numericUpDown.DecimalPlaces));
        }
    }
}
