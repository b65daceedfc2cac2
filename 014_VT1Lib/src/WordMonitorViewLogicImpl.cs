/*
 * Shows one 16-bit word, chosen by command key and word number, in a Windows Forms control. Update
 * reads the word from the command data manager and stops on its error. It then converts the word
 * with ConvertToViewData, passes the text through ChangeValueString and writes it to the control.
 * The conversion follows the inherited toBase, format, decimalPlaces, maxLength and unit settings.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;
using MEXE02CommonLib;

namespace VT1Lib
{
    public class WordMonitorViewLogicImpl : MonitorViewLogic 
    {
        /// <summary>
        /// The word position passed to GetWord. It is fixed when the object is constructed.
        /// </summary>
        protected readonly int wordNo;
        public WordMonitorViewLogicImpl(string cmdKey, int wordNo, CmdDataManagerImpl dataMan) : base(cmdKey, dataMan)
        {
            this.wordNo = wordNo;
        }
        /// <summary>
        /// Calls to this method take effect only in builds that define TEST.
        /// </summary>
        [Conditional("TEST")]
        protected void SetTestInfo(Control ctrl)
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
                    // An empty format becomes fixed-point with decimalPlaces digits and persists
                    // in the field. Because that default has no x or d, it uses the division
                    // branch.
                    if (format.Equals(""))
                    {
                        format = "F" + decimalPlaces.ToString();
                    }
                    if (format.Contains("x") || format.Contains("X") || format.Contains("d") || format.Contains("D"))
                    {
                        valStr = ((short)val).ToString(format);
                        // The sign is removed before padding so that the zeros go between the sign
                        // and the digits. For example, -5 with D and decimalPlaces 2 gives 005 and
                        // then -0.05. X formats of negative shorts have no sign; -1 prints FFFF.
                        if (decimalPlaces != 0)
                        {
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
                        // Division scales the value, so 1234 with decimalPlaces 2 and F2 gives
                        // 12.34.
                        valStr = (((short)val) / Math.Pow(10, (double)decimalPlaces)).ToString(format);
                    }

                }
                else
                {
                    // Negative values show their 16-bit two's complement, so -1 in base 2 is
                    // sixteen ones. Bases other than 2, 8 and 16 throw and reach the catch. For
                    // example, base 16 value 0x1A with decimalPlaces 3 becomes 001A and then
                    // 0.01A.
                    valStr = System.Convert.ToString((short)val, toBase).ToUpper();
                    if (maxLength != 0)
                    {
                        valStr = System.Convert.ToString((short)val, toBase).PadLeft(maxLength,'0').ToUpper();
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
                // Failure leaves ret empty and is reported through lastError.
                SetLastError((int)VT1Errno.FAIL_TO_CONVERT_VIEW);
            }
            return ret;

        }
        public override bool Update(object ctrl)
        {
            lastError = 0;
            int val = dataMan.GetWord(cmdKey, wordNo);
            if (((DataManagerBaseImpl)dataMan).LastError != 0)
            {
                lastError = ((DataManagerBaseImpl)dataMan).LastError;
                return false;
            }


            string viewData = ChangeValueString(ConvertToViewData(val));
            // Conversion errors appear only in lastError, so on failure the control keeps its
            // previous Text.
            if (lastError != 0)
            {
                return false;
            }
            ((Control)ctrl).Text = viewData;
            return true;
        }
        private int GetLastError(int errorCode) { return errorCode + 0x18000000 + (int)VTLibCategory.WORD_MONITOR_VIEW_LOGIC_IMPL; }
        private void SetLastError(int errorCode) { lastError = GetLastError(errorCode); } 
    }
}
