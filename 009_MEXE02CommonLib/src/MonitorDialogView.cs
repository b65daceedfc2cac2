/*
 * Puts a view control inside a tool-style window that stays out of the taskbar and takes its title
 * from the view manager's name.
 */
using System.Windows.Forms;

namespace MEXE02CommonLib
{
	/// <summary>
	/// ビューをクライアントウィンドウの外に表示するウィンドウ（フローティングビュー、モニタダイアログ）
	/// </summary>
	public class MonitorDialogView : Form
	{
		protected IViewManager viewMan = null;
		protected string activeViewManName = "";

		public MonitorDialogView(IViewManager viewMan, UserControl view)
		{
			this.viewMan = viewMan;
			this.Text = viewMan.ViewName;
			this.ShowInTaskbar = false;
			this.FormBorderStyle = FormBorderStyle.SizableToolWindow;
			// The client area is sized to the view before the view is docked to fill it, so the
			// window opens at the view's own size and later resizing stretches the view.
			this.ClientSize = view.Size;
			view.Dock = DockStyle.Fill;
			this.Controls.Add(view);
		}

		public IViewManager ViewManager
		{
			get { return viewMan; }
		}

		/// <summary>
		/// このウィンドウ内でフォーカスを持つビューのマネージャ名
		/// </summary>
		public string ActiveViewManName
		{
			get { return activeViewManName; }
			set { activeViewManName = value; }
		}
	}
}
