/*
 * Fills an MSFlexGrid with alarm history values read from the data manager and records each cell's
 * text in alarmHistory and each row's code item in historyCodeItemTbl. The constructor registers
 * both tables with the HistoryTabControlViewDataManagerImpl under historyname. Drawing writes the
 * formatted variable values from historyTbl, then the code messages from codeMessageTbl.
 * Initialize only draws, while Update draws and then resets the grid selection.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using MEXE02CommonLib;
namespace VT1Lib
{
	/// <summary>
	/// アラーム履歴ビューロジック格納クラス
	/// </summary>
	#region HistoryTabControlViewLogicImpl
	public class AlarmHistoryTabControlViewLogicImpl: AlarmHistoryViewLogic
	{
		protected const string CELLKEY_ROW = "ROW";
		protected const string CELLKEY_COL = "COL";

		/// <summary>
		/// HistoryTabControlViewLogicImplコンストラクタ
		/// </summary>
		/// <param name="dataMan">CmdDataManagerImpl</param>
		/// <param name="codeMan">CodeManager</param>
        public AlarmHistoryTabControlViewLogicImpl(CmdDataManagerImpl dataMan, CodeManager codeMan, HistoryViewDataManager vdataMan, string historyname)
            : base(dataMan, codeMan, vdataMan)
		{
			// vdataMan must be a HistoryTabControlViewDataManagerImpl, or the casts below throw
			// InvalidCastException.
			this.historyname = historyname;
            ((HistoryTabControlViewDataManagerImpl)vdataMan).AddHistoryInfo(historyname, alarmHistory);
            ((HistoryTabControlViewDataManagerImpl)vdataMan).AddHistoryCodeItem(historyname, historyCodeItemTbl);
		}
		public override bool Initialize( System.Windows.Forms.Control ctrl )
		{
			return Drawing(ctrl);
		}

		public override bool Update( object ctrl )
		{
            bool ret = Drawing(ctrl);
            if (ret == false)
            {
                return ret;
            }
            // ctrl must be an AxMSFlexGrid, because Drawing has already used it as one.
            AxMSFlexGridLib.AxMSFlexGrid grd = (AxMSFlexGridLib.AxMSFlexGrid)ctrl;

            //Row===0 (固定行)のみの場合
            //グリッドの最下行が選択状態になることを回避
            int curRow = grd.Row;
            grd.Redraw = false;
            // Moving to row 2 first when the current row is 1 forces a real row change before
            // settling on row 1. ColSel then spans to the last column, so all of row 1 is
            // selected.
            if (curRow == 1)
            {
                grd.Row = 2;
            }
            grd.Row = 1;
            grd.ColSel = grd.Cols - 1;
            grd.Redraw = true;
            return true;
		}

		protected bool Drawing( object ctrl )
		{
			lastError = 0;
			foreach( string varname in historyTbl.Keys )
			{
				int row = ((RowColInfo)historyTbl[varname]).row;
				int col = ((RowColInfo)historyTbl[varname]).col;
				int dp = ((RowColInfo)historyTbl[varname]).decimalplaces;
				string format = ((RowColInfo)historyTbl[varname]).format;
				string type = ((RowColInfo)historyTbl[varname]).type;

				int val = dataMan.GetValue( varname );
				if( dataMan.LastError != 0 )
				{
					lastError = dataMan.LastError;
					return false;
				}
				string strval = ConvertToViewData(val, dp, format, type);
				// ConvertToViewData signals failure through lastError, which was cleared at the
				// start of Drawing. A nonzero value here therefore means the conversion failed.
				if( lastError != 0 )
				{
					return false;
				}

                // Cell keys join row and column, so row 3, col 2 gives "ROW3COL2". An existing
                // entry is removed first because Hashtable.Add throws on a duplicate key.
                string key = CELLKEY_ROW + row + CELLKEY_COL + col;
                if (alarmHistory.Contains(key))
                {
                    alarmHistory.Remove(key);
                }
                alarmHistory.Add(key, strval);

                ((AxMSFlexGridLib.AxMSFlexGrid)ctrl).set_TextMatrix(row, col, strval);
			}
			foreach( string varname in codeMessageTbl.Keys )
			{
				int row = ((RowColInfo)codeMessageTbl[varname]).row;
				int col = ((RowColInfo)codeMessageTbl[varname]).col;


				int val = dataMan.GetValue( varname );
				if( dataMan.LastError != 0 )
				{
					lastError = dataMan.LastError;
					return false;
				}
				CodeItem item = codeMan.GetCodeItem( val );
				CodeManager2 codeMan2 = codeMan as CodeManager2;
				// With a CodeManager2 and a sub-code table, the first sub-code variable on the
				// same row refines the lookup to a code and sub-code pair. Otherwise the
				// single-code item is kept.
				if( codeMan2 != null && subCodeMessageTbl != null )
				{
					foreach( string subCodeVarName in subCodeMessageTbl.Keys )
					{
						if( ((RowColInfo)subCodeMessageTbl[subCodeVarName]).row == row )
						{
							int subVal = dataMan.GetValue( subCodeVarName );
							item = codeMan2.GetCodeItem( val, subVal );
							break;
						}
					}
				}
                // Keyed by row only, so each row holds one code item. A null item is stored too
                // and shows as empty text.
                if (historyCodeItemTbl.Contains(row))
                {
                    historyCodeItemTbl.Remove(row);
                }
                historyCodeItemTbl.Add(row, item);

				string text;
				if( item != null )
				{
					text = item.Message;
				}
				else
				{
					text = "";
				}
                ((AxMSFlexGridLib.AxMSFlexGrid)ctrl).set_TextMatrix(row, col, text);
                string key = CELLKEY_ROW + row + CELLKEY_COL + col;
                if (alarmHistory.Contains(key))
                {
                    alarmHistory.Remove(key);
                }
                alarmHistory.Add(key, text);
			}
			return true;
		}

		private string historyname;
        protected System.Collections.Hashtable historyCodeItemTbl = new System.Collections.Hashtable();
        protected System.Collections.Hashtable alarmHistory = new System.Collections.Hashtable();

		private int	GetLastError( int errorCode )
		{
			return  errorCode + 402653184 + 58982400;
		}


		private void	SetLastError( int errorCode )
		{
			lastError = GetLastError( errorCode );
		}
	}
	#endregion
}
