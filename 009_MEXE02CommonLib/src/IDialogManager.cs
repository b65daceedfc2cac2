/*
 * A view manager that also creates a WinForms dialog and shows it, returning a bool.
 */
using System.Windows.Forms;

namespace MEXE02CommonLib
{
    /// <summary>
    /// ダイアログ表示用ビューマネージャインターフェイス
    /// </summary>
    public interface IDialogManager : IViewManager
    {
        Form CreateDialog();

        bool ShowMyDialog();
    }
}
