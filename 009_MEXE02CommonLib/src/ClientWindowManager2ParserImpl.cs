/*
 * Reuses all of the base clientwindowman parsing and only replaces the factory, so the registered
 * manager is a ClientWindowManager2 and floating views work.
 */
namespace MEXE02CommonLib
{
	/// <summary>
	/// ClientWindowManager2（フローティングビュー対応）を作る &lt;clientwindowman&gt; のパーサ
	/// </summary>
	public class ClientWindowManager2ParserImpl : ClientWindowManagerParserImpl
	{
		protected override ClientWindowManager CreateClientWindowManager(ClientWindow clientWin,
			TreeViewManager treeViewMan, ToolBarButtonManager toolBarButtonMan)
		{
			return new ClientWindowManager2(doc, clientWin, treeViewMan, toolBarButtonMan);
		}
	}
}
