/*
 * Wraps one ToolTip that shows even when its form is inactive. It lets callers switch the tooltip
 * on and off, force it to show again, and swap a single Popup handler.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace MEXE02CommonLib
{
	/// <summary>
	/// ToolTip の有効・無効と Popup 処理を切り替えるクラス
	/// </summary>
	public class ToolTipController
	{
		private ToolTip toolTip;
		private PopupEventHandler popupAction = null;

		public ToolTipController(IContainer container)
		{
			toolTip = new ToolTip(container);
			toolTip.ShowAlways = true;
		}

		public void SetToolTip(Control control, string text)
		{
			toolTip.SetToolTip(control, text);
		}

		public bool IsActive
		{
			get { return toolTip.Active; }
		}

		public void Activate()
		{
			toolTip.Active = true;
		}

		public void Deactivate()
		{
			toolTip.Active = false;
		}

		/// <summary>
		/// 表示中のツールチップを消し、次のマウス停止で改めて表示させる。
		/// </summary>
		public void Reactivate()
		{
			toolTip.Active = false;
			toolTip.Active = true;
		}

		/// <summary>
		/// Popup イベントの処理を差し替える（OwnerDraw はしない）。
		/// </summary>
		public void ChangePopupAction(PopupEventHandler action)
		{
			// Only the handler added here is removed, so at most one handler from this class is
			// ever attached; passing null just detaches it.
			if(popupAction != null)
				toolTip.Popup -= popupAction;
			popupAction = action;
			if(popupAction != null)
				toolTip.Popup += popupAction;
		}
	}
}
