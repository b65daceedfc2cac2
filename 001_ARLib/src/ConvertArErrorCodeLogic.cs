using System;
using MEXE02CommonLib;
namespace ARLib
{
	/// <summary>
	/// 表示層（ユーザーインタフェース層）から変換したいIDを引数に呼ばれます。
    /// 失敗するか例外が発行された時は、LastErrorにエラーコードを設定して、
    /// -1を返却します。成功するとLastErrorを0に設定して、返却したいIDを返却します。
	/// </summary>
    public class ConvertArErrorCodeLogic : IConvertLogic, ILastError
    {
		private int lastError;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public ConvertArErrorCodeLogic() {
		}

		#region IConvertLogic メンバー
		/// <summary>
		/// 変換コードからIntIDを返却します。
		/// </summary>
		/// <param name="codeStr">変換を行うコード</param>
		/// <returns>変換を行った結果のID</returns>
		public int ConvertCodeData(string codeStr) {
			// Null, empty, or unknown names all throw inside the try and end in the catch.
			try {
				lastError = 0;
                // Enum.Parse is case-sensitive and also accepts numeric strings, even ones that
                // match no defined AR_ERROR member.
                return (int)(AR_ERROR)Enum.Parse(typeof(AR_ERROR), codeStr);
			} catch  {
				// Records 864 + 536870912 + 851968 = 537723744.
				SetLastError(864);
				return -1;
			}
		}
		#endregion

		#region ILastError メンバー

		/// <summary>
		/// データソース固有のエラーコードを返却します。
		/// </summary>
		public int LastError {
			get {
				return lastError;
			}
		}

		#endregion 

		/// <summary>
		/// VT1.x方式のエラーコードからVT2.x方式のエラーコードへ変更します。
		/// </summary>
		/// <param name="errorCode">VT1.x方式のエラーコード</param>
		/// <returns>VT2.x方式のエラーコード</returns>
		private int GetLastError(int errorCode)  {
			// Adds a fixed offset, so 864 becomes 537723744.
			return errorCode + 536870912 + 851968;
		}
		/// <summary>
		/// VT1.x方式のエラーコードからVT2.x方式のエラーコードへ変更します。
		/// </summary>
		/// <param name="errorCode">VT1.x方式のエラーコード</param>
		private void SetLastError(int errorCode) {
			lastError = GetLastError(errorCode);
		}
    }
}
