/*
 * Paints a Windows Forms control's background from red, green and blue values and picks a text
 * color that stays readable on it. Subclasses read those values through the data manager, so
 * SetDataManager must be called before Update. Update then calls GetBackColor, GetForeColor and
 * UpdateControl in that order.
 */
using System.Drawing;
using System.Windows.Forms;
using MEXE02CommonLib;

namespace VT1Lib
{
    public abstract class BaseColorViewLogicImpl : IUpdateLogic, ILastError
    {
        protected CmdDataManagerImpl dataMan;
        protected int lastError;

        public BaseColorViewLogicImpl()
        {
        }

        // データマネージャ設定
        public void SetDataManager(CmdDataManagerImpl dataMan)
        {
            this.dataMan = dataMan;
        }

        public abstract bool Update(object ctrl);

        // 画面激化前景色背景色変更処理
        protected void UpdateControl(object ctrl, Color foreColor, Color backColor)
        {
            // The cast throws InvalidCastException when ctrl is not a Control.
            Control uiCtrl = (Control)ctrl;
            uiCtrl.ForeColor = foreColor;
            uiCtrl.BackColor = backColor;
        }

        // 赤緑青の値から背景色を取得
        protected Color GetBackColor(int redValue, int greenValue, int blueValue)
        {
            Color backColor;
            // All three zero gives Color.Transparent rather than opaque black. Any other mix gives
            // an opaque color, and FromArgb throws if a component is outside 0–255.
            if (redValue == 0 && greenValue == 0 && blueValue == 0)
            {
                backColor = Color.Transparent;
            }
            else
            {
                backColor = Color.FromArgb(redValue, greenValue, blueValue);
            }

            return backColor;
        }

        // 背景色から前景色の取得
        protected Color GetForeColor(Color backColor)
        {
            // GetBrightness is (max+min)/2 over RGB and ignores alpha. Transparent is white with
            // zero alpha, so it gives 1.0 and black text; pure red 255,0,0 gives exactly 0.5,
            // which is not above 0.5, so white text.
            if (backColor.GetBrightness() > 0.5)
            {
                return Color.Black;
            }

            return Color.White;
        }

        // ILastError のメンバ

        public int LastError
        {
            get { return lastError; }
        }

        // ローカルエラーコード取得メソッド
        private int GetLastError(int errorCode)
        {
            // Local code 1 becomes 1 + 0x58000000 + 0x20000 = 0x58020001. Codes of 0x10000 or more
            // would carry into the upper fields.
            int fixErrorCode = errorCode + (22 << 26)
                                        + (2 << 16);
            return fixErrorCode;
        }

        // ローカルエラーコード取得メソッド
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
