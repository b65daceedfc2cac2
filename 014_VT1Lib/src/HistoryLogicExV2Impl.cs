/*
 * Adds a code-clear command to HistoryLogicV2Impl. The constructor maps the "CodeClear" key in
 * commandKeyNameTable, and CodeClear writes that command through the protocol manager. A nonzero
 * result makes it return false and is kept unchanged as lastError.
 */
namespace VT1Lib
{
	public class HistoryLogicExV2Impl : HistoryLogicV2Impl
	{
		protected const string CODECLEAR = "CodeClear";

		public HistoryLogicExV2Impl(MEXE02CommonLib.IProtocolManager protMan) : base(protMan)
		{
			commandKeyNameTable.Add(CODECLEAR, CODECLEAR);
		}

		public virtual bool CodeClear()
		{
			lastError = 0;
			int err = protMan.Write((string)commandKeyNameTable[CODECLEAR]);
			if (err != 0) {
				lastError = err;
				return false;
			}
			return true;
		}

		private int GetLastError(int errorCode)
		{
			return errorCode + 402653184 + 33619968;
		}

		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
