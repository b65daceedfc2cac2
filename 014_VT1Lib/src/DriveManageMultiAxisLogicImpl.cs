/*
 * Sends drive-permit and drive-prohibit commands, axis by axis, through the protocol manager. Each
 * kind has its own list of command keys, filled through SetCommandKeyName. SendCommandCore pairs
 * each key by position with an entry of a target-axis flag list. It writes a key only when that
 * axis is flagged and the key is non-empty. The first nonzero write result stops the sequence and
 * stays in lastError. The overloads without arguments take their target flags from the axis bank
 * manager.
 */
using MEXE02CommonLib;
using System.Linq;
using System.Collections.Generic;

namespace VT1Lib
{
	public class DriveManageMultiAxisLogicImpl : DriveManageLogicV2Impl
	{	
		protected AxisBankInfoManagerImpl axisBankMan;

		/// <summary>
		/// Maps the names "PermitDrive" and "ProhibitDrive" to the same list objects as the two
		/// fields below, so keys appended through this table are the ones the send methods use.
		/// </summary>
		protected Dictionary<string, List<string>> commandKeyTable = new Dictionary<string, List<string>>();

		protected List<string> permitCmdKeyList = new List<string>();
		protected List<string> prohibitCmdKeyList = new List<string>();

		public DriveManageMultiAxisLogicImpl(IProtocolManager protMan, AxisBankInfoManagerImpl axisBankMan) : base(protMan)
		{
			this.axisBankMan = axisBankMan;
			commandKeyTable.Add("PermitDrive", permitCmdKeyList);
			commandKeyTable.Add("ProhibitDrive", prohibitCmdKeyList);
		}

		public override bool PermissionDrive()
		{
			// A null result means the bank manager could not supply targets, so its own error code
			// is passed on.
			List<bool> targetAxis = axisBankMan.GetTargetAxis();
			if(targetAxis == null)
			{
				lastError = axisBankMan.LastError;
				return false;
			}

			return SendCommandCore(targetAxis, permitCmdKeyList);
		}

		public virtual bool PermissionDrive(List<bool> targetAxis)
		{
			return SendCommandCore(targetAxis, permitCmdKeyList);
		}

		public override bool ProhibitionDrive()
		{
			List<bool> targetAxis = axisBankMan.GetTargetAxis();
			if(targetAxis == null)
			{
				lastError = axisBankMan.LastError;
				return false;
			}
			
			return SendCommandCore(targetAxis, prohibitCmdKeyList);
		}
		
		public virtual bool ProhibitionDrive(List<bool> targetAxis)
		{
			return SendCommandCore(targetAxis, prohibitCmdKeyList);
		}
		
		protected virtual bool SendCommandCore(List<bool> targetAxis, IEnumerable<string> cmdList)
		{
			// Index i is a key's position in cmdList and selects the flag at the same position.
			// For example, keys ["A","","C"] with flags [true,true,false] write only "A".
			// targetAxis needs at least as many entries as cmdList, or targetAxis[i] throws.
			foreach (string cmdKey in cmdList.Where((commandkey, i) => targetAxis[i] && !commandkey.Equals("")))
			{
				// A nonzero Write result ends the loop, so later keys are not sent, while keys
				// already written stay sent.
				lastError = protMan.Write(cmdKey);
				
				if(lastError != 0)
				{
					return false;
				}
			}
			
			// An empty key list, or one with no flagged axis, returns true without writing
			// anything.
			return true;
		}
		
		public virtual bool SetCommandKeyName(string key, IEnumerable<string> commandKeyList)
		{	
			try
			{
				// Keys are appended, so repeated calls for the same name add to the list. A name
				// other than the two table entries throws KeyNotFoundException, which maps to
				// error 834.
				commandKeyTable[key].AddRange(commandKeyList);
			}
			catch
			{
				SetLastError(834);
				return false;
			}
			
			return true;
		}
		
		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
					
		private int GetLastError(int errorCode)
		{
			// The local code is offset by two fixed constants; the sum is what LastError reports.
			return errorCode + 402653184 + 61276160;
		}
	}	
}
