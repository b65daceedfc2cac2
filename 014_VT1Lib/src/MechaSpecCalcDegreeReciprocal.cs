/*
 * Converts values between the document scale and a reciprocal angle-based view scale. The factor
 * applied to val is the inverse of the one used by MechaSpecCalcDegree, further divided by 1000,
 * and View2Doc undoes it. Magnification multiplies toward the view and divides toward the
 * document. The single-factor Doc2View rounds to the decimal places of the scaled factor. Each
 * call clears LastError first; an arithmetic exception leaves the result null and sets LastError.
 */
using System;
using System.Linq;
using MEXE02CommonLib;
using System.Globalization;  // for converting decimal places

namespace VT1Lib
{
    public class MechaSpecCalcDegreeReciprocal : IMechaSpecCalc, ILastError, IMemoryRelease
    {
        /// <summary>
        /// Degrees per turn, fixed at construction; MechaSpecCalcDegreeReciprocalParser passes 360
        /// unless rotdegree is given.
        /// </summary>
        protected readonly decimal rpDeg;

        public MechaSpecCalcDegreeReciprocal(decimal rotDeg)
        {
            this.ClearError();
            this.rpDeg = rotDeg;
        }

        /// <summary>
        /// Starts at 0. Until it is set, Doc2View yields 0, and View2Doc divides by zero, which is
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
                // Example: val 720, Resolution 1000, rpDeg 360, GA=GB=Gear=1 gives
                // 720*1000/(360*1000) = 2 before Magnification. A zero rpDeg or GA throws and is
                // caught below.
                retSpecVal = (val * resolution * gb * gear) / (rpDeg * ga * 1000);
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
                // param is scaled by 1000 and inverted. For example, param 0.5 gives 1/500 =
                // 0.002, so val 1000 becomes 2, rounded to three places. A param such as 0.3 gives
                // 1/300, a 28-digit fraction, so almost no rounding takes place. A zero param
                // throws and is caught.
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
                // Inverse of the matching Doc2View: 2 with the same parameters gives
                // 2*360*1000/1000 = 720 before dividing by Magnification.
                retVal = (val * ga * rpDeg * 1000) / (resolution * gb * gear);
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
                // Undoes the single-factor Doc2View before its rounding: 2 with param 0.5 gives
                // 1000.
                retVal = val * param * 1000;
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
            // Trailing zeros kept by decimal are trimmed before counting. For example, minUnit
            // 0.002 gives the fraction "002" and so 3 places; an integer minUnit gives 0 places.
            // ToString, Split and Parse all use the current culture.
            string[] decNum = minUnit.ToString().Split(new string[] { decimalSeparator }, StringSplitOptions.RemoveEmptyEntries);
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
            return (errorCode + 402653184 + 45350912);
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
