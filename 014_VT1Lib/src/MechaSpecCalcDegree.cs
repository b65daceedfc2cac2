/*
 * Converts values between the document scale and an angle-based view scale. The MechaSpecViewParam
 * overloads scale by rpDeg and by the GA/GB, Resolution and Gear values. The decimal-param
 * overloads scale by a single factor, and the view result is rounded to that factor's decimal
 * places. Every conversion multiplies by Magnification toward the view and divides by it toward
 * the document. Each call clears LastError first; an arithmetic exception leaves the result null
 * and sets LastError.
 */
using System;
using System.Linq;
using MEXE02CommonLib;
using System.Globalization;  // for converting decimal places

namespace VT1Lib
{
    public class MechaSpecCalcDegree : IMechaSpecCalc, ILastError, IMemoryRelease
    {
        /// <summary>
        /// Degrees per turn, fixed at construction; MechaSpecCalcDegreeParser passes 360 unless
        /// rotdegree is given.
        /// </summary>
        protected readonly decimal rpDeg;

        public MechaSpecCalcDegree(decimal rotDeg)
        {
            this.ClearError();
            this.rpDeg = rotDeg;
        }

        /// <summary>
        /// Starts at 0 as a decimal auto-property. Until it is set, Doc2View yields 0, and View2Doc
        /// divides by zero, which is caught and returns null.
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
        /// <returns>View value(deg [MS] * Magnification Coef.)</returns>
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
                // Example: rpDeg 360, GA=GB=Gear=1, Resolution 1000, val 500 gives 360*500/1000 =
                // 180 before Magnification. A zero Resolution, GB or Gear throws and is caught
                // below.
                retSpecVal = (this.rpDeg * ga * val) / (resolution * gb * gear);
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
                // The scaled factor is both the multiplier and the rounding step, so param 0.01
                // with Magnification 1 turns val 1234 into 12.34 with two places.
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
                // Inverse of the matching Doc2View: 180 with the same parameters gives
                // 180*1000/360 = 500 before dividing by Magnification.
                retVal = (val * gb * resolution * gear) / (this.rpDeg * ga);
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
            // decimal keeps trailing zeros, so they are trimmed before counting places. Example:
            // minUnit 0.0100 gives the fraction "0100", trimmed to "01", so 2 places, and 12.3456
            // becomes 12.35. An integer minUnit has no separator and gives 0 places. ToString,
            // Split and Parse all use the current culture.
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
            return (errorCode + 402653184 + 45219840);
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
