/*
 * Two view logics that turn one bit of a value into display state.
 * BitDigitalViewLogicAccessingBufferImpl reads an integer from a selectable buffer of its data
 * manager, tests bit bitNo against activeLevel and paints the control's background with the
 * SignalOn or SignalOff colour. Initialize and Update share UpdateCore, so the first paint already
 * happens at initialisation. BitMonitorViewLogicImpl reads a single bit by command key, inverts it
 * when activeLevel is 0 and writes the text from the inherited conversion helpers into the
 * control.
 */
using System;
using MEXE02CommonLib;
using System.Windows.Forms;
using VTCommonLib;
using System.Drawing;
using System.Diagnostics;

namespace VT1Lib
{
     /// <summary>
    /// 格納されているバッファより、ビット指定してデジタルページへ反映する
    /// </summary>
    public class BitDigitalViewLogicAccessingBufferImpl : IUpdateLogic, ILastError, IInitializeLogic
    {
        private int lastError = 0;
        
        #region 列挙型定義
        public enum DigitalStatus
        {
            ON = 0,        // アクティブ値
            OFF = 1,       // アクティブでない値
        };
        #endregion 列挙型定義

        // 変化後の値と比較するビット番号
        protected readonly int bitNo;

        /// <summary>
        /// Bit value that counts as ON. Only 0 or 1 can ever equal the extracted bit, so any other
        /// value always yields OFF.
        /// </summary>
        protected readonly int activeLevel;

        // 読み込むバッファのインデックス
        protected int bufferIdx = 0;

        protected CmdDataManager2WithSelectableBufferImpl dataMan;

        public BitDigitalViewLogicAccessingBufferImpl(CmdDataManager2WithSelectableBufferImpl dataMan, int bufferIdx, int bitNo, int activeLevel)
        {
            this.bitNo = bitNo;
            this.activeLevel = activeLevel;

            // Index passed to GetBufferIntValue on every refresh.
            this.bufferIdx = bufferIdx;
            this.dataMan = dataMan;
        }


        #region IUpdateLogic メンバ
        public bool Initialize(System.Windows.Forms.Control ctrl)
        {
            return UpdateCore(ctrl);
        }

        public bool Finalize()
        {
            return true;
        }
        #endregion

        #region ILastError メンバ
        public int LastError
        {
            get
            {
                return lastError;
            }
        }
        #endregion

        #region IUpdateLogic メンバ

        public bool Update(object ctrl)
        {
            return UpdateCore((Control)ctrl);
        }
        protected bool UpdateCore(Control ctrl)
        {
            // 格納バッファより、値を参照する
            int newValue = dataMan.GetBufferIntValue(bufferIdx);
            // The manager reports failure through LastError, not the return value, so it is
            // checked after each read and copied unchanged.
            if (dataMan.LastError != VTCommonLib.ProcessResult.SUCCESS)
            {
                lastError = dataMan.LastError;
                return false;
            }

            // 値から、デジタル値を参照する
            DigitalStatus digStatus = ConvertToDigitalData(newValue);

            // デジタル表示
            UpdateControl(digStatus, ctrl);

            // 後工程のエラーを見るためあえて成功させておく。
            return true;
        }

        /// <summary>
        /// コントロールへの反映
        /// </summary>
        /// <param name="digStatus">DigitalStatus.ON or DigitalStatus.OFF</param>
        /// <param name="ctrl"></param>
        protected void UpdateControl(DigitalStatus digStatus, object ctrl)
        {
            ColorManager cman = ColorManager.GetInstance();

            // Starts from the SignalOff colour and switches to SignalOn only for ON.
            Color col = cman.GetProperty("SignalOff");
            if (digStatus == DigitalStatus.ON)
            {
                col = cman.GetProperty("SignalOn");
            }
            // ctrl must be a Control; anything else makes this cast throw.
            Control control = (Control)ctrl;
            
            //ｺﾝﾄﾛｰﾙの背景色を指定の色に変更
            control.BackColor = col;
        }

        /// <summary>
        /// 値から、デジタル値へ変更
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        protected DigitalStatus ConvertToDigitalData(int val)
        {
            DigitalStatus retStat = DigitalStatus.OFF;

            try
            {
                // Shifts the wanted bit down to position 0 and masks it. For example, val 0b0100
                // with bitNo 2 gives 1, which is ON when activeLevel is 1 and OFF when it is 0.
                int bitStat = (val >> bitNo) & 0x01;
                // ON/OFF判定
                if (activeLevel != bitStat)
                {
                    retStat = DigitalStatus.OFF;
                }
                else
                {
                    retStat = DigitalStatus.ON;
                }
            }
            catch
            {
                SetLastError(5744);
            }

            return retStat;
        }
        #endregion IUpdateLogic メンバ

        #region 外部のエラーと連携
        private int GetLastError(int errorCode)
        {
            return errorCode + 0x18000000 + 0x03340000;
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
        #endregion 外部のエラーと連携
    }

	/// <summary>
	/// BitMonitorViewLogicImpl の概要の説明です。
	/// </summary>
	public class BitMonitorViewLogicImpl : MonitorViewLogic
	{
		protected readonly int bitNo;
		/// <summary>
		/// The initialiser value 1 is always replaced by the constructor argument.
		/// </summary>
		protected readonly int activeLevel = 1;

		public BitMonitorViewLogicImpl(string cmdKey, int bitNo, int activeLevel, CmdDataManagerImpl dataMan) : base(cmdKey, dataMan)
		{
			this.bitNo = bitNo;
			this.activeLevel = activeLevel;
		}

		/// <summary>
		/// Calls to this method are compiled only when the TEST symbol is defined.
		/// </summary>
		[Conditional("TEST")]
		protected void SetTestInfo(Control ctrl)
		{
		}

		public override bool Update(object ctrl)
		{
            // Cleared first so that an error left in lastError by the conversion calls during this
            // refresh can be detected below.
            lastError = VTCommonLib.ProcessResult.SUCCESS;

            // Get Buffer
            int oldValue = dataMan.GetBit(cmdKey, bitNo);

            // check command
            if (dataMan.LastError != VTCommonLib.ProcessResult.SUCCESS)
            {
                lastError = dataMan.LastError;
                return false;
            }

            // checkの反転
            if (activeLevel == 0)
            {
                // Inverts the bit for an active level of 0: 0 becomes 1 and 1 becomes 0, and the
                // mask drops the high bits that ~ sets.
                oldValue = (~oldValue & 0x01);
            }


            string outStat = ChangeValueString(ConvertToViewData(oldValue));

            // On a conversion error the control text is left unchanged.
            if (lastError != VTCommonLib.ProcessResult.SUCCESS)
            {
                return false;
            }

			(ctrl as Control).Text = outStat;

			return true;
		}

		#region 外部のエラーと連携
		private int GetLastError(int errorCode)
		{
			// Code 1 becomes 0x19DB0001.
			return errorCode + 0x18000000 + 0x01DB0000;
		}

		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
		#endregion 外部のエラーと連携
	}
}
