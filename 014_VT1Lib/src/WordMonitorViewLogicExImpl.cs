/*
 * Shows one 16-bit word from an axis-and-index command data manager in a Windows Forms control.
 * Update fetches the word by command key, axis and index, and stops on a data manager error. It
 * then converts the word with ConvertToViewData, passes the text through ChangeValueString and
 * writes it to the control. The conversion follows the inherited toBase, format, decimalPlaces,
 * maxLength and unit settings.
 */
using System;
using MEXE02CommonLib;
using System.Windows.Forms;
namespace VT1Lib
{
    public class WordMonitorViewLogicExImpl : MonitorViewLogicExImpl 
    {
        public WordMonitorViewLogicExImpl(string cmdKey, int axis, int indexNo, 
            CmdDataManagerExImpl dataMan) : base(cmdKey, axis, indexNo, dataMan)
        {
        }
        protected override string ConvertToViewData(int val)
        {
            string ret = "";
            string valStr = "";
            try
            {
                if (toBase == 10)
                {
                    // An empty format becomes fixed-point with decimalPlaces digits and is stored
                    // back into the field. That default contains no x or d, so it takes the
                    // division branch below.
                    if (format.Equals(""))
                    {
                        format = "F" + decimalPlaces.ToString();
                    }
                    // Integer formats place the decimal point by text. For example, val 5 with
                    // format D and decimalPlaces 2 becomes 5, then 005, then 0.05. A negative
                    // short formatted with X prints as FFFF-style hex with no sign.
                    if (format.Contains("x") || format.Contains("X") || format.Contains("d") || format.Contains("D"))
                    {
                        valStr = ((short)val).ToString(format);
                        if (decimalPlaces != 0)
                        {
                            // The sign is set aside so only digits are padded and split.
                            string sign = "";
                            string negSign = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NegativeSign;
                            if (negSign.Length > 0 && valStr.StartsWith(negSign))
                            {
                                sign = negSign;
                                valStr = valStr.Substring(negSign.Length);
                            }
                            if (valStr.Length - decimalPlaces <= 0)
                            {
                                valStr = valStr.PadLeft(decimalPlaces + 1, '0');
                            }
                            valStr = sign + valStr.Insert(valStr.Length - decimalPlaces, System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
                        }
                    }
                    else
                    {
                        // For example, val 1234 with decimalPlaces 2 and format F2 gives 12.34 in
                        // the culture's notation.
                        valStr = (((short)val) / Math.Pow(10, (double)decimalPlaces)).ToString(format);
                    }

                }
                else
                {
                    // Negative values appear as 16-bit two's complement, so -1 in base 16 is FFFF.
                    // Bases other than 2, 8 and 16 throw and end in the catch. With base 16, value
                    // 0x1A and decimalPlaces 3, the digits 1A are padded to 001A and then become
                    // 0.01A.
                    valStr = System.Convert.ToString((short)val, toBase).ToUpper();
                    // PadLeft only lengthens the string, so digits beyond maxLength are kept.
                    if (maxLength != 0)
                    {
                        valStr = System.Convert.ToString((short)val, toBase).PadLeft(maxLength, '0').ToUpper();
                    }
                    if (decimalPlaces != 0)
                    {
                        if (valStr.Length - decimalPlaces <= 0)
                        {
                            valStr = valStr.PadLeft(decimalPlaces + 1, '0');
                        }
                        valStr = valStr.Insert(valStr.Length - decimalPlaces, System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
                    }
                }
                ret = valStr + unit;
            }
            catch
            {
                // After an exception, ret stays empty and only lastError signals the failure.
                SetLastError((int)VT1Errno.FAIL_TO_CONVERT_VIEW);
            }
            return ret;

        }
        public override bool Update(object ctrl)
        {
            lastError = 0;
            int val = ((CmdDataManagerExImpl)dataMan).GetWord(cmdKey, axis, indexNo);
            if (((DataManagerBaseImpl)dataMan).LastError != 0)
            {
                lastError = ((DataManagerBaseImpl)dataMan).LastError;
                return false;
            }


            string viewData = ChangeValueString(ConvertToViewData(val));
            // ConvertToViewData reports failure only through lastError, so on failure the
            // control's Text is left unchanged.
            if (lastError != 0)
            {
                return false;
            }
            ((Control)ctrl).Text = viewData;
            return true;
        }
        private int GetLastError(int errorCode) { return errorCode + 0x18000000 + (int)VTLibCategory.WORD_MONITOR_VIEW_LOGIC_EX_IMPL; }
        private void SetLastError(int errorCode) { lastError = GetLastError(errorCode); } 
    }
}
