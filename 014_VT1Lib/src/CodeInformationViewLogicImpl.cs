using System.Windows.Forms;

using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// Shows the information code stored for the selected history row (eight hex digits).
	/// </summary>
	public class CodeInformationViewLogicImpl : IInitializeLogic, ILastError
	{
		protected InformationViewDataManager vdataMan;
		protected int lastError;

		public CodeInformationViewLogicImpl(InformationViewDataManager vdataMan)
		{
			this.vdataMan = vdataMan;
		}

		public bool Initialize(Control ctrl)
		{
			lastError = 0;
			ctrl.Text = vdataMan.GetInformation().ToString("X8");
			return true;
		}

		public bool Finalize()
		{
			return true;
		}

		public int LastError
		{
			get { return lastError; }
		}
	}
}
