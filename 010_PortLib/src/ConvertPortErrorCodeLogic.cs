/*
 * Turns a port error name into its PORT_ERROR enum value as an int. When Enum.Parse rejects the
 * text it returns -1 and sets LastError; after a successful conversion LastError is 0.
 */
using System;
using MEXE02CommonLib;

namespace PortLib
{
	/// <summary>
	/// PORTエラーコードキー変換ロジッククラス
	/// </summary>
	public class ConvertPortErrorCodeLogic : IConvertLogic, ILastError
	{
		private int lastError;

		/// <summary>
		/// PortErrorCodeLogic
		/// </summary>
		public ConvertPortErrorCodeLogic()
		{
		}

		#region IConvertLogicメンバ
		public int ConvertCodeData(string codeStr)
		{
			try{
				lastError = 0;
				return (int)(PORT_ERROR)Enum.Parse(typeof(PORT_ERROR), codeStr);
			}
			catch{
				SetLastError(864);
				return -1;
			}
		}

		#endregion

		#region ILastError メンバ

		public int LastError
		{
			get { return lastError; }
		}

		private int GetLastError( int errorCode )
		{
			// Example: local code 864 becomes 864 + 201326592 + 524288 = 201851744.
			return errorCode + 201326592 + 524288;
		}
		private void SetLastError( int errorCode )
		{
			lastError = GetLastError(errorCode);
		}
		#endregion
	}
}
