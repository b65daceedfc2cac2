/*
 * Extends Data with a bank byte that FullAddress combines with the base command's gid into a
 * single address.
 */
using MEXE02CommonLib;

namespace VTCommonLib
{
	/// <summary>
	/// コマンドを格納するクラス Ver2
	/// </summary>
	public class Data2 : Data
	{
		protected int lastError = 0;
		protected byte bank;

		public Data2(ICommandProtocolFormatter pf,byte cmdHeader,byte cmd,byte opt,byte resHeader) : base(pf,cmdHeader,cmd,opt,resHeader)
		{
		}

		// Bank
		public virtual byte Bank
		{
			get
			{
				return bank;
			}
			set
			{
				bank = value;
			}
		}

		public virtual int FullAddress
		{
			get
			{
				// Bank fills bits 16 and up, and gid is added below it; for example, bank 1 and
				// gid 0x2345 give (1 << 16) + 0x2345 = 0x12345.
				return (this.bank << 16) + base.uCmd.gid;
			}
			set
			{
				// The low 16 bits become gid and bits 16 to 23 become bank; any higher bits are
				// dropped by the casts.
				base.uCmd.gid = (short)value;
				this.bank = (byte)(value >> 16);
			}
		}

		// エラーコード取得
		// errorCode[in]:エラーコード
		// 戻り値       :エラーコード
		private int GetLastError(int errorCode)
		{
			return (errorCode + 0x14000000 + 0x003B0000);
		}

		// エラーコードセット
		// errorCode[in]:エラーコード
		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}

	}
}
