using System;
using System.Diagnostics;
using System.Threading;

using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// Login that retries: a failed login is tried again every waitTime ms until maxWaitTime ms
	/// have passed (a drive that has just started may not answer yet).
	/// </summary>
	public class LoginLogoutLogic4 : LoginLogoutLogic3
	{
		protected int waitTime;
		protected int maxWaitTime;

		public LoginLogoutLogic4(IProtocolManager protMan, int waitTime, int maxWaitTime)
			: base(protMan)
		{
			this.waitTime = waitTime;
			this.maxWaitTime = maxWaitTime;
		}

		public override bool Login(CommandRequestResponseHandler ch)
		{
			Stopwatch watch = Stopwatch.StartNew();
			while (!base.Login(ch))
			{
				if (protMan.CheckPortError(lastError) || watch.ElapsedMilliseconds + waitTime > maxWaitTime)
				{
					return false;
				}
				Thread.Sleep(waitTime);
			}
			return true;
		}
	}
}
