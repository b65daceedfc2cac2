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
	// The shipped series against the emulated driver on the program's COM1.
	[Collection("Program")]
	public class LinkTests : IDisposable
	{
		readonly string dir = Environment.CurrentDirectory;
		int driverPid;

		public LinkTests()
		{
			TheProgram.App.ToString();
			Start();
		}

		// The product/system ids of the shipped systems (AR-D: V1 command 1:00; AZ-D: V2 registers 10/11), a
		// parameter value (gid 771, operating speed) for uploads, AZ-D's gear parameters in their range (at
		// least 1), AR-D's NV store command, and the options a test adds. One driver, on ID 0 of the AR link.
		void Start(params string[] more)
		{
			string output = Run(new[] { "--log", "--axes", "0", "--set", "1:0=0x01010001", "--set", "3:3=12345", "--nvsave", "1:21",
				"--set", "@10=0x201", "--set", "@11=0x1", "--set", "@303=12345",
				"--set", "@307=1", "--set", "@308=1", "--set", "@309=1" }.Concat(more).ToArray());
			foreach (string line in output.Split('\n'))
				if (line.StartsWith("DRIVER_PID="))
					driverPid = int.Parse(line.Substring(11));
			Assert.True(driverPid > 0, output);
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

		// Answers the dialogs of a transfer: OK in the range dialog and in message boxes, No where there is
		// no OK (keeping the texts of the boxes); the progress dialog closes by itself (one that stays 30 s
		// has hung: it is closed, so that the test fails instead of waiting for ever).
		static Action<Form> Transfer(List<string> messages)
		{
			int waits = 0;
			return form => {
				string type = form.GetType().Name;
				if (type == "DataRangeSelectDialog")
					TheProgram.Click(form, "OK");
				else if (type != "ProgressDialog") {
					messages.Add(TheProgram.MessageText(form));
					TheProgram.Click(form, "OK", "No");
				}
				else if (++waits == 100)
					form.Close();
			};
		}

		// The texts of the document's parameter grid, or of the grid view manager named (its view as it is drawn).
		static List<string> GridTexts(IDocument doc, string gridView = null)
		{
			return TheProgram.OnUi(() => {
				var texts = new List<string>();
				var clientWin = (ClientWindowManager)doc.GetProperty("ClientWindowManager");
				object grid = gridView == null ? null : doc.GetProperty(gridView);
				Control window = grid != null ? (Control)grid.GetType().GetField("view", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(grid)
					: ((Control)clientWin.GetActiveEditMenuView()).FindForm();
				foreach (Control c in TheProgram.AllControls(window)) {
					MethodInfo cell = c.GetType().GetMethod("get_TextMatrix");
					if (cell == null)
						continue;
					int rows = (int)c.GetType().GetProperty("Rows").GetValue(c), cols = (int)c.GetType().GetProperty("Cols").GetValue(c);
					for (int r = 0; r < rows; r++)
						for (int k = 0; k < cols; k++)
							texts.Add((string)cell.Invoke(c, new object[] { r, k }));
				}
				return texts;
			});
		}

		// Closes the document without saving what a transfer changed.
		static void Close(IDocument doc)
		{
			TheProgram.Answering(form => TheProgram.Click(form, "No"), () => doc.GetFunction("CloseFunction").DoFunction());
		}

		static IOnlineModeManager Online(IDocument doc)
		{
			return (IOnlineModeManager)doc.GetProperty("OnlineModeManager");
		}

		// Communication > Online logs in and keeps the link; Offline logs out; with the driver not
		// answering, going online fails with the read timeout under the online-request message.
		[Theory]
		[InlineData("AR", "AR-D")]
		[InlineData("AZ", "AZ-D")]
		public void OnlineAndOfflineAndTheErrorWithNoDriver(string series, string system)
		{
			IDocument doc = DocumentTests.NewDocument(series, system);
			try {
				Assert.True(TheProgram.OnUi(() => doc.GetFunction("OnlineModeFunction").DoFunction()));
				Assert.True(Online(doc).IsOnline);
				Assert.True(TheProgram.OnUi(() => doc.GetFunction("OfflineModeFunction").DoFunction()));
				Assert.False(Online(doc).IsOnline);

				Process.Start("kill", "-STOP " + driverPid).WaitForExit();
				var texts = new List<string>();
				bool online = TheProgram.Answering(box => { texts.Add(TheProgram.MessageText(box)); TheProgram.Click(box, "OK"); },
					() => doc.GetFunction("OnlineModeFunction").DoFunction());
				Process.Start("kill", "-CONT " + driverPid).WaitForExit();
				Assert.False(online);
				Assert.False(Online(doc).IsOnline);
				Assert.Single(texts);
				// ERR_ONLINEQUEST, detail COMMUNI_READTIMEOUT
				Assert.True(texts[0].Contains("The link to the driver could not be started") && texts[0].Contains("11AF"), texts[0]);
			}
			finally {
				Close(doc);
			}
		}

		// Communication > Upload reads the driver's parameters into the open document's grid.
		[Theory]
		[InlineData("AR", "AR-D")]
		[InlineData("AZ", "AZ-D")]
		public void UploadShowsTheDriversValueInTheGrid(string series, string system)
		{
			IDocument doc = DocumentTests.NewDocument(series, system);
			try {
				Assert.DoesNotContain("12345", GridTexts(doc));
				var messages = new List<string>();
				Assert.True(TheProgram.Answering(Transfer(messages), () => doc.GetFunction("UploadFunction").DoFunction()));
				Assert.True(messages.Count == 1 && messages[0].Contains("The data was read from the driver"), string.Join(" | ", messages));
				Assert.Contains("12345", GridTexts(doc));
			}
			finally {
				Close(doc);
			}
		}

		// A value edited in the document goes to the driver's memory by Communication > Download (the
		// write of gid 771 and the NV store after it; AZ: one multi-write, then register NvWrite).
		[Theory]
		[InlineData("AR", "AR-D", "V1 20-83-03-E1-10-00-00", "V1 20-01-21-")]
		[InlineData("AZ", "AZ-D", "-03-03-E1-10-00-00-", "V2 0C-00-81-00-00-01-")]
		public void DownloadWritesTheDocumentsValueToTheDriver(string series, string system, string write, string nvSave)
		{
			IDocument doc = DocumentTests.NewDocument(series, system);
			try {
				Assert.True(TheProgram.OnUi(() => ((IEditDataManager)doc.GetProperty("ParamData")).SetValue(771, 4321)));
				var messages = new List<string>();
				Assert.True(TheProgram.Answering(Transfer(messages), () => doc.GetFunction("DownloadFunction").DoFunction()));
				Assert.True(messages.Count == 1 && messages[0].Contains("The data was written to the driver"), string.Join(" | ", messages));
				string log = File.ReadAllText(Path.Combine(dir, ".driver.log"));
				int at = log.IndexOf(write);
				Assert.True(at > 0, log);
				Assert.True(log.IndexOf(nvSave, at) > at, log);
				// A second download in the same document (the progress dialog's second run) finishes too.
				Assert.True(TheProgram.OnUi(() => ((IEditDataManager)doc.GetProperty("ParamData")).SetValue(771, 1234)));
				Assert.True(TheProgram.Answering(Transfer(messages), () => doc.GetFunction("DownloadFunction").DoFunction()));
				Assert.Contains(write.Replace("E1-10", "D2-04"), File.ReadAllText(Path.Combine(dir, ".driver.log")));
			}
			finally {
				Close(doc);
			}
		}

		// On AR-D: the position and speed that View > Positioning's Set puts into No.1's row of the position table
		// go to the driver with Communication > Download (0x83:0x12, 0x83:0x13).
		[Fact]
		public void DownloadWritesThePositionsSetInPositioning()
		{
			IDocument doc = DocumentTests.NewDocument("AR", "AR-D");
			try {
				Assert.True(TheProgram.OnUi(() => doc.GetFunction("PositioningViewFunction").DoFunction()));
				Control view = TheProgram.OnUi(() => ((IViewManager)doc.GetProperty("PositioningView")).CreateView());
				Func<string, Control> find = name => TheProgram.AllControls(view).First(c => c.Name == name);
				TheProgram.OnUi(() => {
					((NumericUpDown)find("NoValueNumericUpDown")).Value = 1;
					find("PositionInputTextBox").Text = "2500";
					find("SpeedInputTextBox").Text = "800";
					TheProgram.ClickOn(find("SetButton"));
				});
				var messages = new List<string>();
				Assert.True(TheProgram.Answering(Transfer(messages), () => doc.GetFunction("DownloadFunction").DoFunction()));
				Assert.True(messages.Count == 1 && messages[0].Contains("The data was written to the driver"), string.Join(" | ", messages));
				string log = File.ReadAllText(Path.Combine(dir, ".driver.log"));
				Assert.True(log.Contains("V1 20-83-12-C4-09-00-00") && log.Contains("V1 20-83-13-20-03-00-00"), log);
			}
			finally {
				Close(doc);
			}
		}

		// Communication > Verify lists the parameter whose value differs from the driver's, the list's
		// Copy (context menu) puts the rows on the clipboard, and the result dialog's Jump goes to its cell.
		[Theory]
		[InlineData("AR", "AR-D")]
		[InlineData("AZ", "AZ-D")]
		public void VerifyListsTheDifferenceAndJumpsToItsCell(string series, string system)
		{
			IDocument doc = DocumentTests.NewDocument(series, system);
			try {
				Assert.True(TheProgram.OnUi(() => ((IEditDataManager)doc.GetProperty("ParamData")).SetValue(771, 4321)));
				var messages = new List<string>();
				var rows = new List<string>();
				string copied = null;
				Action<Form> transfer = Transfer(messages);
				Assert.True(TheProgram.Answering(form => {
					ListView list = form.GetType().Name == "VerifyResultDialog" ? TheProgram.AllControls(form).OfType<ListView>().First() : null;
					if (list == null) {
						transfer(form);
						return;
					}
					foreach (ListViewItem row in list.Items)
						rows.Add(string.Join("|", row.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(x => x.Text)));
					list.ContextMenu.MenuItems.Cast<MenuItem>().First(m => m.Text == "&Copy").PerformClick();
					copied = Clipboard.GetText();
					TheProgram.Click(form, "Jump");
				}, () => doc.GetFunction("VerifyFunction").DoFunction()));
				Assert.Empty(messages);
				Assert.Contains("Value : Operating speed [Hz]|4321|12345", rows);
				Assert.Equal(string.Concat(rows.Select(r => r.Replace("|", "\t") + "\r\n")), copied);
				Assert.Equal("ParamView", TheProgram.OnUi(() => ((ClientWindowManager)doc.GetProperty("ClientWindowManager")).ActiveViewManagerName));
			}
			finally {
				Close(doc);
			}
		}

		// Communication > Initialize driver puts the driver's defaults back: a value downloaded before
		// is gone from the driver's memory, and an upload reads the default again.
		[Theory]
		[InlineData("AR", "AR-D", "1:23")]
		[InlineData("AZ", "AZ-D", "@105")]
		public void InitializePutsTheDriversDefaultsBack(string series, string system, string initKey)
		{
			Run("--stop");
			Start("--init", initKey);
			IDocument doc = DocumentTests.NewDocument(series, system);
			try {
				Assert.True(TheProgram.OnUi(() => ((IEditDataManager)doc.GetProperty("ParamData")).SetValue(771, 4321)));
				var messages = new List<string>();
				Assert.True(TheProgram.Answering(Transfer(messages), () => doc.GetFunction("DownloadFunction").DoFunction()));
				Assert.True(TheProgram.Answering(Transfer(messages), () => doc.GetFunction("InitializeFunction").DoFunction()));
				Assert.True(TheProgram.Answering(Transfer(messages), () => doc.GetFunction("UploadFunction").DoFunction()));
				// (the upload asks to save the edited document first: No)
				Assert.True(messages.Count == 4 && messages[1].Contains("The driver's parameters were initialized")
					&& messages[3].Contains("The data was read from the driver"), string.Join(" | ", messages));
				Assert.Contains("12345", GridTexts(doc));
			}
			finally {
				Close(doc);
			}
		}

		// When the driver asks for a configuration after a download (AZ: reboot status bit 1), Yes runs
		// Communication > Configuration, which makes the driver take its settings (register 0x106).
		[Fact]
		public void DownloadOffersTheConfigurationTheDriverAsksFor()
		{
			Run("--stop");
			Start("--set", "@102=2");
			IDocument doc = DocumentTests.NewDocument("AZ", "AZ-D");
			try {
				var messages = new List<string>();
				Action<Form> transfer = Transfer(messages);
				Assert.True(TheProgram.Answering(form => {
					if (form.GetType().Name.StartsWith("MessageBox") && TheProgram.MessageText(form).Contains("now?")) {
						messages.Add(TheProgram.MessageText(form));
						TheProgram.Click(form, "Yes");
					}
					else
						transfer(form);
				}, () => doc.GetFunction("DownloadFunction").DoFunction()));
				Assert.True(messages.Count == 3 && messages[0].Contains("Configure it now?")
					&& messages[2].Contains("The driver took its new settings"), string.Join(" | ", messages));
				string log = File.ReadAllText(Path.Combine(dir, ".driver.log"));
				Assert.True(log.IndexOf("V2 0C-00-81-00-06-01-") > log.IndexOf("V2 0C-00-81-00-00-01-"), log);
			}
			finally {
				Close(doc);
			}
		}

		// File > Upload to new document finds the connected driver by the series' system search, opens a
		// document of its system and reads the driver's data into it (AZ: a driver that answers V2 only, found
		// by the V2 search after its login).
		[Theory]
		[InlineData("AR", "AR-D")]
		[InlineData("AZ", "AZ-D")]
		public void UploadToNewDocumentOpensTheConnectedSystemWithTheDriversData(string name, string system)
		{
			if (name == "AZ") {
				Run("--stop");
				Start("--v2-only");
			}
			ISeries series = TheProgram.App.GetSeries().Cast<ISeries>().First(s => s.SeriesName == name);
			int before = series.GetDocumentList().Count;
			var messages = new List<string>();
			bool done = TheProgram.Answering(Transfer(messages), () => TheProgram.App.GetFunction("ParentUploadFunction").DoFunction());
			IDocument doc = series.GetDocumentList().Count > before ? (IDocument)series.GetDocumentList()[before] : null;
			try {
				Assert.True(done && doc != null, string.Join(" | ", messages));
				Assert.Equal(system, doc.GetSystem().SystemName);
				Assert.Contains("12345", GridTexts(doc));
			}
			finally {
				if (doc != null)
					Close(doc);
			}
		}

		// Tools > System information: Search finds the connected driver and lists its series and system
		// (AZ: and its actuator).
		[Theory]
		// (AR: a row per ID of the AR link, the driver is on ID 0)
		[InlineData("AR", "0|AR|AR-D,1|Not connected|")]
		[InlineData("AZ", "AZ|AZ-D|Standard")]
		public void SystemInformationListsTheConnectedSystem(string name, string row)
		{
			if (name == "AZ") {
				Run("--stop");
				Start("--v2-only");
			}
			var rows = new List<string>();
			var messages = new List<string>();
			bool searched = false;
			// (the search runs after the answer, so that a message box it shows is answered too)
			TheProgram.Answering(form => {
				ListView list = TheProgram.AllControls(form).OfType<ListView>().FirstOrDefault();
				if (list == null) {
					if (form.GetType().Name != "ProgressDialog") {
						messages.Add(TheProgram.MessageText(form));
						TheProgram.Click(form, "OK");
					}
				}
				else if (!searched) {
					searched = true;
					form.BeginInvoke(new Action(() => {
						TheProgram.Click(form, "Search");
						foreach (ListViewItem item in list.Items)
							rows.Add(string.Join("|", item.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(x => x.Text)));
						TheProgram.Click(form, "Close");
					}));
				}
			}, () => TheProgram.App.GetFunction("SystemInformationFunction").DoFunction());
			Assert.True(messages.Count == 0, string.Join(" | ", messages));
			Assert.Equal(row.Split(','), rows);
		}

		// With the driver gone silent after a search that found it: the search fails (its login gets no
		// answer) and keeps nothing of the earlier one, so System information shows the error, not the
		// earlier row as connected.
		[Fact]
		public void ASearchOfASilentDriverKeepsNothingOfTheLastOne()
		{
			Run("--stop");
			Start("--v2-only");
			ISystemSearchLogic search = TheProgram.App.GetSystemSearchLogic("SystemSearchLogicV2");
			search.UseLoginCommandKey = false;
			Assert.True(TheProgram.Answering(form => { }, () => search.SearchSystem()));
			Assert.Contains(search.GetSearchResult().Values.Cast<object>(), item => item != null);
			Process.Start("kill", "-STOP " + driverPid).WaitForExit();
			bool found = TheProgram.Answering(form => { }, () => search.SearchSystem());
			Process.Start("kill", "-CONT " + driverPid).WaitForExit();
			Assert.False(found);
			Assert.NotEqual(DialogResult.OK, search.Result);
			Assert.All(search.GetSearchResult().Values.Cast<object>(), Assert.Null);
		}

		// Opening the link of View > Parameters online (its check box) finds the driver's data out of step
		// with the new document and offers upload or download; Upload reads the driver's value into the grid.
		// Unchecking closes the link.
		[Theory]
		[InlineData("AR", "AR-D")]
		[InlineData("AZ", "AZ-D")]
		public void OpeningTheLinkOffersToSynchronizeAndUploads(string series, string system)
		{
			IDocument doc = DocumentTests.NewDocument(series, system);
			try {
				Assert.True(TheProgram.OnUi(() => doc.GetFunction("SyncParamViewFunction").DoFunction()));
				CheckBox check = TheProgram.OnUi(() => TheProgram.AllControls(TheProgram.Frame.MdiChildren.Last(f => TheProgram.AllControls(f)
					.Any(c => c.Name == "CommuViewCheckBox"))).OfType<CheckBox>().First(c => c.Name == "CommuViewCheckBox"));
				var messages = new List<string>();
				var forms = new List<string>();
				Action<Form> transfer = Transfer(messages);
				TheProgram.Answering(form => {
					if (form.GetType().Name == "SynchroSelectDialog")
						TheProgram.Click(form, "OK");
					else
						transfer(form);
				}, () => { TheProgram.ClickOn(check); return true; }, forms);
				Assert.True(TheProgram.OnUi(() => check.Checked), string.Join(" | ", forms.Concat(messages)));
				Assert.Contains("Synchronize", forms);
				Assert.Contains("12345", GridTexts(doc));
				TheProgram.OnUi(() => TheProgram.ClickOn(check));
				Assert.False(TheProgram.OnUi(() => check.Checked));
			}
			finally {
				Close(doc);
			}
		}

		// Live editing: with View > Parameters live online (its check box), a value typed into the live grid
		// goes to the driver at once (the write of gid 771 in the driver's log; AZ: an address write of register
		// 0x303); the live grid shows the document's value on going online and the edit at once; unchecking goes
		// offline.
		[Theory]
		[InlineData("AR", "AR-D", "V1 20-83-03-E1-10-00-00")]
		[InlineData("AZ", "AZ-D", "-03-03-E1-10-00-00-")]
		public void LiveEditWritesToTheDriverAtOnce(string series, string system, string write)
		{
			IDocument doc = DocumentTests.NewDocument(series, system);
			try {
				Assert.True(TheProgram.OnUi(() => ((IEditDataManager)doc.GetProperty("ParamData")).SetValue(771, 2222)));
				Assert.True(TheProgram.OnUi(() => doc.GetFunction("LiveParamViewFunction").DoFunction()));
				CheckBox check = TheProgram.OnUi(() => TheProgram.AllControls(TheProgram.Frame.MdiChildren.Last(f => TheProgram.AllControls(f)
					.Any(c => c.Name == "CommuViewCheckBox"))).OfType<CheckBox>().First(c => c.Name == "CommuViewCheckBox"));
				TheProgram.OnUi(() => TheProgram.ClickOn(check));
				Assert.True(Online(doc).IsOnline);
				Assert.Contains("2222", GridTexts(doc, "LiveGrid"));
				Control live = TheProgram.OnUi(() => (Control)doc.GetProperty("LiveGrid").GetType().GetField("view", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(doc.GetProperty("LiveGrid")));
				Assert.Empty(new EditTests.Grid(doc, TheProgram.OnUi(() => TheProgram.AllControls(live).OfType<AxMSFlexGridLib.AxMSFlexGrid>().First())).Type(2, "4321"));
				Assert.Contains("4321", GridTexts(doc, "LiveGrid"));
				Assert.Contains(write, File.ReadAllText(Path.Combine(dir, ".driver.log")));
				// (going offline asks to store the values in NV: No)
				TheProgram.Answering(box => TheProgram.Click(box, "No"), () => { TheProgram.ClickOn(check); return true; });
				Assert.False(Online(doc).IsOnline);
			}
			finally {
				Close(doc);
			}
		}

		// View > Parameters live going online has the driver reload its RAM from NV (driver read); going
		// offline stores the live edit in NV after a Yes (driver write) and makes it the document's value
		// (AZ: registers NvRead 0x107 and NvWrite 0x100).
		[Theory]
		[InlineData("AR", "AR-D", "V1 20-01-24-", "V1 20-83-03-E1-10-00-00", "V1 20-01-21-")]
		[InlineData("AZ", "AZ-D", "V2 0C-00-81-00-07-01-", "-03-03-E1-10-00-00-", "V2 0C-00-81-00-00-01-")]
		public void DriverWriteStoresTheLiveEditInNvAndTheDocument(string series, string system, string nvRead, string write, string nvWrite)
		{
			IDocument doc = DocumentTests.NewDocument(series, system);
			try {
				Assert.True(TheProgram.OnUi(() => doc.GetFunction("LiveParamViewFunction").DoFunction()));
				CheckBox check = TheProgram.OnUi(() => TheProgram.AllControls(TheProgram.Frame.MdiChildren.Last(f => TheProgram.AllControls(f)
					.Any(c => c.Name == "CommuViewCheckBox"))).OfType<CheckBox>().First(c => c.Name == "CommuViewCheckBox"));
				var messages = new List<string>();
				TheProgram.Answering(Transfer(messages), () => { TheProgram.ClickOn(check); return true; });
				Assert.True(Online(doc).IsOnline, string.Join(" | ", messages));
				Assert.True(TheProgram.OnUi(() => ((IEditDataManager)doc.GetProperty("OnlineParamData")).SetValue(771, 4321)));
				TheProgram.Answering(box => {
					if (box.GetType().Name != "ProgressDialog") {
						messages.Add(TheProgram.MessageText(box));
						TheProgram.Click(box, "Yes", "OK");
					}
				},
					() => { TheProgram.ClickOn(check); return true; });
				Assert.False(Online(doc).IsOnline);
				Assert.True(messages.Count == 1 && messages[0].Contains("non-volatile memory?"), string.Join(" | ", messages));
				string log = File.ReadAllText(Path.Combine(dir, ".driver.log"));
				int read = log.IndexOf(nvRead), written = log.IndexOf(write);
				Assert.True(read > 0 && written > read && log.IndexOf(nvWrite, written) > written, log);
				Assert.Equal(4321, TheProgram.OnUi(() => ((IEditDataManager)doc.GetProperty("ParamData")).GetValue(771)));
			}
			finally {
				Close(doc);
			}
		}

		// With "Verify afterwards" ticked in the range dialog: the download reads the range back after the
		// NV store and, with no difference, ends with the one success message.
		[Theory]
		[InlineData("AR", "AR-D", "V1 20-01-21-", "V1 20-03-03-")]
		[InlineData("AZ", "AZ-D", "V2 0C-00-81-00-00-01-", "V2 18-00-82-00-01-03-")]
		public void DownloadWithVerifyReadsTheRangeBack(string series, string system, string nvSave, string readBack)
		{
			IDocument doc = DocumentTests.NewDocument(series, system);
			try {
				Assert.True(TheProgram.OnUi(() => ((IEditDataManager)doc.GetProperty("ParamData")).SetValue(771, 4321)));
				var messages = new List<string>();
				Action<Form> transfer = Transfer(messages);
				bool done = TheProgram.Answering(form => {
					if (form.GetType().Name == "DataRangeSelectDialog")
						TheProgram.AllControls(form).OfType<CheckBox>().First(c => c.Text == "Verify afterwards").Checked = true;
					transfer(form);
				}, () => doc.GetFunction("DownloadFunction").DoFunction());
				Assert.True(done, string.Join(" | ", messages));
				Assert.True(messages.Count == 1 && messages[0].Contains("The data was written to the driver"), string.Join(" | ", messages));
				string log = File.ReadAllText(Path.Combine(dir, ".driver.log"));
				Assert.True(log.IndexOf(readBack, Math.Max(0, log.IndexOf(nvSave))) > log.IndexOf(nvSave), log);
			}
			finally {
				Close(doc);
			}
		}

		// From a document: an AZ document's upload that finds an AR-D driver (its ids) offers a new
		// document; Yes opens an AR-D document through the app's ParentUploadFunction with the driver's data.
		[Fact]
		public void UploadOfAnotherSystemHandsOverToANewDocument()
		{
			Run("--stop");
			Start("--set", "@10=0x101");
			IDocument doc = DocumentTests.NewDocument("AZ", "AZ-D");
			ISeries ar = TheProgram.App.GetSeries().Cast<ISeries>().First(s => s.SeriesName == "AR");
			int before = ar.GetDocumentList().Count;
			IDocument opened = null;
			try {
				var messages = new List<string>();
				Action<Form> transfer = Transfer(messages);
				TheProgram.Answering(form => {
					if (form.GetType().Name.StartsWith("MessageBox") && TheProgram.MessageText(form).Contains("new document?")) {
						messages.Add(TheProgram.MessageText(form));
						TheProgram.Click(form, "Yes");
					}
					else
						transfer(form);
				}, () => doc.GetFunction("UploadFunction").DoFunction());
				opened = ar.GetDocumentList().Count > before ? (IDocument)ar.GetDocumentList()[before] : null;
				Assert.True(opened != null && messages[0].Contains("another system"), string.Join(" | ", messages));
				Assert.Contains("12345", GridTexts(opened));
			}
			finally {
				if (opened != null)
					Close(opened);
				Close(doc);
			}
		}

		// Download-permit table: AZ-D data goes to a driver of another system only when the table lists
		// it (system 0x201/0x2, after a Yes); a driver of system 0x201/0x3 is refused before anything is written.
		[Theory]
		[InlineData("0x2", true)]
		[InlineData("0x3", false)]
		public void DownloadToAnotherSystemOnlyWhenThePermitTableListsIt(string sid, bool permitted)
		{
			Run("--stop");
			Start("--set", "@11=" + sid);
			IDocument doc = DocumentTests.NewDocument("AZ", "AZ-D");
			try {
				Assert.True(TheProgram.OnUi(() => ((IEditDataManager)doc.GetProperty("ParamData")).SetValue(771, 4321)));
				var messages = new List<string>();
				Action<Form> transfer = Transfer(messages);
				TheProgram.Answering(form => {
					if (form.GetType().Name.StartsWith("MessageBox") && TheProgram.MessageText(form).Contains("Download anyway?")) {
						messages.Add(TheProgram.MessageText(form));
						TheProgram.Click(form, "Yes");
					}
					else
						transfer(form);
				}, () => doc.GetFunction("DownloadFunction").DoFunction());
				string all = string.Join(" | ", messages), log = File.ReadAllText(Path.Combine(dir, ".driver.log"));
				if (permitted)
					Assert.True(messages.Count == 2 && messages[0].Contains("Download anyway?") && messages[1].Contains("The data was written to the driver")
						&& log.Contains("-03-03-E1-10-00-00-"), all + "\n" + log);
				else
					Assert.True(messages.Count == 1 && messages[0].Contains("The data could not be written to the driver")
						&& !log.Contains("-03-03-E1-10-00-00-"), all + "\n" + log);
			}
			finally {
				Close(doc);
			}
		}

		// Compatibility check: a driver that reports a firmware version (register 0x13) refuses an operating
		// speed of 0; the download stops with that message before anything is written.
		[Fact]
		public void DownloadStopsAtDataTheDriversFirmwareDoesNotTake()
		{
			Run("--stop");
			Start("--set", "@13=1");
			IDocument doc = DocumentTests.NewDocument("AZ", "AZ-D");
			try {
				Assert.True(TheProgram.OnUi(() => ((IEditDataManager)doc.GetProperty("ParamData")).SetValue(771, 0)));
				var messages = new List<string>();
				TheProgram.Answering(Transfer(messages), () => doc.GetFunction("DownloadFunction").DoFunction());
				string log = File.ReadAllText(Path.Combine(dir, ".driver.log"));
				Assert.True(messages.Count == 2 && messages[0].Contains("does not take an operating speed of 0")
					&& messages[1].Contains("cancelled") && !log.Contains("V2 3C-00-83"), string.Join(" | ", messages) + "\n" + log);
			}
			finally {
				Close(doc);
			}
		}
	}
}
