/*
 * Edits a text value in an MSFlexGrid cell through a TextBox laid over the cell, and stores the
 * text as encoded bytes packed four per int across consecutive data ids. DataLength must be set
 * before use, because it sizes gids and iDatas. BeginEdit places and focuses the box, the key and
 * Leave handlers report to the endEditCell delegate, and EndEdit encodes the text, writes all ids
 * through editDataMan.SetValue and redraws the cell. Update and IsDefault read values back through
 * UpdateViewText, which decodes them with the current encoding and strips NUL characters; errors
 * go into lastError with this class's code base.
 */
using System;
using System.Collections;
using System.Text;
using System.Windows.Forms;
using AxMSFlexGridLib;
using MEXE02CommonLib;

namespace EditLib
{
    /// <summary>
    ///  Text入力用クラスです
    /// </summary>
    public class TextCellInfo : CellInfo, ICellInfo, ITextCellInfo
    {
        /// <summary>
        /// TextBoxのインスタンス
        /// </summary>
        protected TextBox textBox;

        /// <summary>
        /// 入力中フラグ
        /// </summary>
        protected bool editingFlg;

        /// <summary>
        /// データ管理のＩＤ配置
        /// </summary>
        protected int[] gids;

        /// <summary>
        /// データ配置
        /// </summary>
        protected int[] iDatas;

        /// <summary>
        /// テキストボックスの入力値
        /// </summary>
        protected string viewText = "";

        /// <summary>
        /// 初期表示値
        /// </summary>
        protected string defaultText = "";

        /// <summary>
        /// エンコーディング
        /// </summary>
        protected Encoding encoding = Encoding.GetEncoding("utf-16");

        /// <summary>
        /// 文字サイズ表示ラベル
        /// </summary>
        protected string textLengthLabel = "";

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        /// <param name="viewManagerName">View管理ディクショナリへのアクセスウーを示す文字列</param>
        /// <param name="editDataMan">編集データ管理クラスのインスタンス</param>
        /// <param name="rowCon">行コントローラ、行単位のコントロールを行う場合使用する。</param>
        public TextCellInfo(string viewManagerName, IEditDataManager editDataMan, RowController rowCon)
             : base(viewManagerName, editDataMan, rowCon)
        {
            // TextBox.KeyDown +=を使用すると、TextBox内でのイベントが
            // うまく行かない場合がある。
            // たとえば、"/12/:WAVE:00/OUTPUT/LEVEL\12n!'\AOfQ006\AOfP033\AOfK128\AOu1,1,1,0,0,0,0\ESC\0\0"
            // でESCキーを押すとアクセスバイオレーションとなる。
            // （理由はよくわからない。一時的な逃げの方法として、イベントハンドラーを別途用意した）
            textBox = new TextBox();
            // Handlers are attached once, here in the constructor, and the same TextBox is hidden
            // and shown again for every edit of this cell.
            textBox.KeyDown += new KeyEventHandler(OnTextBoxKeyDown);
            textBox.Leave += new EventHandler(OnTextBoxLeave);
            //高さを自由に変えられないのは残念
            textBox.AutoSize = false;
        }

        #region プロパティ

        /// <summary>
        /// 文字サイズ表示ラベル設定
        /// </summary>
        public string TextLengthLabel { set { textLengthLabel = value; } }

        /// <summary>
        /// 扱うデータ配置
        /// </summary>
        public virtual int DataLength
        {
            // Sizes both arrays and fills gids with consecutive ids that start at the base gid:
            // gid 100 with length 3 gives 100, 101 and 102. The gid must already be set, since a
            // later change to it does not reach gids. Each id carries four encoded bytes, so under
            // UTF-16 three ids hold six BMP characters. ConvertToDocDataMulti, UpdateViewText and
            // EndEdit all index these arrays, so this setter must run before any of them.
            set
            {
                int len = value;
                iDatas = new int[len];
                gids = new int[len];
                for (int i = 0; i < len; ++i)
                {
                    gids[i] = this.gid + i;
                }
            }
        }

        /// <summary>
        /// default値を設定
        /// </summary>
        public virtual string DefaultText
        {
            get { return defaultText; }
            // Also overwrites viewText, so BeginEdit shows the default until UpdateViewText
            // replaces it with decoded stored values.
            set
            {
                defaultText = value;
                viewText = defaultText;
            }
        }

        /// <summary>
        /// Text入力の場合、必須となる
        /// </summary>
        public virtual int MaxLength
        {
            // Limits how many characters can be typed in the TextBox, and stores a string of that
            // many '@' characters whose Length GetCellTips shows as the text size. DataLength sets
            // the byte capacity of the ids separately; encoded text beyond four bytes per id is
            // cut off.
            set
            {
                textBox.MaxLength = value;
                maxLengthString = new string('@', value);
            }
        }
        #endregion


        /// <summary>
        /// 各セルの処理（セルコントロールクラスも含む）を訪問者クラスに移譲する
        /// </summary>
        /// <param name="cellInfoVisitor">訪問者クラス</param>
        public override void Accept(ICellVisitor v)
        {
        }

        /// <summary>
        /// 編集セルがクリックされたら、そのセル位置にコントロールを表示します。
        /// </summary>
        /// <param name="axMSFlexGrid"></param>
        /// <param name="key">押されたキー</param>
        /// <param name="endEditCell">編集終了</param>
        public override bool BeginEdit(AxMSFlexGrid axMSFlexGrid, Keys key, EndEditCell endEditCell)

        {
            // editingFlg stays true until setup finishes, which holds SendKeyMessage in its wait
            // loop if that method is entered re-entrantly during this one.
            editingFlg = true;
            lastError = 0;

            this.axMSFlexGrid = axMSFlexGrid;
            this.endEditCell = endEditCell;

            try
            {
                // The box starts from the last decoded or default text instead of reading the data
                // manager again.
                textBox.Text = viewText;

                textBox.Width = MSFlexGridUtil.ConvertToPixel(textBox, this.axMSFlexGrid.CellWidth);
                textBox.Height = MSFlexGridUtil.ConvertToPixel(textBox, this.axMSFlexGrid.CellHeight);
                // The box is moved up and left by three system border widths, for example 3 pixels
                // when the border width is 1.
                int borderSiz = SystemInformation.BorderSize.Width * 3;
                textBox.Location = new System.Drawing.Point(
                    MSFlexGridUtil.ConvertToPixel(textBox, this.axMSFlexGrid.CellLeft) - borderSiz,
                    MSFlexGridUtil.ConvertToPixel(textBox, axMSFlexGrid.CellTop) - borderSiz);

                textBox.Font = axMSFlexGrid.Font;

                // The box is added to the grid's own Controls, so Location is relative to the grid
                // and the box is drawn over the cell.
                this.axMSFlexGrid.Controls.Add(textBox);
                textBox.Visible = true;

                textBox.Focus();

                // Forwards the key that started editing so it appears as the first typed
                // character; keys it does not recognise send nothing.
                SendKeyToNumericUpDown(key);
            }
            catch
            {
                // Any exception during setup becomes a class-coded error and a false result, and
                // editingFlg is cleared so a waiting SendKeyMessage can continue.
                SetLastError(0x0A02);
                editingFlg = false;
                return false;
            }

            editingFlg = false;
            return true;
        }

        /// <summary>
        /// 入力表示用のデータ値をdata値に変換する
        /// </summary>
        /// <param name="viewData">入力表示用データ値</param>
        /// <returns>Document用データ値</returns>
        public override int ConvertToDocData(string viewData)
        {
            lastError = 0;
            // Packs at most the first four encoded bytes into one int and pads shorter text with
            // zeros. With UTF-16 on a little-endian machine, "AB" gives the bytes 41 00 42 00 and
            // so 0x00420041; a third character would be dropped.
            byte[] docData = new byte[4];
            byte[] viewBytes = encoding.GetBytes(viewData);
            int cnt = viewBytes.Length;
            if (cnt > 4)
            {
                cnt = 4;
            }
            Array.Copy(viewBytes, 0, docData, 0, cnt);
            return BitConverter.ToInt32(docData, 0);
        }

        /// <summary>
        /// data値を入力表示用のデータ値に変換する
        /// </summary>
        /// <param name="docData">Document用データ値</param>
        /// <returns>入力表示用データ値</returns>
        public override string ConvertToViewData(int docData)
        {
            lastError = 0;
            // Reverses ConvertToDocData; zero padding bytes come back as NUL characters, and this
            // method leaves them in place.
            byte[] viewBytes = BitConverter.GetBytes(docData);
            return encoding.GetString(viewBytes);
        }

        /// <summary>
        /// 編集を終了する。
        /// </summary>
        public override bool EndEdit()
        {
            bool ret = false;
            // Returns false and changes nothing when BeginEdit was never called, since no grid is
            // bound then.
            if (axMSFlexGrid == null) return ret;

            textBox.Visible = false;
            // Layout stays suspended for the rest of the method; every path after this line
            // reaches the ResumeLayout at the end.
            this.viewController.SuspendLayout(false, false);

            string txt = textBox.Text;
            if (isCancel == false)
            {
                ret = true;
                // Writes only when Override is set or the text differs from the last decoded
                // viewText; an unchanged edit keeps ret true and writes nothing.
                if (Override || viewText != txt)
                {
                    // One int is produced per id, so docData lines up with gids by index.
                    int[] docData = this.ConvertToDocDataMulti(txt);
                    //編集管理テーブル（観測側と制御側と2つ保持するのを）に保存し、
                    //ビュー側作活性化を通知する
                    ArrayList itemList = new ArrayList();

                    for (int i = 0; i < gids.Length; i++)
                    {
                        DataItem item = new DataItem();
                        item.Gid = this.gids[i];
                        item.Val = docData[i];
                        itemList.Add(item);
                    }

                    // All ids are submitted in a single SetValue call.
                    ret = editDataMan.SetValue(itemList);
                    if (ret == false)
                    {
                        // On failure, the data manager's own error code, read through a cast to
                        // DataManagerBaseImpl, replaces lastError.
                        this.lastError = ((DataManagerBaseImpl)(object)editDataMan).LastError;
                    }
                    else
                    {
                        // Re-reads the stored ints so the cell shows what the manager now holds.
                        // Row and col are offset by the fixed rows and columns because they count
                        // only data cells.
                        this.UpdateViewText();
                        axMSFlexGrid.set_TextMatrix(this.row + axMSFlexGrid.FixedRows, col + axMSFlexGrid.FixedCols,
                                                    viewText);
                        if (rowCon != null)
                        {
                            // IsDefault re-reads the stored values before it compares them with
                            // the default.
                            rowCon.UpdateIsDefault(this.row, this.col, this.IsDefault, axMSFlexGrid);
                        }
                    }
                }

                // The cell colour is refreshed after every end that was not cancelled, even when
                // nothing was written.
                UpdateEditCellColor();
            }
            else
            {
                // The cancel flag set by the Escape handler is consumed here, so the next edit
                // commits normally; ret stays false.
                isCancel = false;
            }
            this.viewController.ResumeLayout();
            return ret;
        }


        /// <summary>
        /// 編集データ管理から、フォームにセットされている編集データを取得し、表示値に変換して表示する。
        /// このメソッドは取消しメッセージが来ているかチェックを行わない。
        /// （データの１件取得、複数件の取得などで使用される）
        /// </summary>
        /// <param name="axMSFlexGrid">表示バインド対象となるＭＳＦｌｅｘＧｒｉｄのインスタンス</param>
        /// <returns>エラーの場合、false</returns>
        public override bool Update(AxMSFlexGrid axMSFlexGrid)
        {
            this.axMSFlexGrid = axMSFlexGrid;

            // Binds the grid first, because the parameterless Update fails without one.
            return Update();
        }

        /// <summary>
        /// 編集データ管理から、フォームにセットされている編集データを取得し、表示値に変換して表示する。
        /// このメソッドは取消しメッセージが来ているかチェックを行わない。
        /// データの１件取得、複数件の取得などで使用される
        /// </summary>
        /// <returns>エラーの場合、false</returns>
        public override bool Update()
        {
            if (axMSFlexGrid == null)
            {
                SetLastError(0x10A0);
                return false;
            }
            // Hidden cells report success without reading data or touching the grid.
            if (isVisible == false)
            {
                return true;
            }

            // lastError is cleared first, so a nonzero value after the refresh comes from
            // UpdateViewText or the methods it calls; in that case the cell is blanked and false
            // is returned.
            lastError = 0;
            this.UpdateViewText();

            if (lastError != 0)
            {
                axMSFlexGrid.set_TextMatrix(row + axMSFlexGrid.FixedRows, col + axMSFlexGrid.FixedCols, "");
                return false;
            }
            axMSFlexGrid.set_TextMatrix(row + axMSFlexGrid.FixedRows, col + axMSFlexGrid.FixedCols, viewText);

            this.UpdateCellColor();
            return true;
        }

        /// <summary>
        /// フォント設定
        /// </summary>
        public override System.Drawing.Font ControlFont { set { textBox.Font = value; } }


        /// <summary>
        /// コントローラの高さ
        /// </summary>
        public override int ControllHight { get { return textBox.Height; } }

        /// <summary>
        /// Default表示になっているかどうかを取得する。
        /// </summary>
        public override Boolean IsDefault
        {
            get
            {
                Boolean ret = true;

                // Reading this property refreshes viewText from the data manager as a side effect,
                // then compares it with defaultText.
                this.UpdateViewText();
                if (viewText != this.defaultText)
                {
                    ret = false;
                }

                return ret;
            }
        }


        public override string GetCellTips(int maxRenderingWidth)
        {
            // The tip text is built once and kept in cellTipsStr; later calls return the stored
            // string directly.
            if (cellTipsStr != "") return cellTipsStr;

            cellTipsStr += GetGidInfomationForDegugMode();
            // The size line appears only when a label was given; it shows the MaxLength value
            // through maxLengthString.Length.
            cellTipsStr += (textLengthLabel == "") ? "" :
                            rangeLabel + ValueConvertToTipsDetailsText(maxLengthString.Length, textLengthLabel);

            return textAutoWrapper.BreakText(cellTipsStr, maxRenderingWidth);
        }
        #region ITextCellInfoインタフェースメソッド

        /// <summary>
        /// 入力表示用のデータ値をdata値に変換する
        /// </summary>
        /// <param name="viewData">入力表示用データ値</param>
        /// <returns>Document用データ値</returns>
        public virtual int[] ConvertToDocDataMulti(string viewData)
        {
            lastError = 0;
            // Allocates four bytes per id, copies the encoded text from the start (cut off or
            // padded with zeros), and reads each four-byte slice as one int. With two ids and
            // UTF-16 on a little-endian machine, "ABC" becomes six bytes plus two zeros, giving
            // 0x00420041 and 0x00000043.
            byte[] docData = new byte[4 * gids.Length];
            byte[] viewBytes = encoding.GetBytes(viewData);
            int cnt = viewBytes.Length;
            int maxSize = 4 * gids.Length;
            if (cnt > maxSize)
            {
                cnt = maxSize;
            }
            Array.Copy(viewBytes, 0, docData, 0, cnt);
            int[] ret = new int[gids.Length];
            for (int i = 0; i < gids.Length; i++)
            {
                ret[i] = BitConverter.ToInt32(docData, i * 4);
            }
            return ret;
        }

        /// <summary>
        /// data値を入力表示用のデータ値に変換する
        /// </summary>
        /// <param name="docData">Document用データ値</param>
        /// <returns>入力表示用データ値</returns>
        public virtual string ConvertToViewDataMulti(int[] iDatas)
        {
            // Joins the four bytes of each int in order and decodes them as one string, so a
            // character can span two ids; trailing zero bytes decode as NUL characters.
            byte[] viewBytes = new byte[iDatas.Length * 4];
            for (int i = 0; i < iDatas.Length; i++)
            {
                byte[] buf = BitConverter.GetBytes(iDatas[i]);
                Array.Copy(buf, 0, viewBytes, i * 4, buf.Length);
            }
            return encoding.GetString(viewBytes);
        }


        /// <summary>
        /// 関連づけされているIDを配列にして返す
        /// </summary>
        /// <returns>配列にしたＩＤを格納したポインタ</returns>
        public virtual int[] Ids { get { return gids; } }
        #endregion

        #region event

        /// <summary>
        /// TextBoxのKeyDownイベントです。
        /// </summary>
        /// <param name="sender">イベントを発生させたオブジェクト</param>
        /// <param name="e">イベント発生時の状態情報</param>
        protected virtual void OnTextBoxKeyDown(object sender, KeyEventArgs e)
        {
            // Return and Escape give focus back to the grid before reporting to endEditCell.
            // Escape sets isCancel first so that EndEdit discards the text; other keys go on to
            // the TextBox.
            if (axMSFlexGrid == null) return;
            switch (e.KeyCode)
            {
                case Keys.Return:
                    axMSFlexGrid.Focus();
                    endEditCell(CellInfoResult.Enter);
                    break;
                case Keys.Escape:
                    isCancel = true;
                    axMSFlexGrid.Focus();
                    endEditCell(CellInfoResult.Cancel);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// TextBoxのLeaveイベントです
        /// </summary>
        /// <param name="sender">イベントを発生させたオブジェクト</param>
        /// <param name="e">イベント発生時の状態情報</param>
        protected virtual void OnTextBoxLeave(object sender, EventArgs e)
        {
            // Leave reports without setting isCancel, so an EndEdit that follows commits the text.
            endEditCell(CellInfoResult.Leave);
        }

        #endregion

        /// <summary>
        /// フォームのショートカットキーが、コントロールのキーが入力に取られることがあるので
        /// このメソッドを用意して対策
        /// </summary>
        public virtual void SetForcusToTextBox()
        {
            textBox.Focus();
        }
        /// <summary>
        /// TextBoxにKey指示を発行します。
        /// （Beginedit()の中ではまだコントロールが作られていないので、TextBoxにKey指指示できない。）
        /// </summary>
        public virtual void SendKeyMessage(Keys key)
        {
            // Spins with DoEvents while editingFlg is set, so keys are sent only after BeginEdit
            // has finished showing the box.
            while (editingFlg)
            {
                Application.DoEvents();
            }

            textBox.Focus();
            if (key == Keys.Return)
            {
                // (char)Keys.Return is the carriage-return character, which is sent to the box as
                // typed text.
                SendKeys.SendWait(((char)key).ToString());
            }
            else
            {
                SendKeyToNumericUpDown(key);
            }
        }

        /// <summary>
        /// NumericUpDownにKey指示を発行します。
        /// （Beginedit()の中ではまだコントロールが作られていないので、NumericUpDownにKey指指示できない。）
        /// </summary>
        /// <param name="key">押されたキー</param>
        protected virtual void SendKeyToNumericUpDown(Keys key)
        {
            // Keys.D0 to D9 (48 to 57) map directly to their digit characters.
            if ((int)key >= 48 && (int)key <= 57)
            {
                SendKeys.SendWait(((char)key).ToString());
                return;
            }
            if ((int)key >= 96 && (int)key <= 105)
            {
                // Keypad keys 96 to 105 are shifted down by 48: NumPad7 (103) becomes 55, the
                // character '7'.
                SendKeys.SendWait(((char)(Convert.ToInt32(key) - 48)).ToString());
                return;
            }
            if (key == Keys.Decimal || key == Keys.OemPeriod)
            {
                char[] sep = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator.ToCharArray();
                // The separator and the sign come from the current culture and are wrapped in
                // braces so that SendKeys sends them literally.
                SendKeys.SendWait("{" + sep[0] + "}");
                return;
            }
            if (key == Keys.Subtract || key == Keys.OemMinus)
            {
                char[] sep =  System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NegativeSign.ToCharArray();
                SendKeys.SendWait("{" + sep[0] + "}");
                return;
            }
            // Letter keys A to Z (65 to 90) are lowercased by adding 32 unless Shift is held, so A
            // (65) becomes 'a' (97); the Caps Lock state is not checked.
            if ((int)key >= 65 && (int)key <= 90)
            {
                bool isShift = false;
                if ((Control.ModifierKeys & Keys.Shift) == Keys.Shift)
                {
                    isShift = !isShift;  //Shiftキーが押された時にはoffになっている
                }
                if (!isShift)
                {
                    key = key + 32;
                }
                SendKeys.SendWait(((char)key).ToString());
            }
        }

        /// <summary>
        /// 観測値＋制御値からViewに表示する文字列を作成する
        /// </summary>
        protected virtual void UpdateViewText()
        {
            // Fills iDatas from the data manager one id at a time, decodes all of them together,
            // and removes every NUL character so the zero padding does not show.
            for (int i = 0; i < iDatas.Length; i++)
            {
                iDatas[i] = editDataMan.GetValue(gids[i]);
            }
            string viewdata = this.ConvertToViewDataMulti(iDatas);
            viewText = viewdata.Replace("\0", "");
        }

        /// <summary>
        /// エンコーディングを設定
        /// </summary>
        /// <param name="encodingCode">エンコーディング文字列</param>
        public virtual bool SetEncoding(string encodingCode)
        {
            try
            {
                // An unknown name makes GetEncoding throw; the previous encoding is then kept and
                // error 0x122 is recorded. A new encoding changes how ints that are already stored
                // decode.
                encoding = Encoding.GetEncoding(encodingCode);
                return true;
            }
            catch
            {
                SetLastError(0x122);
                return false;
            }
        }

        //******************************************************************************************
        #region エラーＩＤ処理
        //******************************************************************************************
  
        /// <summary>
        /// 編集コントロール用クラスエラーコードに置き換える
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        /// <returns>変換エラーコード</returns>
        private int GetLastError(int errorCode)
        {
            // A class-specific error code is the raw code plus the library base plus this class's
            // base.
            return (errorCode
                    + (int)MEXE02ErrorType.MEXE02EditLib
                    + (int)EditLibErrorCode.TextCellInfo);
        }

        /// <summary>
        /// エラーを設定する
        /// </summary>
        /// <param name="errorCode">
        /// エラーコード
        /// </param>
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }

        #endregion
    }
}
