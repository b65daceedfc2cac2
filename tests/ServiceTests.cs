using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using MEXE02CommonLib;
using Xunit;

namespace MEXE02.Tests
{
	// The document's Driver menu against the emulated driver on the program's COM1.
	[Collection("Program")]
	public class ServiceTests : IDisposable
	{
		readonly string dir = Environment.CurrentDirectory;

		public ServiceTests()
		{
			TheProgram.App.ToString();
		}

		// Starts the emulated driver with the ids of AR-D (V1 command 1:00) and AZ-D (V2 registers 10/11), AZ-D's
		// gear parameters in their range (at least 1) and the options a test adds.
		void Start(params string[] options)
		{
			string output = Run(new[] { "--log", "--set", "1:0=0x01010001", "--set", "@10=0x201", "--set", "@11=0x1",
				"--set", "@307=1", "--set", "@308=1", "--set", "@309=1" }.Concat(options).ToArray());
			Assert.Contains("DRIVER_PID=", output);
		}

		public void Dispose()
		{
			Run("--stop");
		}

		string Run(params string[] args)
		{
			string all = args.Length > 0 && args[0] == "--stop" ? "--stop \"" + dir + "\"" : "\"" + dir + "\" " + string.Join(" ", args);
			return TheProgram.Driver(all);
		}

		string DriverLog()
		{
			return File.ReadAllText(Path.Combine(dir, ".driver.log"));
		}

		// Runs a document function, answering Yes to questions and OK to the rest; returns the texts shown.
		static List<string> RunAnswering(IDocument doc, string function, Action<Form> dialog = null)
		{
			var texts = new List<string>();
			TheProgram.Answering(form => {
				if (form.GetType().Name == "ProgressDialog")
					return;
				if (form.GetType().Name.StartsWith("MessageBox")) {
					texts.Add(TheProgram.MessageText(form));
					TheProgram.Click(form, "Yes", "OK");
				}
				else if (dialog != null)
					dialog(form);
				else
					TheProgram.Click(form, "OK");
			}, () => doc.GetFunction(function).DoFunction());
			return texts;
		}

		// A click on a control, as the mouse gives it.
		static void ClickOn(Control control)
		{
			TheProgram.OnUi(() => TheProgram.ClickOn(control));
		}

		static void Close(IDocument doc)
		{
			TheProgram.Answering(form => TheProgram.Click(form, "No"), () => doc.GetFunction("CloseFunction").DoFunction());
		}

		// Driver > Reset alarm (command) asks, logs in, checks the system, writes the reset command once
		// and reports it; the driver's alarm is cleared.
		[Fact]
		public void OneTimeWriteCommandResetsTheDriversAlarm()
		{
			// AZ-D's alarm: code register 191, reset register 190
			Start("--alarm", "@191=0x30", "--alarm-reset", "@190");
			IDocument doc = DocumentTests.NewDocument("AZ", "AZ-D");
			try {
				List<string> texts = RunAnswering(doc, "OneTimeAlarmResetFunction");
				Assert.True(texts.Count == 2 && texts[0].Contains("Write the command") && texts[1].Contains("The command was written"),
					string.Join(" | ", texts));
				Assert.Contains("alarm 30 reset", DriverLog());
			}
			finally {
				Close(doc);
			}
		}

		// Fills the key text boxes of a key dialog and presses OK.
		static Action<Form> Keys(string access, string write = null)
		{
			return form => {
				foreach (Control c in TheProgram.AllControls(form))
					if (c.Name == "accessKeyTextBox" || c.Name == "textAccessKey")
						c.Text = access;
					else if (c.Name == "writeKeyTextBox")
						c.Text = write;
				TheProgram.Click(form, "OK");
			};
		}

		// Driver > Backup takes the keys, asks, and has the driver back up its stored data (the keys and
		// the backup command as NV writes while driving is prohibited).
		[Fact]
		public void BackupHasTheDriverKeepItsData()
		{
			// backup command 1A2, axis type 1B0
			Start("--backup", "@1A2", "--set", "@1B0=1");
			IDocument doc = DocumentTests.NewDocument("AZ", "AZ-D");
			try {
				List<string> texts = RunAnswering(doc, "BackupFunction", Keys("12", "34"));
				Assert.True(texts.Count == 2 && texts[0].Contains("Back up") && texts[1].Contains("was backed up"), string.Join(" | ", texts));
				Assert.Contains("backup ", DriverLog());
			}
			finally {
				Close(doc);
			}
		}

		// Driver > Backup of axes reads the axis type, takes the data selection (the current type's axes)
		// and backs up each axis.
		[Fact]
		public void BackupOfAxesBacksUpTheSelectedAxis()
		{
			// backup command 1A2, axis type 1B0
			Start("--backup", "@1A2", "--set", "@1B0=1");
			IDocument doc = DocumentTests.NewDocument("AZ", "AZ-D");
			try {
				List<string> texts = RunAnswering(doc, "BackupDialogFunction", Keys("12", "34"));
				Assert.True(texts.Count == 1 && texts[0].Contains("was backed up"), string.Join(" | ", texts));
				Assert.Contains("backup ", DriverLog());
			}
			finally {
				Close(doc);
			}
		}

		// Driver > Restore of axes puts the backup the driver holds back into its memory: an upload then
		// reads the backed-up value.
		[Fact]
		public void RestorePutsBackTheBackedUpValues()
		{
			// restore command 1A3, operating speed 303 (4321 in the backup the driver holds), axis type 1B0
			Start("--restore", "@1A3", "--set", "@303=12345", "--backup-value", "@303=4321", "--set", "@1B0=1");
			IDocument doc = DocumentTests.NewDocument("AZ", "AZ-D");
			try {
				List<string> texts = RunAnswering(doc, "RestoreDialogFunction", Keys("56"));
				Assert.True(texts.Count == 1 && texts[0].Contains("was restored"), string.Join(" | ", texts));
				Assert.True(RunAnswering(doc, "UploadFunction")[0].Contains("The data was read"));
				Assert.Equal(4321, TheProgram.OnUi(() => ((IEditDataManager)doc.GetProperty("ParamData")).GetValue(771)));
			}
			finally {
				Close(doc);
			}
		}

		// Driver > HMI cancel takes the access key, asks, and writes it to the driver's HMI cancel register.
		[Fact]
		public void HmiCancelWritesTheAccessKey()
		{
			Start();
			IDocument doc = DocumentTests.NewDocument("AZ", "AZ-D");
			try {
				List<string> texts = RunAnswering(doc, "HMICancelFunction", Keys("42"));
				Assert.True(texts.Count == 2 && texts[0].Contains("Release") && texts[1].Contains("lock was released"), string.Join(" | ", texts));
				// single write of register 0x1A7, value 42
				Assert.Contains("V2 0C-00-81-00-A7-01-2A-00-00-00", DriverLog());
			}
			finally {
				Close(doc);
			}
		}

		// The AR alarm history view's Reset button resets the driver's alarm (it moves into the history)
		// and Clear history clears the history and shows it read again.
		[Fact]
		public void AlarmHistoryViewResetsTheAlarmAndClearsTheHistory()
		{
			Start("--alarm", "40:00=0x30", "--alarm-history", "40:01-40:04", "--set", "40:01=0x20",
				"--alarm-reset", "40:11", "--alarm-history-clear", "40:10");
			IDocument doc = DocumentTests.NewDocument("AR", "AR-D");
			try {
				Assert.True(TheProgram.OnUi(() => doc.GetFunction("OnlineModeFunction").DoFunction()));
				Assert.True(TheProgram.OnUi(() => doc.GetFunction("AlarmHistoryViewFunction").DoFunction()));
				Form window = TheProgram.OnUi(() => TheProgram.Frame.MdiChildren.Last(f => TheProgram.AllControls(f).Any(c => c.Name == "AlarmGrid")));
				var grid = TheProgram.OnUi(() => TheProgram.AllControls(window).OfType<AxMSFlexGridLib.AxMSFlexGrid>().First(c => c.Name == "AlarmGrid"));
				Func<string, Button> button = name => TheProgram.OnUi(() => TheProgram.AllControls(window).OfType<Button>().First(c => c.Name == name));
				Func<string> rows = () => TheProgram.OnUi(() => string.Join("|", Enumerable.Range(1, 3).Select(r => grid.get_TextMatrix(r, 1))));

				ClickOn(button("ResetButton"));
				Assert.Contains("alarm 30 reset", DriverLog());
				ClickOn(button("ReadButton"));
				Assert.Equal("00|30|20", rows());

				ClickOn(button("ClearButton"));
				Assert.Contains("alarm history cleared", DriverLog());
				Assert.Equal("00|00|00", rows());
			}
			finally {
				TheProgram.OnUi(() => doc.GetFunction("OfflineModeFunction").DoFunction());
				Close(doc);
			}
		}

		// Driver > Reset alarm (AR) asks, goes online for the write of the reset command, goes offline and
		// reports it; the driver's alarm is cleared.
		[Fact]
		public void CommandWriteRequestResetsTheAlarm()
		{
			Start("--alarm", "40:00=0x30", "--alarm-reset", "40:11");
			IDocument doc = DocumentTests.NewDocument("AR", "AR-D");
			try {
				List<string> texts = RunAnswering(doc, "AlarmResetRequestFunction");
				Assert.True(texts.Count == 2 && texts[0].Contains("Write the command") && texts[1].Contains("The command was written"),
					string.Join(" | ", texts));
				Assert.Contains("alarm 30 reset", DriverLog());
				Assert.False(((IOnlineModeManager)doc.GetProperty("OnlineModeManager")).IsOnline);
			}
			finally {
				Close(doc);
			}
		}

		// The AR alarm history view's Reset position lost button writes the position-lost alarm reset.
		[Fact]
		public void AlarmHistoryViewResetsThePositionLostAlarm()
		{
			Start("--alarm", "40:00=0x62", "--alarm-reset", "40:14");
			IDocument doc = DocumentTests.NewDocument("AR", "AR-D");
			try {
				Assert.True(TheProgram.OnUi(() => doc.GetFunction("OnlineModeFunction").DoFunction()));
				Assert.True(TheProgram.OnUi(() => doc.GetFunction("AlarmHistoryViewFunction").DoFunction()));
				Form window = TheProgram.OnUi(() => TheProgram.Frame.MdiChildren.Last(f => TheProgram.AllControls(f).Any(c => c.Name == "AlarmGrid")));
				ClickOn(TheProgram.OnUi(() => TheProgram.AllControls(window).OfType<Button>().First(c => c.Name == "PosLostResetButton")));
				Assert.Contains("alarm 62 reset", DriverLog());
			}
			finally {
				TheProgram.OnUi(() => doc.GetFunction("OfflineModeFunction").DoFunction());
				Close(doc);
			}
		}

		// A key that is not all digits stops the backup before anything is sent: the failure names the rule.
		[Fact]
		public void BackupRefusesAKeyThatIsNotDigits()
		{
			Start("--backup", "@1A2");
			IDocument doc = DocumentTests.NewDocument("AZ", "AZ-D");
			try {
				List<string> texts = RunAnswering(doc, "BackupFunction", Keys("1a", "34"));
				Assert.True(texts.Count == 2 && texts[1].Contains("The backup failed") && texts[1].Contains("The key must be digits only"),
					string.Join(" | ", texts));
				Assert.DoesNotContain("backup ", DriverLog());
			}
			finally {
				Close(doc);
			}
		}

		// Runs a document function from its item in the document's menu; message boxes are answered Yes/OK
		// and their texts returned, other forms go to dialog.
		static List<string> FromMenu(IDocument doc, string function, Action<Form> dialog)
		{
			var texts = new List<string>();
			MenuItem item = ((ClientMenuManager)doc.GetProperty("ClientMenuManager")).GetMenuItem(function);
			TheProgram.Answering(form => {
				if (form.GetType().Name.StartsWith("MessageBox")) {
					texts.Add(TheProgram.MessageText(form));
					TheProgram.Click(form, "Yes", "OK");
				}
				else if (form.GetType().Name != "ProgressDialog")
					dialog(form);
			}, () => { item.PerformClick(); return true; });
			return texts;
		}

		// Raises a control's event as the user's input does.
		static void Raise(Control control, string method, EventArgs e)
		{
			control.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { e.GetType() }, null).Invoke(control, new object[] { e });
		}

		// Driver > Export unit information logs in, checks the system, reads the driver's ids, serial number
		// and firmware version and saves them as "name,value" lines of a CSV file; an upload before it (which
		// updates the serial of the driver's data) leaves the unit's serial number as it was.
		[Fact]
		public void UnitInformationExportSavesWhatItReads()
		{
			// serial number register 12, firmware version 13
			Start("--set", "@12=12345", "--set", "@13=0x0102");
			IDocument doc = DocumentTests.NewDocument("AZ", "AZ-D");
			string path = Path.Combine(Path.GetTempPath(), "unit-" + Guid.NewGuid().ToString("N") + ".csv");
			try {
				Assert.True(RunAnswering(doc, "UploadFunction")[0].Contains("The data was read"));
				List<string> texts = FromMenu(doc, "UnitInformationExportFunction", form => {
					TheProgram.AllControls(form).OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
					form.BeginInvoke((Action)(() => TheProgram.Click(form, "Save")));
				});
				Assert.True(texts.Count == 1 && texts[0].StartsWith("The unit information was saved."), string.Join(" | ", texts));
				Assert.Equal(new[] { "Product ID,00000201", "System ID,00000001", "Serial number,12345", "Firmware version,0102" },
					File.ReadAllLines(path));
			}
			finally {
				Close(doc);
				File.Delete(path);
			}
		}

		// Driver > Electronic damper information: Read shows the driver's damper settings, Paste takes hex
		// values into the selected Hex cells from the top of the selection, whichever way it was dragged (a
		// value out of range is refused and the cell keeps its value), a Hex cell is edited in place, Write
		// asks and writes them to the driver.
		[Fact]
		public void DamperInformationReadsPastesAndWritesBack()
		{
			// damper settings: registers 320-323
			Start("--set", "@320=100", "--set", "@321=0x1F4");
			IDocument doc = DocumentTests.NewDocument("AZ", "AZ-D");
			try {
				var seen = new List<string>();
				int step = 0;
				List<string> texts = FromMenu(doc, "DamperInformationFunction", form => {
					var grid = TheProgram.AllControls(form).OfType<AxMSFlexGridLib.AxMSFlexGrid>().First();
					Func<string, Button> button = name => TheProgram.AllControls(form).OfType<Button>().First(b => b.Name == name);
					// the cells of column col (the Hex column unless set) from row to rowSel selected, as a drag from the first to the second gives it
					int col = 2;
					Action<string, int, int> paste = (text, row, rowSel) => {
						Clipboard.SetText(text);
						grid.Col = grid.ColSel = col;
						grid.Row = row;
						grid.RowSel = rowSel;
						form.BeginInvoke((Action)(() => TheProgram.ClickOn(button("buttonPaste"))));
					};
					string cells = grid.get_TextMatrix(1, 1) + " " + grid.get_TextMatrix(1, 2) + " " + grid.get_TextMatrix(2, 2);
					switch (step++) {
					case 0: TheProgram.ClickOn(button("buttonRead")); return;
					case 1: seen.Add(cells); paste("12345", 1, 1); return;
					case 2: seen.Add(cells); paste("0010\r\n0020", 1, 1); return;
					case 3: seen.Add(cells); paste("0030\r\n0040", 3, 4); return;
					case 4:
						seen.Add(grid.get_TextMatrix(3, 2) + " " + grid.get_TextMatrix(4, 2));
						// a copied Value and Hex row pasted with the Value cell selected: the Hex cell takes the second column
						col = 1;
						paste("12\t0034\r\n", 3, 3);
						return;
					case 5:
						seen.Add(grid.get_TextMatrix(3, 1) + " " + grid.get_TextMatrix(3, 2));
						// a double click on the last Hex cell, a value typed and Enter
						grid.Row = grid.RowSel = 4;
						grid.Col = grid.ColSel = 2;
						Raise(grid, "OnDoubleClick", EventArgs.Empty);
						TextBox box = grid.Controls.OfType<TextBox>().First();
						box.Text = "3";
						Raise(box, "OnKeyDown", new KeyEventArgs(System.Windows.Forms.Keys.Enter));
						return;
					case 6:
						seen.Add(grid.get_TextMatrix(4, 1) + " " + grid.get_TextMatrix(4, 2));
						form.BeginInvoke((Action)(() => TheProgram.ClickOn(button("buttonWrite"))));
						return;
					default: TheProgram.Click(form, "Close"); return;
					}
				});
				Assert.Equal(new[] { "100 0064 01F4", "100 0064 01F4", "16 0010 0020", "0030 0040", "52 0034", "3 0003" }, seen);
				Assert.Equal(new[] { "A pasted value is not valid.", "Write the electronic damper information to the driver?",
					"The electronic damper information was written to the driver." }, texts.Select(t => t.Split('\n')[0]));
				// single writes (81) of 0x10 to 320, 0x20 to 321, 0x34 to 322 and 3 to 323
				Assert.Contains("81-00-20-03-10-00-00-00", DriverLog());
				Assert.Contains("81-00-21-03-20-00-00-00", DriverLog());
				Assert.Contains("81-00-22-03-34-00-00-00", DriverLog());
				Assert.Contains("81-00-23-03-03-00-00-00", DriverLog());
			}
			finally {
				Close(doc);
			}
		}
	}
}
