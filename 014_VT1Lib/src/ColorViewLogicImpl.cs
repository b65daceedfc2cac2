/*
 * Colors a control from a single bit of a command. The bit is read from the data manager, scaled
 * to 0 or 255, and placed in the red, green or blue channel chosen by colorName. The other two
 * channels stay at zero.
 */
using System.Drawing;
using System.Windows.Forms;
using MEXE02CommonLib;

namespace VT1Lib
{
    public class ColorViewLogicImpl : BaseColorViewLogicImpl
    {
        protected readonly string cmdKey;
        protected int bit;
        /// <summary>
        /// Each channel is the bit value times this, so a bit of 1 gives full intensity 255.
        /// </summary>
        protected int colorValue = 255;
        protected string colorName;

        public ColorViewLogicImpl(string cmdKey, int bit, string colorName)
        {
            this.cmdKey = cmdKey;
            this.bit = bit;
            this.colorName = colorName;
        }

        public override bool Update(object ctrl)
        {
            lastError = 0;

            int red = 0;		// 赤
            int green = 0;		// 緑
            int blue = 0;		// 青

            // Color.Red.Name is "Red", and == compares strings case-sensitively, so colorName must
            // match that spelling exactly. If colorName matches none of the three names, no bit is
            // read and all channels stay 0, giving a transparent background.
            if (colorName == Color.Red.Name)
            {
                red = dataMan.GetBit(cmdKey, bit);
            }
            else if (colorName == Color.Green.Name)
            {
                green = dataMan.GetBit(cmdKey, bit);
            }
            else if (colorName == Color.Blue.Name)
            {
                blue = dataMan.GetBit(cmdKey, bit);
            }

            // The data manager's error code is passed on unchanged, and the control is left as it
            // was.
            if (dataMan.LastError != 0)
            {
                lastError = dataMan.LastError;
                return false;
            }

            // colorName "Green" with bit value 1 gives 0,255,0. Its brightness is 0.5, so the text
            // is white.
            Color backColor = GetBackColor(red * colorValue, green * colorValue, blue * colorValue);
            Color foreColor = GetForeColor(backColor);

            UpdateControl(ctrl, foreColor, backColor);

            return true;
        }

        // ローカルエラーコード取得メソッド
        private int GetLastError(int errorCode)
        {
            // Local code 1 becomes 0x58010001.
            int fixErrorCode = errorCode + (22 << 26)
                                        + (1 << 16);
            return fixErrorCode;
        }

        // ローカルエラーコード取得メソッド
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
