using System;
using System.Linq;
using System.Windows.Forms;
using MEXE02CommonLib;
using Xunit;

namespace MEXE02.Tests
{
	// Per-slave I/O labels: AZ's Slave I/O view reads the slave's model ID as its check box goes online and relabels
	// its lamps from that model's table (an ID not in the table: the "Undefined" one).
	[Collection("Program")]
	public class IoLabelTests : IDisposable
	{
		readonly string dir = Environment.CurrentDirectory;

		public IoLabelTests()
		{
			TheProgram.App.ToString();
		}

		public void Dispose()
		{
			TheProgram.Driver("--stop \"" + dir + "\"");
		}

		// Register SlaveId0 (@1C0) gives the ID's words low first: 0x00340012 reads as model "00120034".
		[Theory]
		[InlineData("0x00340012", "0:AZD-KD", "START,STOP,FREE,ALM-RST,READY,MOVE,IN-POS,ALM")]
		[InlineData("0x00560078", "0:Unknown model", "IN0,IN1,IN2,IN3,OUT0,OUT1,OUT2,OUT3")]
		public void SlaveIoLabelsFollowTheSlavesModel(string id, string model, string ios)
		{
			Assert.Contains("DRIVER_PID=", TheProgram.Driver("\"" + dir + "\" --set @10=0x201 --set @11=0x1 --io @60-@61 --set @1C0=" + id));
			IDocument doc = DocumentTests.NewDocument("AZ", "AZ-D");
			try {
				Form window;
				CheckBox check = MonitorTests.CommuCheckBox(doc, "SlaveIoViewFunction", out window);
				Func<string, string> text = name => TheProgram.OnUi(() => TheProgram.AllControls(window).First(c => c.Name == name).Text);
				Assert.Equal("-", text("Axis1Model0"));

				MonitorTests.GoOnline(check);
				Assert.Equal(model, text("Axis1Model0"));
				Assert.Equal(ios, string.Join(",", Enumerable.Range(0, 8).Select(i => text("Axis1Io" + i))));
				TheProgram.OnUi(() => TheProgram.ClickOn(check));
			}
			finally {
				TheProgram.OnUi(() => doc.GetFunction("CloseFunction").DoFunction());
			}
		}
	}
}
