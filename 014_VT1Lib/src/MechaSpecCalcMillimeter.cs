/*
 * Converts values between the document scale and a length-based view scale. The MechaSpecViewParam
 * overloads scale by Lead and by the GA/GB, Resolution and Gear values. The decimal-param
 * overloads scale by one factor, and the view result is rounded to that factor's decimal places.
 * Magnification multiplies toward the view and divides toward the document. Each call clears
 * LastError first; an arithmetic exception leaves the result null and sets LastError.
 */
using System;
using System.Linq;
using MEXE02CommonLib;
using System.Globalization;  // for converting decimal places

namespace VT1Lib
{
    public class MechaSpecCalcMillimeter : IMechaSpecCalc, ILastError, IMemoryRelease
    {
        public MechaSpecCalcMillimeter()
        {
            this.ClearError();
        }

        /// <summary>
        /// Starts at 0. Until it is set, Doc2View returns 0, and View2Doc divides by zero, which is
        /// caught and returns null.
        /// </summary>
        public virtual decimal Magnification
        {
            get;
            set;
        }

        //--------------------------------------------------------
        // IMechaSpecCalc interface
        //--------------------------------------------------------
        /// <summary>
        /// Convert from doc to view(mechaspec param)
        /// </summary>
        /// <param name="val">Doc value(micro step)</param>
        /// <returns>View value(mm [MS] * Magnification Coef.)</returns>
        public virtual decimal? Doc2View(decimal val, MechaSpecViewParam param)
        {
            decimal? retSpecVal = null;
            decimal ga = param.GA;
            decimal gb = param.GB;
            decimal lead = param.Lead;
            decimal resolution = param.Resolution;
            decimal gear = param.Gear;

            try // for small memory environment
            {
                this.ClearError();
                // Example: Lead 10, GA=GB=Gear=1, Resolution 1000, val 500 gives 10*500/1000 = 5
                // before Magnification. A zero Resolution, GB or Gear throws and is caught below.
                retSpecVal = (lead * ga * val) / (resolution * gb * gear);
                retSpecVal = retSpecVal * this.Magnification;
            }
            catch
            {
                this.SetLastError(1);
            }
            return (retSpecVal);
        }

        public virtual decimal? Doc2View(decimal val, decimal param)
        {
            decimal? retSpecVal = null;
            try // for small memory environment
            {
                this.ClearError();
                // The scaled factor is both the multiplier and the rounding step. For example,
                // param 0.005 with Magnification 2 gives 0.010; val 123 becomes 1.230, rounded to
                // two places as 1.23.
                decimal magParam = param * this.Magnification;
                retSpecVal = val * magParam;
                retSpecVal = ConvertDecimalPlacesForView(retSpecVal, magParam);
            }
            catch
            {
                this.SetLastError(1);
            }
            return (retSpecVal);
        }

        public virtual decimal? View2Doc(decimal val, MechaSpecViewParam param)
        {
            decimal? retVal = null;
            decimal ga = param.GA;
            decimal gb = param.GB;
            decimal lead = param.Lead;
            decimal resolution = param.Resolution;
            decimal gear = param.Gear;
            try // for small memory environment
            {
                this.ClearError();
                // Inverse of the matching Doc2View: 5 with the same parameters gives 5*1000/10 =
                // 500 before dividing by Magnification. A zero Lead or GA throws and is caught.
                retVal = (val * gb * resolution * gear) / (lead * ga);
                retVal = retVal / this.Magnification;
            }
            catch
            {
                this.SetLastError(1);
            }
            return (retVal);
        }

        public virtual decimal? View2Doc(decimal val, decimal param)
        {
            decimal? retVal = null;
            try
            {
                this.ClearError();
                // A zero param or Magnification throws DivideByZeroException, which is caught and
                // returns null.
                retVal = val / param;
                retVal = retVal / this.Magnification;
            }
            catch
            {
                this.SetLastError(1);
            }
            return (retVal);
        }

        protected decimal? ConvertDecimalPlacesForView(decimal? value, decimal minUnit)
        {
            string decimalSeparator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            string[] decNum = minUnit.ToString().Split(new string[] { decimalSeparator }, StringSplitOptions.RemoveEmptyEntries);
            // Trailing zeros, which decimal keeps from its operands, are trimmed before counting.
            // For example, minUnit 0.010 gives "010", trimmed to "01", so 2 places; an integer
            // minUnit gives 0. ToString, Split and Parse all use the current culture.
            int decimalPlaces = (decNum.Length == 2) ? decNum[1].TrimEnd('0').Length : 0;
            string strVal = String.Format("{0:F" + decimalPlaces + "}", value);
            return decimal.Parse(strVal);
        }

        //--------------------------------------------------------
        // ILastError interface
        //--------------------------------------------------------
        public int LastError
        {
            get;
            protected set;
        }

        public virtual void ClearError()
        {
            this.LastError = (int)VTCommonLib.ErrorCode.ERR_NON;
        }

        //--------------------------------------------------------
        // inner function
        //--------------------------------------------------------
        private int GetLastError(int errorCode)
        {
            // Adds two fixed constants to the local code before storing it in LastError.
            return (errorCode + 402653184 + 45481984);
        }

        private void SetLastError(int errorCode)
        {
            this.LastError = GetLastError(errorCode);
        }

        //--------------------------------------------------------
        // IMemoryRelease interface
        //--------------------------------------------------------

        public virtual void MemoryRelease()
        {
            MemoryRelease mem = new MemoryRelease();
            mem.MemRelease(this);
        }
    }

}
