/*
 * Shows one bit of a command's data as a digital status. Update reads the bit through the
 * inherited data manager, converts it with the inherited ConvertToDigitalData and hands the result
 * to UpdateControl.
 */
using System.Diagnostics;
using System.Windows.Forms;
using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	///  ビット数値表示のビューロジック
	///  <remarks> ステータス管理用テーブルを追加したもの</remarks>
	/// </summary>
	public class BitDigitalViewLogicImpl : DigitalViewLogicImpl
	{
		protected readonly int bitNo;

        public BitDigitalViewLogicImpl(string cmdKey, int activeLevel, int bitNo) : base(cmdKey, activeLevel)
		{
            this.bitNo = bitNo; 
        }
		/// <summary>
		/// テスト情報の挿入
		/// </summary>
		/// <param name="ctrl"></param>
		[Conditional( "TEST" )]
		protected void SetTestInfo( Control ctrl )
		{
		}
        #region IUpdateLogic メンバ

        /// <summary>
        /// ビューの更新をする
        /// </summary>
        /// <param name="ctrl">更新するコントロール</param>
        public override bool Update(object ctrl)
        {
            // Reset on each call so that an error from an earlier refresh is not reported for a
            // successful one.
            lastError = 0;
            int ActualBit = dataMan.GetBit(cmdKey,bitNo);
            // GetBit signals failure only through LastError, so it is checked before the value is
            // used.
            if (dataMan.LastError != 0)
            {
                lastError = dataMan.LastError;
                return false;
            }
            DigitalStatus ActualData = ConvertToDigitalData(ActualBit);

            // 更新処理
            UpdateControl(ActualData, ctrl);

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
			// 402653184 is 0x18000000 and 720896 is 0xB0000, so code 1 becomes 0x180B0001.
			return( errorCode + 402653184 + 720896 );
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
