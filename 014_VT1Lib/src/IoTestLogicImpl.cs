/*
 * Runs an I/O test as a pair of protocol commands. I/O test mode is switched on through the stored
 * IoTestModeLogic first. Then the first command is written, its response data is copied into the
 * second command's request, and the second command is written. A nonzero result from either write
 * stops the sequence and becomes lastError.
 */
using System.Collections;
using System.Windows.Forms;

using MEXE02CommonLib;

namespace VT1Lib
{
	public class IoTestLogicImpl: DoLogicBase, ISwapMessageCode
	{
		public IoTestLogicImpl(IProtocolManager protMan, string cmdKey1, string cmdKey2)
		{
			this.protMan = protMan;
			this.cmdKey1 = cmdKey1;
			this.cmdKey2 = cmdKey2;
		}

		#region プロパティ
		#endregion

		#region 関数
		/// <summary>
		/// An IoTestModeLogic is kept; any other logic is accepted and not stored, so the parser's
		/// completeness check always passes.
		/// </summary>
		public override bool AddLogic(string key, object o)
		{
			if (o is IoTestModeLogic)
				ioTestModeLgc = (IoTestModeLogic)o;
			return true;
		}

		public override bool CheckSetLogic()
		{
			return true;
		}
		public virtual bool AddSwapMessageCode(int orgCode, int newCode)
		{
			// A repeated original code is refused with 801, and the first mapping stays.
			if (swapMessageCodeTbl.ContainsKey(orgCode))
			{
				SetLastError(801);
				return false;
			}
			this.swapMessageCodeTbl.Add(orgCode, newCode);
			return true;
		}


		public override bool DoLogic()
		{
			// The driver's I/O test mode goes on first.
			if (!ioTestModeLgc.OnIoTestMode())
			{
				this.lastError = ioTestModeLgc.LastError;
				return false;
			}
			bool rtnb = WriteCmd(cmdKey1);
			if (rtnb)
			{
				// The second request is built from the first command's response, so the two writes
				// must keep this order.
				ICommandData dt = protMan.GetCommandData(cmdKey1);
				ICommandData pw = protMan.GetCommandData(cmdKey2);
				//設定引数セット
				pw.CmdData = dt.ResData;
				rtnb = WriteCmd(cmdKey2);
			}
			return rtnb;
		}

		protected virtual bool WriteCmd(string cmdKey)
		{
			// lastError is reset on each write, so after a successful second write it holds 0.
			this.lastError = 0;
			int cmdResult = protMan.Write(cmdKey);
			if (cmdResult != 0)
			{
				this.lastError = cmdResult;
				return false;
			}
			return true;
		}

		private int GetLastError(int errorCode)
		{
			// Code 801 becomes 801 + 0x18000000 + 0x2360000 = 0x1A360321.
			return (errorCode + 0x18000000 + 0x2360000);
		}
		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
		#endregion


		#region フィールド
		protected string					cmdKey1;
		protected string					cmdKey2;
		protected IProtocolManager			protMan;
		protected IoTestModeLogic			ioTestModeLgc;

		protected Hashtable swapMessageCodeTbl = new Hashtable();
		#endregion
	}
}
