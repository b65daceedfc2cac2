/*
 * Shows a monitor word as hexadecimal unless a format is already set, by filling in a default
 * before handing the value to WordMonitorViewLogicImpl.
 */
using System;
using MEXE02CommonLib;
using VTCommonLib;

namespace VT1Lib
{
	/// <summary>
	/// モニタの表示処理を実装する
	/// </summary>
	internal class WordMonitorViewLogic2Impl : WordMonitorViewLogicImpl
	{		
        /// <summary>
        /// 構築
        /// </summary>
        /// <param name="cmdKey">コマンドキー</param>
        /// <param name="wordNo">ワード番号(0〜1)</param>
        /// <param name="dataMan">コマンドデータ管理</param>
        public WordMonitorViewLogic2Impl(string cmdKey, int wordNo, CmdDataManagerImpl dataMan) : base(cmdKey, wordNo, dataMan)
        {
        }

		override protected string ConvertToViewData(int val)
		{
			//16進数
			if (format.Equals(""))
			{
				// The default is stored in format, so later calls keep it; "X4" is the .NET format
				// for uppercase hex padded to at least four digits.
				format = "X4";
			}
            return base.ConvertToViewData(val);
		}

		private int GetLastError(int errorCode)
		{
			return errorCode + VT1LibOffset.VT1_ERROR_OFFSET + 16711680;
		}
		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
