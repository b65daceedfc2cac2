using System;
using System.Globalization;
using System.Windows.Forms;
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// Base of the logics that show an edit-data value in a text box and write the text box back
    /// (DataSetLogicImpl, DataClearLogicImpl). It converts between the stored integer and the
    /// shown number with decimalPlaces digits after the decimal separator.
    /// </summary>
    public abstract class UpdateTextBoxLogicBaseImpl : DoLogicBase, IInitializeLogic, IUpdateLogic, IInitializeControl
    {
        protected int decimalPlaces = 0;

        public abstract bool InitializeControl(Control ctrl);

        public abstract bool Initialize(Control ctrl);

        public abstract bool Finalize();

        public abstract bool Update(object ctrl);

        /// <summary>
        /// Stored value → text, e.g. 1234 with 2 decimal places → "12.34".
        /// </summary>
        protected string ConvertToViewData(int val)
        {
            decimal view = val / (decimal)Math.Pow(10, decimalPlaces);
            return view.ToString("F" + decimalPlaces.ToString(), CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Text → stored value, e.g. "12.34" with 2 decimal places → 1234 (rounded to the last
        /// shown digit).
        /// </summary>
        protected int ConvertToDocData(string viewData)
        {
            decimal view = decimal.Parse(viewData, NumberStyles.Number, CultureInfo.CurrentCulture);
            return (int)Math.Round(view * (decimal)Math.Pow(10, decimalPlaces), MidpointRounding.AwayFromZero);
        }
    }
}
