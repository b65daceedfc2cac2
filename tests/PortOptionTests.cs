using System;
using System.Linq;
using System.Windows.Forms;
using MEXE02CommonLib;
using Xunit;

namespace MEXE02.Tests
{
	// Tools > Port option: the shipped PortOptionFunction shows the port dialog, OK stores the port in
	// ComOption/ComPort and the status bar shows its name (and the port from the start).
	[Collection("Program")]
	public class PortOptionTests
	{
		[Fact]
		public void ChosenPortIsStoredAndShownOnTheStatusBar()
		{
			RegistryManager reg = RegistryManager.GetRegistryManager();
			string before = reg.GetRegistryValue("ComOption", "ComPort");
			IFunction function = TheProgram.App.GetFunction("PortOptionFunction");
			string chosenNumber = null, chosenName = null;
			Func<string> shown = () => TheProgram.OnUi(() => TheProgram.AllControls(TheProgram.Frame).OfType<StatusBar>().First()
				.Panels.Cast<StatusBarPanel>().First(p => p.Name == "portNamePanel").Text);
			try {
				// The port is shown from the start, before any OK.
				Assert.Equal(TheProgram.App.PortManager.PortName, shown());
				bool done = TheProgram.Answering(form => {
					ComboBox ports = TheProgram.AllControls(form).OfType<ComboBox>().FirstOrDefault();
					if (ports != null && ports.Items.Count > 0) {
						ports.SelectedIndex = ports.Items.Count - 1;
						chosenNumber = ports.SelectedValue.ToString();
						chosenName = ports.Text;
					}
					TheProgram.Click(form, "OK");
				}, () => function.DoFunction());

				Assert.True(done);
				Assert.NotNull(chosenName);	// the machine has a serial port (Mono lists /dev/ttyS*)
				Assert.Equal(chosenNumber, reg.GetRegistryValue("ComOption", "ComPort"));
				Assert.Equal(chosenName, shown());
			}
			finally {
				// The other tests open COM1 (the default).
				reg.AddRegistryValue("ComOption", "ComPort", before ?? "1");
			}
		}
	}
}
