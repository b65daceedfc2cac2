/*
 * Clears data for a set of edit managers. For each name that resolves in the document to an
 * EditDataManagerImpl, it collects the gids and, when one exists, the view manager name. It then
 * makes a single DataClear call on the DataManager. Names that resolve to other objects are
 * skipped, and repeated view manager names are passed on as collected. The DataManager is read at
 * construction, so it must already be registered.
 */
using System.Collections.Generic;
using MEXE02CommonLib;
using System.Collections;

namespace VT1Lib
{
	public class EditInitializeLogic
	{
		protected DataManager dMan;

		protected IDocument doc;

		protected int lastError;

		// constructor
		public EditInitializeLogic(IDocument doc)
		{
			this.doc = doc;
			this.dMan = (DataManager)doc.GetProperty("DataManager");
		}

		// 初期化処理基本形

		// 初期化対象の編集管理オブジェクトが渡される
		public virtual bool Initialize(string[] dataManList)
		{
			ArrayList gidList = new ArrayList();
			ArrayList viewManNameList = new ArrayList();

			// 各データマネージャからgidを列挙
			foreach (string key in dataManList)
			{
				object o = doc.GetProperty(key);

				if (o is EditDataManagerImpl)
				{
					// gid名列挙、追加
					ArrayList al = ((EditDataManagerImpl)o).GetGidList();
					gidList.AddRange(al);

					// ビューマネージャを取得
					// ビューマネージャがない場合は列挙対象なし
					IViewManager vMan = ((EditDataManagerImpl)o).ViewManager;
					if (vMan != null)
					{
						// ビューマネージャ名を保存 重複はなしにならないか？
						viewManNameList.Add(vMan.ViewManagerName);
					}
				}
			}

			bool ret = dMan.DataClear(gidList, viewManNameList);
			if (!ret)
			{
				lastError = dMan.LastError;
			}

			return ret;
		}

		// ILastErrorの内容に関してはViewクラスと同じ。
		// publicはIDocumentが使うから。
		public int LastError
		{
			get { return lastError; }
		}



		private int GetLastError(int errorCode)
		{
			return errorCode + (int)0x18000000 + 0xB50000;
		}


		#region エラー管理
		private void SetLastError(int errorCode)
		{
			this.lastError = GetLastError(errorCode);
		}

		#endregion
	}
}
