/*
 * Builds a TreeView from nested XML node elements and maps function key names to their tree nodes.
 * LoadNodes recurses through the XML, adding each node under its parent and recording keyed nodes
 * in nodeTable. GetFunctionName reads the key back from a node's Tag, and SelectNode goes the
 * other way, from key to node. SelectViewManagerName is only stored here for callers to set and
 * read.
 */
using System.Collections;
using System.Windows.Forms;
using System.Xml;

namespace MEXE02CommonLib
{
	/// <summary>
	/// クライアントウィンドウのツリー管理クラス。ノードはファンクションのキー名を持つ。
	/// </summary>
	public class TreeViewManager : ILastError
	{
		protected TreeView treeView = null;
		// ファンクションキー名 → TreeNode
		protected Hashtable nodeTable = new Hashtable();
		protected string selectViewManagerName = null;
		protected int lastError = 0;

		public TreeViewManager(TreeView treeView)
		{
			this.treeView = treeView;
		}

		public int LastError
		{
			get { return lastError; }
		}

		/// <summary>
		/// 右クリックで選んだノードのビューマネージャ名
		/// </summary>
		public string SelectViewManagerName
		{
			get { return selectViewManagerName; }
			set { selectViewManagerName = value; }
		}

		/// <summary>
		/// 要素の子 &lt;node text keyname imageindex&gt; を入れ子のままツリーに追加する。
		/// </summary>
		public virtual bool LoadNodes(XmlElement element)
		{
			return LoadNodes(treeView.Nodes, element);
		}

		protected virtual bool LoadNodes(TreeNodeCollection nodes, XmlElement element)
		{
			// This is reset at every recursion level. A failure deeper down still returns false
			// through each caller, and nodes already added stay in the tree.
			lastError = 0;
			foreach(XmlNode child in element.ChildNodes)
			{
				XmlElement item = child as XmlElement;
				if(item == null || item.Name != "node")
					continue;
				string text = item.GetAttribute("text");
				string key = item.GetAttribute("keyname");
				// Text is required but keyname is optional: a node without one has no Tag and no
				// table entry. A repeated keyname fails with 290.
				if(text.Equals("") || (!key.Equals("") && nodeTable.ContainsKey(key)))
				{
					SetLastError(290);
					return false;
				}
				TreeNode node = new TreeNode(text);
				if(!item.GetAttribute("imageindex").Equals(""))
				{
					int index;
					if(!int.TryParse(item.GetAttribute("imageindex"), out index))
					{
						SetLastError(291);
						return false;
					}
					node.ImageIndex = index;
					// The same index is used for the selected image, so the icon does not change
					// when the node is selected.
					node.SelectedImageIndex = index;
				}
				if(!key.Equals(""))
				{
					node.Tag = key;
					nodeTable.Add(key, node);
				}
				nodes.Add(node);
				// The child's own node elements become its sub-nodes, so the tree mirrors the XML
				// nesting to any depth.
				if(!LoadNodes(node.Nodes, item))
					return false;
			}
			return true;
		}

		/// <summary>
		/// ノードのファンクションキー名（ノードが null、またはキーが無い時は null）
		/// </summary>
		public virtual string GetFunctionName(TreeNode node)
		{
			if(node == null)
				return null;
			return node.Tag as string;
		}

		/// <summary>
		/// ファンクションキー名のノードを選択状態にする（無ければ何もしない）
		/// </summary>
		public virtual void SelectNode(string funcKey)
		{
			// Hashtable indexing gives null for an unknown key, so an unknown or null key leaves
			// the selection unchanged.
			TreeNode node = (funcKey == null) ? null : (TreeNode)nodeTable[funcKey];
			if(node != null)
				treeView.SelectedNode = node;
		}

		private int GetLastError(int errorCode)
		{
			return errorCode + 0xD50000;
		}

		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
