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
		string driverPid;

		public DriveTests()
		{
			TheProgram.App.ToString();
			// AR-D: position 32:00; JOG + 41:00, JOG - 41:01, return to origin 41:02; stop 41:10.
			string output = TheProgram.Driver("\"" + dir + "\" --log --position 32:00 --drive 41:00=2000 --drive 41:01=-2000 --drive 41:02=-4000 --stop 41:10");
			Assert.Contains("DRIVER_PID=", output);
			driverPid = output.Substring(output.IndexOf("DRIVER_PID=") + 11).Split('\n')[0].Trim();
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

		// J47/J48: the driver stops answering while the driving dialog is open: the view's error stop reaches the
		// return drive, whose dialog closes with its error; then the communication error; the view stops, offline.
		[Fact]
		public void DriverLostDuringADriveIsReportedAndEndsTheLink()
		{
			IDocument doc = DocumentTests.NewDocument("AR", "AR-D");
			try {
				DriverLostDuringTheReturnDrive(doc, OpenAndStart(doc), "returnDriveButton");
			}
			finally {
				Process.Start("kill", "-CONT " + driverPid).WaitForExit();
				TheProgram.Answering(box => TheProgram.Click(box, "Yes", "OK"), () => doc.GetFunction("CloseFunction").DoFunction());
			}
		}

		// The same on AZ, where the button part hands the error stop to the function it runs.
		[Fact]
		public void AzDriverLostDuringADriveIsReportedAndEndsTheLink()
		{
			IDocument doc = DocumentTests.NewDocument("AZ", "AZ-D");
			try {
				DriverLostDuringTheReturnDrive(doc, OpenAzAndStart(doc), "ReturnDriveButton");
			}
			finally {
				Process.Start("kill", "-CONT " + driverPid).WaitForExit();
				TheProgram.Answering(box => TheProgram.Click(box, "Yes", "OK"), () => doc.GetFunction("CloseFunction").DoFunction());
			}
		}

		void DriverLostDuringTheReturnDrive(IDocument doc, Form window, string returnButton)
		{
			Control button = Find(window, returnButton);
			var answered = new List<string>();
			bool lost = false;
			TheProgram.Answering(box => {
				if (box.GetType().Name == "DrivingDialog") {
					if (!lost)
						Process.Start("kill", "-STOP " + driverPid).WaitForExit();
					lost = true;
					return;
				}
				answered.Add(TheProgram.MessageText(box));
				TheProgram.Click(box, "Yes", "OK");
			}, () => {
				TheProgram.ClickOn(button);
				// The communication error comes from the polling thread after the dialog closed.
				for (int i = 0; i < 50 && answered.Count < 3; i++) {
					Thread.Sleep(100);
					Application.DoEvents();
				}
				return true;
			});
			string all = string.Join(" | ", answered);
			Assert.True(lost && answered.Count == 3 && answered[1].Contains("return drive could not") && answered[2].Contains("communication with the driver was stopped") && answered[2].Contains("did not answer"), all);
			Assert.False(TheProgram.OnUi(() => ((CheckBox)Find(window, "CommuViewCheckBox")).Checked || Application.OpenForms.Cast<Form>().Any(f => f.GetType().Name == "DrivingDialog" && f.Visible)), all);
			Assert.False(((IOnlineModeManager)doc.GetProperty("OnlineModeManager")).IsOnline);
		}

		// J16 the communication view (TeachingView): its split is kept in the settings and comes back in the next
		// document's view; the check box enables the drive controls while the communication is on.
		[Fact]
		public void TestDriveViewKeepsItsSplitAndItsCheckBoxEnablesTheDrive()
		{
			IDocument doc = DocumentTests.NewDocument("AR", "AR-D");
			int split;
			try {
				Assert.True(TheProgram.OnUi(() => doc.GetFunction("TestDriveViewFunction").DoFunction()));
				Form window = TheProgram.OnUi(() => TheProgram.Frame.MdiChildren.First(f => TheProgram.AllControls(f).Any(c => c.Name == "TestDriveView")));
				SplitContainer container = (SplitContainer)Find(window, "splitContainer1");
				split = TheProgram.OnUi(() => { container.SplitterDistance += 37; return container.SplitterDistance; });
			}
			finally {
				TheProgram.OnUi(() => doc.GetFunction("CloseFunction").DoFunction());
			}
			doc = DocumentTests.NewDocument("AR", "AR-D");
			try {
				Form window = OpenAndStart(doc);
				Assert.Equal(split, TheProgram.OnUi(() => ((SplitContainer)Find(window, "splitContainer1")).SplitterDistance));
				Control drive = Find(window, "CommuViewGroupBox");
				Assert.True(TheProgram.OnUi(() => drive.Enabled));
				TheProgram.OnUi(() => TheProgram.ClickOn(Find(window, "CommuViewCheckBox")));
				Assert.False(TheProgram.OnUi(() => drive.Enabled || ((CheckBox)Find(window, "CommuViewCheckBox")).Checked));
			}
			finally {
				TheProgram.OnUi(() => doc.GetFunction("CloseFunction").DoFunction());
			}
		}

		// The AZ emulated driver (AZ_D1.xml: position @40, JOG + @210, JOG - @211, stop @212, drive status @213,
		// return @214, ids @10/@11 for the system check on connect), a new AZ-D document's View > Test drive with its communication on; returns the window.
		Form OpenAzAndStart(IDocument doc)
		{
			TheProgram.Driver("--stop \"" + dir + "\"");
			string output = TheProgram.Driver("\"" + dir + "\" --log --set @10=0x201 --set @11=0x1 --position @40 --drive @210=2000 --drive @211=-2000 --stop @212 --moving @213 --drive @214=-4000");
			Assert.Contains("DRIVER_PID=", output);
			driverPid = output.Substring(output.IndexOf("DRIVER_PID=") + 11).Split('\n')[0].Trim();
			Assert.True(TheProgram.OnUi(() => doc.GetFunction("TestDriveViewFunction").DoFunction()));
			Form window = TheProgram.OnUi(() => TheProgram.Frame.MdiChildren.First(f => TheProgram.AllControls(f).Any(c => c.Name == "JogPlusButton")));
			CheckBox check = (CheckBox)Find(window, "CommuViewCheckBox");
			var boxes = new List<string>();
			TheProgram.Answering(box => { boxes.Add(TheProgram.MessageText(box)); TheProgram.Click(box, "OK"); }, () => { TheProgram.ClickOn(check); return true; });
			Assert.True(TheProgram.OnUi(() => check.Checked), string.Join(" | ", boxes));
			return window;
		}

		static int AzPosition(Form window)
		{
			Thread.Sleep(600);
			string text = TheProgram.OnUi(() => Find(window, "PositionValueTextBox").Text);
			int value;
			Assert.True(int.TryParse(text.Replace(" step", ""), out value), "position: " + text);
			return value;
		}

		// J47 on AZ (V2): View > Test drive; the check box goes online in mode TestDrive, turns remote mode on
		// (register 0x200) and polls the position, which JOG + moves while its button part animates. Unchecking
		// while the motor moves asks first (Yes: stop, animation stopped, then asks to end), then turns remote
		// mode off and goes offline.
		[Fact]
		public void AzTestDriveJogAnimatesAndThePreStopStopsTheMotorFirst()
		{
			IDocument doc = DocumentTests.NewDocument("AZ", "AZ-D");
			try {
				Form window = OpenAzAndStart(doc);
				CheckBox check = (CheckBox)Find(window, "CommuViewCheckBox");
				int start = AzPosition(window);
				IPartsAnimation jog = (IPartsAnimation)Find(window, "JogPlus");
				TheProgram.OnUi(() => TheProgram.ClickOn(Find(window, "JogPlusButton")));
				Assert.True(TheProgram.OnUi(() => jog.IsAnim));
				int moving = AzPosition(window);
				Assert.True(moving > start, start + " -> " + moving);

				var boxes = new List<string>();
				TheProgram.Answering(box => { boxes.Add(TheProgram.MessageText(box)); TheProgram.Click(box, "Yes"); }, () => { TheProgram.ClickOn(check); return true; });
				Assert.True(boxes.Count == 2 && boxes[0].Contains("moving") && boxes[1].Contains("End"), string.Join(" | ", boxes));
				Assert.False(TheProgram.OnUi(() => check.Checked || jog.IsAnim));
				Assert.False(((IOnlineModeManager)doc.GetProperty("OnlineModeManager")).IsOnline);
				string log = File.ReadAllText(Path.Combine(dir, ".driver.log"));
				Assert.True(log.Contains("81-00-00-02-01-00-00-00") && log.Contains("81-00-00-02-00-00-00-00"), "remote mode on and off");
				Assert.Contains("81-00-12-02-01-00-00-00", log);
			}
			finally {
				TheProgram.Answering(box => TheProgram.Click(box, "Yes", "OK"), () => doc.GetFunction("CloseFunction").DoFunction());
			}
		}

		// J47 remote driving on AZ: Return to origin asks first, then drives (register 0x214) while the driving
		// dialog is open; its Stop stops the motor.
		[Fact]
		public void AzReturnDriveRunsUntilTheDrivingDialogsStop()
		{
			IDocument doc = DocumentTests.NewDocument("AZ", "AZ-D");
			try {
				Form window = OpenAzAndStart(doc);
				int start = AzPosition(window), first = int.MinValue, moved = 0, ticks = 0;
				Control position = Find(window, "PositionValueTextBox");
				var answered = new List<string>();
				TheProgram.Answering(box => {
					if (box.GetType().Name != "DrivingDialog") {
						answered.Add(TheProgram.MessageText(box));
						TheProgram.Click(box, "Yes", "OK");
						return;
					}
					int now = int.Parse(position.Text.Replace(" step", ""));
					if (first == int.MinValue)
						first = now;
					moved = first - now;
					if (moved > 500 || ++ticks > 30)
						TheProgram.Click(box, "Stop");
				}, () => { TheProgram.ClickOn(Find(window, "ReturnDriveButton")); return true; });
				Assert.True(answered.Count == 1 && answered[0].Contains("origin") && moved > 500, moved + ": " + string.Join(" | ", answered));
				int stopped = AzPosition(window);
				Assert.True(stopped < start, start + " -> " + stopped);
				Assert.Equal(stopped, AzPosition(window));
				Assert.Contains("81-00-14-02-01-00-00-00", File.ReadAllText(Path.Combine(dir, ".driver.log")));
			}
			finally {
				TheProgram.Answering(box => TheProgram.Click(box, "Yes", "OK"), () => doc.GetFunction("CloseFunction").DoFunction());
			}
		}
	}
}
