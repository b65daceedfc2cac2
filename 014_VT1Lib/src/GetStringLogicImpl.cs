using System;
using System.Collections.Generic;
using System.Text;

using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// Reads a string from the drive: each command (generalcommand2, in order) answers four bytes
	/// of it; the bytes are decoded with the configured encoding (default UTF-16) and NULs dropped.
	/// </summary>
	public class GetStringLogicImpl : ILastError
	{
		protected IProtocolManager protMan;
		protected List<string> cmdKeyList = new List<string>();
		protected Encoding encoding = Encoding.GetEncoding("utf-16");
		protected int lastError;

		public GetStringLogicImpl(IProtocolManager protMan)
		{
			this.protMan = protMan;
		}

		public virtual bool AddCommandKey(string commandKey)
		{
			if (cmdKeyList.Contains(commandKey))
			{
				SetLastError(834);
				return false;
			}
			cmdKeyList.Add(commandKey);
			return true;
		}

		public virtual bool SetEncoding(string encodingCode)
		{
			try
			{
				encoding = Encoding.GetEncoding(encodingCode);
				return true;
			}
			catch
			{
				SetLastError(290);
				return false;
			}
		}

		/// <summary>The string read from the drive, or null on a communication error (LastError).</summary>
		public virtual string GetString()
		{
			lastError = 0;
			byte[] bytes = new byte[cmdKeyList.Count * 4];
			for (int i = 0; i < cmdKeyList.Count; i++)
			{
				lastError = protMan.Write(cmdKeyList[i]);
				if (lastError != 0)
				{
					return null;
				}
				int data = protMan.GetCommandData(cmdKeyList[i]).ResData;
				Array.Copy(BitConverter.GetBytes(data), 0, bytes, i * 4, 4);
			}
			return encoding.GetString(bytes).Replace("\0", "");
		}

		public int LastError
		{
			get { return lastError; }
		}

		private void SetLastError(int errorCode)
		{
			lastError = errorCode + 0x18000000 + 0x04560000;
		}
	}
}
