/*
 * A variant of the system check that takes only the pid from the response and fixes the sid at
 * zero. The header comparison, the group check and the mode-list search then run exactly as in the
 * base class, writing the same protected fields. Results therefore differ from the base class only
 * through that pid source and the zero sid.
 */
using System.Collections;
using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// システム認識ロジッククラスのインターフェースです。
	/// </summary>
	/// <remarks>
	/// システム認識操作を行います。
	/// </remarks>
	public class CheckSystemLogic2 : CheckSystemLogic
	{
		/// <summary>
		/// コンストラクタです。
		/// </summary>
		public CheckSystemLogic2(IDocument doc,IProtocolManager protocolMan) : base(doc,protocolMan)
		{ 
		}


		/// <summary>
		/// パラメータで渡される文書オブジェクトの中のシステム情報のチェックを行う機能を追加します。
		/// </summary>
		/// <param name="isSeriesCheck">パラメータで渡される系列と接続系列が一致している時true、一致しない時false</param>
		/// <param name="isSystemCheck">パラメータで渡されるシステムと接続システムが一致している時true、一致しない時false、
		/// 系列情報が無い場合にシステムが一致していない場合はtrue（パラメータで渡される系列のシステムチェックを行わない。）
		/// </param>
		/// <returns>操作の成否</returns>
		public override bool CheckSystem(out bool isSeriesCheck,out bool isSystemCheck)
		{
			isSeriesCheck = true;
			isSystemCheck = true;

			lastError = protMan.Write(SERIESDISCRIMINATEGETIDS);
			ICommandData cmdData = protMan.GetCommandData(SERIESDISCRIMINATEGETIDS);
			// The pid is read from ResData01, the word the base class treats as the sid, and is
			// cut to 16 bits.
			this.chkSysPid = (ushort)cmdData.ResData01;
			// Because the sid is fixed at 0, a header with a nonzero sid always mismatches and
			// goes on to the group check.
			this.chkSysSid = 0;

			if(this.lastError != 0)
			{
				isSeriesCheck = false;
				isSystemCheck = false;
				return false;
			}

			HeaderItem headerItem = doc.Header;
			if(headerItem.Pid != chkSysPid || headerItem.Sid != chkSysSid)
			{
				//対象機器の取得
				SystemItem sysItem = doc.Series.GetSystem(headerItem.Pid, headerItem.Sid);
				if(sysItem.CheckGroupId(chkSysPid, chkSysSid))
				{
					//VIから
					this.chkSysPid = sysItem.Pid;
					this.chkSysSid = sysItem.Sid;
					// On a group match the header's sid replaces the zero, so GetSystem can then
					// return a nonzero sid.
					return true;
				}
				isSystemCheck = false;
				isSeriesCheck = false;
				if(doc.ModeList != null)
				{
					//モードリストの中に接続システムと一致するものがあれば系列一致とする
					foreach(Hashtable item in doc.ModeList)
					{
						// Only mode entries whose "sid" is 0 can match here, since chkSysSid is 0
						// unless the group check replaced it.
						if((uint)item["pid"] == chkSysPid && (uint)item["sid"] == chkSysSid)
						{
							isSeriesCheck = true;
						}
					}
				}
			}
			return true;
		}

		//指定したエトラエラーコードより、ライブラリ専用のエラーコードを生成する。
		private int GetLastError(int errorCode)
		{
			int myLibId = 0x116;
			// 0x116 is wider than one byte, so the sum carries into the top byte. For example, 290
			// gives 0x18000000 + 0x01160000 + 0x122 = 0x19160122.
			return errorCode + (0x18<<24) + (myLibId << 16);
		}

		//指定したエトラエラーコードを、各ライブラリ専用のエラーNOの範囲に変換し、最終エラーNOとしてセットする
		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
