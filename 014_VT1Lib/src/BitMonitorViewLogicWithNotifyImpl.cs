/*
 * Extends the bit display with a delayed notification. A sender calls Notify(true) to start a
 * timer; once it elapses, every Update paints the control and also forwards the bit's state to the
 * receiver set by SetTargetObject. Notify(false) stops the timer and clears isTimeUp, so
 * forwarding stops until the next true notification has waited out the delay.
 */
using System;
using System.Collections.Generic;
using MEXE02CommonLib;
using System.Diagnostics;
using System.Windows.Forms;
using System.Timers;
using VTCommonLib;

namespace VT1Lib
{
	/// <summary>
	/// BitMonitorViewLogicWithNotifyImpl の概要の説明です。
	/// </summary>
	public class BitMonitorViewLogicWithNotifyImpl : BitDigitalViewLogicImpl, INotifyReceiver, INotifySender
	{
		private const double INIT_DELAY_TIME = 500;
		protected bool isTimeUp = false;
		protected INotifyReceiver notifyReceiver = null;
		protected ControlOperationUtil util = new ControlOperationUtil();

		/// <summary>
		/// Indexes activeNotify and nonActiveNotify, so it must be 0 or 1 before forwarding begins;
		/// the default -1 would make the list lookup throw.
		/// </summary>
		protected int notifyActiveLevel = -1;

		/// <summary>
		/// With notifyActiveLevel 1, an ON bit sends true and an OFF bit sends false; with 0, both
		/// are inverted.
		/// </summary>
		private readonly List<bool> activeNotify = new List<bool>() { false, true };
		private readonly List<bool> nonActiveNotify = new List<bool>() { true, false };

		/// <summary>
		/// Default delay of 500 ms, changed by SetDelayTime. Elapsed runs on a thread-pool thread,
		/// so isTimeUp is written off the UI thread.
		/// </summary>
		private System.Timers.Timer delayTimer = new System.Timers.Timer(INIT_DELAY_TIME);

		public BitMonitorViewLogicWithNotifyImpl(string commandky, int activeLevel, int bitNo, int notifyActiveLevel)
			:base(commandky, activeLevel, bitNo)
		{
			this.notifyActiveLevel = notifyActiveLevel;
			delayTimer.Elapsed += new ElapsedEventHandler(OnElapsed);
		}


		private void OnElapsed(object sender, ElapsedEventArgs e)
		{
			isTimeUp = true;
			// Stopping here makes the timer fire once per Notify(true).
			delayTimer.Stop();
		}

		public void SetDelayTime(double t)
		{
			delayTimer.Interval = t;
		}

		[Conditional("TEST")]
		protected void SetTestInfo(Control ctrl)
		{
		}

		public override bool Update(object ctrl)
		{
			// Get Buffer
			int oldValue = dataMan.GetBit(cmdKey, bitNo);

			// check command
			if(dataMan.LastError != VTCommonLib.ProcessResult.SUCCESS)
			{
				lastError = dataMan.LastError;
				return false;
			}

			DigitalStatus status = ConvertToDigitalData(oldValue);

			UpdateControl(status, ctrl);

			if(isTimeUp == false)
			{ 
				//通知ＯＦＦ時は予約中に信号変化が発生した場合一切通知を行わないため、ここでは何もしない
			}
			else
			{//通知ＯＦＦ不成立後同じ状態のまま通知が行われた場合
				// notifyReceiver must have been set through SetTargetObject before the delay
				// expires, or this call fails.
				if(status == DigitalStatus.ON)
				{
					notifyReceiver.Notify(this.activeNotify[notifyActiveLevel], this);
				}
				else
				{
					notifyReceiver.Notify(this.nonActiveNotify[notifyActiveLevel], this);
				}
			}

			return true;
		}

		#region 外部のエラーと連携
		private int GetLastError(int errorCode)
		{
			return errorCode + 0x18000000 + 0x03380000;
		}

		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
		#endregion 外部のエラーと連携

		#region INotifyReceiver メンバ

		/// <summary>
		/// A true notification arms the delay. A false one cancels forwarding and stops a
		/// running timer.
		/// </summary>
		public void Notify(bool notifyStatus, object optionalInfo)
		{
			if(notifyStatus == true)
			{
				delayTimer.Start();
			}
			else
			{//通知が成立していないのでフラグをＯＦＦにしている
				delayTimer.Stop();
				isTimeUp = false;
			}
		}
		#endregion

		#region INotifySender メンバ

		public bool SetTargetObject(INotifyReceiver obj)
		{
			notifyReceiver = obj;
			return true;
		}
		#endregion


	}
}
