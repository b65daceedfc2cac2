using System;
using System.Windows.Forms;

using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// A button beside a NumericUpDown: adds the value of the step NumericUpDown to the target
	/// NumericUpDown (both found by name in the button's form), within the target's range.
	/// </summary>
	public class NumericExternalUpButtonFunctionImpl : IFunctionPrm
	{
		protected bool breakOperation;
		protected int lastError;
		protected string targetControlName;
		protected string stepControlName;

		public bool AddLogic(string key, object o)
		{
			return false;
		}

		public bool BreakOperation
		{
			get { return breakOperation; }
			set { breakOperation = value; }
		}

		public bool CheckSetLogic()
		{
			return CheckControls();
		}

		public bool SetControlsName(string targetControlName, string stepControlName)
		{
			this.targetControlName = targetControlName;
			this.stepControlName = stepControlName;
			return true;
		}

		/// <summary>Both control names must be set (controls element).</summary>
		public bool CheckControls()
		{
			if (string.IsNullOrEmpty(targetControlName) || string.IsNullOrEmpty(stepControlName))
			{
				lastError = 290 + 0x18000000 + 0x044F0000;
				return false;
			}
			return true;
		}

		public bool DoFunction()
		{
			return true;
		}

		public bool DoFunction(Control ctl)
		{
			lastError = 0;
			Control top = ctl.TopLevelControl ?? ctl.Parent;
			if (top == null)
			{
				return true;
			}
			Control[] targets = top.Controls.Find(targetControlName, true);
			Control[] steps = top.Controls.Find(stepControlName, true);
			if (targets.Length == 0 || steps.Length == 0 || !(targets[0] is NumericUpDown) || !(steps[0] is NumericUpDown))
			{
				return true;
			}
			NumericUpDown target = (NumericUpDown)targets[0];
			decimal value = target.Value + Direction * ((NumericUpDown)steps[0]).Value;
			target.Value = Math.Max(target.Minimum, Math.Min(target.Maximum, value));
			return true;
		}

		/// <summary>+1 steps up, -1 steps down.</summary>
		protected virtual int Direction
		{
			get { return 1; }
		}

		public int LastError
		{
			get { return lastError; }
		}
	}
}
