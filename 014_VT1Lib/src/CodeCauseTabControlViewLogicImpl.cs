/*
 * Shows the cause text of one row of a history code table, where the row is the one last passed to
 * SetSelectedRow.
 */
using System.Collections;
using System.Windows.Forms;
using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// CodeCauseTabControlViewLogicImpl の概要の説明です。
	/// </summary>
	public class CodeCauseTabControlViewLogicImpl : CodeCauseViewLogic2Impl, IGridWith
	{
		protected		Hashtable				historyTbl;
		/// <summary>
		/// Starts at row 1; the table is keyed by the boxed row number.
		/// </summary>
		protected		int						selectRow = 1;

		public CodeCauseTabControlViewLogicImpl(HistoryViewDataManager vdataMan, CodeManager codeMan, string tableName)
			: base(vdataMan, codeMan)
		{
			// vdataMan must be a HistoryTabControlViewDataManagerImpl, or the cast throws.
			this.historyTbl = ((HistoryTabControlViewDataManagerImpl)vdataMan).GetHistoryCodeItemTbl( tableName );
		}

		#region IInitializelogic メンバ

		public override bool Initialize(System.Windows.Forms.Control ctrl)
		{
			CodeItem selected = null ;

			if ( historyTbl.Count > 0 )
			{
				// A row with no entry yields null, so the control is cleared.
				selected = (CodeItem)historyTbl[selectRow];
			}

			if ( selected != null )
			{
				ctrl.Text = selected.Cause;
			}
			else
			{
				ctrl.Text = "";
			}

			return true;
		}
		#endregion

		#region IGridWith メンバ
		/// <summary>
		/// Only stores the row; the text changes on the next Initialize.
		/// </summary>
		public virtual void SetSelectedRow(int row)
		{
			selectRow = row;
		}
		#endregion
		
		private	int	GetLastError( int errorCode )
		{
			int MAJOR_ERR_MOBILE_MANAGER_MEMBER = 0x18000000;  // メカ組込み制御ツール
			int MINOR_ERR_FUNC_PARSER_MEMBER = 0x03850000;

			return errorCode + MAJOR_ERR_MOBILE_MANAGER_MEMBER + MINOR_ERR_FUNC_PARSER_MEMBER;
		}

		private	void	SetLastError( int errorCode )
		{
			lastError = GetLastError(errorCode);
		}
	}
}
