/*
 * Fills a ListView with the system search result held by SystemInformationDataManager. The parser
 * supplies column headers through AddCol and the data manager through SetDataManager. Update is
 * given the control; it clears it, adds columns, writes rows and fits the column widths. With one
 * result the first header is dropped and the row shows series, system and, for SearchSystemItem2,
 * actuator name. With several results each gets its own row, led by its int key and sorted
 * ascending.
 */
using System.Collections;
using System.Windows.Forms;
using MEXE02CommonLib;

namespace MEXE02
{
	// SYS306 Update View ロジック
	public class SystemInformationUpdateViewLogicImpl : IUpdateLogic, ILastError, IResourceData
	{
		// 現状定義は Outputの前に空の列をいれておく
		ArrayList colList = new ArrayList();
		// ロジック
		private int lastError;
		// 依存するデータマネージャ
		private SystemInformationDataManager dataMan;
		// 依存するリソース
		Hashtable resourceTable = new Hashtable();

		public SystemInformationUpdateViewLogicImpl()
		{
		}

		#region IResourceData のメンバ
		public bool AddResource(string name, object resource)
		{
			// すでに追加されているキーの場合はエラー
			if(resourceTable.ContainsKey(name))
			{
				SetLastError(833);
				return false;
			}
			resourceTable.Add(name, resource);
			return true;
		}
		#endregion
		#region IUpdateLogic のメンバ
		public bool Update(object ctrl)
		{
			// nullチェック
			Hashtable table = dataMan.GetSearchResult();
			// When there is no result the list keeps its previous contents and LastError holds
			// code 2656.
			if(table==null || table.Count == 0)
			{
				SetLastError(2656);
				return false;
			}
			
			
			ListView listView = (ListView)ctrl;
			listView.Clear();
			
			if(table.Count == 1)
			{
				
				//  Seriesは取り除いたリストを生成
				ArrayList colListWithoutSeries = new ArrayList();
				// Starting at index 1 skips colList[0], so headers [A, B, C] become [B, C].
				for (int i = 1; i < colList.Count; i++)
				{
					colListWithoutSeries.Add(colList[i]);
				}
				MakeCol(listView, colListWithoutSeries);
			}
			else
			{
				MakeCol(listView, colList);
			}
				

			if(table.Count == 1)
			{
				SingleUpdate(listView, table);
			}
			else
			{
				MultiUpdate( listView, table);
			}
			
			// 自動設定と一番右側の幅調整
			WidthAdjustment(listView);

			return true;
		}

		public int LastError
		{
			get
			{
				return lastError;
			}
		}


		#endregion

		#region ロジックメソッド

		// データマネージャをセットする
		public void SetDataManager(SystemInformationDataManager dataMan)
		{
			this.dataMan = dataMan;
		}

		// 項目を登録する
		public void AddCol(string colName)
		{
			colList.Add(colName);
		}

		#endregion

		#region other
		private void WidthAdjustment(ListView listView)
		{
			Label label = new Label();
			label.Font = DrawingManager.GetInstance().GetFont("DefaultFont");
			label.AutoSize = true;
			
			// カラム数分ループする 配列作成
			int[] widthArr = new int[listView.Items[0].SubItems.Count];

			for (int i = 0; i < widthArr.Length; ++i)
			{
				label.Text = listView.Columns[i].Text;
				widthArr[i] = label.PreferredWidth;
			}
			
			// 表示されているものをチェックする
			foreach (ListViewItem item in listView.Items)
			{
				for (int i = 0; i < widthArr.Length; ++i)
				{
					label.Text = item.SubItems[i].Text;
					int width = label.PreferredWidth;
					if (widthArr[i] < width)
					{
						widthArr[i] = width;
					}
				}
			}
		
			// 一番表示が長いものを基準に幅を調整する
			int beforeWidth = 0;
			for (int i = 0; i < widthArr.Length; ++i)
			{
				listView.Columns[i].Width = widthArr[i] + SystemInformation.Border3DSize.Width * 2 + SystemInformation.BorderSize.Width;
				beforeWidth += listView.Columns[i].Width;
			}
			// Example: a 500-pixel list whose columns total 420 leaves 80. With a 3D border width
			// of 2, the last column grows by 80 - 14 = 66; it shrinks instead when the columns
			// already exceed the list width.
			int leftWidth = listView.Width - beforeWidth;
			// 最後の列を右側いっぱいに広げる
			listView.Columns[listView.Columns.Count - 1].Width += leftWidth - SystemInformation.Border3DSize.Width * 7;
		}
		
		// リストビューに列を追加する
		private void MakeCol(ListView listView, ArrayList makeColList)
		{
			foreach (string s in makeColList)
			{
				// Width 10 is only a placeholder; WidthAdjustment sets every column width once the
				// rows exist.
				listView.Columns.Add(s,10, HorizontalAlignment.Left);
			}
		}

		// 単独表示
		private void SingleUpdate(ListView listView, Hashtable resultTable)
		{
			IEnumerator enumerator = resultTable.Values.GetEnumerator();
			while(enumerator.MoveNext())
			{
				// For a null entry, CheckResultItem replaces only this local variable. Changes it
				// makes to a non-null entry land on the object stored in the result table.
				SearchSystemItem item = (SearchSystemItem)enumerator.Current;

				// 情報が空白のものはUnsupported!として表示する
				CheckResultItem(ref item);
				
				ListViewItem viewItem = listView.Items.Add(item.SeriesName);
				viewItem.SubItems.Add(item.SystemName + item.AdditionalStrings);
				if (item is SearchSystemItem2)
				{
					viewItem.SubItems.Add(((SearchSystemItem2)item).ActuatorName);	
				}
			}	
		}

		// 複数表示
		private void MultiUpdate(ListView listView, Hashtable resultTable)
		{
	
			SortedList table = new SortedList(); 
			
			// ソートする
			foreach (DictionaryEntry entry in resultTable)
			{
				// The SortedList orders rows by key. Every key must be an int, since each one is
				// cast back to int for the first cell.
				table.Add(entry.Key, entry.Value);
			}

			for (int i = 0; i < table.Count; ++i)
			{
				ListViewItem item = listView.Items.Add(((int)table.GetKey(i)).ToString());
				SearchSystemItem tableItem = (SearchSystemItem)table.GetByIndex(i);
				
				// 情報が空白のものはUnsupported!として表示する
				CheckResultItem(ref tableItem);
				
				item.SubItems.Add(tableItem.SeriesName);
				item.SubItems.Add(tableItem.SystemName + tableItem.AdditionalStrings);
			}
		}
		
		// Resultが空かチェックする
		private void CheckResultItem(ref SearchSystemItem item)
		{
			if (item == null)
			{
				item = new SearchSystemItem();
				// If the NonConnect or NonSupport resource is missing, the indexer returns null
				// and ToString throws.
				item.SeriesName = resourceTable["NonConnect"].ToString();
				return;
			}
	
			if (item.SeriesName == "")
			{
				item.SeriesName = resourceTable["NonSupport"].ToString();
				// The short casts keep 16 bits, so each id prints as exactly four hex digits: Pid
				// 0x12 and Sid 0x3A give 0012003A.
				item.SystemName = ((short)item.Pid).ToString("X4") + ((short)item.Sid).ToString("X4");
			}
		}

		private int GetLastError(int errorCode)
		{
			return errorCode + 0x4000000 + 0x220000;
		}


		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}

		#endregion
	}
}
