/*
 * Implements a numeric value cell whose document values are scaled to and from display values by a
 * view manager, which is read lazily from the document's "MechaSpecViewManager" property.
 * BeginEdit creates or repositions a spin box over the current grid cell and derives its limits,
 * step and decimal places through that manager. It then forwards the key that started the edit.
 * EndEdit converts the spin box value back, lets the set-value controller react, stores the value
 * and redraws the cell from the reread value. Every public step reports through lastError, where
 * zero means success.
 */
namespace EditLib
{
    using System;
    using System.Collections;
    using System.Windows.Forms;
    using System.Xml;
    using System.Globalization;

    using AxMSFlexGridLib;
    using MEXE02CommonLib;

    // ================================================================
    // ================================================================
    public class ValueCellInfo3 : ValueCellInfo
    {
        protected IDocument doc;
        /// <summary>
        /// Filled on first use by InitMechaSpecMan and reused afterwards.
        /// </summary>
        protected IMechaSpecViewManager MecSpcViewMan;
        protected SetValueController setValCon;      // セット値制限コントローラ

        public ValueCellInfo3( string viewManagerName, IEditDataManager editDataMan, RowController rowCon, SetValueController setValCon, IDocument doc ) : base( viewManagerName, editDataMan, rowCon )
        {
            this.setValCon = setValCon;
            this.doc = doc;
        }

        // 編集開始
        public override bool BeginEdit( AxMSFlexGrid axMSFlexGrid, Keys key, EndEditCell endEditCell )
        {
            // Errors set by called helpers end up in lastError. The catch supplies the generic
            // code only when no step set one, and the result is true only if lastError is still
            // zero.
            bool ret = true;
			this.lastError = 0;

			try
			{
				// 編集中
				this.editingFlg = true;

				this.axMSFlexGrid   = axMSFlexGrid;
				this.endEditCell    = endEditCell;

				// Creates or moves the spin box and applies its limits; a false result already
				// carries an error code, which the catch keeps.
				if( !CreateControlEx() ) {throw new Exception();}

				string dataText = ConvertToViewData( this.data );
				// Converts the stored value to display text and then to decimal, so the spin box
				// starts at the scaled display value rather than the raw document integer.
				decimal newValue = System.Convert.ToDecimal( ConvertToViewData( data ) );

				numericUpDown.Value = newValue;

				numericUpDown.Visible = true;
				numericUpDown.Focus();

				// Passes the text length so the forwarded key replaces the whole current text.
				SendKeyToNumericUpDownEx( key, dataText.Length );
			}
			catch(Exception)
			{
				if(this.lastError == 0)
				{
					this.SetLastError( 0x0A02 );
				}
			}
			finally
			{
				// Lowered whether setup succeeded or threw, so the flag covers only the setup
				// itself.
				this.editingFlg = false;

				ret = (this.lastError == 0);
			}

            return ret;
        }

        // 編集終了
        public override bool EndEdit()
        {
            bool ret = false;
			this.lastError = 0;

			try
			{
				if( this.axMSFlexGrid == null ) { throw new Exception();}

				this.numericUpDown.Visible = false;

				// 再描画無し
				this.viewController.SuspendLayout( false, false );

				if(!(this.isCancel))
				{
					// The display text comes from the view manager's formatter rather than a fixed
					// "F" format, so ConvertToDocData parses the same text the view would show.
					string viewData = this.MecSpcViewMan.StringFormat( this.numericUpDown.Value, null );
					int docData = this.ConvertToDocData( viewData );

					if(this.lastError != 0) {throw new Exception();}

					if( this.Override || this.data != docData)
					{
                        ArrayList dataArray = new ArrayList
                        {
                            new DataItem { Gid = this.gid, Val = docData }
                        };

                        if( this.setValCon != null )
						{
							// The controller receives the grid row and the pending item before the
							// value is stored.
							this.setValCon.EnableDisableControl(new ArrayList{ this.row }, dataArray, this.editDataMan);
						}

						if(! (this.editDataMan.SetValue( dataArray )) )
						{
							// Takes the data manager's own error code so the caller sees why
							// storing failed; the catch keeps it.
							this.lastError = ((DataManagerBaseImpl)this.editDataMan).LastError;
							throw new Exception();
						}

						// Rereads the stored value, which may differ from docData, and redraws the
						// grid cell from it; row and column are offset by the fixed rows and
						// columns.
						this.data = this.editDataMan.GetValue( this.gid );

						viewData = ConvertToViewData( this.data );

						this.axMSFlexGrid.set_TextMatrix( this.row + this.axMSFlexGrid.FixedRows, this.col + this.axMSFlexGrid.FixedCols, viewData );

						// DefaultのセルならばDefault文字列の色を更新
						if(this.rowCon != null)
						{
							this.rowCon.UpdateIsDefault( this.row, this.col, this.IsDefault, this.axMSFlexGrid );
						}

						// 編集完了セルの色を更新
						this.UpdateEditCellColor();
					}
				}
				else
				{
					// A cancelled edit stores nothing and clears the flag for the next edit.
					this.isCancel = false;
				}
			}
			catch(Exception)
			{
				if(this.lastError == 0)
				{
					this.SetLastError( 0x0A02 );
				}
			}
			finally
			{
				// 再描画実施
				this.viewController.ResumeLayout();

				// ResumeLayout runs on every path, including failures after SuspendLayout.
				ret = (this.lastError == 0);
			}

        return ret;
        }

        // データ変換
        public override int ConvertToDocData( string viewData )
        {
			// Returns 0 on any failure, so callers must check lastError rather than the result.
			this.lastError = 0;
			int ret = 0;
			try
			{
				if(string.IsNullOrEmpty(viewData))
				{
					throw new Exception("表示データがNull or 空のためエラー");
				}

				// Accepts leading spaces, a sign, a decimal point and group separators in the
				// current culture. For example, with '.' and ',' " -1,234.5" parses to -1234.5.
				// Trailing spaces and exponents are rejected.
				decimal viewVal = Decimal.Parse( viewData, (NumberStyles.AllowLeadingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands));

				if( !InitMechaSpecMan() ) {throw new Exception();}

                decimal? value = this.MecSpcViewMan.View2Doc( viewVal, this.gid );
                if (!value.HasValue)
                {
                    throw new Exception("メカ諸元の換算処理に失敗しました");
                }
                // The cast truncates toward zero, e.g. 12.7 becomes 12 and -12.7 becomes -12. A
                // value beyond the int range throws and is reported as a set-data failure.
                ret = (int)value.Value;
			}
			catch(Exception)
			{
				if(this.lastError == 0)
				{
					this.SetLastError( (int)(EDIT_ERROR.EDIT_SETDATAFAIL) );
				}
			}
			return ret;
        } // ConvertToDocData()

        // 表示データ逆変換
        public override string ConvertToViewData( int docData )
        {
			this.lastError = 0;

			// Values outside the cell's document range are rejected before conversion and shown as
			// an empty string.
			if(docData < this.min || docData > this.max)
			{
				this.SetLastError( (int)(EDIT_ERROR.EDIT_CONVERTDATAFAIL) );
				return "";
			}

			string ret = null;
			try
			{
				if( !InitMechaSpecMan() ) {throw new Exception();}

				decimal? value = this.MecSpcViewMan.Doc2View( (decimal)docData, this.gid );
				if(! value.HasValue ) {throw new Exception();}

				ret = this.MecSpcViewMan.StringFormat( value.Value, null );
			}
			catch( Exception )
			{
				if( this.lastError == 0 )
				{
					this.SetLastError( (int)(EDIT_ERROR.EDIT_SETDATAFAIL) );
				}
			}

            return ret;
        } // ConvertToViewData()

		// NumericUpDown(0:0 小数点ロック用)へキーを送る
		protected virtual void SendKeyToNumericUpDownEx( Keys key, int selctCnt )
		{
			// Keys.D0 to D9 equal the character codes of '0' to '9', so the key casts straight to
			// its digit.
			if( (key >= Keys.D0 && key <= Keys.D9) )
			{
				numericUpDown.Select( 0, selctCnt );	// 全選択
				System.Windows.Forms.SendKeys.SendWait( ((char)key).ToString() );
			}
			else if( key >= Keys.NumPad0 && key <= Keys.NumPad9 )
			{
				numericUpDown.Select( 0, selctCnt );	// 全選択
				// Keys.NumPad0 to NumPad9 are 48 above the digit codes, e.g. NumPad5 (101) minus
				// 48 gives 53, which is '5'.
				System.Windows.Forms.SendKeys.SendWait( ((char)(System.Convert.ToInt32(key) - 48)).ToString() );
			}
			else if( key == Keys.Decimal || key == Keys.OemPeriod )
			{
				// NumericUpDown内でのみ小数点として扱われる数字区切り記号(通常は '.' ）を取得
				numericUpDown.Select( 0, selctCnt );	// 全選択
				// Uses the first character of the culture's decimal separator, wrapped in braces
				// so SendKeys sends it literally; the negative sign below is handled the same way.
				char[] eachChar = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator.ToCharArray() ;
				System.Windows.Forms.SendKeys.SendWait( "{" + eachChar[0].ToString() +"}" );	// キーを送る
			}
			else if( key == Keys.Subtract || key == Keys.OemMinus )
			{
				// 負符号として扱われる記号(通常は '-' ）を取得
				numericUpDown.Select( 0, selctCnt );	// 全選択
				char[] eachChar = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NegativeSign.ToCharArray() ;
				System.Windows.Forms.SendKeys.SendWait( "{" + eachChar[0].ToString() +"}" );	// キーを送る
			}
		}

		// コントロール作成Ex
        protected bool CreateControlEx()
        {
            // The spin box is created once, wired to the base class handlers and added to the
            // grid; later calls reuse it and only resize and move it.
            if( this.numericUpDown == null )
            {
				this.numericUpDown = new NumericUpDown();
                numericUpDown.TextAlign = HorizontalAlignment.Center;
                numericUpDown.Font = new System.Drawing.Font( this.controlFont.FontFamily, (this.controlFont.Size + (float)1.5), this.controlFont.Style );

                numericUpDown.KeyDown += this.OnNumericUpDownKeyDown;
                numericUpDown.Leave   += this.OnNumericUpDownLeave;
                numericUpDown.KeyPress += this.OnNumericUpDownKeyPress;

                this.axMSFlexGrid.Controls.Add(numericUpDown);
            }

            // 幅を設定
            numericUpDown.Width = MSFlexGridUtil.ConvertToPixel( numericUpDown , this.axMSFlexGrid.CellWidth );

            // 位置を設定(上と左に少し余白(枠と重なるのを防ぐ為))
            int margin = System.Windows.Forms.SystemInformation.BorderSize.Width * 3;
            // Grid cell positions are converted to pixels, and the margin of three border widths
            // shifts the box up and left.
            numericUpDown.Location = new System.Drawing.Point
            (
                MSFlexGridUtil.ConvertToPixel( numericUpDown , this.axMSFlexGrid.CellLeft) - margin, 
                MSFlexGridUtil.ConvertToPixel( numericUpDown , this.axMSFlexGrid.CellTop ) - margin
            );

            return UpdateSetValueLimit();
        }

        // 設定値リミット情報を更新
        protected bool UpdateSetValueLimit()
        {
            if( !InitMechaSpecMan() ) { return false; }

            // The step is one document unit expressed in display units, so each spin moves the
            // stored value by one.
            decimal? increment   = MecSpcViewMan.Doc2View( Decimal.One, gid );
            decimal? minimum     = MecSpcViewMan.Doc2View( (decimal)min, gid );

            decimal? maximum     = MecSpcViewMan.Doc2View( (decimal)max, gid );

            // inc, min, maxのどれかが取得できなかった場合はエラー
            if (!increment.HasValue || !maximum.HasValue || !minimum.HasValue)
            {
                this.SetLastError( 0x0A02 );
                return false;
            }

            decimal minResult = minimum.Value;
            decimal maxResult = maximum.Value;

            // min,maxの大小が逆転している場合は逆転させる
            if (minResult > maxResult)
            {
                // A conversion that reverses order is undone here, e.g. a converted min of 5 and
                // max of -5 become min -5 and max 5.
                decimal oldMaxResult = maxResult;
                maxResult = minResult;
                minResult = oldMaxResult;
            }

            // 変更前の最小値より大きければここで更新しておかないとエラーになる
            if (numericUpDown.Maximum < minResult)
            {
                // When the new minimum lies above the current maximum, Maximum is raised first so
                // Minimum stays at or below it at each step, e.g. an old range of 0 to 10 and a
                // new range of 20 to 30.
                numericUpDown.Maximum = maxResult;
                numericUpDown.Minimum = minResult;
            }
            else
            {
                numericUpDown.Minimum = minResult;
                numericUpDown.Maximum = maxResult;
            }

            try
            {
                // A failure to get the decimal places is reported with the same generic code as a
                // failed conversion.
                int validDecimalPlace = MecSpcViewMan.ValidDecimalPlace( gid );
                numericUpDown.DecimalPlaces = validDecimalPlace;
            }
            catch
            {
                this.SetLastError( 0x0A02 );
                return false;
            }

            numericUpDown.Increment = increment.Value;

            return true;
        }

        // メカ諸元管理初期化
        protected bool InitMechaSpecMan()
        {
            // Caches the manager on first success; a null property leaves the field null, so the
            // lookup repeats on the next call.
            if( this.MecSpcViewMan == null )
            {
                this.MecSpcViewMan = doc.GetProperty( "MechaSpecViewManager" ) as IMechaSpecViewManager;
            }
            return (this.MecSpcViewMan != null);
        }

        private static int GetLastError( int errorCode )
        {
            return errorCode + (int)LibraryCode.EDITLIB_DLL + (int)ClassCode.VALUECELLINFO3;
        }

        private void SetLastError( int errorCode )
        {
            this.lastError = GetLastError( errorCode );
        }
    }; // ValueCellInfo3

    // ================================================================
    // ================================================================
    public class ValueCellInfo3ParserImpl : CellInfoParserBaseImpl
    {
        protected ValueCellInfo3 valueCellInfo;
        protected SetValueController setValCon;

        public ValueCellInfo3ParserImpl()
        {
        }

        public override bool Parse(System.Xml.XmlElement element)
        {
            this.lastError = 0;
            // Builds a new cell for each parsed element and passes it the document so it can reach
            // the view manager. SetValController must be called before Parse for the controller to
            // reach the cell.
            this.valueCellInfo = new ValueCellInfo3( this.viewManagerName, this.editDataMan, this.rowCon, setValCon, this.doc );

            TextAutoWrapper wrapper = doc.GetProperty("DefaultToolTipAutoWrapper") as TextAutoWrapper;
            if (wrapper != null)
            {
                this.valueCellInfo.SetTextAutoWrapper(wrapper);
            }

            this.util = new ParserUtil( this.doc );

            return base.Parse( element );
        }

        public override object GetParseSynsesisObject()
        {
            return valueCellInfo;
        }

        public void SetValController(SetValueController setValCon)
        {
            this.setValCon = setValCon;
        }

        private int GetLastError( int errorCode )
        {
            return errorCode + (int)LibraryCode.EDITLIB_DLL + (int)ClassCode.VALUECELLINFO3PARSERIMPL;
        }
        private void SetLastError( int errorCode )
        {
            this.lastError = this.GetLastError( errorCode );
        }
    } //ValueCellInfo3ParserImpl
}
