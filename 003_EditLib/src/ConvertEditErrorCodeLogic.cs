using System;
using MEXE02CommonLib;

/// @file
/// @brief 編集関連のエラーコードに対する変換処理の関連ファイルです。

namespace EditLib
{
	/// @brief 編集関連のエラーコードに対する変換処理の管理を行います。
	public class ConvertEditErrorCodeLogic : IConvertLogic,
											 ILastError
	{
		//==============================
		// フィールド
		//==============================
		/// @brief エラーコード
		private int lastError;

		//==============================
		// メソッド
		//==============================
		/// @brief コンストラクタです。
		public ConvertEditErrorCodeLogic()
		{
		}

		/// @copydoc IConvertLogic::ConvertCodeData()
		public int ConvertCodeData(string codeStr)
		{
			try
			{
				lastError = 0;
				// The name must match an EDIT_ERROR member exactly; letter case must also match,
				// since this Enum.Parse overload is case-sensitive.
				return (int)(EDIT_ERROR)Enum.Parse(typeof(EDIT_ERROR), codeStr);
			}
			catch
			{
				SetLastError((int)EDIT_ERROR.CONVERT_COLEA_ERROR_LOGIC_ERROR);
				// -1 marks failure, and lastError then holds the conversion error code.
				return -1; // コンバート失敗
			}
		}

		/// @copydoc ILastError::LastError()
		public int LastError
		{
			get { return lastError; }
		}

		//==============================
		// エラー関連
		//==============================
		/// @brief 共通機能内でのエラーコード返却処理です。
		/// @param[in] errorCode エラーコード
		/// @return エラーコード
		private int GetLastError(int errorCode)
		{
			// The offset is 0x8000000 plus 0x130000 for Common.
			return errorCode + 134217728  // EditLib
							+ 1245184;   // Common
		}
		/// @brief 共通機能内でのエラーコードのセット処理です。
		/// @param[in] errorCode エラーコード
		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}


	}
}
