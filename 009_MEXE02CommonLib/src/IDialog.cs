using System.Windows.Forms;

namespace MEXE02CommonLib
{
    /// <summary>
    /// A view manager that shows its view as a modal dialog (implemented by the dialog managers
    /// next to IDialogManager).
    /// </summary>
    public interface IDialog
    {
        string ViewManagerName { get; }

        string ViewName { get; }

        string ImageIndex { get; }

        UserControl CreateView();

        void CloseView();

        bool IsCurrentView { get; set; }

        void DeleteView();

        bool UpdateView();

        /// <summary>
        /// Shows the dialog; false on cancel or error (LastError tells which).
        /// </summary>
        bool ShowMyDialog();
    }
}
