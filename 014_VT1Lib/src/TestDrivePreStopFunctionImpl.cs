/*
 * When run, looks up the return-drive, return-home and set-position-drive functions in the command
 * data manager and cancels each one that is registered, then reports success. AddLogic rejects
 * every object, and CheckSetLogic always passes, so no logic has to be added. lastError is cleared
 * on each run and nothing here sets it afterwards.
 */
using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// TestDrivePreStopFunctionImpl の概要の説明です。
	/// </summary>
	public class TestDrivePreStopFunctionImpl : IFunction , IAddLogic , ILastError
	{
		bool	breakOperation = false;
		int		lastError = 0;
		CmdDataManagerImpl	dataMan = null;
		public TestDrivePreStopFunctionImpl(CmdDataManagerImpl dataMan)
		{
			this.dataMan = dataMan;
		}

		#region IAddLogic メンバ
		public bool AddLogic(string key, object o)
		{
			return false;
		}
		#endregion

		#region IFunction メンバ
		public bool BreakOperation
		{
			get
			{
				return breakOperation;
			}
			set
			{
				breakOperation = value;
			}
		}

		public bool CheckSetLogic()
		{
			return true;
		}

		public bool DoFunction()
		{
			this.lastError = 0;
			// A name that is not registered is skipped by the null check. A registered function
			// that is not an IFunctionEx would throw InvalidCastException at this cast.
			IFunctionEx funcEx = (IFunctionEx)this.dataMan.GetFunction("ReturnDriveFunction");
			if(funcEx != null)
			{
				funcEx.Cancel();
			}
			funcEx = (IFunctionEx)this.dataMan.GetFunction("ReturnHomeFunction");
			if(funcEx != null)
			{
				funcEx.Cancel();
			}
			funcEx = (IFunctionEx)this.dataMan.GetFunction("SetPositionDriveFunction");
			if(funcEx != null)
			{
				funcEx.Cancel();
			}
			// Returns true even when none of the three functions is registered.
			return true;
		}

		#endregion

		#region ILastError メンバ
		public int LastError
		{
			get
			{
				return this.lastError;
			}
		}
		#endregion

		/// <summary>
		/// Same two-offset scheme as the other classes, with this class's own second offset.
		/// </summary>
		private int GetLastError(int errorCode)
		{
			return errorCode 
				+ 	402653184
				+ 	16515072;
		}

		private	void	SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}




	}
}
