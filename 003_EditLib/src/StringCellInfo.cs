/*
 * Grid cell edited through a drop-down list that maps stored int values to display strings.
 * SetComboList fills both lookup tables and the list items from text such as 0:Off|1:On. BeginEdit
 * places the hidden combo box over the current grid cell and focuses it. The key and Leave
 * handlers report the end of editing through the endEditCell callback. EndEdit then converts the
 * chosen string back to a value, writes it to the edit data manager, and refreshes the grid text,
 * the row's default state and the cell colour. GetCellTips builds and caches a tooltip that lists
 * the choices.
 */
using System;
using MEXE02CommonLib;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;
using AxMSFlexGridLib;
using System.Linq;

namespace EditLib
{
    public class StringCellInfo : CellInfo
    {
        protected ComboBox comboBox;
        protected string[] itemList;
        protected int lineLength;
        /// <summary>
        /// Both tables keep the first pair seen for a repeated value or string, so both conversions
        /// follow the earliest entry.
        /// </summary>
        protected Hashtable stringToValueTable = new Hashtable();
        protected Hashtable valueToStringTable = new Hashtable();
        /// <summary>
        /// Keyed by the value's string form, such as "1", because DataSupplement stores the text
        /// before the colon without parsing it.
        /// </summary>
        protected Hashtable valueToSelectItemSuppleTable = new Hashtable();
        protected string joinChar = "";
        protected string joinLineIndent = "";

        public StringCellInfo(
            string viewManagerName,
            IEditDataManager editDataMan,
            RowController rowCon)
            : base(viewManagerName, editDataMan, rowCon)
        {
            comboBox = new ComboBox();
            comboBox.KeyDown += new KeyEventHandler(OnComboBoxKeyDown);
            comboBox.Leave += new EventHandler(OnComboBoxLeave);
            comboBox.Visible = false;
            comboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBox.Items.Clear();
        }

        /// <summary>
        /// テキストの１ラインの長さ
        /// </summary>
        public string LineLength
        {
            set
            {
                // A non-numeric string leaves lineLength at 0, since TryParse sets its out
                // argument to 0 on failure.
                int.TryParse(value, out lineLength);
            }
        }

        /// <summary>
        /// 結合する文字
        /// </summary>
        public string JoinChar
        {
            set
            {
                joinChar = value;
            }
        }

        /// <summary>
        /// ツールチップの設定値に対する補足情報
        /// </summary>
        public string DataSupplement
        {
            set
            {
                // Example: "0:(off)|1:(on)" maps "0" to "(off)" and "1" to "(on)". Parts without a
                // colon are skipped, text after a second colon is dropped, and a key already
                // present makes Hashtable.Add throw ArgumentException.
                string[] dataArray = value.Split('|');

                if(dataArray.Length == 0)
                {
                    return;
                }

                foreach(string str in dataArray)
                {
                    string[] kvArray = str.Split(':');
                    if(kvArray.Length < 2)
                    {
                        continue;
                    }

                    string key = kvArray[0];
                    string val = kvArray[1];

                    valueToSelectItemSuppleTable.Add(key, val);
                }
            }
        }


        /// <summary>
        /// テキストの折り返しインデント
        /// </summary>
        public string JoinLineIndent
        {
            set
            {
                joinLineIndent = value;
            }
        }

        /// <summary>
        /// selectに使う文字列リスト
        /// </summary>
        public virtual string[] ItemList
        {
            get
            {
                return itemList;
            }
        }

        #region ICell メンバ
        public override void Accept(ICellVisitor v)
        {
        }

        public override bool BeginEdit(AxMSFlexGrid axMSFlexGrid, Keys key, EndEditCell endEditCell)
        {
            // Kept for EndEdit and the event handlers, which use them after this method returns.
            this.axMSFlexGrid = axMSFlexGrid;
            this.endEditCell = endEditCell;

            //現在のデータを抽出
            string currentString = ConvertToViewData(data);

            //予め選択しておく
            if (comboBox.Items.Contains(currentString))
            {
                // Only text found in the list is selected; otherwise the combo keeps the selection
                // left from an earlier edit.
                comboBox.SelectedItem = currentString;
            }

            //サイズ・位置を調整
            comboBox.Width = MSFlexGridUtil.ConvertToPixel(comboBox, axMSFlexGrid.CellWidth);
            // Shifts the combo left and up by three border widths, for example by 3 pixels when
            // the border is 1 pixel wide.
            int border = SystemInformation.BorderSize.Width * 3;
            comboBox.Location = new Point(MSFlexGridUtil.ConvertToPixel(comboBox, axMSFlexGrid.CellLeft) - border,
                                          MSFlexGridUtil.ConvertToPixel(comboBox, axMSFlexGrid.CellTop) - border);

            //表示
            comboBox.Visible = true;

            //FlexGridに登録してフォーカス移動
            axMSFlexGrid.Controls.Add(comboBox);
            // Focus comes after the combo is visible and inside the grid, since a control without
            // a visible parent cannot take focus.
            comboBox.Focus();
            return true;
        }

        public override int ConvertToDocData(string viewData)
        {
            lastError = 0;

            //現在のデータを抽出
            int rowData = 0;
            // An unknown string returns 0 and sets 4262 + 134217728 + 851968 = 135073958. Because
            // 0 can also be a real value, callers must check lastError rather than the result.
            object current = stringToValueTable[viewData];
            if (current != null)
            {
                rowData = (int)current;
            }
            else
            {
                SetLastError(4262);
            }

            return rowData;
        }

        public override string ConvertToViewData(int docData)
        {
            lastError = 0;

            //現在のデータを抽出
            string data = "";
            // An unknown value returns an empty string, with 4258 + 134217728 + 851968 = 135073954
            // in lastError.
            object current = valueToStringTable[docData];
            if (current != null)
            {
                data = (string)current;
            }
            else
            {
                SetLastError(4258);
            }

            return data;
        }

        public override bool EndEdit()
        {
            bool ret = false;
            // Returns false without any change when BeginEdit has never run for this cell.
            if (axMSFlexGrid == null)
            {
                return ret;
            }

            comboBox.Visible = false;
            // Every path past the null check reaches ResumeLayout below.
            viewController.SuspendLayout(false, false);

            if (!isCancel)
            {
                // With no selection, the edit ends as a success and nothing is written.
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
                    else if (Override || data != docData)
                    {
                        // Unless Override is set, picking the value already stored writes nothing
                        // and still returns true. On failure the error is read from the data
                        // manager, which must be a DataManagerBaseImpl for the cast to succeed.
                        ret = editDataMan.SetValue(gid, docData);
                        if (!ret)
                        {
                            //エラー発生
                            lastError = ((DataManagerBaseImpl)editDataMan).LastError;
                        }
                        else
                        {
                            // Reads back what the manager stored, so the grid shows the stored
                            // value rather than the selection. With one fixed row and one fixed
                            // column, row 0, col 2 is written at TextMatrix(1, 3).
                            data = editDataMan.GetValue(gid);
                            viewData = ConvertToViewData(data);
                            axMSFlexGrid.set_TextMatrix(row + axMSFlexGrid.FixedRows, col + axMSFlexGrid.FixedCols, viewData);

                            if (rowCon != null)
                            {
                                rowCon.UpdateIsDefault(row, col, IsDefault, axMSFlexGrid);
                            }
                        }

                        // Runs whether SetValue succeeded or failed.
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
                // A cancelled edit resets the flag for the next edit and returns false.
                isCancel = false;
            }

            viewController.ResumeLayout();

            return ret;
        }

        public override Font ControlFont
        {
            set
            {
                comboBox.Font = value;
            }
        }

        public override int ControllHight
        {
            get
            {
                return comboBox.Height;
            }
        }

        /// <summary>
        /// ポップアップウィンドウに表示する説明テキスト取得
        /// </summary>
        /// <param name="maxRenderingWidth">レンダリング可能な最大幅</param>
        /// <returns>テキスト</returns>
        public override string GetCellTips(int maxRenderingWidth)
        {
            // The text is built once and cached, so later calls return it even when
            // maxRenderingWidth differs.
            if (cellTipsStr != "")
            {
                return cellTipsStr;
            }
            //デバック情報の追加
            cellTipsStr += GetGidInfomationForDegugMode();

            // Listing the choices needs itemList, so SetComboList must have run before a range
            // label is shown.
            if (rangeLabel != "")
            {
                //選択肢を繋げたものを表示可能な横幅に分割して表示する
                Func<string, string> convertSelectItemToTipsItem = (item) =>
                    {
                        int currentValue = ConvertToDocData(item);
                        object suppleStr = valueToSelectItemSuppleTable[currentValue.ToString()];
                        if (suppleStr != null)
                        {
                            return item + suppleStr;
                        }
                        else
                        {
                            return item;
                        }
                    };

                //ここで補足情報を追加してアイテムリストを作る
                var selectList = itemList.Select(item =>
                    {
                        return convertSelectItemToTipsItem(item);
                    });

                //フォントはとりあえずデフォルトを使ってインデントの長さを計る
                Font font = DrawingManager.GetInstance().GetFont("DefaultFont");
                int indentWidth = TextRenderer.MeasureText(joinLineIndent, font).Width;

                // Example: with items Off and On for values 0 and 1, a supplement " (x)" for 1 and
                // joinChar "/", this gives "Off/On (x)" before wrapping.
                string tempStr = string.Join(joinChar, selectList);
                // The indent width is taken off the wrap width because every wrapped line is
                // prefixed with joinLineIndent.
                string rstStr = textAutoWrapper.BreakText(tempStr, maxRenderingWidth - indentWidth);

                cellTipsStr += rangeLabel + Environment.NewLine + joinLineIndent;

                // The first line gets its indent from the line above; rejoining at the breaks
                // gives each following line the same indent.
                string[] breakStrs = rstStr.Split(new string[] { Environment.NewLine }, StringSplitOptions.None);
                cellTipsStr += string.Join(Environment.NewLine + joinLineIndent, breakStrs);
            }

            if (initValueLabel != "")
            {
                // The default value is shown through the same table as the cell text, and its
                // supplement, if any, follows on the same line.
                string tempDefStr = initValueLabel + ConvertToViewData(Defdata);
                if (tempDefStr != "")
                {
                    cellTipsStr += "\r\n" + tempDefStr;
                }

                if (valueToSelectItemSuppleTable.ContainsKey(Defdata.ToString()))
                {
                    cellTipsStr += valueToSelectItemSuppleTable[defData.ToString()];
                }
            }

            return cellTipsStr;
        }
        #endregion

        #region セット系メンバー
        public virtual bool SetComboList(string comboList)
        {
            try
            {
                lastError = 0;
                // Each part must be exactly key:value with an int key. For example, "0:Off|1:On"
                // yields the items Off and On and the itemList {Off, On}.
                string[] parseStr = comboList.Split('|');
                string itemListStr = "";
                foreach (string str in parseStr)
                {
                    string[] kv = str.Split(':');
                    if (kv.Length == 2)
                    {
                        //キーに対する値のペアの場合にはテーブルを作る
                        int key = Convert.ToInt32(kv[0]);
                        string value = kv[1];
                        // Repeated keys or strings keep their first mapping, but every part still
                        // adds a combo item.
                        if (!valueToStringTable.Contains(key))
                        {
                            valueToStringTable.Add(key, value);
                        }
                        if (!stringToValueTable.Contains(value))
                        {
                            stringToValueTable.Add(value , key);
                        }

                        //リストアイテムの作成
                        comboBox.Items.Add(value);

                        //itemListの作成
                        if (itemListStr == "")
                        {
                            itemListStr = value;
                        }
                        else
                        {
                            itemListStr = itemListStr + "|" + value;
                        }

                        // Of equally long strings the first is kept, since only a strictly longer
                        // value replaces it.
                        if (maxLengthString.Length < value.Length)
                        {
                            //画面サイズ調整の為の最び長い長さの文字を記憶しておく。
                            maxLengthString = value;
                        }
                    }
                    else
                    {
                        // A malformed part fails with 290 + 134217728 + 851968 = 135069986, but
                        // the pairs and items added for earlier parts stay. An empty string fails
                        // this way too.
                        SetLastError(290);
                        return false;
                    }
                }
                // Calling this method again appends to the tables and the combo rather than
                // replacing them.
                itemList = itemListStr.Split('|');
                return true;
            }
            catch
            {
                // A non-numeric key makes Convert.ToInt32 throw; that and any other exception
                // become 864 + 134217728 + 851968 = 135070560.
                SetLastError(864);
                return false;
            }
        } 
        #endregion

        #region コントロールイベントハンドラ
        protected virtual void OnComboBoxKeyDown(object sender, KeyEventArgs e)
        {
            if (axMSFlexGrid == null)
            {
                return;
            }

            switch (e.KeyCode)
            {
                case Keys.Escape:
                    //Escapeが押されたらキャンセル処理にして再編集
                    isCancel = true;
                    // isCancel is set before focus moves to the grid, because that move raises the
                    // combo's Leave handler, which also calls endEditCell.
                    axMSFlexGrid.Focus();
                    endEditCell(CellInfoResult.Cancel);
                    break;
                case Keys.Enter:
                    //決定キーなので決定したというフラグで
                    axMSFlexGrid.Focus();
                    endEditCell(CellInfoResult.Enter);
                    break;
                case Keys.Left:
                    //カーソルが動くのを止める
                    e.Handled = true;
                    break;
                case Keys.Right:
                    //カーソルが動くのを止める
                    e.Handled = true;
                    break;
                default:
                    break;
            }
        }

        protected virtual void OnComboBoxLeave(object sender, EventArgs e)
        {
            // Losing focus, whether by a click elsewhere or by the key handler moving focus to the
            // grid, ends the edit with the Leave result.
            endEditCell(CellInfoResult.Leave);
        }
        #endregion

        #region エラー取得メンバ
        private int GetLastError(int errorCode)
        {
            return errorCode + 134217728 + 851968;
        }
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        } 
        #endregion
    }
}
