/*
 * Extends the monitor-start function with a MonitorDisableLogicImpl logic, kept apart from the
 * base logics. The calls must come in order: AddLogic, then CheckSetLogic to confirm the logic is
 * present, then DoFunction. DoFunction calls EnableDisable on that logic and then runs the base
 * function.
 */
using MEXE02CommonLib;
using VTCommonLib;

namespace VT1Lib
{
	public class ExMonitorStartFunctionWithDataReading2Impl : ExMonitorStartFunctionWithDataReadingImpl
	{	
		protected MonitorDisableLogicImpl monitorDisableLgc;
		
		public ExMonitorStartFunctionWithDataReading2Impl(BasicDataManager dataMan) : base(dataMan) { }

		public override bool AddLogic(string key, object o)
		{
			bool result = true;

			// The logic is kept here and not passed to the base; a later one replaces the earlier.
			if(o is MonitorDisableLogicImpl)
			{
				monitorDisableLgc = (MonitorDisableLogicImpl)o;
				result = true;
			}
			else
			{
				result = base.AddLogic(key, o);
			}
			
			return result;
		}

		public override bool CheckSetLogic()
		{
			// A missing disable logic fails with error 800 before the base checks run.
			if(monitorDisableLgc == null)
			{
				SetLastError(800);
				return false;
			}
				
			bool result = base.CheckSetLogic();
			if(!result)
			{
				lastError = LastError;
			}
			
			return result;
		}

		public override bool DoFunction()
		{
			lastError = 0;

			// Without a disable logic this dereference throws, so DoFunction relies on
			// CheckSetLogic having passed.
			monitorDisableLgc.EnableDisable();

			return base.DoFunction(); 
		}

		
		private int GetLastError(int errorCode)
		{			
			// The local code is offset by two fixed constants.
			return errorCode + 402653184 + 63373312;
		}

		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}			
	}		
}
