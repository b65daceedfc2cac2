/*
 * Extends the plain numeric value cell so that storing its value can also set one related data
 * item to RelationValue when that item's stored value differs. The relation controller then
 * refreshes the related cell. The related item goes in the same SetValue call as the cell's own
 * value.
 */
namespace EditLib
{
	using System.Windows.Forms;
	using System.Collections;
    using System.Security.Permissions;

	using AxMSFlexGridLib;

	using MEXE02CommonLib;

	public class ValueCellInfoRelationCellImpl : ValueCellInfo, IRelationCell
	{
		protected int relationId;
		protected int relationValue;
		/// <summary>
		/// Set only through SetController when given a RelationControllerImpl; while null, neither
		/// a related item nor a refresh happens.
		/// </summary>
		protected RelationControllerImpl relCon;

		public ValueCellInfoRelationCellImpl( string viewManagerName, IEditDataManager editDataMan, RowController rowCon ) : base( viewManagerName, editDataMan, rowCon ) {}

		private DataItem GetRelationCellDataItemCore()
		{
			DataItem result = null;

			// Compares against the stored value of the related item, so an item that already
			// equals RelationValue is not rewritten.
			if (this.relCon != null && this.relationValue != this.editDataMan.GetValue( this.relationId ))
			{
				result = new DataItem();
				result.Gid = this.relationId;
				result.Val = this.relationValue;
			}

			return result;
		}

		public int RelationId
		{
			get{ return this.relationId; }
			set{ this.relationId = value; }
		}
		public int RelationValue
		{
			get{ return this.relationValue; }
			set{ this.relationValue = value; }
		}
		public DataItem GetRelationCellDataItem( int value )
		{
			if(this.relCon != null)
			{
				if (this.Override || (this.data != value))
				{
					return GetRelationCellDataItemCore();
				}
			}

			return null;
		}
		public void SetController( object relCon )
		{
			if(relCon is RelationControllerImpl)
			{
				this.relCon = (RelationControllerImpl)relCon;
			}
		}

		// 編集終了
		public override bool EndEdit()
		{
			bool ret = false;

			if( this.axMSFlexGrid == null )
			{
				return ret;
			}

			this.numericUpDown.Visible = false;
			// 再描画無し
			this.viewController.SuspendLayout( false, false );

			string format = "F" + this.decimalPlaces.ToString();
			// Formats with the cell's decimal places, e.g. 2 places and 3.5 give "3.50".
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
					if (this.Override || (this.data != docData))
					{
                        ArrayList dataArray = new ArrayList();
						DataItem dataItem = new DataItem();
						dataItem.Gid  = this.gid;
						dataItem.Val  = docData;
						dataArray.Add( dataItem );

						// Appended after this cell's item; null means the related item already
						// holds RelationValue or no controller is set.
						DataItem relDataItem = GetRelationCellDataItemCore();

						if (relDataItem != null)
						{
							dataArray.Add( relDataItem );
						}

						ret = this.editDataMan.SetValue( dataArray );
						if( !ret )
						{
							this.lastError = ((DataManagerBaseImpl)this.editDataMan).LastError;
						}
						else
						{
							// Rereads what was stored and redraws it, offset by the fixed rows and
							// columns.
							this.data = this.editDataMan.GetValue( this.gid );
							viewData = ConvertToViewData( this.data );
							this.axMSFlexGrid.set_TextMatrix( this.row + this.axMSFlexGrid.FixedRows, this.col + this.axMSFlexGrid.FixedCols, viewData );

							// DefaultのセルならばDefault文字列の色を更新
							if( this.rowCon != null )
							{
								this.rowCon.UpdateIsDefault( this.row, this.col, this.IsDefault, this.axMSFlexGrid );
							}

							if( this.relCon != null )
							{
								// Refreshes the related cell only when SetValue succeeded.
								this.relCon.UpdateRelateCell( this.relationId );
							}
						}

						// 編集完了セルの色を更新
						this.UpdateEditCellColor();
					}
				}
			}
			else
			{
				// Clears the cancel flag for the next edit; nothing is stored and the result is
				// false.
				this.isCancel = false;
			}
			// 再描画実施
			this.viewController.ResumeLayout();

			return ret;
		} // EndEdit()

		private int GetLastError( int errorCode )
		{
			return errorCode + (int)LibraryCode.EDITLIB_DLL + (int)ClassCode.VALUECELLINFORELATIONCELLIMPL;
		}
		private void SetLastError( int errorCode )
		{
			this.lastError = this.GetLastError( errorCode );
		}
	}
}
