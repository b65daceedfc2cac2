using System;
using System.Windows.Forms;
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// Shows the value of one command of the data manager as text on a control. The display
    /// attributes (decimalplaces, tobase, maxlength, format, unit) come from
    /// VT1ParserUtil.CommonAttributeAnalize. Subclasses pick the part of the value they show
    /// (byte, word, bit, ...) and override Update / ConvertToViewData.
    /// </summary>
    public class MonitorViewLogic : IInitializeLogic, IUpdateLogic, ILastError
    {
        protected string cmdKey;
        protected CmdDataManagerImpl dataMan;
        protected int lastError = 0;
        protected int decimalPlaces = 0;
        protected string format = "";
        protected int maxLength = 0;
        protected int toBase = 10;
        protected string unit = "";

        /// <summary>
        /// Mask string of the grid string monitors (maskstr); "" shows the value as converted.
        /// </summary>
        protected string maskStr = "";

        public MonitorViewLogic(string cmdKey, CmdDataManagerImpl dataMan)
        {
            this.cmdKey = cmdKey;
            this.dataMan = dataMan;
        }

        public int DecimalPlaces
        {
            set { decimalPlaces = value; }
        }
        public int ToBase
        {
            set { toBase = value; }
        }
        public int MaxLength
        {
            set { maxLength = value; }
        }
        public string Format
        {
            set { format = value; }
        }
        public string Unit
        {
            set { unit = value; }
        }

        #region IInitializeLogic
        /// <summary>
        /// Shows the current value at once, as Update does.
        /// </summary>
        public virtual bool Initialize(Control ctrl)
        {
            return Update(ctrl);
        }

        public bool Finalize()
        {
            return true;
        }
        #endregion

        #region IUpdateLogic
        public virtual bool Update(object ctrl)
        {
            lastError = 0;
            int val = dataMan.GetValue(cmdKey);
            if (dataMan.LastError != 0)
            {
                lastError = dataMan.LastError;
                return false;
            }
            string viewData = ChangeValueString(ConvertToViewData(val));
            if (lastError != 0)
            {
                return false;
            }
            ((Control)ctrl).Text = viewData;
            return true;
        }
        #endregion

        /// <summary>
        /// Value → text: base 10 with the decimal places (format "F&lt;n&gt;" by default), other
        /// bases as digits padded to maxLength; the unit follows. On failure returns "" and sets
        /// lastError.
        /// </summary>
        protected virtual string ConvertToViewData(int val)
        {
            string ret = "";
            try
            {
                string valStr;
                if (toBase == 10)
                {
                    if (format.Equals(""))
                    {
                        format = "F" + decimalPlaces.ToString();
                    }
                    if (format.Contains("x") || format.Contains("X") || format.Contains("d") || format.Contains("D"))
                    {
                        valStr = InsertDecimalSeparator(val.ToString(format));
                    }
                    else
                    {
                        valStr = (val / Math.Pow(10, (double)decimalPlaces)).ToString(format);
                    }
                }
                else
                {
                    valStr = Convert.ToString(val, toBase).PadLeft(maxLength, '0').ToUpper();
                    valStr = InsertDecimalSeparator(valStr);
                }
                ret = valStr + unit;
            }
            catch
            {
                SetLastError(2562);
            }
            return ret;
        }

        private string InsertDecimalSeparator(string digits)
        {
            if (decimalPlaces == 0)
            {
                return digits;
            }
            // The sign is set aside so only digits are padded and split.
            string sign = "";
            string negSign = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NegativeSign;
            if (negSign.Length > 0 && digits.StartsWith(negSign))
            {
                sign = negSign;
                digits = digits.Substring(negSign.Length);
            }
            if (digits.Length - decimalPlaces <= 0)
            {
                digits = digits.PadLeft(decimalPlaces + 1, '0');
            }
            return sign + digits.Insert(digits.Length - decimalPlaces, System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
        }

        /// <summary>
        /// Last step before the text is shown: the place where the mask string (maskstr) of the
        /// grid string monitors rewrites the value. The sources hold no definition of the mask
        /// notation, so the converted text is shown as it is.
        /// </summary>
        protected virtual string ChangeValueString(string valueString)
        {
            return valueString;
        }

        public int LastError
        {
            get { return lastError; }
        }

        private int GetLastError(int errorCode)
        {
            return errorCode + 0x18000000 + (114 << 16);
        }
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
