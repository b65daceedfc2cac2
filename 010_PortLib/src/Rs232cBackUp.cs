/*
 * Saves a port's communication state (DCB) and timeouts through kernel32 so they can be written
 * back later. BkupComm reads both from the handle into fields and records separately whether each
 * read succeeded. RestorComm then reapplies only the parts that were saved, so it must follow a
 * BkupComm on the same handle.
 */
using System.Runtime.InteropServices;
using MEXE02CommonLib;


namespace PortLib
{
	public class Rs232cBackUp:ILastError
    {
        protected	int		lastError;

        #region Windows API

		[ DllImport( "kernel32.dll" ) ]
		private	static	extern	int		GetCommState(int hCommDev, ref DCB lpDCB);
		[ DllImport( "kernel32.dll" ) ]
		private	static	extern	int		GetCommTimeouts(int hFile, ref COMMTIMEOUTS lpCommTimeouts);
		[ DllImport( "kernel32.dll" ) ]
		private	static	extern	int		SetCommState(int hCommDev, ref DCB lpDCB);
		[ DllImport( "kernel32.dll" ) ]
		private	static	extern	int		SetCommTimeouts(int hFile, ref COMMTIMEOUTS lpCommTimeouts);
        #endregion

        private		DCB				defDcb;
		private		COMMTIMEOUTS	defCommTimeouts;
		private		bool			isCommStateBk;
		private		bool			isCommTimeoutsBk;

		public		Rs232cBackUp()
		{
		}

		public int LastError
		{
			get{ return (lastError);}
		}
		
		public void BkupComm(int mhRS)
		{
			// A zero return from either API marks that part as not saved; a later success
			// overwrites the saved copy.
			if(GetCommState(mhRS,ref defDcb) == 0)
			{
                isCommStateBk = false;
			}
			else
			{
				isCommStateBk = true;
			}
			if(GetCommTimeouts(mhRS,ref defCommTimeouts) == 0)
			{
				isCommTimeoutsBk = false;
			}
			else
			{
				isCommTimeoutsBk = true;
			}
		}

		public void RestorComm(int mhRS)
		{
			// Before any BkupComm, both flags are false, so this call changes nothing.
			if(isCommStateBk == true)
			{
				SetCommState(mhRS,ref defDcb);
			}
			if(isCommTimeoutsBk == true)
			{
				SetCommTimeouts(mhRS,ref defCommTimeouts);
			}
		}

		// エラーコードを計算する関数
		private int GetLastError(int errorCode) // エラー値の構築
		{
			// Uses the same composition as the other classes, with the class offset 0x50000.
			return(errorCode + (int)LibraryCode.PORTLIB_DLL + (int)ClassCode.RS232CBACKUP );
		}
		// SetLastError()でlastErrorにエラーコードをセットする
		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
