/*
 * Converts an error name string into its VTCOMMON_ERROR numeric value for IConvertLogic callers. A
 * failure is reported as -1 plus a LastError code, and each call clears LastError before it tries
 * the conversion.
 */
using System;
using MEXE02CommonLib;

namespace VTCommonLib
{
	/////////////////////////////////////////////////////////////////////////
	/// <summary>
	/// エラーコードを数値化するクラス
	/// </summary>
	/////////////////////////////////////////////////////////////////////////
	public class ConvertVtcommonErrorCodeLogic : IConvertLogic,ILastError
	{
		private int lastError = 0;

		/////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/////////////////////////////////////////////////////////////////////////
		public ConvertVtcommonErrorCodeLogic()
		{
		}

		/////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// コードの数値化呼び出し
		/// </summary>
		/// <param name="codeStr">コード文字列</param>
		/// <returns>数値化したコード</returns>
		/////////////////////////////////////////////////////////////////////////
		public int ConvertCodeData(string codeStr)
		{
			try
			{
				lastError = 0;
				// Enum.Parse matches member names case-sensitively and also accepts a numeric
				// string or a comma-separated list of names; null or an unknown name throws and
				// ends in the catch.
				return (int)System.Enum.Parse(typeof(VTCOMMON_ERROR),codeStr);
			}
			catch
			{
				// Any failure stores 0x360 + 0x14000000 + 0x00160000 = 0x14160360 in lastError and
				// returns -1.
				SetLastError(0x00000360);
				return -1;
			}
		}

		/////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// 最終エラーコード取得
		/// </summary>
		/////////////////////////////////////////////////////////////////////////
		public int LastError
		{
			get
			{
				// Reads 0 after a successful ConvertCodeData, since that method resets it before
				// parsing.
				return lastError;
			}
		}
		
		/////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// 最終エラーコード取得
		/// </summary>
		/// <param name="errorCode">エラーコード</param>
		/// <returns>エラーコード</returns>
		/////////////////////////////////////////////////////////////////////////
		private int GetLastError(int errorCode)
		{
			return (errorCode + 0x14000000 + 0x00160000);
		}


		/////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// 最終エラーコードセット
		/// </summary>
		/// <param name="errorCode">エラーコード</param>
		/////////////////////////////////////////////////////////////////////////
		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
