/*
 * Adds a set-value restriction controller to the numeric value cell and to its XML parser. When an
 * edit ends, the cell converts the spin box value to a document value and lets the controller
 * enable or disable related controls for the pending change. It then stores the value through the
 * edit data manager, rereads it, and refreshes the grid text, the default marker and the edit
 * colour. The parser builds a new cell for each parsed element and passes it whatever controller
 * SetValController supplied beforehand.
 */
namespace EditLib
{
    using System.Collections;
    using System.Windows.Forms;
    using System.Xml;

    using AxMSFlexGridLib;
    using MEXE02CommonLib;

    public class ValueCellInfo2 : ValueCellInfo
    {
        /// <summary>
        /// May be null; EndEdit then skips the enable/disable step.
        /// </summary>
        protected SetValueController setValCon;      // セット値制限コントローラ

        public ValueCellInfo2( string viewManagerName ,IEditDataManager editDataMan, RowController rowCon, SetValueController setValCon ) : base( viewManagerName, editDataMan, rowCon )
        {
            this.setValCon = setValCon;
        }

        // 編集終了
        public override bool EndEdit()
        {
            bool ret = false;
            if( axMSFlexGrid == null )
            {
                return ret;
            }

            this.numericUpDown.Visible = false;

            // 再描画無し
            this.viewController.SuspendLayout( false, false );

            // Formats the spin box value with the cell's decimal places, e.g. decimalPlaces 2 and
            // Value 3.5 give "F2" and "3.50".
            string format = "F" + this.decimalPlaces.ToString();
            string viewData = this.numericUpDown.Value.ToString( format );

            if( !this.isCancel )
            {
                int docData = this.ConvertToDocData( viewData );
                ret = true;
                if( this.lastError != 0 )
                {
                    ret = false;
                }
                else
                {
                    // Writes only when the value changed, unless Override forces a write of an
                    // equal value.
                    if( this.Override || this.data != docData )
                    {
                        ArrayList dataArray = new ArrayList();
                        DataItem dataItem = new DataItem();
                        dataItem.Gid  = this.gid;
                        dataItem.Val  = docData;
                        dataArray.Add( dataItem );

						if(this.setValCon != null)
						{
	                        ArrayList gridRowNoArray = new ArrayList();
							gridRowNoArray.Add(this.row);

							// Runs before SetValue, with the grid row and the pending item, so the
							// controller sees the change before it is stored.
							this.setValCon.EnableDisableControl(gridRowNoArray, dataArray, this.editDataMan);
						}

                        ret = this.editDataMan.SetValue( dataArray );


                        if( !ret )
                        {
                            this.lastError = ((DataManagerBaseImpl)this.editDataMan).LastError;
                        }
                        else
                        {
                            // Rereads the stored value rather than reusing docData, so the grid
                            // shows what the data manager kept. Row and column are offset by the
                            // fixed rows and columns because they count data cells only.
                            this.data = this.editDataMan.GetValue( this.gid );
                            viewData = ConvertToViewData( this.data );
                            this.axMSFlexGrid.set_TextMatrix( this.row + this.axMSFlexGrid.FixedRows, this.col + this.axMSFlexGrid.FixedCols, viewData );

                            // DefaultのセルならばDefault文字列の色を更新
                            if( this.rowCon != null )
                            {
                                this.rowCon.UpdateIsDefault( this.row, this.col, this.IsDefault, this.axMSFlexGrid );
                            }
                        }

                        // 編集完了セルの色を更新
                        this.UpdateEditCellColor();
                    }
                }
            }
            else
            {
                // Clears the cancel flag so the next edit is not also treated as cancelled; the
                // method returns false in this case.
                this.isCancel = false;
            }

            // 再描画実施
            this.viewController.ResumeLayout();

            return ret;
        }
        /// <summary>
        /// Builds a composite error code by adding the library and class codes to the given code.
        /// </summary>
        private int GetLastError( int errorCode )
        {
            return errorCode + (int)LibraryCode.EDITLIB_DLL + (int)ClassCode.VALUECELLINFO2;
        }
        private void SetLastError( int errorCode )
        {
            this.lastError = this.GetLastError( errorCode );
        }
    }

    // ================================================================
    // ================================================================
    public class ValueCellInfo2ParserImpl : CellInfoParserBaseImpl
    {
        protected ValueCellInfo2 valueCellInfo;
        protected SetValueController setValCon;

        public ValueCellInfo2ParserImpl()
        {
        }

        public override bool Parse(System.Xml.XmlElement element)
        {
            this.lastError = 0;
            // SetValController must be called before Parse for the controller to reach the cell;
            // otherwise the cell gets null.
            this.valueCellInfo = new ValueCellInfo2( this.viewManagerName, this.editDataMan, this.rowCon, setValCon );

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
            return this.valueCellInfo;
        }

        public void SetValController(SetValueController setValCon)
        {
            this.setValCon = setValCon;
        }

        private int GetLastError( int errorCode )
        {
            return errorCode + (int)LibraryCode.EDITLIB_DLL + (int)ClassCode.VALUECELLINFO2PARSERIMPL;
        }
        private void SetLastError( int errorCode )
        {
            this.lastError = this.GetLastError( errorCode );
        }
    };
}
