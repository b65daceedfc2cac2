/*
 * Set logic that writes one bit for the command key: a view value equal to the SignalOn colour's
 * text writes the inverted active level, and any other value writes the active level.
 */
using System.Drawing;
using System.Windows.Forms;
using System;
using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// ビット数値入力（テスト部分用）表示ロジック
	/// </summary>
	public class BitDigitalTestViewLogicImpl : BitDigitalViewLogicImpl, ISetLogic, ILastError
	{
        public BitDigitalTestViewLogicImpl(string cmdKey, int activeLevel, int bitNo)
            : base(cmdKey, activeLevel, bitNo)
		{
		}
        #region ISetLogic メンバ

        public bool SetValue(string viewData)
        {
            int bitData = -1;
            lastError = 0;

            ColorManager colMan = ColorManager.GetInstance();

            // Colours are compared as Color.ToString() text, so viewData must match that text
            // exactly, for example "Color [Red]" for a named colour.
            Color signalOnColor = colMan.GetProperty("SignalOn");
            String signalOn = signalOnColor.ToString();
            Color signalOffColor = colMan.GetProperty("SignalOff");
            String signalOff = signalOffColor.ToString();

            if (viewData == signalOn)
            {
                // With activeLevel 1, a SignalOn value writes 0 and any other value writes 1; with
                // activeLevel 0, it is the reverse.
                bitData = (activeLevel ^ 1);
            }
            else
            {
                bitData = activeLevel;
            }

            bool bRet = dataMan.SetBit(cmdKey, bitNo, bitData);
            if (!bRet)
            {
                // On failure, the data manager's error is copied.
                lastError = dataMan.LastError;
            }

            return bRet;
        }


        #endregion


		#region エラーコードの取得、設定
		/// <summary>
		/// エラーコードの取得
		/// </summary>
		/// <param name="errorCode"></param>
		/// <returns></returns>
		private int GetLastError( int errorCode )
		{
			return( errorCode + 402653184 + 655360 );
		}
	
		/// <summary>
		/// エラーコード設定
		/// </summary>
		/// <param name="errorCode"></param>
		private void SetLastError( int errorCode )
		{
			this.lastError = GetLastError( errorCode );
		}
		#endregion
	}
}
