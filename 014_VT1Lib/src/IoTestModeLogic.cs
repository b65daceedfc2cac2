using System;

using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// Switches the drive's I/O test mode on and off with the commands "IoTestModeOn" /
	/// "IoTestModeOff" (registered from the iotestmodelgcdata file).
	/// </summary>
	public class IoTestModeLogic : ILastError
	{
		public const string IOTESTMODEON = "IoTestModeOn";
		public const string IOTESTMODEOFF = "IoTestModeOff";

		protected IProtocolManager protMan;
		protected int lastError;

		public IoTestModeLogic(IProtocolManager protMan)
		{
			this.protMan = protMan;
		}

		public virtual bool OnIoTestMode()
		{
			lastError = protMan.Write(IOTESTMODEON);
			return lastError == 0;
		}

		public virtual bool OffIoTestMode()
		{
			lastError = protMan.Write(IOTESTMODEOFF);
			return lastError == 0;
		}

		public int LastError
		{
			get { return lastError; }
		}
	}
}
