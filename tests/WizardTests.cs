using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using MEXE02CommonLib;
using VTCommonLib;
using Xunit;

namespace MEXE02.Tests
{
	// J54 the AZ setup wizard (Tools > Setup wizard): its scenes are answered on the modal form; Finish writes the
	// electronic gear and the reduction ratio into the document's parameters, which the grid shows.
	[Collection("Program")]
	public class WizardTests
	{
		static IDocument NewAzDocument()
		{
			IApplication app = TheProgram.App;
			ISeries series = app.GetSeries().Cast<ISeries>().First(s => s.SeriesName == "AZ");
			Assert.True(TheProgram.Answering(form => {
				TabControl tabs = TheProgram.AllControls(form).OfType<TabControl>().First();
				tabs.SelectedTab = tabs.TabPages["AZ"];
				((ListBox)tabs.SelectedTab.Controls[0]).SelectedItem = "AZ-D";
				TheProgram.Click(form, "OK");
			}, () => app.GetFunction("NewFileFunction").DoFunction()));
			return (IDocument)series.GetDocumentList()[series.GetDocumentList().Count - 1];
		}

		static T Find<T>(Form form, string name) where T : Control
		{
			return TheProgram.AllControls(form).OfType<T>().First(c => c.Name == name && c.Visible);
		}

		// The grid's value column for the row headed heading.
		static string GridValue(Control grid, string heading)
		{
			System.Reflection.MethodInfo text = grid.GetType().GetMethod("get_TextMatrix");
			int rows = (int)grid.GetType().GetProperty("Rows").GetValue(grid, null);
			for (int r = 0; r < rows; r++) {
				if ((string)text.Invoke(grid, new object[] { r, 0 }) == heading)
					return (string)text.Invoke(grid, new object[] { r, 1 });
			}
			return null;
		}

		// The scenes and the end of the wizard need the document's "MechaSpecManager"/"MechaSpecViewManager"
		// (mechanism spec, not yet in AZ_D1.xml) and the system's actuator.
		[Fact(Skip = "needs the mechanism spec (MechaSpecManager, MechaSpecViewManager) in AZ_D1.xml")]
		public void WizardWritesTheGearAndReducerIntoTheParameters()
		{
			IDocument doc = NewAzDocument();
			try {
				List<string> answered = new List<string>();
				string ga = null, gb = null;
				bool done = TheProgram.Answering(form => {
					if (form.Text != "AZ setup wizard") {
						form.Close();
						return;
					}
					Control scene = TheProgram.AllControls(form).First(c => c is UserControl && c.Visible);
					switch (scene.Name) {
					case "SelectMechaType":
						Find<RadioButton>(form, "linearRadioBtn").Checked = true;
						break;
					case "SetupDisplayUnit":
						Find<RadioButton>(form, "radioButton2").Checked = true;
						break;
					case "ResolutionSetup":
						Find<RadioButton>(form, "rdbGearManual").Checked = true;
						Find<NumericUpDown>(form, "reductionRatioUpDown").Value = 5;
						break;
					case "SetupMinMove":
						Find<NumericUpDown>(form, "minMoveNumUpDwn").Value = 0.01m;
						ga = Find<Label>(form, "gearValAlbl").Text;
						gb = Find<Label>(form, "gearValBlbl").Text;
						break;
					}
					TheProgram.Click(form, scene.Name == "Summary" ? "Finish" : "Next >");
				}, () => doc.GetFunction("WizardFunction").DoFunction(), answered);

				Assert.True(done);
				Assert.DoesNotContain(answered, t => t != "AZ setup wizard");
				IDataManager dataMan = (IDataManager)doc.GetProperty("DataManager");
				Assert.Equal(5, dataMan.GetValue(777));
				Assert.Equal(ga, dataMan.GetValue(775).ToString());
				Assert.Equal(gb, dataMan.GetValue(776).ToString());
				ClientWindowManager clientWin = (ClientWindowManager)doc.GetProperty("ClientWindowManager");
				Control grid = TheProgram.OnUi(() => TheProgram.AllControls((Control)clientWin.GetActiveEditMenuView()).First(c => c.GetType().Name == "AxMSFlexGrid"));
				Assert.Equal("5", TheProgram.OnUi(() => GridValue(grid, "Reduction ratio")));
				Assert.Equal(ga, TheProgram.OnUi(() => GridValue(grid, "Electronic gear A")));
			}
			finally {
				TheProgram.OnUi(() => doc.GetFunction("CloseFunction").DoFunction());
			}
		}
	}
}
