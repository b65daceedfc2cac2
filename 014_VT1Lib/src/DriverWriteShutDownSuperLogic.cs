/// <summary>VAコード(バージョン) 1.0.4</summary>
using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// ドライバ書込みシャットダウンスーパーロジッククラス
	/// </summary>
	public class DriverWriteShutDownSuperLogic: DriverWriteSuperLogic
	{
		public DriverWriteShutDownSuperLogic(IProtocolManager protMan):base(protMan)
		{
		}

		#region パブリック関数
		/// <summary>
		/// ドライバを書き込む
		/// </summary>
		public override bool WriteDriver() 
		{
			lastError = 0;

			//駆動止め
			bool r = driveManLgc.ProhibitionDrive();
			// Unlike the base class, a failed drive stop ends the write only when CheckPortError
			// reports a port error; any other failure still goes on to WriteDriverCore.
			if(!r&&protMan.CheckPortError(driveManLgc.LastError)) 
			{//ポートエラーの場合
				lastError =driveManLgc.LastError;
			}
			else
			{
				r=WriteDriverCore();
			}

			//エラーコードの差替えを行う
			if(r==false)
			{
				// Only the low 16 bits are looked up; a replacement is rebuilt with this class's
				// prefix, so a mapping to 100 (0x64) gives 0x19350064.
				int orgCode=lastError & 0xFFFF;
				if(swapMessageCodeTbl.ContainsKey(orgCode)) 
				{
					SetLastError( (int)swapMessageCodeTbl[orgCode]);
				}
			}
			return r;
		}
		#endregion
		private int GetLastError(int errorCode)
		{
			// 0x18000000 + 0x1350000 = 0x19350000 is added, so 100 becomes 0x19350064.
			return errorCode + 0x18000000 + 0x1350000;
		}
		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
