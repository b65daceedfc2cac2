/*
 * Extends CmdDataManagerImpl with a second IDataManager supplied at construction, from which
 * GetValue reads a single value by gid. The base is built from the document alone.
 */
using System.Windows.Forms;
using MEXE02CommonLib;
using VTCommonLib;

namespace VT1Lib
{
	public class ExCmdDataManagerImpl : CmdDataManagerImpl
	{
		private IDataManager dMan;

		public ExCmdDataManagerImpl(IDocument doc, IDataManager dMan)
			: base(doc)
		{
			this.dMan = dMan;
		}

		// 取得 alarmLogicParser用
		public int GetValue(int gid)
		{
			return dMan.GetData(gid).GetValue();
		}

		private int GetLastError(int errorCode)
		{
			return errorCode + (int)0x18000000 + 0xBE0000;
		}

		#region エラー管理
		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}

		#endregion
	}
}
