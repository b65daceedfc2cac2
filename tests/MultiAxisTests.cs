using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using MEXE02CommonLib;
using Xunit;

namespace MEXE02.Tests
{
	// Multi-axis: several drivers (AR: IDs on one V1 link) or axes of one drive (AZ: banks) against the emulated driver.
	[Collection("Program")]
	public class MultiAxisTests : IDisposable
	{
		readonly string dir = Environment.CurrentDirectory;

		public MultiAxisTests()
		{
			TheProgram.App.ToString();
		}

		// The ids of AR-D (V1 1:00) and AZ-D (V2 10/11), AZ-D's gear parameters, AR-D's NV store, and a test's options.
		void Start(params string[] options)
		{
			string output = TheProgram.Driver("\"" + dir + "\" " + string.Join(" ", new[] { "--log", "--set", "1:0=0x01010001",
				"--nvsave", "1:21", "--set", "@10=0x201", "--set", "@11=0x1", "--set", "@307=1", "--set", "@308=1", "--set", "@309=1" }
				.Concat(options)));
			Assert.Contains("DRIVER_PID=", output);
		}

		public void Dispose()
		{
			TheProgram.Driver("--stop \"" + dir + "\"");
		}

		string DriverLog()
		{
			return File.ReadAllText(Path.Combine(dir, ".driver.log"));
		}

		static void Close(IDocument doc)
		{
			TheProgram.Answering(form => TheProgram.Click(form, "No"), () => doc.GetFunction("CloseFunction").DoFunction());
		}

		// File > Upload to new document finds AR drivers on IDs 0 and 1; the axis chosen in the select-axis
		// dialog is the one the new document reads from and downloads to.
		[Fact]
		public void TheAxisChosenOnUploadIsTheOneTalkedTo()
		{
			Start("--set", "3:3=12345", "--axis-value", "1,3:3=777");
			ISeries series = TheProgram.App.GetSeries().Cast<ISeries>().First(s => s.SeriesName == "AR");
			int before = series.GetDocumentList().Count;
			var messages = new List<string>();
			int axes = 0;
			TheProgram.Answering(form => {
				ListView list = form.GetType().Name == "SelectAxisDialog3" ? TheProgram.AllControls(form).OfType<ListView>().First() : null;
				if (list != null) {
					axes = list.Items.Count;
					list.Items[1].Selected = true;
					TheProgram.Click(form, "OK");
				}
				else if (form.GetType().Name != "ProgressDialog") {
					messages.Add(TheProgram.MessageText(form));
					TheProgram.Click(form, "OK", "No");
				}
			}, () => TheProgram.App.GetFunction("ParentUploadFunction").DoFunction());
			IDocument doc = series.GetDocumentList().Count > before ? (IDocument)series.GetDocumentList()[before] : null;
			try {
				Assert.True(doc != null && axes == 2, axes + " axes; " + string.Join(" | ", messages));
				Assert.Equal(1, ((AxisManager)doc.GetProperty("AxisManager")).CurrentAxis);
				Assert.Equal(777, TheProgram.OnUi(() => ((IEditDataManager)doc.GetProperty("ParamData")).GetValue(771)));
				Assert.True(TheProgram.OnUi(() => ((IEditDataManager)doc.GetProperty("ParamData")).SetValue(771, 4321)));
				TheProgram.Answering(form => TheProgram.Click(form, "OK", "No"), () => doc.GetFunction("DownloadFunction").DoFunction());
				// the write of gid 771 goes to ID 1 (header 0x20 | 1)
				Assert.Contains("V1 21-83-03-E1-10-00-00", DriverLog());
			}
			finally {
				if (doc != null)
					Close(doc);
			}
		}

		// Runs a document function, answering Yes/OK to message boxes (their texts returned) and dialog to the rest.
		static List<string> RunAnswering(IDocument doc, string function, Action<Form> dialog)
		{
			var texts = new List<string>();
			TheProgram.Answering(form => {
				if (form.GetType().Name == "ProgressDialog")
					return;
				if (form.GetType().Name.StartsWith("MessageBox")) {
					texts.Add(TheProgram.MessageText(form));
					TheProgram.Click(form, "Yes", "OK");
				}
				else
					dialog(form);
			}, () => doc.GetFunction(function).DoFunction());
			return texts;
		}

		// Driver > HMI cancel of axes on a two-axis AZ drive (axis type 2) reads the axis type, takes the
		// access key, asks, and releases the lock of both axes: the key into the access key register of bank 0
		// and bank 1, each with its HMI cancel command.
		[Fact]
		public void HmiCancelOfAxesReleasesEveryAxis()
		{
			Start("--set", "@1B0=2");
			IDocument doc = DocumentTests.NewDocument("AZ", "AZ-D");
			try {
				List<string> texts = RunAnswering(doc, "HmiCancelDialogFunction", form => {
					TheProgram.AllControls(form).First(c => c.Name == "accessKeyTextBox" || c.Name == "textAccessKey").Text = "42";
					TheProgram.Click(form, "OK");
				});
				Assert.True(texts.Count == 2 && texts[0].Contains("Release") && texts[1].Contains("lock was released"), string.Join(" | ", texts));
				string log = DriverLog();
				// access key 42 into 0x1A0 of bank 0, then of bank 1; the key into HMI cancel register 0x1A7 of both banks
				int axis1 = log.IndexOf("-00-A0-01-2A-00-00-00"), axis2 = log.IndexOf("-01-A0-01-2A-00-00-00");
				Assert.True(axis1 > 0 && axis2 > axis1 && log.IndexOf("-00-A7-01-2A-00-00-00", axis1) > axis1
					&& log.IndexOf("-01-A7-01-2A-00-00-00", axis2) > axis2, log);
			}
			finally {
				Close(doc);
			}
		}

		// Runs the export of axis 2 with "read the driver first" into a new folder; returns the bitmaps saved there
		// and the texts of the forms answered.
		static string[] ExportAxis2(IDocument doc, List<string> forms, string linkPath = null)
		{
			string folder = Path.Combine(Path.GetTempPath(), "monitor-export-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			try {
				TheProgram.Answering(form => {
					if (form.Name != "MonitorInformationExportDialog") {
						forms.Add(TheProgram.MessageText(form));
						TheProgram.Click(form, "OK");
						return;
					}
					TheProgram.AllControls(form).OfType<CheckBox>().First().Checked = true;
					TheProgram.AllControls(form).First(c => c.Name == "textBoxLinkPath").Text = linkPath ?? folder;
					TheProgram.Click(form, "OK");
				}, () => doc.GetFunction("MonitorInformationExportAxis2Function").DoFunction());
				return Directory.GetFiles(folder, "*.bmp", SearchOption.AllDirectories).Select(Path.GetFileName).ToArray();
			}
			finally {
				Directory.Delete(folder, true);
			}
		}

		// View > Export monitor information of axis 2 on a two-axis drive reads the axis type and axis 2's
		// monitor registers (bank 1), goes offline and saves the status monitor as a bitmap.
		[Fact]
		public void MonitorExportOfAxis2ReadsThatAxisAndSavesTheView()
		{
			Start("--set", "@1B0=2", "--set", "@10040=777");
			IDocument doc = DocumentTests.NewDocument("AZ", "AZ-D");
			try {
				var forms = new List<string>();
				string[] files = ExportAxis2(doc, forms);
				Assert.True(files.SequenceEqual(new[] { "StatusMonitorChildView.bmp" }), string.Join(" | ", forms));
				// single read of register 0x40 of bank 1
				Assert.Contains("V2 08-00-80-01-40-00-", DriverLog());
				Assert.False(((IOnlineModeManager)doc.GetProperty("OnlineModeManager")).IsOnline);
			}
			finally {
				Close(doc);
			}
		}

		// A folder the view cannot be saved in (nothing can be made under /proc): the export says the file could not be
		// written.
		[Fact]
		public void MonitorExportOfAxis2IntoAFolderThatCannotBeWrittenSaysSo()
		{
			Start("--set", "@1B0=2");
			IDocument doc = DocumentTests.NewDocument("AZ", "AZ-D");
			try {
				var forms = new List<string>();
				ExportAxis2(doc, forms, "/proc");
				Assert.True(forms.Count == 1 && forms[0].Contains("The file could not be written"), string.Join(" | ", forms));
			}
			finally {
				Close(doc);
			}
		}

		// When the drive has one axis (axis type 1) axis 2 is not a target: nothing is read or saved, and the
		// export goes offline again.
		[Fact]
		public void MonitorExportOfAnAxisThatIsNotATargetGoesOffline()
		{
			Start("--set", "@1B0=1");
			IDocument doc = DocumentTests.NewDocument("AZ", "AZ-D");
			try {
				string[] files = ExportAxis2(doc, new List<string>());
				Assert.Empty(files);
				Assert.DoesNotContain("-80-01-40-00-", DriverLog());
				Assert.False(((IOnlineModeManager)doc.GetProperty("OnlineModeManager")).IsOnline);
			}
			finally {
				Close(doc);
			}
		}

		// Runs Driver > Initialize axes with the selection dialog's first range (the current type's axes) or the axis
		// checked in its second range; returns the texts of the message boxes.
		static List<string> InitializeAxes(IDocument doc, out bool done, string checkedAxis = null)
		{
			var texts = new List<string>();
			done = TheProgram.Answering(form => {
				if (form.GetType().Name.StartsWith("MessageBox"))
					texts.Add(TheProgram.MessageText(form));
				else if (checkedAxis != null) {
					TheProgram.AllControls(form).OfType<RadioButton>().First(r => r.Name == "radioRange2").Checked = true;
					TheProgram.AllControls(form).OfType<CheckBox>().First(c => c.Name == checkedAxis).Checked = true;
				}
				TheProgram.Click(form, "OK");
			}, () => doc.GetFunction("InitializeAxesFunction").DoFunction());
			return texts;
		}

		// The multi-axis sub-function framework: Driver > Initialize axes on a two-axis drive reads the axis
		// type, goes online and initializes both axes (the initialize register of bank 0 and of bank 1).
		[Fact]
		public void InitializeAxesInitializesEveryTargetAxis()
		{
			Start("--set", "@1B0=2");
			IDocument doc = DocumentTests.NewDocument("AZ", "AZ-D");
			try {
				bool done;
				List<string> texts = InitializeAxes(doc, out done);
				Assert.True(done && texts.Count == 1 && texts[0].Contains("were initialized"), string.Join(" | ", texts));
				string log = DriverLog();
				int axis1 = log.IndexOf("V2 0C-00-81-00-05-01-"), axis2 = log.IndexOf("V2 0C-00-81-01-05-01-");
				Assert.True(axis1 > 0 && axis2 > axis1, log);
				Assert.False(((IOnlineModeManager)doc.GetProperty("OnlineModeManager")).IsOnline);
			}
			finally {
				Close(doc);
			}
		}

		// When a step of the sequence fails (the driver does not take single writes), the run reports the
		// failure with its error and the function fails, instead of reporting success.
		[Fact]
		public void InitializeAxesReportsAFailingStep()
		{
			Start("--set", "@1B0=2", "--v2", "SingleWrite=7F");
			IDocument doc = DocumentTests.NewDocument("AZ", "AZ-D");
			try {
				bool done;
				List<string> texts = InitializeAxes(doc, out done);
				Assert.False(done);
				Assert.True(texts.Count == 1 && texts[0].Contains("could not be initialized") && texts[0].Contains("Detail"), string.Join(" | ", texts));
				Assert.False(((IOnlineModeManager)doc.GetProperty("OnlineModeManager")).IsOnline);
			}
			finally {
				Close(doc);
			}
		}

		// The second range of Initialize axes initializes only the axis checked in the dialog (axis 2: bank 1).
		[Fact]
		public void InitializeAxesInitializesOnlyTheCheckedAxis()
		{
			Start("--set", "@1B0=2");
			IDocument doc = DocumentTests.NewDocument("AZ", "AZ-D");
			try {
				bool done;
				List<string> texts = InitializeAxes(doc, out done, "Axis2");
				Assert.True(done && texts.Count == 1 && texts[0].Contains("were initialized"), string.Join(" | ", texts));
				string log = DriverLog();
				Assert.True(log.Contains("V2 0C-00-81-01-05-01-") && !log.Contains("V2 0C-00-81-00-05-01-"), log);
			}
			finally {
				Close(doc);
			}
		}

		// Multi-axis: Driver > Export unit information of axes reads each axis in axis order (axis 2: bank 1) and saves
		// them in one CSV file; once going online has read the axis type (1: one axis), axis 2 is neither read nor saved.
		[Fact]
		public void UnitInformationExportOfAxesSavesEachAxis()
		{
			// serial number register 12, firmware version 13; bank 1 for axis 2; axis type 1
			Start("--set", "@12=1111", "--set", "@13=0x0102", "--set", "@10012=2222", "--set", "@10013=0x0103", "--set", "@1B0=1");
			IDocument doc = DocumentTests.NewDocument("AZ", "AZ-D");
			string path = Path.Combine(Path.GetTempPath(), "unit-" + Guid.NewGuid().ToString("N") + ".csv");
			Func<List<string>> export = () => RunAnswering(doc, "UnitInformationExportOfAxesFunction", form => {
				TheProgram.AllControls(form).OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
				form.BeginInvoke((Action)(() => TheProgram.Click(form, "Save")));
			});
			try {
				List<string> texts = export();
				Assert.True(texts.Count == 1 && texts[0].StartsWith("The unit information was saved."), string.Join(" | ", texts));
				Assert.Equal(new[] { "Product ID,00000201", "System ID,00000001", "Axis 1 serial number,1111", "Axis 1 firmware version,0102",
					"Axis 2 serial number,2222", "Axis 2 firmware version,0103" }, File.ReadAllLines(path));
				Assert.True(TheProgram.OnUi(() => doc.GetFunction("OnlineModeFunction").DoFunction()));
				Assert.True(TheProgram.OnUi(() => doc.GetFunction("OfflineModeFunction").DoFunction()));
				File.Delete(path);
				texts = export();
				Assert.True(texts.Count == 1 && texts[0].StartsWith("The unit information was saved."), string.Join(" | ", texts));
				Assert.Equal(new[] { "Product ID,00000201", "System ID,00000001", "Axis 1 serial number,1111", "Axis 1 firmware version,0102" },
					File.ReadAllLines(path));
			}
			finally {
				Close(doc);
				File.Delete(path);
			}
		}
			// Going online reads the drive's axis type; the status monitor greys axis 2's part on a one-axis drive
		// (axis type 1) and polls it on a two-axis drive, while axis 1's values are polled either way.
		[Theory]
		[InlineData(1, false)]
		[InlineData(2, true)]
		public void StatusMonitorDisablesTheAxisThatIsNotATarget(int axisType, bool axis2Enabled)
		{
			Start("--set", "@1B0=" + axisType, "--monitor", "@41", "--set", "@10040=777");
			IDocument doc = DocumentTests.NewDocument("AZ", "AZ-D");
			try {
				Form window;
				CheckBox check = MonitorTests.CommuCheckBox(doc, "StatusMonitorViewFunction", out window);
				Control axis2 = TheProgram.OnUi(() => TheProgram.AllControls(window).First(c => c.Name == "Axis2Position"));
				TextBox speed = TheProgram.OnUi(() => TheProgram.AllControls(window).OfType<TextBox>().First(c => c.Name == "SpeedValueTextBox"));
				MonitorTests.GoOnline(check);
				var seen = new HashSet<string>();
				for (int i = 0; i < 40 && seen.Count < 2; i++) {
					System.Threading.Thread.Sleep(100);
					seen.Add(TheProgram.OnUi(() => speed.Text));
				}
				Assert.True(seen.Count >= 2, "values seen: " + string.Join(" | ", seen));
				Assert.Equal(axis2Enabled, TheProgram.OnUi(() => axis2.Enabled));
				if (axis2Enabled)
					Assert.Equal("777 step", TheProgram.OnUi(() => TheProgram.AllControls(window).First(c => c.Name == "Axis2PositionValueTextBox").Text));
				TheProgram.OnUi(() => TheProgram.ClickOn(check));
			}
			finally {
				TheProgram.OnUi(() => doc.GetFunction("CloseFunction").DoFunction());
			}
		}
			// AR-D's window: the ID panel shows its texts from the client window's resources; "With ID" enables the ID combo.
		[Fact]
		public void ArWindowsIdPanelShowsItsTextsAndWithIdEnablesTheCombo()
		{
			IDocument doc = DocumentTests.NewDocument("AR", "AR-D");
			try {
				Form window = TheProgram.OnUi(() => TheProgram.Frame.MdiChildren.Last(f => TheProgram.AllControls(f).Any(c => c.Name == "radioButton2")));
				Func<string, Control> find = name => TheProgram.AllControls(window).First(c => c.Name == name);
				Assert.Equal("Without ID|With ID|ID", TheProgram.OnUi(() => find("radioButton1").Text + "|" + find("radioButton2").Text + "|" + find("groupBox1").Text));
				Assert.False(TheProgram.OnUi(() => find("groupBox1").Enabled));
				TheProgram.OnUi(() => TheProgram.ClickOn(find("radioButton2")));
				Assert.True(TheProgram.OnUi(() => find("groupBox1").Enabled && ((AxisManager)doc.GetProperty("AxisManager")).UseID));
			}
			finally {
				TheProgram.OnUi(() => doc.GetFunction("CloseFunction").DoFunction());
			}
		}
	}
}
