using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using MEXE02CommonLib;
using Xunit;

namespace MEXE02.Tests
{
	// Issue "Test drive": drive views of the shipped series against the emulated driver on the program's COM1,
	// whose position moves while a drive is on.
	[Collection("Program")]
	public class DriveTests : IDisposable
	{
		readonly string dir = Environment.CurrentDirectory;

		public DriveTests()
		{
			TheProgram.App.ToString();
			// AR-D: position 32:00; JOG + 41:00, JOG - 41:01, return to origin 41:02; stop 41:10.
			string output = TheProgram.Driver("\"" + dir + "\" --log --position 32:00 --drive 41:00=2000 --drive 41:01=-2000 --drive 41:02=-4000 --stop 41:10");
			Assert.Contains("DRIVER_PID=", output);
		}

		public void Dispose()
		{
			TheProgram.Driver("--stop \"" + dir + "\"");
		}

		// The position shown, read after the polling had time to bring a new value.
		static int Position(Control label)
		{
			Thread.Sleep(600);
			return int.Parse(TheProgram.OnUi(() => label.Text));
		}

		// Opens View > Test drive of a new AR-D document and turns its communication on; returns the view's window.
		static Form OpenAndStart(IDocument doc)
		{
			Assert.True(TheProgram.OnUi(() => doc.GetFunction("TestDriveViewFunction").DoFunction()));
			Form window = TheProgram.OnUi(() => TheProgram.Frame.MdiChildren.First(f => TheProgram.AllControls(f).Any(c => c.Name == "TestDriveView")));
			var boxes = new List<string>();
			TheProgram.Answering(box => { boxes.Add(TheProgram.MessageText(box)); TheProgram.Click(box, "OK"); }, () => { TheProgram.ClickOn(Find(window, "CommuViewCheckBox")); return true; });
			Assert.True(TheProgram.OnUi(() => ((CheckBox)Find(window, "CommuViewCheckBox")).Checked), string.Join(" | ", boxes));
			return window;
		}

		static Control Find(Form window, string name)
		{
			return TheProgram.OnUi(() => TheProgram.AllControls(window).First(c => c.Name == name));
		}

		// J47: the communication check box of the test drive turns remote mode on and polls the position, which
		// JOG + moves and Stop holds; unchecking turns remote mode off and goes offline.
		[Fact]
		public void TestDriveJogMovesThePositionAndStopHoldsIt()
		{
			IDocument doc = DocumentTests.NewDocument("AR", "AR-D");
			try {
				Form window = OpenAndStart(doc);
				Control position = Find(window, "positionLabel");
				int start = Position(position);
				TheProgram.OnUi(() => TheProgram.ClickOn(Find(window, "jogPlusButton")));
				int moving = Position(position);
				Assert.True(moving > start, start + " -> " + moving);
				TheProgram.OnUi(() => TheProgram.ClickOn(Find(window, "stopButton")));
				int stopped = Position(position);
				Assert.Equal(stopped, Position(position));

				TheProgram.OnUi(() => TheProgram.ClickOn(Find(window, "CommuViewCheckBox")));
				Assert.False(((IOnlineModeManager)doc.GetProperty("OnlineModeManager")).IsOnline);
				string log = File.ReadAllText(Path.Combine(dir, ".driver.log"));
				Assert.True(log.Contains("V1 20-40-00-") && log.Contains("V1 20-40-01-"), "remote mode on and off");
			}
			finally {
				TheProgram.OnUi(() => doc.GetFunction("CloseFunction").DoFunction());
			}
		}

		// J48: Return to origin asks first (No: nothing moves); Yes drives back while the driving dialog is open,
		// and the dialog's Stop stops the motor.
		[Fact]
		public void ReturnDriveRunsUntilTheDrivingDialogsStop()
		{
			IDocument doc = DocumentTests.NewDocument("AR", "AR-D");
			try {
				Form window = OpenAndStart(doc);
				Control position = Find(window, "positionLabel");
				Control button = Find(window, "returnDriveButton");
				int start = Position(position);
				var answered = new List<string>();
				TheProgram.Answering(box => { answered.Add(TheProgram.MessageText(box)); TheProgram.Click(box, "No"); }, () => { TheProgram.ClickOn(button); return true; });
				Assert.True(answered.Count == 1 && answered[0].Contains("stroke origin"), string.Join(" | ", answered));
				Assert.Equal(start, Position(position));

				int first = int.MinValue, moved = 0, ticks = 0;
				TheProgram.Answering(box => {
					if (box.GetType().Name != "DrivingDialog") {
						answered.Add(TheProgram.MessageText(box));
						TheProgram.Click(box, "Yes", "OK");
						return;
					}
					// While the dialog is open the position falls; its Stop ends the drive.
					int now = int.Parse(position.Text);
					if (first == int.MinValue)
						first = now;
					moved = first - now;
					if (moved > 500 || ++ticks > 30)
						TheProgram.Click(box, "Stop");
				}, () => { TheProgram.ClickOn(button); return true; });
				Assert.True(answered.Count == 2 && moved > 500, moved + ": " + string.Join(" | ", answered));
				int stopped = Position(position);
				Assert.True(stopped < start, start + " -> " + stopped);
				Assert.Equal(stopped, Position(position));
			}
			finally {
				TheProgram.OnUi(() => doc.GetFunction("CloseFunction").DoFunction());
			}
		}

		// J47 jog parameter (JogParamRegSetFunction): the jog speed entered is stored in the test drive's settings
		// on leave and shown again by the next test drive view; JOG + and JOG - send it as the drive's speed.
		[Fact]
		public void JogSpeedIsStoredAndTheJogDrivesAtIt()
		{
			TheProgram.Driver("--stop \"" + dir + "\"");
			TheProgram.Driver("\"" + dir + "\" --log --position 32:00 --drive-data 41:00-41:01 --stop 41:10");
			IDocument doc = DocumentTests.NewDocument("AR", "AR-D");
			int value = 0;
			try {
				Form window = OpenAndStart(doc);
				NumericUpDown speed = (NumericUpDown)Find(window, "jogSpeedNumericUpDown");
				TheProgram.OnUi(() => {
					value = speed.Value == 3000 ? 2500 : 3000;
					speed.Value = value;
					typeof(Control).GetMethod("OnLeave", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(speed, new object[] { EventArgs.Empty });
				});
				Assert.Equal(value.ToString(), RegistryManager.GetRegistryManager().GetRegistryValue("TestDriveView", "jogSpeedNumericUpDown"));

				Control position = Find(window, "positionLabel");
				int start = Position(position);
				TheProgram.OnUi(() => TheProgram.ClickOn(Find(window, "jogPlusButton")));
				int moving = Position(position);
				Assert.True(moving > start, start + " -> " + moving);
				TheProgram.OnUi(() => TheProgram.ClickOn(Find(window, "jogMinusButton")));
				Assert.True(Position(position) < moving);
				TheProgram.OnUi(() => TheProgram.ClickOn(Find(window, "stopButton")));
				string log = File.ReadAllText(Path.Combine(dir, ".driver.log"));
				Assert.Contains("V1 20-41-00-" + BitConverter.ToString(BitConverter.GetBytes(value)), log);
				Assert.Contains("V1 20-41-01-" + BitConverter.ToString(BitConverter.GetBytes(-value)), log);
				TheProgram.OnUi(() => TheProgram.ClickOn(Find(window, "CommuViewCheckBox")));
			}
			finally {
				TheProgram.OnUi(() => doc.GetFunction("CloseFunction").DoFunction());
			}
			IDocument next = DocumentTests.NewDocument("AR", "AR-D");
			try {
				Assert.True(TheProgram.OnUi(() => next.GetFunction("TestDriveViewFunction").DoFunction()));
				Form window = TheProgram.OnUi(() => TheProgram.Frame.MdiChildren.First(f => TheProgram.AllControls(f).Any(c => c.Name == "TestDriveView")));
				Assert.Equal(value, TheProgram.OnUi(() => (int)((NumericUpDown)Find(window, "jogSpeedNumericUpDown")).Value));
			}
			finally {
				TheProgram.OnUi(() => next.GetFunction("CloseFunction").DoFunction());
			}
		}

		// J41 positioning drive: with View > Positioning online, Drive starts the positioning operation (0x41:03).
		[Fact]
		public void PositioningDriveStartsThePositioningOperation()
		{
			IDocument doc = DocumentTests.NewDocument("AR", "AR-D");
			try {
				Assert.True(TheProgram.OnUi(() => doc.GetFunction("PositioningViewFunction").DoFunction()));
				Form window = TheProgram.OnUi(() => TheProgram.Frame.MdiChildren.First(f => TheProgram.AllControls(f).Any(c => c.Name == "DriveButton")));
				var boxes = new List<string>();
				TheProgram.Answering(box => { boxes.Add(TheProgram.MessageText(box)); TheProgram.Click(box, "OK"); }, () => { TheProgram.ClickOn(Find(window, "CommuViewCheckBox")); return true; });
				Assert.True(((IOnlineModeManager)doc.GetProperty("OnlineModeManager")).IsOnline, string.Join(" | ", boxes));
				TheProgram.OnUi(() => TheProgram.ClickOn(Find(window, "DriveButton")));
				TheProgram.OnUi(() => TheProgram.ClickOn(Find(window, "CommuViewCheckBox")));
				Assert.Contains("V1 20-41-03-", File.ReadAllText(Path.Combine(dir, ".driver.log")));
			}
			finally {
				TheProgram.OnUi(() => doc.GetFunction("CloseFunction").DoFunction());
			}
		}
	}
}
