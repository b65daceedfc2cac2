/*
 * Fills the favorites ListView with the entries of the directory selected in the dialog.
 * Initialize clears the list and asks the view data manager for the entries under its selected
 * path. It sorts their names and adds only those whose table value is true, each with image index
 * 1. Update reruns Initialize. The registry members keep the first item given and otherwise do
 * nothing.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using MEXE02CommonLib;

namespace WaveLib
{
	/// <summary>
	/// インスタンス化はParserで行う
	/// </summary>
	public class FavoriteListViewLogicImpl : IRegistryLogic ,ILastError, IInitializeLogic, IUpdateLogic
	{		
		protected RegistryManager regMan = RegistryManager.GetRegistryManager();
		protected FavoriteManager favMan = FavoriteManager.GetFavoriteManager();
		protected int lastError = 0;
		protected RegistryItem regItem = null;
		protected WaveFavoriteDialogViewDataManagerImpl vdataMan = null;

		public FavoriteListViewLogicImpl(WaveFavoriteDialogViewDataManagerImpl vdataMan)
		{
			this.vdataMan = vdataMan;
		}

		#region IInitializeLogic メンバ

		public virtual bool Initialize(Control ctrl)
		{
			((ListView)ctrl).Clear();
			// The table maps an entry name to a bool. Entries mapped to false are skipped below,
			// and a value that is not a bool would make the cast throw.
			Hashtable listFilesTable = vdataMan.GetSelectedDirFile(vdataMan.GetSelectedPath());

			ArrayList al = new ArrayList();
			foreach(string key in listFilesTable.Keys)
			{
				al.Add(key);
			}
			// Hashtable keys come back in no set order, so the names are sorted first to give a
			// stable list.
			al.Sort();
			for(int i=0 ;i<al.Count ;i++)
			{
				if((bool)listFilesTable[al[i]])
				{
					
					((ListView)ctrl).Items.Add((string)al[i] ,1);
				}
			}
			return true;
		}
		#endregion
		#region IFinalizeLogic メンバ

		/// <summary>
		/// ダイアログ閉じた時に行う処理
		/// </summary>
		public virtual bool Finalize()
		{
			return true;
		}

		#endregion
		#region IRegistryLogic メンバ
		public virtual bool AddRegistryItem(RegistryItem regItem)
		{
			// Only the first item is kept. Later ones are ignored but still return true.
			if(this.regItem == null)this.regItem = regItem;
			return true;
		}

		public virtual bool ReadRegistry()
		{			
			return true;
		}
		
		public virtual bool WriteRegistry()
		{
			lastError = 0;
			return true;
		}
		#endregion

		#region IUpdateLogic メンバ

		public virtual bool Update(object ctrl)
		{
			// ctrl must be a ListView, because Initialize casts it.
			return Initialize((Control)ctrl);
		}

		#endregion
		#region ILastError メンバ

		public virtual int LastError
		{
			get
			{
				return lastError;
			}
		}



		/// <summary>
		/// 自分のライブラリ上で発生した場合のエラーコードを作って返す
		/// </summary>
		/// <param name="errorCode">エラーコード</param>
		private int GetLastError(int errorCode)
		{
			return errorCode + 0x10000000 + 0xAA0000;
		}

		/// <summary>
		/// lastErrorを保存する
		/// </summary>
		/// <param name="errorCode">エラーコード</param>
		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
		#endregion
	}
}
