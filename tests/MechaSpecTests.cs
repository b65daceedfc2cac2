using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using AxMSFlexGridLib;
using MEXE02CommonLib;
using VTCommonLib;
using Xunit;

namespace MEXE02.Tests
{
	// Mechanism spec (AZ_D1.xml): the unit buttons of the document's tool strip run MechaSpecFunction, which
	// shows the operation data's positions and speeds in mm (lead 10 mm / 1000 steps: 0.01 mm per step) and back
	// in steps; the grid headings take the unit words.
	[Collection("Program")]
	public class MechaSpecTests
	{
		[Fact]
		public void UnitButtonsShowTheSpeedInMillimetresAndBackInSteps()
		{
			IDocument doc = DocumentTests.NewDocument("AZ", "AZ-D");
			try {
				ClientWindowManager clientWin = (ClientWindowManager)doc.GetProperty("ClientWindowManager");
				TheProgram.OnUi(() => doc.GetFunction("OpDataViewFunction").DoFunction());
				AxMSFlexGrid grid = TheProgram.OnUi(() => TheProgram.AllControls((Control)clientWin.GetActiveEditMenuView()).OfType<AxMSFlexGrid>().First());
				ToolStrip strip = TheProgram.OnUi(() => TheProgram.AllControls(grid.FindForm()).OfType<ToolStrip>().First(s => s.Name == "toolStrip1"));
				System.Func<string, string[]> click = text => TheProgram.OnUi(() => {
					// A mouse click on the item raises the strip's ItemClicked (Mono's PerformClick does not).
					ToolStripItem item = strip.Items.Cast<ToolStripItem>().First(i => i is ToolStripRadioBotton && i.Text == text);
					typeof(ToolStrip).GetMethod("OnItemClicked", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(strip, new object[] { new ToolStripItemClickedEventArgs(item) });
					return new[] { grid.get_TextMatrix(2, 0), grid.get_TextMatrix(2, 1) };
				});

				Assert.Equal(new[] { "Speed [mm/s]", "10" }, click("mm"));
				Assert.Equal(2, ((IDataManager)doc.GetProperty("DataManager")).GetValue(781));
				Assert.Equal(new[] { "Speed [Hz]", "1000" }, click("step"));
			}
			finally {
				TheProgram.Answering(form => TheProgram.Click(form, "No"), () => doc.GetFunction("CloseFunction").DoFunction());
			}
		}
	}
}
