/*
 * Shows the measures text for the selected sub code of the selected history item. Both are read
 * from the communication error history data manager on each Initialize call.
 */
using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// CodeMeasuresViewLogic3Impl の概要の説明です。
	/// </summary>
	public class CodeMeasuresViewLogic3Impl : IInitializeLogic, ILastError
	{
		protected 	int 	lastError;

		private CommuErrorHistoryViewDataManager vdataMan;

		private CodeManager 	codeMan;

		public CodeMeasuresViewLogic3Impl(CommuErrorHistoryViewDataManager vdataMan, CodeManager codeMan)
		{
			this.vdataMan = vdataMan;
			this.codeMan = codeMan;

		}

		#region IInitializeLogic メンバ

		/// <summary>
		/// Always returns false.
		/// </summary>
		public bool Finalize()
		{
			return false;
		}

		public bool Initialize(System.Windows.Forms.Control ctrl)
		{
			CodeItem selectedHistoryItem = vdataMan.GetSelectedHistoryCodeItem();
			int 	 selectedSubCode  = vdataMan.GetSelectedHistorySubCode();

			if ( selectedHistoryItem != null )
			{
				// The selected item must be a CodeItem2, or the cast throws. Its SubCodeTable is
				// looked up by sub code, and a missing entry clears the text.
				CodeItem selected = (CodeItem) (((CodeItem2)selectedHistoryItem).SubCodeTable[selectedSubCode]);

				if ( selected != null )
				{
					ctrl.Text = selected.Measures;
				}
				else
				{
					ctrl.Text = "";
				}
				return true;
			}
			// With no selected history item, the control keeps its text and the call still returns
			// true.
			return true;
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
		/// <summary>
		/// Example: 5 becomes 0x18000000 + 0x02DF0000 + 5 = 0x1ADF0005.
		/// </summary>
		private	int	GetLastError( int errorCode )
		{
			int MAJOR_ERR_MOBILE_MANAGER_MEMBER = 0x18000000;  // メカ組込み制御ツール
			int MINOR_ERR_FUNC_PARSER_MEMBER = 0x02DF0000;

			return errorCode + MAJOR_ERR_MOBILE_MANAGER_MEMBER + MINOR_ERR_FUNC_PARSER_MEMBER;
		}

		private	void	SetLastError( int errorCode )
		{
			lastError = GetLastError(errorCode);
		}
	}
}
