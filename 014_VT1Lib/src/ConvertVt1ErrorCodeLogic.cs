/*
 * Converts an error-code name to its number by parsing it as a member of the VT1_ERROR enum.
 */
using System;
using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// エラーコード名を数値に変換するクラスです。
	/// </summary>
	public class ConvertVt1ErrorCodeLogic : IConvertLogic, ILastError
	{
		private int lastError;

		public ConvertVt1ErrorCodeLogic()
		{
		}
		/// <summary>
		/// コード文字列を数値に変換します。
		/// </summary>
		/// <param name="codeStr">コード文字列</param>
		/// <returns>変換した値(異常時は-1)</returns>
		public int ConvertCodeData( string codeStr )
		{
			// lastError is cleared first, so a successful parse leaves it at 0. Enum.Parse also
			// accepts numeric text. It throws on null, empty or unknown names, and any exception
			// here gives -1 with code 864.
			try
			{
				lastError = 0;
				return (int)(VT1_ERROR)Enum.Parse( typeof( VT1_ERROR ), codeStr );
			}
			catch
			{
				this.SetLastError( 864 );
				return -1;
			}
		}
		/// <summary>
		/// 最終エラーを取得します。
		/// </summary>
		public int LastError
		{
			get
			{
				return lastError;
			}
		}
		private int GetLastError( int errorCode )
		{
			return errorCode + 402653184 + 12713984;
		}
		private void SetLastError( int errorCode )
		{
			lastError = GetLastError( errorCode );
		}
	}
}
