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
		protected string subCmdKey = "";
		protected bool isUseSubCodeMessage = false;

		public CodeViewLogicImpl(string cmdKey, CodeManager codeMan)
		{
			this.cmdKey = cmdKey;
			this.codeMan = codeMan;
		}

		/// <summary>
		/// isUseSubCodeMessage: the message is the one of the sub code (subCmdKey) under the code,
		/// when the code manager is a CodeManager2.
		/// </summary>
		public CodeViewLogicImpl(string cmdKey, string subCmdKey, CodeManager codeMan, bool isUseSubCodeMessage)
			: this(cmdKey, codeMan)
		{
			this.subCmdKey = subCmdKey;
			this.isUseSubCodeMessage = isUseSubCodeMessage;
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
			if (isUseSubCodeMessage && !subCmdKey.Equals("") && codeMan is CodeManager2)
			{
				int subCode = dataMan.GetValue(subCmdKey);
				if (dataMan.LastError != 0)
				{
					lastError = dataMan.LastError;
					return false;
				}
				item = ((CodeManager2)codeMan).GetCodeItem(code, subCode);
			}
			((Control)ctrl).Text = code.ToString("X2") + ":" + (item != null ? item.Message : "");
			return true;
		}

		public int LastError
		{
			get { return lastError; }
		}
	}
}
