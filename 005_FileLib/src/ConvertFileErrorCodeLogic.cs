/*
 * Converts a FILE_ERROR member name into its integer value, and records an error code for this
 * class when the name does not parse.
 */
using System;
using MEXE02CommonLib;

namespace FileLib {
	/// <summary>
	/// IConvertFileErrorCodeLogicの実装クラス
	/// </summary>
	public class ConvertFileErrorCodeLogic : IConvertLogic,ILastError {
		private int lastError = 0;

		public ConvertFileErrorCodeLogic() {
		}
		public int ConvertCodeData(string codeStr) {
			try {
				// LastError is cleared first so that it describes only this call, and it stays 0
				// on success.
				lastError = 0;
				return (int)(FILE_ERROR)Enum.Parse(typeof(FILE_ERROR),codeStr);
			} catch {
				// A null, empty or unknown name throws and lands here; LastError becomes 864 +
				// 671088640 + 917504 and the caller receives -1.
				SetLastError(864);
				return -1;
			}
		}

		public  int LastError {
			get {
				return lastError;
			}
		}

		/// <summary>
		/// エラーコードを登録する
		/// </summary>
		/// <param name="errorCode"></param>
		private int GetLastError(int errorCode) {
			return errorCode  + 671088640 + 917504;
		}

		/// <summary>
		/// エラーコードを登録する
		/// </summary>
		/// <param name="errorCode"></param>
		private void SetLastError(int errorCode) {
			lastError = GetLastError(errorCode);
		}
	}
}
