/*
 * Keeps Data2 entries in a table keyed by full address and applies edits, clears and resets to
 * them with undo/redo support. Each edit path first snapshots the current value and both modify
 * flags of every touched entry, then writes the new values, collects the touched addresses and
 * passes them to UpdateMechaParam. The snapshot list becomes an UndoRedoItem pushed on undoTable.
 * UndoRedoCore later pops such an item, snapshots again and pushes to the opposite stack, so undo
 * and redo mirror each other. After a change the undo/redo and save states are refreshed and the
 * document is marked as not synchronized or its sync status updated.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using MEXE02CommonLib;
using VTCommonLib;

namespace VT1Lib
{
	public class DataManager2ForPcl2MultiBank : DataManager2 
	{
		/// <summary>
		/// The view list manager name is only stored by the base here; UndoRedoCore resolves it
		/// later through doc.GetProperty.
		/// </summary>
		public DataManager2ForPcl2MultiBank(IDocument doc, string viewlistman) : base (doc, viewlistman) {
		}

		// フルアドレスをキーにしてデータを追加する
		public virtual bool AddData (Data2 data)
		{
			// Null is rejected with error 565 minus 20, that is 545; entries are keyed by
			// FullAddress, the key every edit path below uses to look entries up.
			if (data == null) {
				SetLastError( 545 ) ;
				return false ;
			}
			// addressで追加する
			int key = data.FullAddress;
			// A second entry with the same FullAddress is refused with error 385 and the existing
			// entry stays as it was.
			if (dataTable.ContainsKey(key)) {
				SetLastError( 385 ) ;						///  同じデータが登録されています
				return false ;
			}
			dataTable.Add( key, data ) ;
			
			return true;
		}


		/// <summary>
		/// Moves one step between the two stacks: pops an item from poptable, restores its values
		/// and pushes what they replaced onto pushTable. poptable must not be empty, as Stack.Pop
		/// throws on an empty stack.
		/// </summary>
		protected override bool UndoRedoCore( Stack poptable, Stack pushTable )
		{
			bool res = true;

			ArrayList orgData = new ArrayList();					// 書き戻すデータのリスト

			UndoRedoItem popItem = ( UndoRedoItem )poptable.Pop();
			ArrayList dataList = popItem.DataList;
			ArrayList viewManagerNameList = popItem.ViewManagerNameList;

			List<int> bankList = new List<int>(	dataList.Count ) ;

			for( int i=0; i<dataList.Count; i++ ) {
				DataItem item = ( DataItem )dataList[i] ;

				// 書き戻し用の DataItem を生成し
				// elementName は要らない
				DataItem orgItem = new DataItem();
				// item.Gid is the table key recorded by the edit that built this item.
				Data2 data = (Data2)dataTable[item.Gid];
				// The current state is captured before SetValue overwrites it, so the pushed item
				// can reverse this step.
				orgItem.Gid = data.FullAddress;
				orgItem.Val = data.GetValue();
				orgItem.IsDownloadModify = data.DownloadModifyFlag;
				orgItem.IsSaveModify = data.SaveModifyFlag;
				orgData.Add( orgItem );									// 書き戻し用DataItemのリストを作る

			    SetValue( item );
				// bankList collects the FullAddress of each restored entry for UpdateMechaParam
				// below.
				bankList.Add(data.FullAddress);
			}

			UndoRedoItem pushItem = new UndoRedoItem();
			pushItem.DataList = orgData;
			pushItem.ViewManagerNameList = viewManagerNameList;
			// The item is already on pushTable at this point, so a missing view list manager below
			// returns false with both stacks already changed.
			pushTable.Push( pushItem ) ;

			// ビューマネージャーをアップデートする
			if( editViewListMan == null ) {
				// The view list manager is looked up once under the constructor's name and kept in
				// editViewListMan.
				editViewListMan = doc.GetProperty( viewlistman ) ;
				if( editViewListMan == null ) {
					SetLastError( 393 ) ;						// エディットビューリストマネージャーがありません
					return false ;
				}
			}

			foreach( string viewname in viewManagerNameList ) {

				IEditViewManager evm = ( ( EditViewListManager )editViewListMan ).GetEditViewManager( viewname ) ;
				if( evm != null ) {
					// The first manager whose UpdateView fails ends the loop and its LastError is
					// copied; later managers are not refreshed, but the mecha and status updates
					// below still run and res stays false.
					res = evm.UpdateView() ;
					if( !res ) {
						lastError = ( ( ILastError )evm ).LastError ;
						break ;
					}
				}
			}
			// Fetched lazily and kept; when no MechaSpecViewManager is registered, mecha
			// parameters and the toolbar are not updated.
			MsViewMan = MsViewMan ?? (doc.GetProperty("MechaSpecViewManager") as IMechaSpecViewManager);
			
			if (MsViewMan != null) 
			{
				UpdateMechaParam (bankList);
				MsViewMan.UpdateToolBar ();
			}
			
			UpdateUndoRedoEnable();
			UpdateSaveStatus();
			UpdateSynchroStatus();

			return res ;
		}


		// データとビューマネージャーの名前、新しいデータを引数により受け取り
		// データとビューマネージャー名の名前に対してのメソッド
		// 
		public override bool SetValue( ArrayList dataItemList, string viewManagerName )
		{
			// Applies a batch of values from one view manager; a SetValue error rolls every
			// touched entry back, otherwise the prior state is pushed for undo.
			bool res = true ;
			lastError = 0 ;

			ArrayList orgData = new ArrayList() ;					// 書き戻すデータのリスト
			List<int> bankList = new List<int>(dataItemList.Count);

			// 同時の編集は同じ編集ビューマネージャーからコールされることが前提
			// すなわち同じビューマネージャーの在席データということである。
			// 2種類以上の異なるビューマネージャーからは、同時に実行はできないか？
			// 例 消去処理、これは編集画面からコールされるので、編集ビューマネージャがコールされて
			// Undo/Redoバッファにたまる。

			for( int i=0; dataItemList.Count > i; i++ ) {

				// gidからデータを特定する
				int gid = ( ( DataItem )dataItemList[i] ).Gid ;	
				
				//リストから一致するデータを見つける
				Data2 data = (Data2)dataTable[gid];

				// 書き戻し用の データ を生成する
				// elementName はない
				DataItem orgItem = new DataItem();
				// The snapshot is taken before the write, so a failing item is itself restored
				// during rollback.
				orgItem.Gid = data.FullAddress;
				orgItem.Val = data.GetValue();
				orgItem.IsDownloadModify = data.DownloadModifyFlag;
				orgItem.IsSaveModify = data.SaveModifyFlag;
				orgData.Add( orgItem );	// 書き戻し用DataItemのリストを作る
				

				// データをセットする
				int val = ( ( DataItem )dataItemList[i] ).Val ;
				// Data2.SetValue returns an error code; any nonzero value ends the loop and leads
				// to the rollback below.
				lastError = data.SetValue( val ) ;

				if( lastError != 0 ) {
					res = false ;
					break ;
				}

				// モードを作る
				// Data2の場合、本来はアドレスで行う。
				res = CheckMode( data.FullAddress, val ) ;
				// A CheckMode failure leaves lastError at 0, so there is no rollback: values
				// written so far are kept, the undo item still holds this entry, and false is
				// returned. This entry is not added to bankList.
				if( !res ) {
					break ;
				}
				bankList.Add(data.FullAddress);
			}

			// 異常処理
			if( lastError != 0 ) {
				// 異常が発生したので、書き戻す
				foreach( DataItem item in orgData ) {
					// Example: with three items where the second fails, orgData has two snapshots
					// and both are restored; the third was never touched.
					int gid = item.Gid;
					Data2 dat = (Data2)dataTable[gid];
					// Writes back the key from the snapshot, the same FullAddress the entry
					// already had.
					dat.FullAddress = item.Gid;
					dat.SetValue( item.Val );
					( dat ).SaveModifyFlag = item.IsSaveModify;
					( dat ).DownloadModifyFlag = item.IsDownloadModify;
				}
				// res is false here; no undo item is pushed and UpdateMechaParam is not called.
				return res;
			}
			// ここから正常処理 

			UpdateMechaParam(bankList);

			// UNDO-REDO バッファにデータをプッシュする
			if( viewManagerName != null ) {
				// With a null viewManagerName the change is applied but not recorded for undo, and
				// the redo stack is left intact.
				ArrayList list = new ArrayList() ;
				list.Add( viewManagerName ) ;
				UndoRedoItem item = new UndoRedoItem();
				item.DataList = orgData;
				item.ViewManagerNameList = list;
				undoTable.Push( item ) ;
				// A new edit drops the redo history.
				redoTable.Clear() ;
			}

			UpdateUndoRedoEnable() ;
			UpdateSaveStatus() ;
			doc.IsSynchro = false ;	// 未同期状態にする
			return res ;
		}

		// データの消去処理
		public override bool DataClear( ArrayList gidList, ArrayList viewManagerNameList )
		{
			// Resets each listed entry to its initial value; there is no rollback, and the undo
			// item is pushed even when CheckMode fails partway, holding snapshots up to and
			// including the failing entry.
			bool res = true ;
			lastError = 0 ;

			ArrayList orgData = new ArrayList() ;					// 書き戻すデータのリスト
			List<int> bankList = new List<int>();

			// 書き戻し用のリストを作る
			foreach( int gid in gidList ) {

				// gidから dataを特定する
				Data2 data = (Data2)dataTable[gid];

				DataItem orgItem = new DataItem();
				orgItem.Val = data.GetValue();
				// The table key is stored here rather than FullAddress; for entries added through
				// AddData the two are equal, so UndoRedoCore finds the entry either way.
				orgItem.Gid = gid;	// vtlib.Dataでなくdatamanがインデックスを管理しているため、要素番号などのインデックスが必要
				orgItem.IsDownloadModify = data.DownloadModifyFlag;
				orgItem.IsSaveModify = data.SaveModifyFlag;
				orgData.Add( orgItem );	// 書き戻し用DataItemのリストを作る

				data.InitValue() ;			// 消去

				// モードを作る
				// 今はgidで作るようになっているが、Data2では開始アドレス（gidではない）にする。
				res = CheckMode( data.FullAddress, data.GetValue() ) ;
				// The first CheckMode failure stops the loop, leaving later gids uncleared.
				if( !res ) {
					break;
				}
				bankList.Add(gid);
			}

			UpdateMechaParam(bankList);

			// UNDO-REDO バッファにデータをプッシュする
			UndoRedoItem undoItem = new UndoRedoItem();
			undoItem.DataList = orgData;
			undoItem.ViewManagerNameList = viewManagerNameList;
			undoTable.Push( undoItem ) ;

			redoTable.Clear() ;

			UpdateUndoRedoEnable() ;
			UpdateSaveStatus() ;
			doc.IsSynchro = false ;	// 未同期状態にする

			return res ;
		}
		
		// データとビューマネージャーの名前リスト、新しいデータを引数により受け取り
		// 複数データの同時の編集時の場合の対応
		public override bool SetValue( ArrayList dataItemList, ArrayList viewManagerNameList )
		{
			// Same flow as the single-name overload, except the undo item is always pushed with
			// the given name list.
			bool res = true ;
			lastError = 0 ;

			ArrayList orgData = new ArrayList() ;	// 書き戻すデータのリスト
			List<int> bankList = new List<int>(dataItemList.Count) ;
			for( int i=0; dataItemList.Count>i; i++ ) {

				// gidからデータを特定する
				int gid = ( ( DataItem )dataItemList[i] ).Gid ;
				//リストから一致するデータを見つける
				Data2 data = (Data2)dataTable[gid];

				// 書き戻し用の データ を生成する
				// elementName はない
				DataItem orgItem = new DataItem();
				// FullAddress is recorded here, as in the single-view overload.
				orgItem.Gid = data.FullAddress;
				orgItem.Val = data.GetValue();
				orgItem.IsDownloadModify = data.DownloadModifyFlag;
				orgItem.IsSaveModify = data.SaveModifyFlag;
				orgData.Add( orgItem );	// 書き戻し用DataItemのリストを作る

				// データをセットする
				int val = ( ( DataItem )dataItemList[i] ).Val ;
				lastError = data.SetValue( val ) ;

				if( lastError != 0 ) {
					res = false ;
					break ;
				}

				res = CheckMode( data.FullAddress, val ) ;
				// モードを作る
				if( !res ) {
					break ;
				}
				// Only entries whose write and CheckMode both succeeded reach bankList.
				bankList.Add(data.FullAddress);
			}

			// 異常処理
			if( lastError != 0 ) {
				// 異常が発生したので、書き戻す
				foreach( DataItem item in orgData ) {
					int gid = ( (DataItem )item ).Gid;
					Data2 dat = (Data2)dataTable[gid];
					dat.FullAddress = item.Gid;
					( dat ).SetValue( item.Val );
					( dat ).SaveModifyFlag = item.IsSaveModify;
					( dat ).DownloadModifyFlag = item.IsDownloadModify;
				}
				return res;
			}

			// ここから正常処理 
			UpdateMechaParam(bankList);

			// UNDO-REDO バッファにデータをプッシュする
			UndoRedoItem undoItem = new UndoRedoItem();
			undoItem.DataList = orgData;
			undoItem.ViewManagerNameList = viewManagerNameList;

			undoTable.Push( undoItem ) ;
			redoTable.Clear() ;

			UpdateUndoRedoEnable() ;
			UpdateSaveStatus() ;
			doc.IsSynchro = false ;	// 未同期状態にする

			return res ;
		}
		
		/// <summary>
		/// バンク番号リストから、該当するデータにダウンロード変更フラグ有りを一括で設定する。
		/// </summary>
		/// <param name="banks">バンク番号 のIEnumerable<int></param>
		public virtual void SetDownloadModify(IEnumerable<int> banks)
		{	
			// The query is deferred and runs in the foreach; each entry's Bank is checked with
			// banks.Contains, so cost grows with table size times list length. An empty banks
			// marks nothing.
			var data_list = from Data2 data in dataTable.Values
				where banks.Contains((int)data.Bank )
				select data;
			foreach (Data2 dat in data_list)
			{
				dat.SetDownloadModify();
			}
		}

		/// <summary>
		/// 全データを初期値に戻すメソッド
		/// </summary>
		public virtual void AllDataReset()
		{
			// Every entry gets its initial value and both modify flags cleared.
			foreach( Data2 d in dataTable.Values ) {
				Data data = (Data)d;
				data.InitValue();
				data.ClearDownloadModify();
				data.ClearSaveModify();
			}
			// Clearing the buffers keeps undo from restoring values from before the reset.
			base.ClearUndoRedoBuffer();
		}
		
		#region エラーハンドリングメソッド

		// エラーコードからエラー数値を作る
		private int GetLastError( int errorCode )
		{
			// Adds two fixed offsets to the local code; for example SetLastError(385) stores 385 +
			// 402653184 + 56295424 = 458948993.
			return ( errorCode + 402653184 + 56295424 ) ;
		}
		
		// エラーコードからエラー数値を作り、セットする
		private void SetLastError( int errorCode )
		{
			lastError = GetLastError( errorCode ) ;
		}

		#endregion
	}
}
