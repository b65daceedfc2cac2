using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using MEXE02CommonLib;
using Xunit;

namespace MEXE02.Tests
{
	// The application launcher: ShowLauncherFunction shows the launcher at the corner of the active
	// document window with the buttons of its resources; a button hides it and runs its document function.
	[Collection("Program")]
	public class LauncherTests
	{
		[Fact]
		public void LauncherButtonRunsTheDocumentFunction()
		{
			IDocument doc = DocumentTests.NewDocument("AZ", "AZ-D");
			try {
				ClientWindowManager clientWinMan = (ClientWindowManager)doc.GetProperty("ClientWindowManager");
				Form window = TheProgram.OnUi(() => ((Control)clientWinMan.GetActiveEditMenuView()).FindForm());
				TreeView tree = TheProgram.OnUi(() => TheProgram.AllControls(window).OfType<TreeView>().First());
				IFunction show = TheProgram.App.GetFunction("ShowLauncherFunction");
				for (int i = 0; i < 2; i++) {
					// The second round shows the same launcher again and brings the tree back.
					Assert.True(TheProgram.OnUi(() => show.DoFunction()));
					Form launcher = TheProgram.OnUi(() => Application.OpenForms.Cast<Form>().Single(f => f is ILauncher && f.Visible));
					Assert.Equal(TheProgram.OnUi(() => window.PointToScreen(Point.Empty)), TheProgram.OnUi(() => launcher.Location));
					Button[] buttons = TheProgram.OnUi(() => launcher.Controls.OfType<Button>().ToArray());
					Assert.Equal(new[] { "Parameters", "Tree", "Shortcut bar", "Select all", "Close" }, TheProgram.OnUi(() => buttons.Select(b => b.Text).ToArray()));
					bool treeShown = TheProgram.OnUi(() => tree.Visible);

					TheProgram.OnUi(() => buttons[1].PerformClick());

					Assert.False(TheProgram.OnUi(() => launcher.Visible));
					Assert.Equal(!treeShown, TheProgram.OnUi(() => tree.Visible));
				}
			}
			finally {
				TheProgram.OnUi(() => doc.GetFunction("CloseFunction").DoFunction());
			}
		}

		// The document's shortcut bar: a button runs the view function its eventtofunctionkey names.
		[Fact]
		public void ShortcutBarButtonSwitchesTheView()
		{
			IDocument doc = DocumentTests.NewDocument("AZ", "AZ-D");
			try {
				ClientWindowManager clientWinMan = (ClientWindowManager)doc.GetProperty("ClientWindowManager");
				Form window = TheProgram.OnUi(() => ((Control)clientWinMan.GetActiveEditMenuView()).FindForm());
				// A mouse click on the item raises the strip's ItemClicked (Mono's PerformClick does not).
				void Click(string name) => TheProgram.OnUi(() => {
					ToolStripItem item = TheProgram.AllControls(window).OfType<ToolStrip>().SelectMany(t => t.Items.Cast<ToolStripItem>()).Single(i => i.Name == name);
					typeof(ToolStrip).GetMethod("OnItemClicked", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(item.Owner, new object[] { new ToolStripItemClickedEventArgs(item) });
				});
				Click("StatusMonitorViewFunction");
				Assert.Equal("StatusMonitorView", TheProgram.OnUi(() => clientWinMan.ActiveViewManagerName));
				Click("ParamViewFunction");
				Assert.Equal("ParamView", TheProgram.OnUi(() => clientWinMan.ActiveViewManagerName));
			}
			finally {
				TheProgram.OnUi(() => doc.GetFunction("CloseFunction").DoFunction());
			}
		}
	}
}
