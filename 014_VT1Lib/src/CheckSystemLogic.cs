/*
 * Identifies the connected system by writing the SeriesDiscriminateGetIds command and reading two
 * ids from its response, then compares them with the pid and sid in the document header. A
 * mismatch is settled first by the header system's group check, which adopts the header ids.
 * Failing that, the document's mode list is searched, and a match there can set only the series
 * flag back to true. GetSystem reports the ids kept by the latest CheckSystem call, and both are
 * zero before any call.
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
	public class CheckSystemLogic : ILastError, ICheckSystemLogic
	{
		protected int lastError;
		protected uint chkSysPid;
		protected uint chkSysSid;
		protected IDocument doc;
		protected IProtocolManager protMan;
		protected const string SERIESDISCRIMINATEGETIDS = "SeriesDiscriminateGetIds";

		
		/// <summary>
		/// コンストラクタです。
		/// </summary>
		public CheckSystemLogic(IDocument doc,IProtocolManager protocolMan)
		{ 
			this.doc = doc;
			this.protMan  = protocolMan;
		}


		/// <summary>
		/// パラメータで渡される文書オブジェクトの中のシステム情報のチェックを行う機能を追加します。
		/// </summary>
		/// <param name="isSeriesCheck">パラメータで渡される系列と接続系列が一致している時true、一致しない時false</param>
		/// <param name="isSystemCheck">パラメータで渡されるシステムと接続システムが一致している時true、一致しない時false、
		/// 系列情報が無い場合にシステムが一致していない場合はtrue（パラメータで渡される系列のシステムチェックを行わない。）
		/// </param>
		/// <returns>操作の成否</returns>
		public virtual bool CheckSystem(out bool isSeriesCheck,out bool isSystemCheck)
		{
			isSeriesCheck = true;
			isSystemCheck = true;

			// Write returns zero on success. Any nonzero value is kept as the last error, and the
			// check below then makes both flags false.
			lastError = protMan.Write(SERIESDISCRIMINATEGETIDS);
			ICommandData cmdData = protMan.GetCommandData(SERIESDISCRIMINATEGETIDS);
			// ResData01 supplies the sid and ResData23 the pid. Each is cut to 16 bits before
			// widening to uint, so a word of 0x12345 becomes 0x2345.
			this.chkSysSid = (ushort)cmdData.ResData01;
			this.chkSysPid = (ushort)cmdData.ResData23;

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
				// When the header system's group accepts the connected ids, the header's own pid
				// and sid replace them. GetSystem then reports the document's system, and both
				// flags stay true.
				if(sysItem.CheckGroupId(chkSysPid, chkSysSid))
				{
					//VIから
					this.chkSysPid = sysItem.Pid;
					this.chkSysSid = sysItem.Sid;
					return true;
				}
				isSystemCheck = false;
				isSeriesCheck = false;
				// Without a mode list both flags stay false, but the method still returns true. A
				// false return comes only from the write error above.
				if(doc.ModeList != null)
				{
					//モードリストの中に接続システムと一致するものがあれば系列一致とする
					foreach(Hashtable item in doc.ModeList)
					{
						// Entries must hold uint values under "pid" and "sid", or the unboxing
						// cast throws. Once a match sets the flag, later entries never clear it.
						if((uint)item["pid"] == chkSysPid && (uint)item["sid"] == chkSysSid)
						{
							isSeriesCheck = true;
						}
					}
				}
			}
			return true;
		}

		/// <summary>
		/// 認識したシステム情報を返します。
		/// </summary>
		/// <returns></returns>
		public virtual SystemItem GetSystem()
		{
			// Only pid and sid carry values. Every other constructor argument is an empty string
			// or null.
			return new SystemItem("", "" , this.chkSysPid, this.chkSysSid, "", "", "", null);
		}
		
		/// <summary>
		/// 操作時に発生した異常の情報を返します。
		/// </summary>
		public int LastError
		{
			get{return lastError;}
		}

		//指定したエトラエラーコードより、ライブラリ専用のエラーコードを生成する。
		private int GetLastError(int errorCode)
		{
			int myLibId = 0x0D;
			// 0x18 fills the top byte and the library id the next one, so errorCode 5 gives
			// 0x180D0005.
			return errorCode + (0x18<<24) + (myLibId << 16);
		}

		//指定したエトラエラーコードを、各ライブラリ専用のエラーNOの範囲に変換し、最終エラーNOとしてセットする
		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
