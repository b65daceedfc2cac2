/*
 * Runs a driver read as a document function by delegating to a DriverReadSuperLogic supplied
 * through AddLogic. Failures are reported through the shared ErrorMessageManager. CheckSetLogic
 * must pass before DoFunction or Cancel, since both call the super logic directly.
 */
using System.Windows.Forms;

using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// DriverReadFunctionImpl の概要の説明です。
	/// </summary>
	public class DriverReadFunctionImpl : IFunctionEx
	{
		private bool breakOperation;
		private int lastError;

		private CmdDataManagerImpl dataMan;

		private DriverReadSuperLogic driverRdSuperLgc;
		/// <summary>
		/// Shared instance obtained once at construction and used for error display.
		/// </summary>
		private ErrorMessageManager errMesManager = ErrorMessageManager.GetErrorMessageManager();

		private delegate void SetLogic(object o);
		System.Collections.Hashtable LgcTbl = new System.Collections.Hashtable();
		public DriverReadFunctionImpl(CmdDataManagerImpl dataMan)
		{
			this.dataMan = dataMan;

			LgcTbl.Add("DriverReadSuperLogic" , new SetLogic(SetDriverReadSuperLogic));
		}

		public void Cancel()
		{
			driverRdSuperLgc.Cancel();
		}
		public void ErrorStop(int code)
		{
		}
		/// <summary>
		/// Each key maps to a setter in LgcTbl, and only DriverReadSuperLogic is registered. A null
		/// object is refused with the null logic error.
		/// </summary>
		public bool AddLogic(string key , object o)
		{
			if (o == null)
			{
				SetLastError((int)ParserControl.XML_GENERATE_NULL_LOGIC_ERROR);
				return false;
			}
			((SetLogic)LgcTbl[key]).Invoke(o);
			return true;
		}

		#region IAddLogic メンバ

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
			bool ret = true;
			if (driverRdSuperLgc == null)
			{
				SetLastError((int)ParserControl.XML_GENERATE_NULL_LOGIC_ERROR);
				ret = false;
			}
			return ret;
		}
		#endregion

		#region IFunction メンバ

		public bool DoFunction()
		{
			lastError = 0;
			bool ret = driverRdSuperLgc.ReadDriver();
			// The super logic's error is copied even on success, so LastError reflects this call's
			// read.
			lastError = driverRdSuperLgc.LastError;
			if (!ret)
			{
				// A failure with error zero shows no message. Otherwise the message pairs this
				// class's driver load code with the super logic's code.
				if (lastError != 0)
				{
					errMesManager.SetError(GetLastError((int)ParserControl.DRIVER_LOAD_ERROR) , lastError , MessageBoxButtons.OK);
				}
			}
			return ret;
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

		private void SetDriverReadSuperLogic(object o)
		{
			driverRdSuperLgc = (DriverReadSuperLogic)o;
		}
		private int GetLastError(int errorCode)
		{
			return errorCode + LogManager.DRIVER_READ_FUNCTION_ERROR + 
				LogManager.GENERAL;
		}
		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
