using System;
using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// バイト数値表示のビューロジック
	/// </summary>
	internal class ByteMonitorViewLogic2Impl : ByteMonitorViewLogicImpl
	{
        public ByteMonitorViewLogic2Impl(string cmdKey, int byteNo, CmdDataManagerImpl dataMan) : base( cmdKey, byteNo, dataMan )
		{
		}
		/// <summary>
		/// フォーマット指定がない場合は16進数で表示する
		/// </summary>
		/// <param name="val"></param>
		/// <returns></returns>
		protected override string ConvertToViewData( int val )
		{
			// An empty format becomes two-digit hex, for example 10 becomes "0A". The assignment
			// persists for later calls.
			if( format.Equals( "" ) )
			{
				format = "X2";
			}

			return base.ConvertToViewData( val );
		}

		#region エラーコードの取得、設定
		/// <summary>
		/// エラーコードの取得
		/// </summary>
		/// <param name="errorCode"></param>
		/// <returns></returns>
		private int GetLastError( int errorCode )
		{
			return( errorCode + 402653184 + 16777216 );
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
