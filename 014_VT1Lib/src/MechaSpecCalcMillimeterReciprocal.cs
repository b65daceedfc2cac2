/*
 * Converts values between the document scale and a reciprocal length-based view scale. The factor
 * applied to val is the inverse of the one used by MechaSpecCalcMillimeter, further divided by
 * 1000, and View2Doc reverses it. Magnification multiplies toward the view and divides toward the
 * document. The single-factor Doc2View rounds to the decimal places of its scaled factor. Each
 * call clears LastError first; an arithmetic exception leaves the result null and sets LastError.
 */
using System;
using System.Linq;
using MEXE02CommonLib;
using System.Globalization;  // for converting decimal places

namespace VT1Lib
{
    public class MechaSpecCalcMillimeterReciprocal : IMechaSpecCalc, ILastError, IMemoryRelease
    {
        public MechaSpecCalcMillimeterReciprocal()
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
        /// <param name="val">Doc value(micro steps)</param>
        /// <returns>View value(cps [MS] * Magnification Coef.)</returns>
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
                // Example: val 10, Resolution 1000, Lead 10, GA=GB=Gear=1 gives 10*1000/(10*1000)
                // = 1 before Magnification. A zero Lead or GA throws and is caught below.
                retSpecVal = (val * resolution * gb * gear) / (lead * ga * 1000);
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
                // param is scaled by 1000 and inverted. For example, param 0.25 gives 1/250 =
                // 0.004, so val 500 becomes 2, rounded to three places. A param such as 0.3 gives
                // a 28-digit fraction, so almost no rounding occurs. A zero param throws and is
                // caught.
                decimal magParam = (1 / (param * 1000)) * this.Magnification;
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
                // Inverse of the matching Doc2View: 1 with the same parameters gives
                // 1*10*1000/1000 = 10 before dividing by Magnification.
                retVal = (val * ga * lead * 1000) / (resolution * gb * gear);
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
                // Undoes the single-factor Doc2View before rounding: 2 with param 0.25 gives 500.
                retVal = val * 1000 * param;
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
            // decimal keeps trailing zeros, so they are trimmed before counting. For example,
            // minUnit 0.0040 gives "0040", trimmed to "004", so 3 places; an integer minUnit gives
            // 0. ToString, Split and Parse all use the current culture.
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
            return (errorCode + 402653184 + 45613056);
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
