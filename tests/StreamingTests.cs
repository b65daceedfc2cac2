using System;
using System.Collections;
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
	// AZ-D's streaming monitor against the emulated driver's stream.
	[Collection("Program")]
	public class StreamingTests : IDisposable
	{
		readonly string dir = Environment.CurrentDirectory;

		public StreamingTests()
		{
			TheProgram.App.ToString();
			// AZ-D's ids and the streaming registers of AZ_D1.xml (bank 0): control 400, state 401, base time 403,
			// 20 buffered samples of time stamps 500-513, CH1-CH4 600-613 ... 900-913, digital words A00-A13.
			string output = TheProgram.Driver("\"" + dir + "\" --set @10=0x201 --set @11=0x1 --stream-control @400 --stream-state @401"
				+ " --stream-base @403 --stream-time @500-513 --stream-data @600-613 --stream-data @700-713"
				+ " --stream-data @800-813 --stream-data @900-913 --stream-bits @A00-A13");
			Assert.Contains("DRIVER_PID=", output);
		}

		public void Dispose()
		{
			TheProgram.Driver("--stop \"" + dir + "\"");
		}

		static object Call(object o, string name, params object[] args)
		{
			return o.GetType().GetMethod(name, args.Select(a => a.GetType()).ToArray()).Invoke(o, args);
		}

		static object Get(object o, string name)
		{
			return o.GetType().GetProperty(name).GetValue(o);
		}

		// The emulator's sample: a sine of 100 samples a period, amplitude 1000, phase by channel place.
		static int Sine(int n, int place)
		{
			return (int)(1000 * Math.Sin(2 * Math.PI * n / 100 + place));
		}

		// Opens the streaming monitor and goes online with its check box; returns the view's window.
		static Form Online(IDocument doc, CheckBox[] check)
		{
			Assert.True(TheProgram.OnUi(() => doc.GetFunction("MonitorStreamingViewFunction").DoFunction()));
			Form window = TheProgram.OnUi(() => TheProgram.Frame.MdiChildren.First(f => TheProgram.AllControls(f).Any(c => c.Name == "RunStopView")));
			check[0] = TheProgram.OnUi(() => TheProgram.AllControls(window).OfType<CheckBox>().First(c => c.Name == "CommuViewCheckBox"));
			var boxes = new List<string>();
			TheProgram.Answering(box => { boxes.Add(box.Text); TheProgram.Click(box, "OK"); }, () => { TheProgram.ClickOn(check[0]); return true; }, boxes);
			Assert.True(TheProgram.OnUi(() => check[0].Checked), string.Join(" | ", boxes));
			return window;
		}

		// Clicks the button of that name inside the streaming view's part of that name.
		static void Press(Form window, string part, string name)
		{
			TheProgram.OnUi(() => TheProgram.AllControls(TheProgram.AllControls(window).First(c => c.Name == part))
				.OfType<Button>().First(b => b.Name == name).PerformClick());
		}

		// Stops the stream (Stop button), then goes offline with the check box.
		static void StopStreaming(Form window, CheckBox check)
		{
			Press(window, "RunStopView", "stopButton");
			TheProgram.Answering(box => TheProgram.Click(box, "Yes", "OK"), () => { TheProgram.ClickOn(check); return true; });
		}

		// Closes the document; a stream still running is stopped first (its view asks before stopping).
		static void Close(IDocument doc)
		{
			if ((bool)Get(doc.GetProperty("StreamingModel"), "IsRunning"))
				TheProgram.Answering(box => TheProgram.Click(box, "Yes", "OK"), () => ((IViewManager)doc.GetProperty("MonitorStreamingViewManager")).PreStop(false));
			TheProgram.Answering(box => TheProgram.Click(box, "No", "OK"), () => doc.GetFunction("CloseFunction").DoFunction());
		}

		// View > Streaming monitor; online, Start: the driver's samples stream in batches and each analog trace
		// holds the driver's sine at its time stamps (CH1 phase 0 ... CH4 phase 3); Stop ends the stream.
		[Fact]
		public void TracesFollowTheDriverStream()
		{
			string folder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
			string[] records = Directory.GetFiles(folder, "data_*.csv");
			IDocument doc = DocumentTests.NewDocument("AZ", "AZ-D");
			var check = new CheckBox[1];
			try {
				Form window = Online(doc, check);
				Press(window, "RunStopView", "startButton");
				object model = doc.GetProperty("StreamingModel");
				Assert.True((bool)Get(model, "IsRunning"));
				object channels = doc.GetProperty("ChannelManager");
				var traces = new List<IEnumerable>();
				for (int i = 0; i < 50; i++) {
					Thread.Sleep(100);
					traces = ((IEnumerable)Call(channels, "EnumerateChannels")).Cast<object>().Take(4)
						.Select(ch => (IEnumerable)Call(ch, "GetLastDatas")).ToList();
					if (traces.All(t => t.Cast<object>().Count() >= 60))
						break;
				}
				// The traces are read once the stream has stopped (the view's snapshot no longer changes).
				StopStreaming(window, check[0]);
				Assert.False((bool)Get(model, "IsRunning"));
				for (int place = 0; place < 4; place++) {
					var samples = traces[place].Cast<object>().ToList();
					Assert.True(samples.Count >= 60, "CH" + (place + 1) + " samples: " + samples.Count);
					foreach (object sample in samples) {
						int time = (int)(decimal)Get(sample, "Time");
						Assert.Equal((decimal)Sine(time, place) * (place == 1 ? 0.1m : 1m), (decimal)Get(sample, "Value"));
					}
				}
			}
			finally {
				Close(doc);
				// The run's record (saved under the default header) is not kept.
				foreach (string file in Directory.GetFiles(folder, "data_*.csv").Except(records))
					File.Delete(file);
			}
		}

		// The record's file name header set in the view (Change... box); a run writes the streamed samples to a
		// temporary file, moved on Stop to the user's folder as <header>_<start>_<end>.csv: a line of column names,
		// then per sample its time stamp, CH1-CH4 (the driver's sines, CH2 torque in 0.1 %) and CH5-CH12 (bits 0-7).
		[Fact]
		public void RecordGoesToACsvFileOnStop()
		{
			string header = "rec" + DateTime.Now.Ticks;
			string folder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
			IDocument doc = DocumentTests.NewDocument("AZ", "AZ-D");
			var check = new CheckBox[1];
			string[] files = new string[0];
			try {
				Form window = Online(doc, check);
				TheProgram.Answering(box => {
					box.Controls.OfType<TextBox>().First().Text = header;
					TheProgram.Click(box, "OK");
				}, () => { Press(window, "RecordSettingView", "button2"); return true; });
				Press(window, "RunStopView", "startButton");
				Thread.Sleep(1500);
				StopStreaming(window, check[0]);
				files = Directory.GetFiles(folder, header + "_*.csv");
				Assert.Single(files);
				Assert.Matches(header + "_[0-9]{14}_[0-9]{14}\\.csv$", files[0]);
				string sep = System.Globalization.CultureInfo.CurrentUICulture.TextInfo.ListSeparator;
				string[] lines = File.ReadAllLines(files[0]);
				Assert.StartsWith("Time [ms]" + sep + "CH1 Feedback speed" + sep + "CH2 Torque", lines[0]);
				Assert.True(lines.Length > 20, lines.Length + " lines");
				foreach (string line in lines.Skip(1)) {
					string[] cells = line.Split(new[] { sep }, StringSplitOptions.None);
					int t = int.Parse(cells[0]);
					Assert.Equal(Sine(t, 0).ToString(), cells[1]);
					Assert.Equal(((decimal)Sine(t, 1) / 10).ToString(), cells[2]);
					for (int bit = 0; bit < 8; bit++)
						Assert.Equal(((t / (8 * (bit + 1))) & 1).ToString(), cells[5 + bit]);
				}
			}
			finally {
				Close(doc);
				foreach (string file in files)
					File.Delete(file);
			}
		}
	}
}
