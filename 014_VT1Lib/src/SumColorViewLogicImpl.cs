/*
 * Colors a control by mixing three bits of one command as full-intensity red, green and blue. All
 * three bits are read, any data-manager error is checked, and the color is built and applied.
 */
using System.Drawing;
using System.Windows.Forms;
using MEXE02CommonLib;

namespace VT1Lib
{
    public class SumColorViewLogicImpl : BaseColorViewLogicImpl
    {
        protected readonly string cmdKey;
        protected int redBit;
        protected int greenBit;
        protected int blueBit;
        protected int colorValue = 255;

        public SumColorViewLogicImpl(string cmdKey, int redBit, int greenBit, int blueBit)
        {
            this.cmdKey = cmdKey;
            this.redBit = redBit;
            this.greenBit = greenBit;
            this.blueBit = blueBit;
        }

        public override bool Update(object ctrl)
        {
            lastError = 0;

            // 赤
            int red = dataMan.GetBit(cmdKey, redBit);
            // 緑
            int green = dataMan.GetBit(cmdKey, greenBit);
            // 青
            int blue = dataMan.GetBit(cmdKey, blueBit);

            // The error is checked once, after all three reads. A failure leaves the control
            // unchanged.
            if (dataMan.LastError != 0)
            {
                lastError = dataMan.LastError;
                return false;
            }

            // Bits 1,1,0 give yellow 255,255,0 with brightness 0.5, so the text is white. Bits
            // 1,1,1 give white with black text. All zero gives a transparent background with black
            // text.
            Color backColor = GetBackColor(red * colorValue, green * colorValue, blue * colorValue);
            Color foreColor = GetForeColor(backColor);

            UpdateControl(ctrl, foreColor, backColor);

            return true;
        }

        // ローカルエラーコード取得メソッド
        private int GetLastError(int errorCode)
        {
            // Only the upper field is added, so local code 1 becomes 0x58000001.
            int fixErrorCode = errorCode + (22 << 26);
            return fixErrorCode;
        }

        // ローカルエラーコード取得メソッド
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
