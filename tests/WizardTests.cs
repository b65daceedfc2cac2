/*
 * Drives the AZ setup wizard through WizardFunction and checks what it does to the document.
 * NewAzDocument opens an AZ-D document. Each test then hands Answering a handler that looks up the
 * visible scene, a UserControl, by its name. The handler sets that scene's controls and clicks
 * Next, Finish or Cancel. Afterwards the test reads the parameters from the DataManager, and in
 * one test from the grid through reflection. Every test closes its document in finally and answers
 * any question Close raises with No, because the wizard may have changed the document.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using MEXE02CommonLib;
using VTCommonLib;
using Xunit;

namespace MEXE02.Tests
{
	// The AZ setup wizard (Tools > Setup wizard): its scenes are answered on the modal form; Finish writes the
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
			// This relies on the new document being appended last. Unlike
			// DocumentTests.NewDocument, it doesn't check that the count grew.
			return (IDocument)series.GetDocumentList()[series.GetDocumentList().Count - 1];
		}

		static T Find<T>(Form form, string name) where T : Control
		{
			// Only visible controls match, so a control of the same name on a hidden scene is
			// never picked. If none matches, First throws.
			return TheProgram.AllControls(form).OfType<T>().First(c => c.Name == name && c.Visible);
		}

		// The grid's value column for the row headed heading.
		static string GridValue(Control grid, string heading)
		{
			// The grid is reached by reflection because it is found by its type name only. Its
			// TextMatrix(row, column) accessor and Rows are called by name.
			System.Reflection.MethodInfo text = grid.GetType().GetMethod("get_TextMatrix");
			int rows = (int)grid.GetType().GetProperty("Rows").GetValue(grid, null);
			for (int r = 0; r < rows; r++) {
				// Column 0 holds the row heading and column 1 its value. The first matching row
				// wins, and null means no row had that heading.
				if ((string)text.Invoke(grid, new object[] { r, 0 }) == heading)
					return (string)text.Invoke(grid, new object[] { r, 1 });
			}
			return null;
		}

		[Fact]
		public void WizardWritesTheGearAndReducerIntoTheParameters()
		{
			IDocument doc = NewAzDocument();
			try {
				List<string> answered = new List<string>();
				bool done = TheProgram.Answering(form => {
					// Any other form is closed so the run can't hang on it. The answered list
					// records every title, and the assertion after the run fails if any form other
					// than the wizard appeared.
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
						Find<NumericUpDown>(form, "minMoveNumUpDwn").Value = 0.004m;
						break;
					}
					// Scenes not listed in the switch keep their defaults and are only advanced.
					// The Summary scene ends the run with Finish.
					TheProgram.Click(form, scene.Name == "Summary" ? "Finish" : "Next >");
				}, () => doc.GetFunction("WizardFunction").DoFunction(), answered);

				Assert.True(done);
				Assert.DoesNotContain(answered, t => t != "AZ setup wizard");
				IDataManager dataMan = (IDataManager)doc.GetProperty("DataManager");
				// B / A = lead 10 mm / (0.004 mm x ratio 5 x 1000 steps) = 1 / 2; the display unit mm (2) is kept.
				Assert.Equal(5, dataMan.GetValue(777));
				Assert.Equal(2, dataMan.GetValue(775));
				Assert.Equal(1, dataMan.GetValue(776));
				Assert.Equal(2, dataMan.GetValue(781));
				ClientWindowManager clientWin = (ClientWindowManager)doc.GetProperty("ClientWindowManager");
				// The grid is taken from the active edit view, which DocumentTests shows is the
				// parameter grid of a new document.
				Control grid = TheProgram.OnUi(() => TheProgram.AllControls((Control)clientWin.GetActiveEditMenuView()).First(c => c.GetType().Name == "AxMSFlexGrid"));
				Assert.Equal("5", TheProgram.OnUi(() => GridValue(grid, "Reduction ratio")));
				Assert.Equal("2", TheProgram.OnUi(() => GridValue(grid, "Electronic gear A")));
			}
			finally {
				TheProgram.Answering(form => TheProgram.Click(form, "No"), () => doc.GetFunction("CloseFunction").DoFunction());
			}
		}

		// With the document's reduction ratio 20 (largest minimum move 10 mm / 20 = 0.5 mm) the minimum move scene
		// shows the wizard's minimum move, 0.01 mm, not its largest.
		[Fact]
		public void MinMoveSceneShowsTheStoredMinimumMoveUnderAHighRatio()
		{
			IDocument doc = NewAzDocument();
			try {
				// The ratio is set through ParamData on the UI thread before the wizard opens, so
				// the wizard starts from ratio 20.
				Assert.True(TheProgram.OnUi(() => ((IEditDataManager)doc.GetProperty("ParamData")).SetValue(777, 20)));
				// Starting at 0 means a wizard that never reaches SetupMinMove fails the equality
				// check below.
				decimal shown = 0;
				Assert.True(TheProgram.Answering(form => {
					Control scene = TheProgram.AllControls(form).First(c => c is UserControl && c.Visible);
					if (scene.Name == "SetupMinMove") {
						shown = Find<NumericUpDown>(form, "minMoveNumUpDwn").Value;
						TheProgram.Click(form, "Cancel");
						return;
					}
					// Any scene other than these two is assumed to be the display-unit scene,
					// where radioButton2 is chosen.
					if (scene.Name == "SelectMechaType")
						Find<RadioButton>(form, "linearRadioBtn").Checked = true;
					else
						Find<RadioButton>(form, "radioButton2").Checked = true;
					TheProgram.Click(form, "Next >");
				}, () => doc.GetFunction("WizardFunction").DoFunction()));
				Assert.Equal(0.01m, shown);
			}
			finally {
				TheProgram.Answering(form => TheProgram.Click(form, "No"), () => doc.GetFunction("CloseFunction").DoFunction());
			}
		}

		// Cancel leaves the parameters and the unit settings (the units the mechanism spec offers) as they were.
		[Fact]
		public void CancelLeavesTheParametersAndUnitsAsTheyWere()
		{
			IDocument doc = NewAzDocument();
			try {
				IDataManager dataMan = (IDataManager)doc.GetProperty("DataManager");
				IMechaSpecManager specMan = (IMechaSpecManager)doc.GetProperty("MechaSpecManager");
				int[] gids = { 775, 776, 777, 781 };
				// Values are snapshotted before the wizard so the comparison after Cancel compares
				// like with like.
				int[] before = gids.Select(g => dataMan.GetValue(g)).ToArray();
				var units = specMan.GetModel();
				bool done = TheProgram.Answering(form => {
					Control scene = TheProgram.AllControls(form).First(c => c is UserControl && c.Visible);
					if (scene.Name == "SelectMechaType") {
						Find<RadioButton>(form, "linearRadioBtn").Checked = true;
						TheProgram.Click(form, "Next >");
						return;
					}
					// A choice is changed on the second scene just before Cancel, so the test
					// proves the change is discarded rather than never made.
					Find<RadioButton>(form, "radioButton2").Checked = true;
					TheProgram.Click(form, "Cancel");
				}, () => doc.GetFunction("WizardFunction").DoFunction());

				Assert.True(done);
				Assert.Equal(before, gids.Select(g => dataMan.GetValue(g)).ToArray());
				Assert.Equal(units, specMan.GetModel());
			}
			finally {
				TheProgram.Answering(form => TheProgram.Click(form, "No"), () => doc.GetFunction("CloseFunction").DoFunction());
			}
		}
	}
}
