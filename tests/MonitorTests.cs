using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using MEXE02CommonLib;
using Xunit;

namespace MEXE02.Tests
{
	// Monitor views of the shipped series, polled from the emulated driver on the program's COM1.
	[Collection("Program")]
	public class MonitorTests : IDisposable
	{
		readonly string dir = Environment.CurrentDirectory;

		public MonitorTests()
		{
			TheProgram.App.ToString();
			// I/O words of AR_D1.xml: inputs 31:00, outputs 31:01 (a walking bit each); AZ_D1.xml's ids,
			// status monitor registers @40-@42, state @43 (operating), lamp bits @44 (green), alarm @45 (overload).
			string output = TheProgram.Driver("\"" + dir + "\" --io 31:00-31:01 --set @10=0x201 --set @11=0x1 --monitor @40-@42 --set @43=1 --set @44=2 --set @45=0x30" +
				// AR_D1.xml's alarm words: present 40:00, history 40:01-40:04 (newest first).
				" --alarm 40:00=0x30 --alarm-history 40:01-40:04 --set 40:01=0x20 --set 40:02=0x41" +
				// its information words: present 48:00 (warning bits 0 and 2), history 48:01-48:02.
				" --set 48:00=0x5 --set 48:01=0x11 --set 48:02=0x2" +
				// its communication-error words: history 46:01-46:02.
				" --set 46:01=0x85 --set 46:02=0x84" +
				// AR_D1.xml's I/O test mode 32:00 (test outputs 32:01 take writes only while it is on); AZ_D1.xml's I/O words @60-@61.
				" --io-test 32:00=32:01 --io @60-@61" +
				// the test outputs as the driver holds them (output 1 on): NX_D1.xml's I/O test reads them back when it starts.
				" --set 32:01=0x2" +
				// AR_D1.xml's status monitor: speed 34:00 (changing) with 1 decimal place (34:10).
				" --monitor 34:00 --set 34:10=1" +
				// AZ_D1.xml's axis type (one axis).
				" --set @1B0=1");
			Assert.Contains("DRIVER_PID=", output);
		}

		public void Dispose()
		{
			TheProgram.Driver("--stop \"" + dir + "\"");
		}

		// The lamps lit now, as "inputLabel3" etc.
		static string Lit(Form window, string prefix = "")
		{
			Color on = ColorManager.GetInstance().GetProperty("SignalOn");
			return TheProgram.OnUi(() => string.Join(",", TheProgram.AllControls(window).OfType<Label>()
				.Where(l => l.Name.StartsWith(prefix) && l.Name.Contains("putLabel") && l.BackColor == on).Select(l => l.Name)));
		}

		// View > I/O monitor shows the communication view; its check box goes online and polls the I/O words,
		// the lamps follow the driver's bits; unchecking stops the polling and goes offline.
		[Theory]
		[InlineData("AR", "AR-D")]
		[InlineData("AZ", "AZ-D")]
		public void IoMonitorFollowsTheDriverBits(string series, string system)
		{
			IDocument doc = DocumentTests.NewDocument(series, system);
			try {
				Assert.True(TheProgram.OnUi(() => doc.GetFunction("IoMonitorViewFunction").DoFunction()));
				ClientWindowManager clientWin = (ClientWindowManager)doc.GetProperty("ClientWindowManager");
				Assert.Equal("IoMonitorView", TheProgram.OnUi(() => clientWin.ActiveViewManagerName));
				Form window = TheProgram.OnUi(() => TheProgram.Frame.MdiChildren.First(f => TheProgram.AllControls(f).Any(c => c.Name == "CommuViewCheckBox" )));
				CheckBox check = TheProgram.OnUi(() => TheProgram.AllControls(window).OfType<CheckBox>().First(c => c.Name == "CommuViewCheckBox"));

				GoOnline(check);
				Assert.True(((IOnlineModeManager)doc.GetProperty("OnlineModeManager")).IsOnline);
				var seen = new HashSet<string>();
				for (int i = 0; i < 40 && seen.Count < 3; i++) {
					Thread.Sleep(100);
					string lit = Lit(window);
					if (lit.Contains("input") && lit.Contains("output"))
						seen.Add(lit);
				}
				Assert.True(seen.Count >= 2, "lamps seen: " + string.Join(" | ", seen));

				TheProgram.OnUi(() => TheProgram.ClickOn(check));
				Assert.False(TheProgram.OnUi(() => check.Checked));
				Assert.False(((IOnlineModeManager)doc.GetProperty("OnlineModeManager")).IsOnline);
			}
			finally {
				TheProgram.OnUi(() => doc.GetFunction("CloseFunction").DoFunction());
			}
			// No error box is left behind (a view fault shows one from the UI thread).
			Thread.Sleep(1000);
			string open = TheProgram.OnUi(() => string.Join(" | ", Application.OpenForms.Cast<Form>().Where(f => f.Modal).Select(f => f.Text + ":" + f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(f))));
			Assert.True(open == "", open);
		}

		// The monitor view's communication check box (online, then the child views poll) and the view's window.
		internal static CheckBox CommuCheckBox(IDocument doc, string viewFunction, out Form window)
		{
			Assert.True(TheProgram.OnUi(() => doc.GetFunction(viewFunction).DoFunction()));
			Form w = TheProgram.OnUi(() => TheProgram.Frame.MdiChildren.Last(f => TheProgram.AllControls(f).Any(c => c.Name == "CommuViewCheckBox")));
			window = w;
			return TheProgram.OnUi(() => TheProgram.AllControls(w).OfType<CheckBox>().First(c => c.Name == "CommuViewCheckBox"));
		}

		// Checks the view's communication box (every box that opens is answered OK and named if it fails); the boxes' texts.
		internal static List<string> GoOnline(CheckBox check)
		{
			var boxes = new List<string>();
			TheProgram.Answering(box => { boxes.Add(TheProgram.MessageText(box)); TheProgram.Click(box, "OK"); }, () => { TheProgram.ClickOn(check); return true; }, boxes);
			Assert.True(TheProgram.OnUi(() => check.Checked), string.Join(" | ", boxes));
			return boxes;
		}

		// View > Status monitor (AZ, V2) shows the monitor parts; checking the box polls the driver's
		// monitor registers and the values follow them; unchecking stops and goes offline.
		[Fact]
		public void StatusMonitorFollowsTheDriverValues()
		{
			IDocument doc = DocumentTests.NewDocument("AZ", "AZ-D");
			try {
				Form window;
				CheckBox check = CommuCheckBox(doc, "StatusMonitorViewFunction", out window);
TextBox speed = TheProgram.OnUi(() => TheProgram.AllControls(window).OfType<TextBox>().First(c => c.Name == "SpeedValueTextBox"));
				Assert.Equal("Command speed", TheProgram.OnUi(() => TheProgram.AllControls(window).First(c => c.Name == "SpeedNameLabel").Text));

				GoOnline(check);
				var seen = new HashSet<string>();
				for (int i = 0; i < 40 && seen.Count < 3; i++) {
					Thread.Sleep(100);
					string text = TheProgram.OnUi(() => speed.Text);
					if (text.EndsWith(" Hz"))
						seen.Add(text);
				}
				Assert.True(seen.Count >= 2, "values seen: " + string.Join(" | ", seen));

				TheProgram.OnUi(() => TheProgram.ClickOn(check));
				Assert.False(TheProgram.OnUi(() => check.Checked));
				Assert.False(((IOnlineModeManager)doc.GetProperty("OnlineModeManager")).IsOnline);
			}
			finally {
				TheProgram.OnUi(() => doc.GetFunction("CloseFunction").DoFunction());
			}
		}

		// View > Alarm history (AR) after going online: Read fills the grid with the driver's present
		// alarm and history and their messages; Details... shows the history with the chosen alarm's cause
		// and countermeasures.
		[Fact]
		public void AlarmHistoryShowsTheDriverAlarmsAndTheirDetails()
		{
			IDocument doc = DocumentTests.NewDocument("AR", "AR-D");
			try {
				Assert.True(TheProgram.OnUi(() => doc.GetFunction("OnlineModeFunction").DoFunction()));
				Assert.True(TheProgram.OnUi(() => doc.GetFunction("AlarmHistoryViewFunction").DoFunction()));
				Form window = TheProgram.OnUi(() => TheProgram.Frame.MdiChildren.Last(f => TheProgram.AllControls(f).Any(c => c.Name == "AlarmGrid")));
				var grid = TheProgram.OnUi(() => TheProgram.AllControls(window).OfType<AxMSFlexGridLib.AxMSFlexGrid>().First(c => c.Name == "AlarmGrid"));
				Button read = TheProgram.OnUi(() => TheProgram.AllControls(window).OfType<Button>().First(c => c.Name == "ReadButton"));
				Assert.Equal("Read", TheProgram.OnUi(() => read.Text));
				TheProgram.OnUi(() => TheProgram.ClickOn(read));
				string rows = TheProgram.OnUi(() => string.Join("|", Enumerable.Range(1, 3).Select(r => grid.get_TextMatrix(r, 1) + " " + grid.get_TextMatrix(r, 2))));
				Assert.Equal("30 Overload|20 Overcurrent|41 EEPROM error", rows);
				// The message column is as wide as the grid leaves it, so each message fits.
				int widest = TheProgram.OnUi(() => Enumerable.Range(1, 3).Max(r => ConvertUtil.ConvertToTwip(grid, TextRenderer.MeasureText(grid.get_TextMatrix(r, 2), grid.Font).Width)));
				Assert.True(TheProgram.OnUi(() => grid.get_ColWidth(2)) >= widest);

				// The details dialog: the history, and the cause and countermeasures of the second row chosen.
				Button details = TheProgram.OnUi(() => TheProgram.AllControls(window).OfType<Button>().First(c => c.Name == "DetailsButton"));
				string seen = null;
				int ticks = 0;
				TheProgram.Answering(dialog => {
					var history = TheProgram.AllControls(dialog).OfType<AxMSFlexGridLib.AxMSFlexGrid>().First();
					if (history.get_TextMatrix(2, 2) == "" && ++ticks < 10)
						return;
					history.Row = 2;
					seen = history.get_TextMatrix(1, 2) + "|" + TheProgram.AllControls(dialog).First(c => c.Name == "textCause").Text
						+ "|" + TheProgram.AllControls(dialog).First(c => c.Name == "textMeasures").Text;
					dialog.Close();
				}, () => { TheProgram.ClickOn(details); return true; });
				Assert.Equal("Overcurrent|The stored parameters are damaged.|Initialize the parameters and write them again.", seen);
			}
			finally {
				TheProgram.OnUi(() => doc.GetFunction("OfflineModeFunction").DoFunction());
				TheProgram.OnUi(() => doc.GetFunction("CloseFunction").DoFunction());
			}
		}

		// File > Export alarm history (AR): after Read in the alarm history view, the export writes the
		// view's grid as CSV, one row per alarm with its code and message.
		[Fact]
		public void AlarmHistoryExportWritesTheRowsAsCsv()
		{
			IDocument doc = DocumentTests.NewDocument("AR", "AR-D");
			string path = Path.Combine(Path.GetTempPath(), "alarm-history-" + Guid.NewGuid().ToString("N") + ".csv");
			try {
				Assert.True(TheProgram.OnUi(() => doc.GetFunction("OnlineModeFunction").DoFunction()));
				Assert.True(TheProgram.OnUi(() => doc.GetFunction("AlarmHistoryViewFunction").DoFunction()));
				Form window = TheProgram.OnUi(() => TheProgram.Frame.MdiChildren.Last(f => TheProgram.AllControls(f).Any(c => c.Name == "AlarmGrid")));
				TheProgram.OnUi(() => TheProgram.ClickOn(TheProgram.AllControls(window).OfType<Button>().First(c => c.Name == "ReadButton")));
				Assert.True(TheProgram.Answering(form => {
					TheProgram.AllControls(form).OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
					form.BeginInvoke((Action)(() => TheProgram.Click(form, "Save")));
				}, () => doc.GetFunction("HistoryExportFunction").DoFunction()));
				string[] lines = File.ReadAllLines(path);
				Assert.Equal(new[] { "Present,30,Overload", "1,20,Overcurrent", "2,41,EEPROM error" }, lines.Skip(1).Take(3));
			}
			finally {
				TheProgram.OnUi(() => doc.GetFunction("OfflineModeFunction").DoFunction());
				TheProgram.OnUi(() => doc.GetFunction("CloseFunction").DoFunction());
				File.Delete(path);
			}
		}

		// File > Export monitor information (AZ): the dialog lists the status monitor (checked); with
		// "read the driver first" it logs in and checks the system, shows the monitor and saves its image
		// as <folder>\<time stamp>\StatusMonitorChildView.bmp.
		[Fact]
		public void MonitorInformationExportSavesTheChosenViewsAsBitmaps()
		{
			IDocument doc = DocumentTests.NewDocument("AZ", "AZ-D");
			string folder = Path.Combine(Path.GetTempPath(), "monitor-export-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			try {
				var forms = new List<string>();
				TheProgram.Answering(form => {
					if (form.Name != "MonitorInformationExportDialog") {
						forms.Add(form.Text);
						TheProgram.Click(form, "OK");
						return;
					}
					ListView list = TheProgram.AllControls(form).OfType<ListView>().First();
					forms.Add(string.Join(",", list.CheckedItems.Cast<ListViewItem>().Select(i => i.Text)));
					TheProgram.AllControls(form).OfType<CheckBox>().First().Checked = true;
					TheProgram.AllControls(form).First(c => c.Name == "textBoxLinkPath").Text = folder;
					TheProgram.Click(form, "OK");
				}, () => doc.GetFunction("MonitorInformationExportFunction").DoFunction(), forms);
				Assert.Contains("Status monitor", forms);
				string[] files = Directory.GetFiles(folder, "*.bmp", SearchOption.AllDirectories);
				Assert.True(files.Length == 1, string.Join(" | ", forms));
				Assert.Equal("StatusMonitorChildView.bmp", Path.GetFileName(files[0]));
				// The monitor's values were read from the driver first (CmdReadMultiLogic4), never polled here.
				object data = doc.GetProperty("StatusMonitorData");
				Assert.NotEqual(0, (int)data.GetType().GetMethod("GetValue", new[] { typeof(string) }).Invoke(data, new object[] { "MonPosition" }));
				using (var image = new Bitmap(files[0])) {
					Assert.True(image.Width > 100 && image.Height > 50);
					// it pictures the monitor's labels and values, not the view's background alone
					Assert.True(Enumerable.Range(0, image.Width * image.Height).Select(i => image.GetPixel(i % image.Width, i / image.Width)).Distinct().Count() > 2);
				}
				Assert.False(((IOnlineModeManager)doc.GetProperty("OnlineModeManager")).IsOnline);
			}
			finally {
				TheProgram.OnUi(() => doc.GetFunction("CloseFunction").DoFunction());
				Directory.Delete(folder, true);
			}
		}

		// The AZ status monitor also shows the driver's state as text and its lamp in the colour of
		// the lamp's red/green/blue bits, while polling.
		[Fact]
		public void StatusMonitorShowsTheStateTextAndTheLampColour()
		{
			IDocument doc = DocumentTests.NewDocument("AZ", "AZ-D");
			try {
				Form window;
				CheckBox check = CommuCheckBox(doc, "StatusMonitorViewFunction", out window);
				Control state = TheProgram.OnUi(() => TheProgram.AllControls(window).First(c => c.Name == "StateValueTextBox"));
				Control lamp = TheProgram.OnUi(() => TheProgram.AllControls(window).First(c => c.Name == "LampNameLabel"));
				Assert.Equal("Lamp", TheProgram.OnUi(() => lamp.Text));
				GoOnline(check);
				for (int i = 0; i < 30 && TheProgram.OnUi(() => state.Text) != "Operating"; i++)
					Thread.Sleep(100);
				Assert.Equal("Operating", TheProgram.OnUi(() => state.Text));
				Color colour = TheProgram.OnUi(() => lamp.BackColor);
				Assert.True(colour.G == 255 && colour.R == 0 && colour.B == 0, colour.ToString());
				TheProgram.OnUi(() => TheProgram.ClickOn(check));
				Assert.False(TheProgram.OnUi(() => check.Checked));
			}
			finally {
				TheProgram.OnUi(() => doc.GetFunction("CloseFunction").DoFunction());
			}
		}

		// View > RS-485 status (AZ): polling shows the connected driver's model, from its product id, and
		// its present alarm with the message of that model's alarm codes.
		[Fact]
		public void Rs485StatusShowsTheModelAndItsAlarm()
		{
			IDocument doc = DocumentTests.NewDocument("AZ", "AZ-D");
			try {
				Form window;
				CheckBox check = CommuCheckBox(doc, "Rs485StatusViewFunction", out window);
				Control model = TheProgram.OnUi(() => TheProgram.AllControls(window).First(c => c.Name == "ModelValueTextBox"));
				Control alarm = TheProgram.OnUi(() => TheProgram.AllControls(window).First(c => c.Name == "AlarmValueTextBox"));
				GoOnline(check);
				for (int i = 0; i < 30 && TheProgram.OnUi(() => alarm.Text) != "30:Overload"; i++)
					Thread.Sleep(100);
				Assert.Equal("30:Overload", TheProgram.OnUi(() => alarm.Text));
				Assert.Equal("AZD-AD", TheProgram.OnUi(() => model.Text));
				TheProgram.OnUi(() => TheProgram.ClickOn(check));
				Assert.False(TheProgram.OnUi(() => check.Checked));
			}
			finally {
				TheProgram.OnUi(() => doc.GetFunction("CloseFunction").DoFunction());
			}
		}

		// View > Information (AR): checking the box polls the present information word, whose warning bits
		// light their lamps, and reads the information history into the grid, each word with its message.
		[Fact]
		public void InformationViewShowsTheWarningsAndTheirHistory()
		{
			IDocument doc = DocumentTests.NewDocument("AR", "AR-D");
			try {
				Form window;
				CheckBox check = CommuCheckBox(doc, "InformationViewFunction", out window);
				var grid = TheProgram.OnUi(() => TheProgram.AllControls(window).OfType<AxMSFlexGridLib.AxMSFlexGrid>().First(c => c.Name == "InfoGrid"));
				GoOnline(check);
				Assert.Equal("00000011|00000002|00000000", TheProgram.OnUi(() => string.Join("|", Enumerable.Range(1, 3).Select(r => grid.get_TextMatrix(r, 1)))));
				// Each word's message beside it: 0x2 is the overload warning alone; 0x11 and 0 are no one warning.
				Assert.Equal("|Overload warning|", TheProgram.OnUi(() => string.Join("|", Enumerable.Range(1, 3).Select(r => grid.get_TextMatrix(r, 2)))));
				Color on = ColorManager.GetInstance().GetProperty("SignalOn");
				string lit = "";
				for (int i = 0; i < 20 && lit == ""; i++) {
					Thread.Sleep(100);
					lit = TheProgram.OnUi(() => string.Join(",", TheProgram.AllControls(window).OfType<Label>().Where(l => l.BackColor == on).Select(l => l.Name)));
				}
				Assert.Equal("OverheatNameLabel,OvervoltageNameLabel", lit);
				TheProgram.OnUi(() => TheProgram.ClickOn(check));
				Assert.False(TheProgram.OnUi(() => check.Checked));
			}
			finally {
				TheProgram.OnUi(() => doc.GetFunction("CloseFunction").DoFunction());
			}
		}

		// View > Communication errors (AR): checking the box reads the driver's communication-error
		// history once into the grid, each code with its message.
		[Fact]
		public void CommuErrorHistoryShowsTheDriverErrors()
		{
			IDocument doc = DocumentTests.NewDocument("AR", "AR-D");
			try {
				Form window;
				CheckBox check = CommuCheckBox(doc, "CommuErrorViewFunction", out window);
				var grid = TheProgram.OnUi(() => TheProgram.AllControls(window).OfType<AxMSFlexGridLib.AxMSFlexGrid>().First(c => c.Name == "CommuErrorGrid"));
				GoOnline(check);
				Assert.Equal("85 RS-485 communication timeout|84 RS-485 communication error|00 No error",
					TheProgram.OnUi(() => string.Join("|", Enumerable.Range(1, 3).Select(r => grid.get_TextMatrix(r, 1) + " " + grid.get_TextMatrix(r, 2)))));
				TheProgram.OnUi(() => TheProgram.ClickOn(check));
				Assert.False(TheProgram.OnUi(() => check.Checked));
			}
			finally {
				TheProgram.OnUi(() => doc.GetFunction("CloseFunction").DoFunction());
			}
		}

		// View > I/O test (AR): checking the box puts the driver in I/O test mode and polls the I/O (no output lit
		// yet); a click on output lamp 1 writes that bit, which the driver takes only in test mode, and the lamp shows
		// its answer; unchecking ends the test (test mode off) and goes offline.
		[Fact]
		public void IoTestWritesAnOutputAndStopEndsTheTest()
		{
			IDocument doc = DocumentTests.NewDocument("AR", "AR-D");
			try {
				Form window;
				CheckBox check = CommuCheckBox(doc, "IoTestViewFunction", out window);
				Label output1 = TheProgram.OnUi(() => TheProgram.AllControls(window).OfType<Label>().First(c => c.Name == "outputLabel1"));
				var boxes = GoOnline(check);
				Thread.Sleep(500);
				Func<string> outputs = () => Lit(window, "output");
				Assert.Equal("", outputs());
				TheProgram.OnUi(() => TheProgram.ClickOn(output1));
				Assert.Equal("outputLabel1", outputs());
				TheProgram.OnUi(() => TheProgram.ClickOn(check));
				Assert.False(TheProgram.OnUi(() => check.Checked));
				Assert.False(((IOnlineModeManager)doc.GetProperty("OnlineModeManager")).IsOnline);
				Assert.Empty(boxes);
			}
			finally {
				TheProgram.OnUi(() => doc.GetFunction("CloseFunction").DoFunction());
			}
		}

		// IoTestLogic (NX): the I/O test's start puts the driver in I/O test mode, reads the driver's test outputs
		// (32:01) and writes them back as the test outputs' data before polling, so the output lamp the driver holds on
		// shows lit at once; a click on output lamp 3 switches it on in the driver too.
		[Fact]
		public void IoTestStartShowsTheDriversTestOutputs()
		{
			IDocument doc = DocumentTests.NewDocument("NX", "NX-D");
			try {
				Form window;
				CheckBox check = CommuCheckBox(doc, "IoTestViewFunction", out window);
				Label output3 = TheProgram.OnUi(() => TheProgram.AllControls(window).OfType<Label>().First(c => c.Name == "outputLabel3"));
				GoOnline(check);
				Assert.Equal("outputLabel1", Lit(window, "output"));
				TheProgram.OnUi(() => TheProgram.ClickOn(output3));
				Assert.Equal("outputLabel1,outputLabel3", Lit(window, "output"));
				TheProgram.OnUi(() => TheProgram.ClickOn(check));
				Assert.False(TheProgram.OnUi(() => check.Checked));
			}
			finally {
				TheProgram.OnUi(() => doc.GetFunction("CloseFunction").DoFunction());
			}
		}

		// DecimalMonitorStartFunction (AR): View > Status monitor reads the speed's decimal places from the
		// driver when it starts, then polls; the speed shows with one decimal place as the driver's value changes.
		[Fact]
		public void StatusMonitorShowsTheSpeedWithTheDriversDecimalPlaces()
		{
			IDocument doc = DocumentTests.NewDocument("AR", "AR-D");
			try {
				Form window;
				CheckBox check = CommuCheckBox(doc, "StatusMonitorViewFunction", out window);
				TextBox speed = TheProgram.OnUi(() => TheProgram.AllControls(window).OfType<TextBox>().First(c => c.Name == "SpeedValueTextBox"));
				GoOnline(check);
				var seen = new HashSet<string>();
				for (int i = 0; i < 40 && seen.Count < 3; i++) {
					Thread.Sleep(100);
					seen.Add(TheProgram.OnUi(() => speed.Text));
				}
				Assert.True(seen.Count(t => System.Text.RegularExpressions.Regex.IsMatch(t, @"^-?\d+\.\d r/min$")) >= 2, "values seen: " + string.Join(" | ", seen));
				TheProgram.OnUi(() => TheProgram.ClickOn(check));
				Assert.False(TheProgram.OnUi(() => check.Checked));
			}
			finally {
				TheProgram.OnUi(() => doc.GetFunction("CloseFunction").DoFunction());
			}
		}

		// RegexMonitorViewDataManager (AZ): View > Position monitor polls the position and speed into the cells
		// of its grid part (gridmon3, in the mechanism-spec unit); the values follow the driver's.
		[Fact]
		public void PositionMonitorGridFollowsTheDriverValues()
		{
			IDocument doc = DocumentTests.NewDocument("AZ", "AZ-D");
			try {
				Form window;
				CheckBox check = CommuCheckBox(doc, "PosMonitorViewFunction", out window);
				var grid = TheProgram.OnUi(() => TheProgram.AllControls(window).OfType<AxMSFlexGridLib.AxMSFlexGrid>().First(c => c.Name == "PosMonitorGrid"));
				GoOnline(check);
				var seen = new HashSet<string>();
				for (int i = 0; i < 40 && seen.Count < 3; i++) {
					Thread.Sleep(100);
					seen.Add(TheProgram.OnUi(() => grid.get_TextMatrix(0, 0) + "|" + grid.get_TextMatrix(1, 0)));
				}
				Assert.True(seen.Count(t => System.Text.RegularExpressions.Regex.IsMatch(t, @"^-?\d+\|-?\d+$")) >= 2, "values seen: " + string.Join(" ; ", seen));
				TheProgram.OnUi(() => TheProgram.ClickOn(check));
				Assert.False(TheProgram.OnUi(() => check.Checked));
			}
			finally {
				TheProgram.OnUi(() => doc.GetFunction("CloseFunction").DoFunction());
			}
		}
	}
}
