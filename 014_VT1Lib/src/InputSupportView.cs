/*
 * The constructor fills the control with a docked tab control. CreateParts adds one page per name
 * in tabPageList and fills it with parts created by assembly and class name. InitializeView
 * applies resource text to the controls present at that time, hands the view to vdataMan, and then
 * refreshes through UpdateView. lastError is cleared at the start of each public call.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// Input-support view: a tab control with one page per tabpage element, each holding the
	/// parts (loadparts) created by class name and placed at their posx/posy. The parts reach the
	/// data through the view manager, the data manager and the view data manager.
	/// </summary>
	public class InputSupportView : UserControl, ILastError
	{
		protected IViewManager viewMan;
		protected ResourceManager resMan;
		protected InputSupportViewDataManager vdataMan;
		protected InputSupportDataManager dataMan;
		protected TabControl tabControl;
		protected int lastError;

		public InputSupportView(IViewManager viewMan, ResourceManager resMan, InputSupportViewDataManager vdataMan, InputSupportDataManager dataMan)
		{
			this.viewMan = viewMan;
			this.resMan = resMan;
			this.vdataMan = vdataMan;
			this.dataMan = dataMan;
			tabControl = new TabControl();
			tabControl.Name = "tabControl";
			tabControl.Dock = DockStyle.Fill;
			Name = "InputSupportView";
			Controls.Add(tabControl);
		}

		/// <summary>Builds the pages in tabPageList order; tabChildTable maps a page name to its ControlStructItems.</summary>
		public virtual bool CreateParts(ArrayList tabPageList, Hashtable tabChildTable)
		{
			lastError = 0;
			foreach (string tabName in tabPageList)
			{
				TabPage page = new TabPage();
				page.Name = tabName;
				// The tab caption comes from the resource table when its entry there is a string;
				// otherwise the page name is used.
				page.Text = resMan != null && resMan.ResourceTable[tabName] is string ? (string)resMan.ResourceTable[tabName] : tabName;
				page.AutoScroll = true;
				// Each page name needs an entry in tabChildTable. Hashtable enumeration order is
				// unspecified, so parts are added in no fixed order.
				foreach (DictionaryEntry entry in (Hashtable)tabChildTable[tabName])
				{
					ControlStructItem item = (ControlStructItem)entry.Value;
					IPartsView parts = AssemblyManager.GetInstance().CreateInstance(item.Assembly, item.ClassName) as IPartsView;
					// A part that cannot be created, or is not an IPartsView, stops the build with
					// 256. Pages already added stay, and the current one is dropped.
					if (parts == null)
					{
						SetLastError(256);
						return false;
					}
					Control ctrl = (Control)parts;
					ctrl.TabStop = item.TabStop;
					parts.SetParameter(item.SetPoint, item.OffsetSize, item.TabNo, item.BaseName);
					// A negative dimension keeps the control's own value; for example, Size (-1,
					// 40) keeps the width and sets the height to 40.
					if (item.Size.Width >= 0 || item.Size.Height >= 0)
					{
						ctrl.Size = new Size(item.Size.Width >= 0 ? item.Size.Width : ctrl.Width,
							item.Size.Height >= 0 ? item.Size.Height : ctrl.Height);
					}
					parts.SetManager(viewMan, dataMan, vdataMan);
					// The location adds the offset to the position; for example, PosX 10 with
					// offset width 5 gives x = 15.
					ctrl.Location = new Point(parts.PosX + parts.OffsetSize.Width, parts.PosY + parts.OffsetSize.Height);
					page.Controls.Add(ctrl);
				}
				tabControl.TabPages.Add(page);
			}
			return true;
		}

		public virtual bool InitializeView()
		{
			lastError = 0;
			if (resMan != null)
			{
				ResourceUtil.ResourceSet(this, Controls.GetEnumerator(), resMan.ResourceTable);
			}
			vdataMan.SetView(this);
			// If initialization fails, UpdateView is not called.
			if (!vdataMan.InitializeView())
			{
				lastError = vdataMan.LastError;
				return false;
			}
			return UpdateView();
		}

		public virtual bool UpdateView()
		{
			lastError = 0;
			if (!vdataMan.UpdateView())
			{
				lastError = vdataMan.LastError;
				return false;
			}
			return true;
		}

		public int LastError
		{
			get { return lastError; }
		}

		private void SetLastError(int errorCode)
		{
			// For example, 256 becomes 0x1C520100.
			lastError = errorCode + 0x18000000 + 0x04520000;
		}
	}
}
