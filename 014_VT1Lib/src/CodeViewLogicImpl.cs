using System.Windows.Forms;

using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// Shows the current code (cmdKey, two hex digits) and its message in a control.
	/// </summary>
	public class CodeViewLogicImpl : IUpdateLogic, ILastError
	{
		protected string cmdKey;
		protected CodeManager codeMan;
		protected CmdDataManagerImpl dataMan;
		protected int lastError;

		public CodeViewLogicImpl(string cmdKey, CodeManager codeMan)
		{
			this.cmdKey = cmdKey;
			this.codeMan = codeMan;
		}

		public void SetDataManager(CmdDataManagerImpl dataMan)
		{
			this.dataMan = dataMan;
		}

		public bool Update(object ctrl)
		{
			lastError = 0;
			int code = dataMan.GetValue(cmdKey);
			if (dataMan.LastError != 0)
			{
				lastError = dataMan.LastError;
				return false;
			}
			CodeItem item = codeMan.GetCodeItem(code);
			((Control)ctrl).Text = code.ToString("X2") + ":" + (item != null ? item.Message : "");
			return true;
		}

		public int LastError
		{
			get { return lastError; }
		}
	}
}
