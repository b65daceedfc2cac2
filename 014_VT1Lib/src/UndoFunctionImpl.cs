/*
 * Function that runs Undo on the document's "DataManager" property and reports that manager's
 * error code on failure. The data manager is fetched once in the constructor, so the document must
 * already hold it by then. AddLogic accepts no logic objects. MemoryRelease hands this object to a
 * MemoryRelease helper.
 */
using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// UndoFunctionImpl の概要の説明です。
	/// </summary>
	public class UndoFunctionImpl : IFunction, IAddLogic , ILastError , IMemoryRelease
	{
		private IDocument					doc;
		protected int 						lastError = 0;

		private bool 						breakOperation = false;

		private DataManager					dMan = null;

		public UndoFunctionImpl(IDocument doc)
		{
			this.doc = doc;
			// If this property is null, that shows up only later, as a NullReferenceException in
			// DoFunction.
			this.dMan = (DataManager)doc.GetProperty("DataManager");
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
			return false;
		}

		public bool DoFunction()
		{
			// Cleared on each run so that a success reports 0.
			lastError = 0;

			bool ret = this.dMan.Undo();
			if(!ret)
				lastError = dMan.LastError;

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

		private int GetLastError(int errorCode)
		{
			return errorCode 
				+ 	402653184
				+ 	8847360;
		}

		private	void	SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}

		#region IMemoryRelease メンバ

		public virtual void MemoryRelease()
		{
			MemoryRelease	mr = new MemoryRelease();
			mr.MemRelease(this);
		}

		#endregion
	}
}
