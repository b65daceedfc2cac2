using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using MEXE02CommonLib;
using Xunit;

namespace MEXE02.Tests
{
	// The program's start, the parts that need a document window: its View and Window menus, the
	// status bar and the composite panel view of AR_D1.xml.
	[Collection("Program")]
	public class DocumentViewTests
	{
		static IDocument NewDocument(string series, string system)
		{
			IApplication app = TheProgram.App;
			ISeries theSeries = app.GetSeries().Cast<ISeries>().First(s => s.SeriesName == series);
			TheProgram.Answering(form => {
				TabControl tabs = TheProgram.AllControls(form).OfType<TabControl>().First();
				tabs.SelectedTab = tabs.TabPages[series];
				((ListBox)tabs.SelectedTab.Controls[0]).SelectedItem = system;
				TheProgram.Click(form, "OK");
			}, () => app.GetFunction("NewFileFunction").DoFunction());
			ArrayList docs = theSeries.GetDocumentList();
			return (IDocument)docs[docs.Count - 1];
		}

		// The item of the menu the frame shows for the active document window, opened as the user opens it
		// (under Mono that menu holds copies of the items).
		static MenuItem Shown(string top, string item)
		{
			Form child = TheProgram.Frame.ActiveMdiChild;
			MenuItem menu = child.MergedMenu.MenuItems.Cast<MenuItem>().First(m => m.Text.Replace("&", "") == top);
			typeof(MenuItem).GetMethod("OnPopup", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(menu, new object[] { EventArgs.Empty });
			return menu.MenuItems.Cast<MenuItem>().First(m => m.Text.Replace("&", "") == item);
		}

		// View > Tree and View > Shortcut bar hide and show the document window's tree (stored in the
		// settings) and shortcut bar, with check marks; View > Parameters in panels switches the view shown.
		[Fact]
		public void ViewMenuTogglesTreeAndShortcutBarAndSwitchesTheView()
		{
			IDocument doc = NewDocument("AR", "AR-D");
			try {
				ClientWindowManager clientWin = (ClientWindowManager)doc.GetProperty("ClientWindowManager");
				RegistryManager settings = RegistryManager.GetRegistryManager();
				TheProgram.OnUi(() => {
					for (int i = 0; i < 2; i++) {
						bool treeShown = !clientWin.GetSplitContainerControlVisible("splitContainer1", "panel1");
						Assert.Equal(treeShown, Shown("View", "Tree").Checked);
						Assert.True(doc.GetFunction("TreeViewVisibleFunction").DoFunction());
						Assert.Equal(treeShown, clientWin.GetSplitContainerControlVisible("splitContainer1", "panel1"));
						Assert.Equal(!treeShown, Shown("View", "Tree").Checked);
						Assert.Equal((!treeShown).ToString(), settings.GetRegistryValue("ClientWindow", "TreeViewVisible"));
					}
					// The tool strip sits in the tree's pane: shown here with the tree.
					bool barShown = clientWin.GetControlVisible("toolStrip1");
					Assert.True(doc.GetFunction("ShortcutBarVisibleFunction").DoFunction());
					Assert.Equal(!barShown, clientWin.GetControlVisible("toolStrip1"));
					Assert.Equal(!barShown, Shown("View", "Shortcut bar").Checked);
					Assert.True(doc.GetFunction("ShortcutBarVisibleFunction").DoFunction());

					Assert.True(doc.GetFunction("ParamPanelViewFunction").DoFunction());
					Assert.Equal("ParamPanelView", clientWin.ActiveViewManagerName);
					Assert.True(Shown("View", "Parameters in panels").Checked);
					Assert.False(Shown("View", "Parameters").Checked);
					Assert.True(doc.GetFunction("ParamViewFunction").DoFunction());
					Assert.Equal("ParamView", clientWin.ActiveViewManagerName);
				});
			}
			finally {
				TheProgram.OnUi(() => doc.GetFunction("CloseFunction").DoFunction());
			}
		}

		// With a document open the Window menu's items are enabled (even after it opened with none); a layout
		// arranges the window.
		[Fact]
		public void WindowMenuWithADocumentEnablesItsItems()
		{
			TheProgram.OnUi(() => TheProgram.App.GetFunction("WindowMenuPopupFunction").DoFunction());
			IDocument doc = NewDocument("AR", "AR-D");
			try {
				TheProgram.OnUi(() => {
					Form child = TheProgram.Frame.ActiveMdiChild;
					Assert.True(Shown("Window", "Cascade").Enabled);
					Assert.True(Shown("Window", "Tile vertically").Enabled);
					Assert.True(TheProgram.App.GetFunction("CascadeFunction").DoFunction());
					Assert.Equal(FormWindowState.Normal, child.WindowState);
				});
			}
			finally {
				TheProgram.OnUi(() => doc.GetFunction("CloseFunction").DoFunction());
			}
		}

		// Panel 0 of the status bar shows one online text at a time; the series panel names the active
		// document's series and is empty once the last document window is closed.
		[Fact]
		public void StatusBarShowsTheOnlineTextAndTheActiveSeries()
		{
			StatusBarManager status = StatusBarManager.GetStatusBarManager();
			StatusBar bar = TheProgram.AllControls(TheProgram.Frame).OfType<StatusBar>().First();
			TheProgram.OnUi(() => {
				Assert.True(status.SetOnline("Uploading", 0x1234));
				Assert.Equal("Uploading", bar.Panels[0].Text);
				Assert.False(status.SetOnline("Downloading", 0x5678));
				Assert.Equal(0x1234, status.LastError);
				Assert.Equal(0x1234, status.GetErrorCode());
				status.SetOffline();
				Assert.Equal("", bar.Panels[0].Text);
				Assert.Equal(0, status.GetErrorCode());
			});
			IDocument doc = NewDocument("AZ", "AZ-D");
			Assert.Equal("AZ", TheProgram.OnUi(() => bar.Panels["seriesNamePanel"].Text));
			TheProgram.OnUi(() => doc.GetFunction("CloseFunction").DoFunction());
			Assert.Equal("", TheProgram.OnUi(() => bar.Panels["seriesNamePanel"].Text));
		}

		// The composite view of AR_D1.xml shows its two child views (grids on the parameter table) side by
		// side; only the composite is a view of the document, and the edit menu reaches its grids.
		[Fact]
		public void PanelViewHostsItsTwoChildViews()
		{
			IDocument doc = NewDocument("AR", "AR-D");
			try {
				ClientWindowManager clientWin = (ClientWindowManager)doc.GetProperty("ClientWindowManager");
				TheProgram.OnUi(() => {
					Assert.True(doc.GetFunction("ParamPanelViewFunction").DoFunction());
					Form window = TheProgram.Frame.ActiveMdiChild;
					PanelVarticalMultiView panels = TheProgram.AllControls(window).OfType<PanelVarticalMultiView>().Single();
					Control[] grids = TheProgram.AllControls(panels).Where(c => c is IEditMenuView).ToArray();
					Assert.Equal(2, grids.Length);
					Assert.Equal("Parameters in panels", ((IViewManager)doc.GetProperty("ParamPanelView")).ViewName);
					Assert.Same(doc.GetProperty("ParamPanelView"), clientWin.ViewManagerTable["ParamPanelView"]);
					Assert.Null(clientWin.ViewManagerTable["MotorGrid"]);
					Assert.NotNull(clientWin.GetActiveEditMenuView());
				});
			}
			finally {
				TheProgram.OnUi(() => doc.GetFunction("CloseFunction").DoFunction());
			}
		}
	}
}
