/*
 * Holds the display data for the history dialog. It finds the flex grid in the view, keeps a list
 * of history code items supplied by the caller, and maps the grid's selected row back to an item
 * in that list. SetView and SetHistoryCodeItemList must both have run before
 * GetSelectedHistoryCodeItem is called.
 */
using MEXE02CommonLib;
using System.Collections;
using System.Windows.Forms;
using AxMSFlexGridLib;

namespace VT1Lib {
	/// <summary>
	/// 障害履歴表示ダイアログの表示データを管理するクラス
	/// </summary>
	public class HistoryDialogDataManager : CmdViewDataManager {

		protected AxMSFlexGrid msFlexGrid = null;
		protected ArrayList historyCodeItemList = new ArrayList();
		protected int selectNo = -1;


		public HistoryDialogDataManager( CmdDataManagerImpl dataMan ) : base ( dataMan ) {
		}

		public override void SetView( ContainerControl view ) {
			this.view = view;

			// Only direct child controls are scanned; if more than one is a grid, the last one
			// found is kept.
			System.Collections.IEnumerator enumerator = this.view.Controls.GetEnumerator();
			while ( enumerator.MoveNext() ) {
				Control ctrl = ( Control )enumerator.Current;
				if ( ctrl is AxMSFlexGrid ){
					this.msFlexGrid = ( AxMSFlexGrid )ctrl;
				}
			}


		}

		public virtual CodeItem GetSelectedHistoryCodeItem() {
			selectNo = this.msFlexGrid.Row - 1; // 選択行情報の更新（1行目は見出しのため、Row-1が実際の履歴表示コードの位置情報となります。）

			CodeItem codeItem = null;
			// For example, grid Row 3 gives selectNo 2, which is the third item. With an empty
			// list the method returns null, although selectNo is still updated.
			if ( this.historyCodeItemList.Count > 0 ) {
				codeItem = ( CodeItem )this.historyCodeItemList[ selectNo ];
			}

			return codeItem;
		}

		public virtual void SetHistoryCodeItemList( ArrayList CodeItemList ) {
			// The caller's list reference is stored, not a copy, so later changes the caller makes
			// to it show through here.
			this.historyCodeItemList = CodeItemList;
		}

		private const int libFacilitycode = 0x18000000;
		private const int modeFacilitycode = 0x00570000;
		private int GetLastError( int errorCode ) {
			return errorCode + libFacilitycode + modeFacilitycode;
		}
		private void SetLastError( int errorCode ) {
			lastError = GetLastError( errorCode );
		}
	}
}
