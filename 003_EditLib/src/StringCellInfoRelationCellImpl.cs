/*
 * Combo cell linked to one other gid. When the chosen value is not listed as unrelated, EndEdit
 * also writes the fixed RelationValue into RelationId in the same SetValue batch. It then asks the
 * RelationControllerImpl to refresh the cell at that gid. GetRelationCellDataItem returns that
 * linked change for a given value without writing it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MEXE02CommonLib;
using System.Windows.Forms;

namespace EditLib
{
    public class StringCellInfoRelationCellImpl : StringCellInfo, IRelationCell
    {
        /// <summary>
        /// Values that leave the linked gid untouched; duplicates are allowed.
        /// </summary>
        protected List<int> unrelationValues = new List<int>();
        protected int relationId;
        protected int relationValue;
        protected RelationControllerImpl relCon;

        public StringCellInfoRelationCellImpl(
            string viewManagerName,
            IEditDataManager editDataMan,
            RowController rowCon)
            : base(viewManagerName, editDataMan, rowCon)
        {
        }

        public DataItem GetRelationCellDataItemCore()
        {
            // Returns null when the linked gid already holds relationValue, so no redundant write
            // is queued. Example: with RelationId 200 and RelationValue 1, a gid 200 holding 0
            // gives Gid 200, Val 1.
            if(relationValue == editDataMan.GetValue(relationId))
            {
                return null;
            }
            return new DataItem(){Gid = relationId, Val = relationValue };
        }

        public DataItem GetRelationCellDataItem(int value)
        {
            // Without a controller no linked change is offered here, although EndEdit still writes
            // one.
            if (relCon == null)
            {
                return null;
            }
            // A value equal to the stored one counts only when Override is set, and an unrelated
            // value never produces a change.
            if ((Override || data != value) && !unrelationValues.Contains(value))
            {
                return GetRelationCellDataItemCore();
            }
            return null;
        }

        public int RelationId
        {
            get { return relationId; }
            set { relationId = value; }
        }
        public int RelationValue
        {
            get { return relationValue; }
            set { relationValue = value; }
        }

        #region リレーションコントローラに対するメソッド群
        public void SetController(object relCon)
        {
            // Any other object is ignored, and the previous controller is kept.
            if (relCon is RelationControllerImpl)
            {
                this.relCon = (RelationControllerImpl)relCon;
            }
        }

        public bool AddUnrelatedValue(int value)
        {
            unrelationValues.Add(value);
            return true;
        } 
        #endregion

        /// <summary>
        /// Hides the base property with new; both read the same itemList field, so the result does
        /// not depend on the reference type used.
        /// </summary>
        public new virtual string[] ItemList
        {
            get
            {
                return itemList;
            }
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
                        ArrayList dataItemList = new ArrayList();
                        DataItem dataItem = new DataItem();
                        dataItem.Gid = gid;
                        dataItem.Val = docData;
                        dataItemList.Add(dataItem);

                        //設定値が関連しない状態ならば関連先の設定値を設定する
                        if (!unrelationValues.Contains(docData))
                        {
                            // The unrelated check uses the new value, and Core then skips the item
                            // if the linked gid already holds its target.
                            DataItem relationItem = GetRelationCellDataItemCore();
                            if (relationItem != null)
                            {
                                dataItemList.Add(relationItem);
                            }
                        }

                        // The cell's item and any linked item go to the data manager in a single
                        // SetValue call.
                        ret = editDataMan.SetValue(dataItemList);
                        if(!ret)
                        {   
                            //エラー発生
                            lastError = ((DataManagerBaseImpl)editDataMan).LastError;
                        }
                        else
                        {
                            //設定が成功したら他への反映を行う。
                            data = editDataMan.GetValue(gid);
                            viewData = ConvertToViewData(data);
                            axMSFlexGrid.set_TextMatrix(row + axMSFlexGrid.FixedRows, col + axMSFlexGrid.FixedCols, viewData);

                            if (rowCon != null)
                            {
                                rowCon.UpdateIsDefault(row, col, IsDefault, axMSFlexGrid);
                            }

                            //関連セルに対するアップデート呼び出し
                            if (relCon != null)
                            {
                                // Runs after every successful write, even when no linked item was
                                // added. Its result is ignored, so ret reflects only SetValue.
                                relCon.UpdateRelateCell(relationId);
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
            return errorCode + 134217728 + 3735552;
        }
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
