/*
 * Combo cell whose edit can write more than its own value. EndEdit matches StringCellInfo's,
 * except that it asks the SetValueController to add DataItems for this row. Those items and the
 * cell's own item are sent in one SetValue call.
 */
using MEXE02CommonLib;
using System.Collections;
using System.Windows.Forms;

namespace EditLib
{
    public class StringCellInfo2 : StringCellInfo
    {
        protected SetValueController setValCon;

        public StringCellInfo2(
            string viewManagerName, 
            IEditDataManager editDataMan,
            RowController rowCon,
            SetValueController setValCon)
            : base(viewManagerName,editDataMan,rowCon)
        {
            // May be null, in which case only this cell's value is written.
            this.setValCon = setValCon;
        }

        public override bool EndEdit()
        {
            bool ret = false;
            if(axMSFlexGrid == null)
            {
                return ret;
            }

            comboBox.Visible = false;
            viewController.SuspendLayout(false, false);

            if(!isCancel)
            {
                if(comboBox.SelectedItem != null)
                {
                    //データを登録
                    //oldValueと異なればEditDataManagerへ登録
                    string viewData = comboBox.SelectedItem.ToString();
                    int docData = ConvertToDocData(viewData);
                    ret = true;
                    if (lastError != 0)
                    {
                        ret = false;
                    }
                    else if(Override || data != docData)
                    {
                        ArrayList gidTbl = new ArrayList();
                        DataItem dataItem = new DataItem();
                        dataItem.Gid = gid;
                        dataItem.Val = docData;
                        // The list starts with this cell's own item, and the controller appends to
                        // the same list.
                        gidTbl.Add(dataItem);
                        if (setValCon != null)
                        {
                            ArrayList rowTbl = new ArrayList();
                            // Passes this cell's row as the only row index. Example: with gidList
                            // {10, 11}, active value 1 and row 1, a gid 11 holding 0 adds Gid 11,
                            // Val 1 after this cell's item.
                            rowTbl.Add(this.row);
                            setValCon.EnableDisableControl(rowTbl, gidTbl, editDataMan);
                        }

                        // One SetValue call covers the whole list; on failure the error is read
                        // from the data manager as a DataManagerBaseImpl.
                        ret = editDataMan.SetValue(gidTbl);
                        if(!ret)
                        {
                            //エラー発生
                            lastError = ((DataManagerBaseImpl)editDataMan).LastError;
                        }
                        else
                        {
                            // Only this cell's own value is read back and shown; gids added by the
                            // controller are not redrawn here.
                            data = editDataMan.GetValue(gid);
                            viewData = ConvertToViewData(data);
                            axMSFlexGrid.set_TextMatrix(row + axMSFlexGrid.FixedRows, col + axMSFlexGrid.FixedCols, viewData);

                            if (rowCon != null)
                            {
                                rowCon.UpdateIsDefault(row, col, IsDefault, axMSFlexGrid);
                            }
                        }

                        UpdateEditCellColor();
                    }
                }
                else
                {
                    ret = true;
                }
            }
            else
            {
                isCancel = false;
            }

            viewController.ResumeLayout();

            return ret;
        }

        private int GetLastError(int errorCode)
        {
            return errorCode + 134217728 + 1703936;
        }
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
