using System;

using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// Turns the drive's remote mode on and off with the commands "RemoteModeOn" / "RemoteModeOff"
	/// (registered from the remotemodelgcdata file).
	/// </summary>
	public class RemoteModeLogic : ILastError
	{
		public const string REMOTEMODEON = "RemoteModeOn";
		public const string REMOTEMODEOFF = "RemoteModeOff";

		protected IProtocolManager protMan;
		protected int lastError;

		public RemoteModeLogic(IProtocolManager protMan)
		{
			this.protMan = protMan;
		}

		public virtual bool OnRemoteMode()
		{
			return WriteCommand(REMOTEMODEON);
		}

		public virtual bool OffRemoteMode()
		{
			return WriteCommand(REMOTEMODEOFF);
		}

		protected bool WriteCommand(string key)
		{
			lastError = protMan.Write(key);
			return lastError == 0;
		}

		public int LastError
		{
			get { return lastError; }
		}
	}
}
