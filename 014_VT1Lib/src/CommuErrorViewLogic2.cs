/*
 * Fills an MSFlexGrid with communication error history. For each command key in historyTbl it
 * shows the low byte of the command's current value. For each key in codeMessageTbl it shows the
 * message of the matching code item and records that item for the row in the view data manager.
 * Initialize and Update run the same two loops, but Initialize shows a matched item's code in the
 * value cells while Update always shows the raw low byte. Update then moves the grid's current row
 * to 1 and selects across to the last column, and both methods stop at the first error from
 * dataMan or from value conversion.
 */
using System;
using System.Text;
using System.Windows.Forms;
using MEXE02CommonLib;
using AxMSFlexGridLib;

namespace VT1Lib
{
    public class CommuErrorViewLogic2 : CommuErrorViewLogic
    {
        #region ã§ã‡                                            

        #region ÉRÉìÉXÉgÉâÉNÉ^
        public CommuErrorViewLogic2(CmdDataManagerImpl dataMan, CodeManager codeMan, HistoryViewDataManager vdataMan) : base(dataMan, codeMan, vdataMan) { }

        #endregion

        #region àuì™èâä˙âª                                                  

        /// <summary>
        /// ctrl must be an AxMSFlexGrid; the cast throws InvalidCastException otherwise.
        /// </summary>
        public override bool Initialize(Control ctrl)
        {
            lastError = 0;
            String viewData;

            foreach (String key in this.historyTbl.Keys)
            {
                int row = ((RowColInfo)this.historyTbl[key]).row;
                int col = ((RowColInfo)this.historyTbl[key]).col;
                int decimalplaces = ((RowColInfo)this.historyTbl[key]).decimalplaces;
                String format = ((RowColInfo)this.historyTbl[key]).format;

                // GetValue returns a plain int, so dataMan.LastError is checked right after each
                // read to detect a failed read.
                int value = this.dataMan.GetValue(key);

                if (dataMan.LastError != 0)
                {
                    this.lastError = dataMan.LastError;
                    return false;
                }

                // Only b[0] is used. On a little-endian machine this is the least significant
                // byte, so a value of 0x1234 is looked up as code 0x34.
                byte[] b = BitConverter.GetBytes(value);

                CodeItem item = this.codeMan.GetCodeItem(b[0]);

                // When no item matches, the raw low byte is shown, as in Update.
                if (item != null)
                {
                    viewData = this.ConvertToViewData(item.Code, decimalplaces, format);
                }
                else
                {
                    viewData = this.ConvertToViewData(b[0], decimalplaces, format);
                }
                // lastError was cleared at the top, so a non-zero value here comes from
                // ConvertToViewData.
                if (lastError != 0)
                {
                    return false;
                }

                ((AxMSFlexGrid)ctrl).set_TextMatrix(row, col, viewData);
            }

            foreach (String key in this.codeMessageTbl.Keys)
            {
                int row = ((RowColInfo)this.codeMessageTbl[key]).row;
                int col = ((RowColInfo)this.codeMessageTbl[key]).col;
                int value = this.dataMan.GetValue(key);

                if (dataMan.LastError != 0)
                {
                    this.lastError = dataMan.LastError;
                    return false;
                }

                byte[] b = BitConverter.GetBytes(value);

                CodeItem item = this.codeMan.GetCodeItem(b[0]);

                // AddHistoryCodeItem receives the grid row and the item even when no code matched
                // and item is null.
                this.vdataMan.AddHistoryCodeItem(row, item);

                ((AxMSFlexGrid)ctrl).set_TextMatrix(row, col, item != null ? item.Message : "");
            }

            return true;
        }
        #endregion                                                    

        #region çXêVèàóù
        /// <summary>
        /// Runs the same loops as Initialize on an AxMSFlexGrid passed as Object, so a non-grid
        /// argument throws InvalidCastException.
        /// </summary>
        public override bool Update(Object ctrl)
        {
            lastError = 0;
            String viewData;
            

            foreach (String key in this.historyTbl.Keys)
            {
                int row = ((RowColInfo)this.historyTbl[key]).row;
                int col = ((RowColInfo)this.historyTbl[key]).col;
                int decimalplaces = ((RowColInfo)this.historyTbl[key]).decimalplaces;
                String format = ((RowColInfo)this.historyTbl[key]).format;

                int value = this.dataMan.GetValue(key);

                if (dataMan.LastError != 0)
                {
                    this.lastError = dataMan.LastError;
                    return false;
                }

                byte[] b = BitConverter.GetBytes(value);
                
                // The code table is not consulted here; the low byte itself is converted for
                // display.
                viewData = this.ConvertToViewData(b[0], decimalplaces, format);
                if (lastError != 0)
                {
                    return false;
                }

                ((AxMSFlexGrid)ctrl).set_TextMatrix(row, col, viewData);
            }

            foreach (String key in this.codeMessageTbl.Keys)
            {
                int row = ((RowColInfo)this.codeMessageTbl[key]).row;
                int col = ((RowColInfo)this.codeMessageTbl[key]).col;
                int value = this.dataMan.GetValue(key);

                if (dataMan.LastError != 0)
                {
                    this.lastError = dataMan.LastError;
                    return false;
                }

                byte[] b = BitConverter.GetBytes(value);

                CodeItem item = this.codeMan.GetCodeItem(b[0]);
                this.vdataMan.AddHistoryCodeItem(row, item);
                if (item != null)
                {
                    ((AxMSFlexGrid)ctrl).set_TextMatrix(row, col, item.Message);
                }
                else
                {
                    ((AxMSFlexGrid)ctrl).set_TextMatrix(row, col, "");
                }
            }

            int currentRow = ((AxMSFlexGrid)ctrl).Row;

            ((AxMSFlexGrid)ctrl).Redraw = false;
            // When the grid is already on row 1 it is moved to row 2 first, so the assignment to
            // row 1 below is always a change of row. With Redraw off, the intermediate row is not
            // painted, and ColSel then stretches the selection to the last column.
            if (currentRow == 1)
            {
                ((AxMSFlexGrid)ctrl).Row = 2;
            }
            ((AxMSFlexGrid)ctrl).Row = 1;
            ((AxMSFlexGrid)ctrl).ColSel = ((AxMSFlexGrid)ctrl).Cols - 1;
            ((AxMSFlexGrid)ctrl).Redraw = true;

            return true;
        }
        #endregion

        #endregion

        #region ÉçÅ[ÉJÉãä÷êî

        /// <summary>
        /// Maps a local code into this class's range: errorCode + ErrorType.ClassLibrary +
        /// 40042496.
        /// </summary>
        private int GetLastError(int errorCode)
        {
            return errorCode + (int)ErrorType.ClassLibrary + 40042496;
        }

        private void SetLastError(int errorCode)
        {
            this.lastError = this.GetLastError(errorCode);
        }

        #endregion
    }
}
