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
		static readonly string root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ".."));
		readonly string dir = Environment.CurrentDirectory;

		public DriveTests()
		{
			TheProgram.App.ToString();
			// AR-D: position 32:00; JOG + 41:00, JOG - 41:01, return to origin 41:02; stop 41:10.
			string output = Run("\"" + dir + "\" --log --position 32:00 --drive 41:00=2000 --drive 41:01=-2000 --drive 41:02=-4000 --stop 41:10");
			Assert.Contains("DRIVER_PID=", output);
		}

		public void Dispose()
		{
			Run("--stop \"" + dir + "\"");
		}

		static string Run(string args)
		{
			var psi = new ProcessStartInfo("bash", "\"" + Path.Combine(root, "stubs", "start-driver.sh") + "\" " + args);
			psi.UseShellExecute = false;
			psi.RedirectStandardOutput = true;
			using (Process p = Process.Start(psi)) {
				string text = p.StandardOutput.ReadToEnd();
				p.WaitForExit();
				return text;
			}
		}

		static void ClickOn(Control control)
		{
			typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { EventArgs.Empty });
		}

		static string MessageText(Form box)
		{
			FieldInfo f = box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
			return f == null ? box.Text : (string)f.GetValue(box);
		}

		// The position shown, read after the polling had time to bring a new value.
		static int Position(Control label)
		{
			Thread.Sleep(600);
			return int.Parse(TheProgram.OnUi(() => label.Text));
		}

		// J48: View > Test drive; its check box goes online with remote mode and polls the position, which JOG +
		// moves up and Stop holds; Return to origin (confirmed with Yes, driving dialog) moves it down.
		[Fact]
		public void ArTestDriveMovesThePositionAndStops()
		{
			IDocument doc = DocumentTests.NewDocument("AR", "AR-D");
			try {
				Assert.True(TheProgram.OnUi(() => doc.GetFunction("TestDriveViewFunction").DoFunction()));
				Form window = TheProgram.OnUi(() => TheProgram.Frame.MdiChildren.First(f => TheProgram.AllControls(f).Any(c => c.Name == "TestDriveView")));
				Func<string, Control> find = name => TheProgram.OnUi(() => TheProgram.AllControls(window).First(c => c.Name == name));
				CheckBox check = (CheckBox)find("CommuViewCheckBox");
				Control position = find("positionLabel");

				var boxes = new List<string>();
				TheProgram.Answering(box => { boxes.Add(MessageText(box)); TheProgram.Click(box, "OK"); }, () => { ClickOn(check); return true; });
				Assert.True(TheProgram.OnUi(() => check.Checked), string.Join(" | ", boxes));
				int start = Position(position);

				TheProgram.OnUi(() => ClickOn(find("jogPlusButton")));
				int moving = Position(position);
				Assert.True(moving > start, start + " -> " + moving);
				TheProgram.OnUi(() => ClickOn(find("stopButton")));
				int stopped = Position(position);
				Assert.Equal(stopped, Position(position));

				var answered = new List<string>();
				int waited = 0;
				TheProgram.Answering(box => {
					// The driving dialog closes itself once the drive is on (stopped if it hangs).
					if (box.GetType().Name == "DrivingDialog" && ++waited < 20)
						return;
					answered.Add(MessageText(box));
					TheProgram.Click(box, "Yes", "OK");
				}, () => { ClickOn(find("returnDriveButton")); return true; });
				Assert.True(waited < 20 && answered.Count == 1 && answered[0].Contains("stroke origin"), string.Join(" | ", answered));
				int back = Position(position);
				Assert.True(back < stopped, stopped + " -> " + back);
				TheProgram.OnUi(() => ClickOn(find("stopButton")));

				TheProgram.OnUi(() => ClickOn(check));
				Assert.False(TheProgram.OnUi(() => check.Checked));
				Assert.False(((IOnlineModeManager)doc.GetProperty("OnlineModeManager")).IsOnline);
				string log = File.ReadAllText(Path.Combine(dir, ".driver.log"));
				Assert.True(log.Contains("V1 20-40-00-") && log.Contains("V1 20-40-01-"), log);
			}
			finally {
				TheProgram.OnUi(() => doc.GetFunction("CloseFunction").DoFunction());
			}
		}
	}
}
