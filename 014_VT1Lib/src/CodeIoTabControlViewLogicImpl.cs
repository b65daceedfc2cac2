/*
 * Colours each button under a control by contact state. One hex value from the history table
 * supplies the bits: a set bit gives Lime and a clear bit gives White. The value is chosen by the
 * selected row and this view's column. The walk recurses into every child control.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Drawing ;
using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// CodeIoTabControlViewLogicImpl の概要の説明です。
	/// </summary>
	public class CodeIoTabControlViewLogicImpl : CodeDirectIoViewLogicImpl, IGridWith
	{
		protected const string  CELLKEY_ROW = "ROW" ;
		protected const string  CELLKEY_COL = "COL" ;

		protected	Hashtable 			historyTbl;
		protected   string	col;
		protected	int					selectRow = 1;

		public CodeIoTabControlViewLogicImpl(HistoryViewDataManager vdataMan, string historyname, string col) : base(vdataMan)
		{
			
			this.col = col ;
			this.historyTbl = ((HistoryTabControlViewDataManagerImpl)vdataMan).GetHistoryInfo(historyname);
		}


		#region IInitializeLogic メンバ

		public override bool Initialize(Control ctrl)
		{
			//子供は全て初期化してしまう
			foreach( Control ctl in ctrl.Controls )
			{
				if( ctl is Button )
				{
					// The key is the same for every button in a call; row 1 and column "2" give
					// "ROW1COL2".
					string key = CELLKEY_ROW + selectRow + CELLKEY_COL + col ;
					// The stored value is parsed as hex; a missing key counts as all open, non-hex text throws.
					int data = historyTbl[key] == null ? 0 : Int32.Parse( (string)historyTbl[key], System.Globalization.NumberStyles.HexNumber );
					
					// ioTbl gives the button's bit index as decimal text. Example: data "05" is 5
					// (binary 101), so index "2" tests 4, which is set (Lime), and index "1" tests
					// 2, which is clear (White).
					string pos  = (string)ioTbl[ctl.Name] ;
                    if ((data & (1 << int.Parse(pos))) != 0)
					{
						//コンタクトクローズ
						ctl.BackColor = Color.Lime;
					}
					else
					{
						//コンタクトオープン
						ctl.BackColor = Color.White;
					}
				}
				//子供のコントロールも初期化
				Initialize( ctl ) ;
			}
			return true;
		}
		#endregion	
		#region IGridWith メンバ
		/// <summary>
		/// Only stores the row; the colours change on the next Initialize.
		/// </summary>
		public virtual void SetSelectedRow(int row)
		{
			selectRow = row;
		}
		#endregion

		private	int	GetLastError( int errorCode )
		{
			int MAJOR_ERR_MOBILE_MANAGER_MEMBER = 0x18000000;  // メカ組込み制御ツール
			int MINOR_ERR_FUNC_PARSER_MEMBER = 0x03870000;

			return errorCode + MAJOR_ERR_MOBILE_MANAGER_MEMBER + MINOR_ERR_FUNC_PARSER_MEMBER;
		}

		private	void	SetLastError( int errorCode )
		{
			lastError = GetLastError(errorCode);
		}
	}
}
