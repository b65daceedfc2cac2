/*
 * Menu manager over a WinForms ContextMenu whose item clicks run document functions. The clicked
 * item's function name is looked up in menuItemTable, and the function of that name is fetched
 * from the document at click time.
 */
using System;
using System.Windows.Forms;

namespace MEXE02CommonLib
{
	/// <summary>
	/// ドキュメントのファンクションを実行するコンテキストメニューの管理クラス
	/// </summary>
	public class ContextMenuManager : MenuManager, IDocumentSetter
	{
		protected IDocument doc = null;

		public ContextMenuManager()
			: base(new ContextMenu(), null, null)
		{
			clickEvt = new EventHandler(OnMenuItemClick);
		}

		public void SetDocument(IDocument doc)
		{
			this.doc = doc;
		}

		public virtual ContextMenu GetContextMenu()
		{
			return (ContextMenu)menu;
		}

		protected override void DoFunction(MenuItem menuItem)
		{
			string name = (string)menuItemTable[menuItem];
			// A click with no mapped name, no document, or an unknown function name does nothing.
			if(name == null || doc == null)
				return;
			IFunction function = doc.GetFunction(name);
			if(function != null)
				function.DoFunction();
		}
	}
}
