using System;
using System.Windows.Forms;

using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// Font check before a download to a display: compares the string read from the target with
	/// the one in the project; on a difference the user decides whether to go on (message 5590).
	/// </summary>
	public class StringCompareLogicImpl : StringCompareLogic2Impl
	{
		public StringCompareLogicImpl(IDocument doc, IProtocolManager protMan)
			: base(doc, protMan)
		{
		}

		/// <summary>True when the strings match or the user goes on; false on a read error or a refusal.</summary>
		public virtual bool CompareString()
		{
			if (CompareSingleParam())
			{
				return true;
			}
			if (lastError != 0)
			{
				return false;
			}
			if (ErrorMessageManager.GetErrorMessageManager().SetError(5590, MessageBoxButtons.YesNo, ResultMassage) != DialogResult.Yes)
			{
				lastError = errorCode(5441);
				return false;
			}
			return true;
		}

		private int errorCode(int code)
		{
			return code + 0x18000000 + 0x04480000;
		}
	}
}
