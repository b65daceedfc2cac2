using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using MEXE02CommonLib;
using Xunit;

namespace MEXE02.Tests
{
	// View tools of a document on the shipped configuration.
	[Collection("Program")]
	public class ViewToolsTests
	{
		// Runs a document function that takes a value (as the tree's context menu passes the node's view).
		static bool Run(IDocument doc, string function, string value)
		{
			return TheProgram.OnUi(() => {
				IFunctionEx2 func = (IFunctionEx2)doc.GetFunction(function);
				func.Value = value;
				return func.DoFunction();
			});
		}

		// The parameter grid floats in a window of its own and docks back into the document window; a view not
		// shown (operation data) floats as well and its grid takes input.
		[Fact]
		public void ParameterViewFloatsAndDocksBack()
		{
			IDocument doc = DocumentTests.NewDocument("AZ", "AZ-D");
			try {
				ClientWindowManager clientWin = (ClientWindowManager)doc.GetProperty("ClientWindowManager");
				Form window = TheProgram.OnUi(() => ((Control)clientWin.GetActiveEditMenuView()).FindForm());

				Assert.True(Run(doc, "FloatingWindowFunction", "ParamView"));
				MonitorDialogView floating = TheProgram.OnUi(() => Application.OpenForms.OfType<MonitorDialogView>().Single());
				Assert.Equal("ParamView", floating.ViewManager.ViewManagerName);
				Assert.True(TheProgram.OnUi(() => TheProgram.AllControls(floating).OfType<IEditMenuView>().Any()));
				Assert.False(TheProgram.OnUi(() => TheProgram.AllControls(window).OfType<IEditMenuView>().Any()));

				Assert.True(Run(doc, "DockingWindowFunction", "ParamView"));
				Assert.True(TheProgram.OnUi(() => floating.IsDisposed || !floating.Visible));
				Assert.Empty(TheProgram.OnUi(() => Application.OpenForms.OfType<MonitorDialogView>().ToList()));
				Assert.True(TheProgram.OnUi(() => TheProgram.AllControls(window).OfType<IEditMenuView>().Any()));
				// The view built anew for the document window shows the values.
				IEditViewManager viewMan = (IEditViewManager)doc.GetViewManager("ParamView");
				Assert.Contains("Running current [%]\t100.0", TheProgram.OnUi(() => viewMan.GetCellDatas()).Cast<string>());

				// A view not shown floats too; its grid is entered and the pointer moves over it.
				Assert.True(Run(doc, "FloatingWindowFunction", "OpDataView"));
				Control grid = TheProgram.OnUi(() => TheProgram.AllControls(Application.OpenForms.OfType<MonitorDialogView>().Single()).OfType<AxMSFlexGridLib.AxMSFlexGrid>().First());
				TheProgram.OnUi(() => {
					typeof(Control).GetMethod("OnEnter", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(grid, new object[] { System.EventArgs.Empty });
					grid.GetType().GetMethod("OnMouseMove", BindingFlags.NonPublic | BindingFlags.Instance)
						.Invoke(grid, new object[] { new MouseEventArgs(MouseButtons.None, 0, 5, 5, 0) });
				});
			}
			finally {
				TheProgram.OnUi(() => doc.GetFunction("CloseFunction").DoFunction());
			}
		}

		// The grids a floated and docked view leaves behind are disposed with the document window: the
		// pointer over where they were must not reach their mouse-move handler after the data is released.
		[Fact]
		public void GridsLeftByFloatingAreDisposedWithTheDocument()
		{
			IDocument doc = DocumentTests.NewDocument("AZ", "AZ-D");
			AxMSFlexGridLib.AxMSFlexGrid docked, floated;
			try {
				ClientWindowManager clientWin = (ClientWindowManager)doc.GetProperty("ClientWindowManager");
				docked = TheProgram.OnUi(() => TheProgram.AllControls((Control)clientWin.GetActiveEditMenuView()).OfType<AxMSFlexGridLib.AxMSFlexGrid>().First());
				Assert.True(Run(doc, "FloatingWindowFunction", "ParamView"));
				floated = TheProgram.OnUi(() => TheProgram.AllControls(Application.OpenForms.OfType<MonitorDialogView>().Single()).OfType<AxMSFlexGridLib.AxMSFlexGrid>().First());
				Assert.True(Run(doc, "DockingWindowFunction", "ParamView"));
			}
			finally {
				TheProgram.OnUi(() => doc.GetFunction("CloseFunction").DoFunction());
			}
			Assert.True(TheProgram.OnUi(() => docked.IsDisposed && floated.IsDisposed));
		}

		// The operation data grid shows 1 of its 3 columns and all 3 again, with the menu check on the
		// chosen count; a column width the user sets is kept in the user's settings and when columns return.
		[Fact]
		public void OperationDataShowsTheChosenColumnsAndKeepsTheirWidths()
		{
			IDocument doc = DocumentTests.NewDocument("AZ", "AZ-D");
			try {
				IEditViewManager viewMan = (IEditViewManager)doc.GetViewManager("OpDataView");
				ClientMenuManager menuMan = (ClientMenuManager)doc.GetProperty("ClientMenuManager");
				Assert.True(TheProgram.OnUi(() => doc.GetFunction("OpDataViewFunction").DoFunction()));
				Assert.Equal("\tNo.1\tNo.2\tNo.3", TheProgram.OnUi(() => (string)viewMan.GetCellDatas()[0]));

				Assert.True(TheProgram.OnUi(() => doc.GetFunction("ColumnsShow1Function").DoFunction()));
				Assert.Equal(new[] { "\tNo.1", "Position [step]\t0", "Speed [Hz]\t1000" },
					TheProgram.OnUi(() => viewMan.GetCellDatas()).Cast<string>());
				Assert.True(menuMan.GetMenuItem("ColumnsShow1Function").Checked);
				Assert.False(menuMan.GetMenuItem("ColumnsShow3Function").Checked);

				// The user widens No.1 (to a width the settings don't hold yet); the grid reports it on the next mouse move.
				string group = doc.GetSystem().RegTypeName;
				int width = RegistryManager.GetRegistryManager().GetRegistryValue(group, "ColumnWidth1") == "2400" ? 2415 : 2400;
				Control grid = TheProgram.OnUi(() => TheProgram.AllControls(((ClientWindowManager)doc.GetProperty("ClientWindowManager")).GetActiveEditMenuView() as Control)
					.First(c => c.GetType().Name == "AxMSFlexGrid"));
				TheProgram.OnUi(() => {
					grid.GetType().GetMethod("set_ColWidth").Invoke(grid, new object[] { 1, width });
					grid.GetType().GetMethod("OnMouseMove", BindingFlags.NonPublic | BindingFlags.Instance)
						.Invoke(grid, new object[] { new MouseEventArgs(MouseButtons.None, 0, 5, 5, 0) });
				});
				Assert.Equal(width.ToString(), RegistryManager.GetRegistryManager().GetRegistryValue(group, "ColumnWidth1"));

				Assert.True(TheProgram.OnUi(() => doc.GetFunction("ColumnsShow3Function").DoFunction()));
				Assert.Equal("Speed [Hz]\t1000\t1000\t1000", TheProgram.OnUi(() => (string)viewMan.GetCellDatas()[2]));
				Assert.Equal(width, TheProgram.OnUi(() => (int)grid.GetType().GetMethod("get_ColWidth").Invoke(grid, new object[] { 1 })));
				Assert.True(menuMan.GetMenuItem("ColumnsShow3Function").Checked);
			}
			finally {
				TheProgram.OnUi(() => doc.GetFunction("CloseFunction").DoFunction());
			}
		}
	}
}
