/*
 * Makes a toolstrip button act as part of a radio group: a click unchecks every other
 * ToolStripRadioBotton on the same owner strip, then checks this one before the normal click is
 * raised.
 */
using System;
using System.Windows.Forms;

namespace MEXE02CommonLib
{
	/// <summary>
	/// ツールストリップのラジオボタン。クリックで自分をチェックし、同じツールストリップの他のラジオボタンを外す。
	/// </summary>
	public class ToolStripRadioBotton : ToolStripButton
	{
		protected override void OnClick(EventArgs e)
		{
			if(Owner != null)
			{
				foreach(ToolStripItem item in Owner.Items)
				{
					if(item != this && item is ToolStripRadioBotton)
						((ToolStripRadioBotton)item).Checked = false;
				}
			}
			// Checked is set before base.OnClick, so Click handlers already see the new state.
			Checked = true;
			base.OnClick(e);
		}
	}
}
