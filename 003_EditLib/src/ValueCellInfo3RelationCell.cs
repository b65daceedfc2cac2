/*
 * Extends the scaled numeric cell so that storing its value can also set one related data item.
 * When an edit ends with a new or forced value, the pending list carries this cell's item. If a
 * relation controller is set and the related item's stored value differs from RelationValue, the
 * list also carries an item setting it. Both go to the data manager in one SetValue call, and the
 * controller then refreshes the related cell. The parser creates one such cell for each parsed
 * element.
 */
namespace EditLib
{
    using System;
    using System.Windows.Forms;
    using System.Collections;

    using AxMSFlexGridLib;
    using MEXE02CommonLib;

    public class ValueCellInfo3RelationCellImpl : ValueCellInfo3 ,IRelationCell
    {
        /// <summary>
        /// Set only through SetController, and only when the object is a RelationControllerImpl;
        /// while null, no related item is written.
        /// </summary>
        protected RelationControllerImpl relCon;
        protected int relationId;
        protected int relationValue;

        public ValueCellInfo3RelationCellImpl( string viewManagerName , IEditDataManager editDataMan ,RowController rowCon ,SetValueController setValCon, IDocument doc ): base( viewManagerName , editDataMan ,rowCon, setValCon, doc ) 
        {   
        }

        /// <summary>
        /// Example: RelationId 200, RelationValue 1 and a stored value of 0 for item 200 give an
        /// item {Gid 200, Val 1}. If the stored value is already 1, the result is null.
        /// </summary>
        private DataItem GetRelationCellDataItemCore()
        {
            DataItem result = null;

            if (this.relCon != null && this.relationValue != this.editDataMan.GetValue( this.relationId ))
            {
                result = new DataItem();
                result.Gid = this.relationId;
                result.Val = this.RelationValue;
            }

            return result;
        }

        /// <summary>
        /// Objects of any other type are ignored and leave the current controller unchanged.
        /// </summary>
        public void SetController(object relCon)
        {
            if (relCon is RelationControllerImpl)
            {
                this.relCon = (RelationControllerImpl)relCon;
            }
        }

        public int RelationId
        {
            get { return this.relationId; }
            set { this.relationId = value; }
        }

        public int RelationValue
        {
            get { return this.relationValue; }
            set { this.relationValue = value; }
        }

        /// <summary>
        /// Returns null unless a controller is set and either the given value differs from this
        /// cell's data or Override is on; otherwise the result is that of the core helper.
        /// </summary>
        public DataItem GetRelationCellDataItem( int value )
        {
            if (this.relCon != null)
            {
                if ( this.Override || (this.data != value) )
                {
                    return GetRelationCellDataItemCore();
                }
            }

            return null;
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

				// Formatting happens before the cancel check, so it also runs for a cancelled
				// edit.
				string viewData = this.MecSpcViewMan.StringFormat( this.numericUpDown.Value, null );

				if(!(this.isCancel))
				{
					int docData = ConvertToDocData( viewData );
					ret = false;
					if(this.lastError != 0) {throw new Exception();}

					if( this.Override || this.data != docData )
					{
                        ArrayList dataArray = new ArrayList
                        {
                            new DataItem { Gid = this.gid, Val = docData }
                        };

                        if( this.setValCon != null )
						{
							this.setValCon.EnableDisableControl(new ArrayList{ this.row }, dataArray, this.editDataMan);
						}

						// The related item, if any, is added after the enable/disable step, so the
						// set-value controller sees only this cell's item.
						DataItem relDataItem = GetRelationCellDataItemCore();

						if (relDataItem != null)
						{
							dataArray.Add( relDataItem );
						}

						if(! (this.editDataMan.SetValue( dataArray )) )
						{
							this.lastError = ((DataManagerBaseImpl)this.editDataMan).LastError;
							throw new Exception();
						}

						// Rereads and redraws this cell from the stored value, offset by the fixed
						// rows and columns.
						this.data = this.editDataMan.GetValue( this.gid );

						viewData = ConvertToViewData( this.data );

						this.axMSFlexGrid.set_TextMatrix( this.row + this.axMSFlexGrid.FixedRows, this.col + this.axMSFlexGrid.FixedCols, viewData );

						// DefaultのセルならばDefault文字列の色を更新
						if(this.rowCon != null)
						{
							this.rowCon.UpdateIsDefault( this.row, this.col, this.IsDefault, this.axMSFlexGrid );
						}

						if (this.relCon != null)
						{
							// Refreshes the related cell only after both items have been stored.
							this.relCon.UpdateRelateCell( this.relationId );
						}

						// 編集完了セルの色を更新
						this.UpdateEditCellColor();
					}
				}
				else
				{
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

				// ResumeLayout runs on every path, and the result is true only if lastError is
				// still zero.
				ret = (this.lastError == 0);
			}

			return ret;
        } // EndEdit()

        private static int GetLastError( int errorCode )
        {
            return errorCode + (int)LibraryCode.EDITLIB_DLL + (int)ClassCode.VALUECELLINFO3;
        }
        private void SetLastError( int errorCode )
        {
            this.lastError = GetLastError(errorCode);
        }
    }; // ValueCellInfo3RelationCellImpl


    public class ValueCellInfo3RelationCellParserImpl : CellInfoParserBaseImpl
    {
        protected ValueCellInfo3RelationCellImpl valueCellInfo;
        protected SetValueController setValCon;

        public ValueCellInfo3RelationCellParserImpl()
        {
        }

        public override bool Parse(System.Xml.XmlElement element)
        {
            this.lastError = 0;
            // Each Parse creates a new cell and passes in the controller given to SetValController
            // beforehand; the document lets the cell reach its view manager.
            this.valueCellInfo = new ValueCellInfo3RelationCellImpl( this.viewManagerName, this.editDataMan, this.rowCon, this.setValCon, this.doc );
            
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
            return errorCode + (int)LibraryCode.EDITLIB_DLL + (int)ClassCode.VALUECELLINFO3RELATIONCELLPARSERIMPL;
        }
        private void SetLastError( int errorCode )
        {
            this.lastError = this.GetLastError( errorCode );
        }
    };
}
