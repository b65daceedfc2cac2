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
	// Drive views of the shipped series against the emulated driver on the program's COM1,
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

		// The communication check box of the test drive turns remote mode on and polls the position, which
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

		// Return to origin asks first (No: nothing moves); Yes drives back while the driving dialog is open,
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

		// The driver stops answering while the driving dialog is open: the view's error stop reaches the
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

		// The communication view (TeachingView): its split is kept in the settings and comes back in the next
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
			MonitorTests.GoOnline(check);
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

		// On AZ (V2): View > Test drive; the check box goes online in mode TestDrive, turns remote mode on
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

		// Remote driving on AZ: Return to origin asks first, then drives (register 0x214) while the driving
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

		// Jog parameter (JogParamRegSetFunction): the jog speed entered is stored in the test drive's settings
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

		// Positioning drive: with View > Positioning online, Drive starts the positioning operation (0x41:03).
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

		// Position data on V2 (AZ View > Positioning), online: Set and download is refused while the driver is
		// not ready (state register 0x43 not 0); when ready it copies the targets into the No.'s row of the position
		// table, downloads the table, shows the No.'s position and reads the driver's values of the No. into the grid.
		[Fact]
		public void PositioningSetAndDownloadWritesTheRowAndReadsItBack()
		{
			string az = "\"" + dir + "\" --log --set @10=0x201 --set @11=0x1 --set @307=1 --set @308=1 --set @309=1";
			TheProgram.Driver("--stop \"" + dir + "\"");
			TheProgram.Driver(az + " --set @43=1");
			IDocument doc = DocumentTests.NewDocument("AZ", "AZ-D");
			try {
				Assert.True(TheProgram.OnUi(() => doc.GetFunction("OnlineModeFunction").DoFunction()));
				Assert.True(TheProgram.OnUi(() => doc.GetFunction("PositioningViewFunction").DoFunction()));
				Control view = TheProgram.OnUi(() => ((IViewManager)doc.GetProperty("PositioningView")).CreateView());
				Func<string, Control> find = name => TheProgram.OnUi(() => TheProgram.AllControls(view).First(c => c.Name == name));
				// The button is as wide as its part in the view's layout (160), so its text fits.
				Assert.Equal(160, TheProgram.OnUi(() => find("SetDownloadButton").Width));
				TheProgram.OnUi(() => {
					((NumericUpDown)find("NoValueNumericUpDown")).Value = 2;
					find("PositionInputTextBox").Text = "4321";
					find("SpeedInputTextBox").Text = "765";
				});
				var messages = new List<string>();
				Func<bool> setAndDownload = () => TheProgram.Answering(box => {
					if (box.GetType().Name != "ProgressDialog") {
						messages.Add(TheProgram.MessageText(box));
						TheProgram.Click(box, "OK", "No");
					}
				}, () => { TheProgram.ClickOn(find("SetDownloadButton")); return true; });
				IEditDataManager data = (IEditDataManager)doc.GetProperty("PosData");
				setAndDownload();
				Assert.Equal(0, data.GetValue(826));
				Assert.DoesNotContain("83-00-3A-03", File.ReadAllText(Path.Combine(dir, ".driver.log")));

				TheProgram.OnUi(() => doc.GetFunction("OfflineModeFunction").DoFunction());
				TheProgram.Driver("--stop \"" + dir + "\"");
				TheProgram.Driver(az);
				Assert.True(TheProgram.OnUi(() => doc.GetFunction("OnlineModeFunction").DoFunction()));
				setAndDownload();
				Assert.True(messages.Count == 1 && messages[0].Contains("The data was written to the driver"), string.Join(" | ", messages));
				Assert.Equal(new[] { 4321, 765 }, new[] { data.GetValue(826), data.GetValue(827) });
				Assert.Contains("-3A-03-E1-10-00-00-3B-03-FD-02-00-00-", File.ReadAllText(Path.Combine(dir, ".driver.log")));
				Assert.Equal("4321", TheProgram.OnUi(() => find("PositionInputTextBox").Text));
				object grid = find("ReadGrid");
				Func<int, int, string> cell = (r, c) => TheProgram.OnUi(() => (string)grid.GetType().GetMethod("get_TextMatrix").Invoke(grid, new object[] { r, c }));
				Assert.Equal("4321 765", cell(0, 0) + " " + cell(1, 0));
				TheProgram.OnUi(() => doc.GetFunction("OfflineModeFunction").DoFunction());
			}
			finally {
				TheProgram.Answering(box => TheProgram.Click(box, "No"), () => doc.GetFunction("CloseFunction").DoFunction());
			}
		}
	}
}
