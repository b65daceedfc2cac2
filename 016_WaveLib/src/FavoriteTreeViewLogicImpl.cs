/*
 * Builds the favorites folder tree and reselects the folder the dialog was showing. Update clears
 * the TreeView and adds a root node named after the system. It fills that node recursively from
 * FavoriteManager's path table for the registry key, sorts and expands the tree, then walks the
 * selected path one level at a time to choose a node. Initialize runs Update and then selects the
 * root node. The registry members keep the first item given and do nothing else.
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
	public class FavoriteTreeViewLogicImpl : IRegistryLogic ,ILastError, IInitializeLogic, IUpdateLogic
	{		
		protected RegistryManager regMan = RegistryManager.GetRegistryManager();
		protected FavoriteManager favMan = FavoriteManager.GetFavoriteManager();
		protected int lastError = 0;
		protected RegistryItem regItem = null;
		protected WaveFavoriteDialogViewDataManagerImpl vdataMan = null;
		protected string systemName = null;
		protected string regKeyName = null;

		public FavoriteTreeViewLogicImpl(WaveFavoriteDialogViewDataManagerImpl vdataMan ,string systemName ,string regKeyName)
		{
			this.vdataMan = vdataMan;
			this.systemName = systemName;
			this.regKeyName = regKeyName;
		}

		#region IInitializeLogic メンバ

		public virtual bool Initialize(Control ctrl)
		{
			// Update's selection is replaced by the root node right afterwards, so Initialize
			// always leaves the root selected; Nodes[0] exists because Update has just added it.
			bool ret = Update(ctrl);
			((TreeView)ctrl).SelectedNode = ((TreeView)ctrl).Nodes[0];


			return ret;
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

		/// <summary>
		/// ダイアログのツリーを作成または読み込みを行う。
		/// </summary>
		public virtual bool Update(object ctrl)
		{
			// Segment 0 is skipped below as the root. For example, "G\A\B" is matched as A, then
			// B.
			string[] path = vdataMan.GetSelectedPath().Split('\\');	
		
			((TreeView)ctrl).Nodes.Clear();
			
			Hashtable table = favMan.GetPathTable(this.regKeyName);
			TreeNode node = new TreeNode(systemName);
			treeViewAddItems(table ,node);
			((TreeView)ctrl).Nodes.Add(node);
			((TreeView)ctrl).Sort();
			((TreeView)ctrl).ExpandAll();
			TreeNode selectNode = ((TreeView)ctrl).Nodes[0];

			// At each level the search starts at the first child and moves along siblings until
			// the text matches. With no match it stops on the last sibling and goes on from there.
			// A node without children ends the walk, leaving the deepest node reached selected.
			for(int i=1 ;i<path.Length ;i++) //マイグループの場合、１つしかないので[0]は飛ばす
			{		
				if(selectNode.FirstNode == null)break; //子がないのでbreak
				selectNode = selectNode.FirstNode; //あったら[0]ツリーへ
				for(;selectNode.NextNode!=null ;selectNode=selectNode.NextNode) //ツリー回して同じか調べる
				{
					if(selectNode.Text == path[i])break;
				}
			}

			//表示してたパスから辿ったノードを選択する
			((TreeView)ctrl).SelectedNode = selectNode;

			return true;
		}

		private TreeNode treeViewAddItems(Hashtable table ,TreeNode ParentNode)
		{
			foreach(string key in table.Keys)
			{
				// Only Hashtable values become child nodes. Null and other values are skipped, so
				// plain leaves of the table never appear in the tree.
				if(table[key]!= null && table[key].GetType() == typeof(Hashtable))
				{
					TreeNode newNode = new TreeNode(key);
					// The recursive call fills newNode and returns it, so each node is attached
					// once its own children are added.
					ParentNode.Nodes.Add (treeViewAddItems((Hashtable)table[key] ,newNode));
				}
			}
			return ParentNode;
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
