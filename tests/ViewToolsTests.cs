using System.Linq;
using System.Windows.Forms;
using MEXE02CommonLib;
using Xunit;

namespace MEXE02.Tests
{
	// View tools of a document on the shipped configuration (issue 8).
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

		// J19: the parameter grid floats in a window of its own and docks back into the document window.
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
			}
			finally {
				TheProgram.OnUi(() => doc.GetFunction("CloseFunction").DoFunction());
			}
		}
	}
}
