using System.Windows.Forms;

namespace VT1Lib
{
    /// <summary>
    /// Document property holding a context menu that a list (e.g. the verify result list)
    /// offers on right click.
    /// </summary>
    public class ContextMenuManager
    {
        protected ContextMenu contextMenu;

        public ContextMenuManager(ContextMenu contextMenu)
        {
            this.contextMenu = contextMenu;
        }

        public ContextMenu GetContextMenu()
        {
            return contextMenu;
        }
    }
}
