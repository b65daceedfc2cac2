/*
 * Extends the alarm logic so that one history read fetches thirty command keys instead of ten: the
 * ten alarm history keys plus ten time-stamp and ten extra-code history keys. ReadHistory sends
 * them as one batch and blocks on the event it shares with the base class. It is released when
 * OnHistoryResponse has counted a reply for every key or has seen an error.
 */
using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// AlarmLogic2Impl の概要の説明です。
	/// </summary>
	public class AlarmLogic2Impl : AlarmLogicImpl
	{
		protected const string TIMESTAMPHISTORY0 = "TimeStampHistory0";
		protected const string TIMESTAMPHISTORY1 = "TimeStampHistory1";
		protected const string TIMESTAMPHISTORY2 = "TimeStampHistory2";
		protected const string TIMESTAMPHISTORY3 = "TimeStampHistory3";
		protected const string TIMESTAMPHISTORY4 = "TimeStampHistory4";
		protected const string TIMESTAMPHISTORY5 = "TimeStampHistory5";
		protected const string TIMESTAMPHISTORY6 = "TimeStampHistory6";
		protected const string TIMESTAMPHISTORY7 = "TimeStampHistory7";
		protected const string TIMESTAMPHISTORY8 = "TimeStampHistory8";
		protected const string TIMESTAMPHISTORY9 = "TimeStampHistory9";
		protected const string EXCODEHISTORY0 = "ExCodeHistory0";
		protected const string EXCODEHISTORY1 = "ExCodeHistory1";
		protected const string EXCODEHISTORY2 = "ExCodeHistory2";
		protected const string EXCODEHISTORY3 = "ExCodeHistory3";
		protected const string EXCODEHISTORY4 = "ExCodeHistory4";
		protected const string EXCODEHISTORY5 = "ExCodeHistory5";
		protected const string EXCODEHISTORY6 = "ExCodeHistory6";
		protected const string EXCODEHISTORY7 = "ExCodeHistory7";
		protected const string EXCODEHISTORY8 = "ExCodeHistory8";
		protected const string EXCODEHISTORY9 = "ExCodeHistory9";
		/// <summary>
		/// ReadHistory sends this list, and OnHistoryResponse compares its reply count with this
		/// length (30), so adding or removing a key here changes both.
		/// </summary>
		protected string[] cmdKeyEx =
			{
				"AlarmHistory0",
				"AlarmHistory1",
				"AlarmHistory2",
				"AlarmHistory3",
				"AlarmHistory4",
				"AlarmHistory5",
				"AlarmHistory6",
				"AlarmHistory7",
				"AlarmHistory8",
				"AlarmHistory9",
				"TimeStampHistory0",
				"TimeStampHistory1",
				"TimeStampHistory2",
				"TimeStampHistory3",
				"TimeStampHistory4",
				"TimeStampHistory5",
				"TimeStampHistory6",
				"TimeStampHistory7",
				"TimeStampHistory8",
				"TimeStampHistory9",
				"ExCodeHistory0",
				"ExCodeHistory1",
				"ExCodeHistory2",
				"ExCodeHistory3",
				"ExCodeHistory4",
				"ExCodeHistory5",
				"ExCodeHistory6",
				"ExCodeHistory7",
				"ExCodeHistory8",
				"ExCodeHistory9"
			};

		public AlarmLogic2Impl(IProtocolManager protMan) : base(protMan)
		{
		}

		/// <summary>
		/// Same sequence as the base ReadHistory, but over cmdKeyEx. The event is reset before
		/// sending so a reply arriving before WaitOne is not lost. WaitOne has no timeout, so the
		/// call returns only once OnHistoryResponse sets the event. On a null send item the
		/// protocol manager's LastError is copied and the call returns without waiting.
		/// </summary>
		public override bool ReadHistory()
		{
			bool exitFlg = true;
			lastError = 0;
			this.resCount = 0;
			manualEvent.Reset();
			SendDataIdItem senditem = protMan.WriteMulti(this.cmdKeyEx, new CommandRequestResponseHandler(this.OnHistoryResponse));
			if (senditem == null)
			{
				this.lastError = ((ILastError) this.protMan).LastError;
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

		/// <summary>
		/// An error reply stores its code and releases the waiting ReadHistory at once; otherwise
		/// the event is set when the count reaches 30.
		/// </summary>
		protected override void OnHistoryResponse(int result)
		{
			if (result != 0)
			{
				this.lastError = result;
				manualEvent.Set();
				return;
			}
			resCount++;
			if (resCount >= this.cmdKeyEx.Length)
			{
				manualEvent.Set();
			}
		}

		#region error Code
		private int GetLastError(int errorCode)
		{
			return errorCode + 402653184 + 20316160;
		}

		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
		#endregion
	}
}
