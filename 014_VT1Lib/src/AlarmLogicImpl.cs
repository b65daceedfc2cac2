/*
 * Alarm operations over a protocol manager: reading the current alarm code, reading the ten alarm
 * history entries, and clearing either one. Single commands go through protMan.Write, and a
 * nonzero result is kept as LastError. The history read sends all keys as one batch and waits on
 * manualEvent until OnHistoryResponse has counted every reply or seen an error.
 */
using System.Threading;
using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// AlarmLogicImpl の概要の説明です。
	/// </summary>
	public class AlarmLogicImpl : ICodeLogic, ILastError
	{
		protected const string ALARMCODE = "AlarmCode2";
		protected const string ALARMHISTORY0 = "AlarmHistory0";
		protected const string ALARMHISTORY1 = "AlarmHistory1";
		protected const string ALARMHISTORY2 = "AlarmHistory2";
		protected const string ALARMHISTORY3 = "AlarmHistory3";
		protected const string ALARMHISTORY4 = "AlarmHistory4";
		protected const string ALARMHISTORY5 = "AlarmHistory5";
		protected const string ALARMHISTORY6 = "AlarmHistory6";
		protected const string ALARMHISTORY7 = "AlarmHistory7";
		protected const string ALARMHISTORY8 = "AlarmHistory8";
		protected const string ALARMHISTORY9 = "AlarmHistory9";
		protected const string ALARMCLEAR = "AlarmClear";
		protected const string ALARMHISTORYCLEAR = "AlarmHistoryClear";

		protected int lastError;
		protected IProtocolManager protMan;
		/// <summary>
		/// Static, so one event is shared by every instance of this class and its subclasses;
		/// history reads on different instances must not run at the same time.
		/// </summary>
		protected static ManualResetEvent manualEvent = new ManualResetEvent(false);
		protected int resCount;
		protected string[] cmdKey =
			{
				ALARMHISTORY0,
				ALARMHISTORY1,
				ALARMHISTORY2,
				ALARMHISTORY3,
				ALARMHISTORY4,
				ALARMHISTORY5,
				ALARMHISTORY6,
				ALARMHISTORY7,
				ALARMHISTORY8,
				ALARMHISTORY9
			};
		public AlarmLogicImpl(IProtocolManager protMan)
		{
			this.protMan = protMan;
		}

		public virtual int LastError
		{
			get {return this.lastError;}
		}

		public virtual bool ReadCode()
		{
			lastError = 0;
			int tmplastError = protMan.Write(ALARMCODE);
			if (tmplastError != 0)
			{
				lastError = tmplastError;
				return false;
			}
			return true;
		}

		public virtual bool ReadHistory()
		{
			bool exitFlg = true;
			lastError = 0;
			this.resCount = 0;
			manualEvent.Reset();
			// The event is reset before sending so a reply arriving before WaitOne still leaves it
			// set. WaitOne has no timeout, so the call returns only after OnHistoryResponse sets
			// the event, and then the send item is removed.
			SendDataIdItem senditem = protMan.WriteMulti(this.cmdKey, new CommandRequestResponseHandler(this.OnHistoryResponse));
			if (senditem == null)
			{
                this.lastError = ((ILastError)this.protMan).LastError;
				return false;
			}
			manualEvent.WaitOne();
			protMan.DeleteSendData(senditem);

			if (this.lastError != 0)
			{
				exitFlg = false;
			}

			return exitFlg;
		}

		public virtual bool ResetHistory()
		{
			lastError = 0;
			int tmplastError = protMan.Write(ALARMHISTORYCLEAR);
			if (tmplastError != 0)
			{
                this.lastError = tmplastError;
                return false;
			}
			return true;
		}

		/// <summary>
		/// Runs once per reply. A nonzero result is stored and wakes the waiter at once; otherwise
		/// the waiter is woken when the count reaches cmdKey.Length, which is 10.
		/// </summary>
		protected virtual void OnHistoryResponse(int result)
		{
			if (result != 0)
			{
				this.lastError = result;
				manualEvent.Set();
				return;
			}
			resCount++;
			if (resCount >= this.cmdKey.Length)
			{
				manualEvent.Set();
			}
		}

		public virtual bool ResetCode()
		{
			lastError = 0;
			int tmplastError = protMan.Write(ALARMCLEAR);
			if (tmplastError != 0)
			{
                this.lastError = tmplastError;
                return false;
			}
			return true;
		}

		#region error Code
		private int GetLastError(int errorCode)
		{
			return errorCode + 402653184;
		}

		private void SetLastError(int errorCode)
		{
			this.lastError = GetLastError(errorCode);
		}
		#endregion
	}
}
