using System;
using System.Windows.Forms;

using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// I/O-test value entry: Initialize sets up the NumericUpDown (range and decimals),
	/// SetValue converts the entered text into command data (value x 10^decimalPlaces, min..max)
	/// and writes it to the command cmdKey.
	/// </summary>
	public class NumericTestViewLogicBaseImpl : IInitializeLogic, ISetLogic, ILastError
	{
		protected string cmdKey;
		protected int decimalPlaces;
		protected int min;
		protected int max;
		protected CmdDataManagerImpl dataMan;
		protected int lastError;

		public NumericTestViewLogicBaseImpl(string cmdKey, int decimalPlaces, int min, int max)
		{
			this.cmdKey = cmdKey;
			this.decimalPlaces = decimalPlaces;
			this.min = min;
			this.max = max;
		}

		public virtual void SetDataManager(CmdDataManagerImpl dataMan)
		{
			this.dataMan = dataMan;
		}

		public virtual bool Initialize(Control ctrl)
		{
			lastError = 0;
			NumericUpDown num = ctrl as NumericUpDown;
			if (num != null)
			{
				decimal scale = Scale();
				num.DecimalPlaces = decimalPlaces;
				num.Increment = 1 / scale;
				num.Minimum = min / scale;
				num.Maximum = max / scale;
			}
			return true;
		}

		public virtual bool Finalize()
		{
			return true;
		}

		public virtual bool SetValue(string viewData)
		{
			lastError = 0;
			int cmdData = ConvertToCmdData(viewData);
			if (lastError != 0)
			{
				return false;
			}
			bool ret = dataMan.SetValue(cmdKey, cmdData);
			if (!ret)
			{
				lastError = dataMan.LastError;
			}
			return ret;
		}

		/// <summary>The entered value in command units; sets lastError when it is no number or out of range.</summary>
		protected virtual int ConvertToCmdData(string viewData)
		{
			decimal value;
			if (!decimal.TryParse(viewData, out value))
			{
				SetLastError(256);
				return 0;
			}
			decimal cmdValue = Math.Round(value * Scale());
			if (cmdValue < min || cmdValue > max)
			{
				SetLastError(257);
				return 0;
			}
			return (int)cmdValue;
		}

		private decimal Scale()
		{
			decimal scale = 1;
			for (int i = 0; i < decimalPlaces; i++)
			{
				scale *= 10;
			}
			return scale;
		}

		public int LastError
		{
			get { return lastError; }
		}

		private void SetLastError(int errorCode)
		{
			lastError = errorCode + 0x18000000 + 0x044E0000;
		}
	}
}
