/*
 * Shows one byte of an axis as text. Update reads the value from a CmdDataManagerExImpl and
 * ConvertToViewData formats it by base, format string, decimal places and maximum length. The
 * inherited ChangeValueString may then remap the text before it is written to the control.
 * Formatting errors are caught and reported only through lastError, which Update checks.
 */
using System;
using System.Windows.Forms;
using System.Globalization;
using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// バイトモニタの制御ロジック(軸指定可能)
	/// <remarks>ビット指定から、バイト指定使用に処理を変更</remarks>
	/// </summary>
    public class ByteMonitorViewLogicExImpl : MonitorViewLogicExImpl
    {

        public ByteMonitorViewLogicExImpl(string cmdKey, int axis, int indexNo, CmdDataManagerExImpl dataMan)
            : base(cmdKey, axis, indexNo, dataMan)
		{
		}
		/// <param name="val"></param>
		/// <returns></returns>
        protected override string ConvertToViewData(int val)
		{
			string		viewData 		= "";
			string		buf				= "";

			try
			{
				if( toBase == 10 )
				{
					if( format.Equals( "" ) )
					{
						// An empty format becomes fixed-point with decimalPlaces digits and is
						// stored back, so later calls reuse it; for example, decimalPlaces 2 gives
						// "F2".
						format = "F" + decimalPlaces.ToString();
					}
					// Hex and integer formats only apply to integral types, so the byte is
					// formatted unscaled and the decimal point is inserted by hand. For example,
					// format "D", val 5 and decimalPlaces 2 turn "5" into "005" and then "0.05",
					// using the current culture's separator. In the default unchecked context,
					// (byte) keeps only the low 8 bits.
					if( format.Contains( "x" ) || format.Contains( "X" ) ||
						format.Contains( "d" ) || format.Contains( "D" ) )
					{
						buf = ((byte)val).ToString( format );

						if( decimalPlaces != 0 )
						{
							if( ( buf.Length - decimalPlaces ) <= 0 )
							{
								buf = buf.PadLeft( decimalPlaces + 1, '0' );
							}
							buf = buf.Insert( buf.Length - decimalPlaces, CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator );
						}
					}
					else
					{
						// Other formats scale the value instead; for example, val 1234 with
						// decimalPlaces 2 and format "F2" gives 12.34.
						buf = ( val / Math.Pow( 10, decimalPlaces ) ).ToString( format );
					}
				}
				else
				{
					// Convert.ToString accepts only bases 2, 8, 10 and 16; any other base throws,
					// and the exception is caught below. For example, base 16 and val 10 give "A".
					buf = Convert.ToString( (byte)val, toBase ).ToUpper();

					if( maxLength != 0 )
					{
						// Pads with zeros to maxLength; for example, val 10 in base 16 with
						// maxLength 2 gives "0A".
						buf = Convert.ToString( (byte)val, toBase ).PadLeft( maxLength, '0' ).ToUpper();
					}
					if( decimalPlaces != 0 )
					{
						if( ( buf.Length - decimalPlaces ) <= 0 )
						{
							buf = buf.PadLeft( decimalPlaces + 1, '0' );
						}
						buf = buf.Insert( buf.Length - decimalPlaces, CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator );
					}
				}
				// The unit text is appended after the number.
				viewData = buf + unit;
			}
			catch
			{
				// Any exception leaves the text empty and records local error 2562.
				SetLastError( 2562 );
			}

			return viewData;
		}
		#region IUpdateLogic メンバ

		/// <summary>
		/// ビューの更新をする
		/// </summary>
		/// <param name="ctrl">更新するコントロール</param>
		public override bool Update(object ctrl)
		{
            lastError = 0;
            // The cast needs dataMan to be a CmdDataManagerExImpl, and the read is judged by the
            // manager's LastError.
            int ActualData = ((CmdDataManagerExImpl)dataMan).GetByte(cmdKey, axis, indexNo);
            if (dataMan.LastError != 0)
            {
                lastError = dataMan.LastError;
                return false;
            }
            string text = ChangeValueString(ConvertToViewData(ActualData));
            // ConvertToViewData signals failure only through lastError, so the control keeps its
            // old text when formatting fails.
            if (lastError != 0)
            {
                return false;
            }

            ((Control)ctrl).Text = text;
            return true;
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
			// Moves a local code into this class's range; for example, 2562 becomes 2562 +
			// 402653184 + 22544384.
			return( errorCode + 402653184 + 22544384 );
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
