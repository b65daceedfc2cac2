using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using MEXE02CommonLib;
using Xunit;

namespace MEXE02.Tests
{
	// Issue "Driver services": the document's Driver menu against the emulated driver on the program's COM1.
	[Collection("Program")]
	public class ServiceTests : IDisposable
	{
		static readonly string root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ".."));
		readonly string dir = Environment.CurrentDirectory;

		public ServiceTests()
		{
			TheProgram.App.ToString();
			// The ids of AR-D (V1 command 1:00) and AZ-D (V2 registers 10/11); AZ-D's alarm (code register 191,
			// reset register 190), its backup and restore commands (1A2, 1A3), a stored parameter (303, 4321 in the
			// backup the driver holds), its axis type (1B0) and the gear parameters in their range (at least 1).
			string output = Run("--log", "--set", "1:0=0x01010001", "--set", "@10=0x201", "--set", "@11=0x1",
				"--alarm", "@191=0x30", "--alarm-reset", "@190", "--backup", "@1A2", "--restore", "@1A3", "--set", "@303=12345",
				"--backup-value", "@303=4321", "--set", "@1B0=1", "--set", "@307=1", "--set", "@308=1", "--set", "@309=1");
			Assert.Contains("DRIVER_PID=", output);
		}

		public void Dispose()
		{
			Run("--stop");
		}

		string Run(params string[] args)
		{
			string all = args[0] == "--stop" ? "--stop \"" + dir + "\"" : "\"" + dir + "\" " + string.Join(" ", args);
			var psi = new ProcessStartInfo("bash", "\"" + Path.Combine(root, "stubs", "start-driver.sh") + "\" " + all);
			psi.UseShellExecute = false;
			psi.RedirectStandardOutput = true;
			using (Process p = Process.Start(psi)) {
				string text = p.StandardOutput.ReadToEnd();
				p.WaitForExit();
				return text;
			}
		}

		string DriverLog()
		{
			return File.ReadAllText(Path.Combine(dir, ".driver.log"));
		}

		// The text of a message box (Mono's MessageBoxForm keeps it in a private field).
		static string MessageText(Form box)
		{
			FieldInfo f = box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
			return f == null ? box.Text : (string)f.GetValue(box);
		}

		// Runs a document function, answering Yes to questions and OK to the rest; returns the texts shown.
		static List<string> RunAnswering(IDocument doc, string function, Action<Form> dialog = null)
		{
			var texts = new List<string>();
			TheProgram.Answering(form => {
				if (form.GetType().Name == "ProgressDialog")
					return;
				if (form.GetType().Name.StartsWith("MessageBox")) {
					texts.Add(MessageText(form));
					TheProgram.Click(form, "Yes", "OK");
				}
				else if (dialog != null)
					dialog(form);
				else
					TheProgram.Click(form, "OK");
			}, () => doc.GetFunction(function).DoFunction());
			return texts;
		}

		static void Close(IDocument doc)
		{
			TheProgram.Answering(form => TheProgram.Click(form, "No"), () => doc.GetFunction("CloseFunction").DoFunction());
		}

		// J38: Driver > Reset alarm (command) asks, logs in, checks the system, writes the reset command once
		// and reports it; the driver's alarm is cleared.
		[Fact]
		public void OneTimeWriteCommandResetsTheDriversAlarm()
		{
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

		// J34: Driver > Backup takes the keys, asks, and has the driver back up its stored data (the keys and
		// the backup command as NV writes while driving is prohibited).
		[Fact]
		public void BackupHasTheDriverKeepItsData()
		{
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

		// J34: Driver > Backup of axes reads the axis type, takes the data selection (the current type's axes)
		// and backs up each axis.
		[Fact]
		public void BackupOfAxesBacksUpTheSelectedAxis()
		{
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

		// J34: Driver > Restore of axes puts the backup the driver holds back into its memory: an upload then
		// reads the backed-up value.
		[Fact]
		public void RestorePutsBackTheBackedUpValues()
		{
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

		// J37: Driver > HMI cancel takes the access key, asks, and writes it to the driver's HMI cancel register.
		[Fact]
		public void HmiCancelWritesTheAccessKey()
		{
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
	}
}
