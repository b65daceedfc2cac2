using System;
using System.Collections;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using MEXE02CommonLib;
using WaveLib;
using Xunit;

namespace MEXE02.Tests
{
	// Waveform monitor, gain tuning and waveform favorites, against the emulated driver on the program's COM1.
	[Collection("Program")]
	public class WaveTests : IDisposable
	{
		readonly string dir = Environment.CurrentDirectory;
		readonly int driverPid;

		public WaveTests()
		{
			TheProgram.App.ToString();
			// AR_D1.xml's wave commands: the trigger 41:* starts a 300 ms sampling, 42:00 is busy meanwhile, 44:00-01
			// upload square waves (periods 20 and 40 samples), 45:00-01 sines of 100 samples a period (phase 0 and 1).
			string output = TheProgram.Driver("\"" + dir + "\" --wave-start 41:*=300 --wave-busy 42:0 --wave-bits 44:0-44:1 --wave-values 45:0-45:1 --log");
			foreach (string line in output.Split('\n'))
				if (line.StartsWith("DRIVER_PID="))
					driverPid = int.Parse(line.Substring(11));
			Assert.True(driverPid > 0, output);
		}

		public void Dispose()
		{
			TheProgram.Driver("--stop \"" + dir + "\"");
		}

		// Answers a save dialog: the path into its file name box, then Save.
		static Action<Form> SaveAs(string path)
		{
			return form => {
				form = Application.OpenForms.Cast<Form>().Last(f => f.Modal && f.Visible);
				TheProgram.AllControls(form).OfType<ComboBox>().First(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
				form.BeginInvoke((Action)(() => TheProgram.Click(form, "Save")));
			};
		}

		// The emulator's sample n of a sine (100 samples a period, amplitude 1000) on phase channel, from a start
		// shift that grows by 10 a second.
		static int Sine(int n, int channel)
		{
			return (int)(1000 * Math.Sin(2 * Math.PI * n / 100 + channel));
		}

		// View > Waveform monitor; START samples once (trigger mode single, time division 2: sampling interval 2), uploads
		// CH1-CH4 and draws them: the traces are the emulator's sines and square waves, each point at ground - value *
		// division height / scale, its time in the CSV the time the T cursor reads there; the waveform follows the channel
		// panel (its texts from the view's resources and unit logics) and a drag of the T cursor, exports as CSV and BMP
		// and prints.
		[Fact]
		public void WaveformMonitorSamplesUploadsAndDrawsTheDriversSignal()
		{
			IDocument doc = DocumentTests.NewDocument("AR", "AR-D");
			try {
				Assert.True(TheProgram.OnUi(() => doc.GetFunction("OnlineModeFunction").DoFunction()));
				Assert.True(TheProgram.OnUi(() => doc.GetFunction("WaveViewFunction").DoFunction()));
				var vdataMan = (ExWaveViewDataManager)doc.GetProperty("WaveViewData");
				var dataMan = (IWaveDataManager)doc.GetProperty("WaveData");
				Form window = TheProgram.OnUi(() => TheProgram.Frame.MdiChildren.First(f => TheProgram.AllControls(f).Any(c => c.Name == "startButton")));
				Button start = TheProgram.OnUi(() => TheProgram.AllControls(window).OfType<Button>().First(c => c.Name == "startButton"));
				ComboBox mode = TheProgram.OnUi(() => TheProgram.AllControls(window).OfType<ComboBox>().First(c => c.Name == "triggerModeComboBox"));
				// The settings this test takes (the last ones are kept in the settings file).
				TheProgram.OnUi(() => {
					mode.Text = "Single";
					TheProgram.AllControls(window).OfType<ComboBox>().First(c => c.Name == "timeScaleComboBox").Text = "2";
					TheProgram.AllControls(window).OfType<ComboBox>().First(c => c.Name == "groupBox11ComboBox2").Text = "0.5";
					TheProgram.AllControls(window).OfType<CheckBox>().First(c => c.Name == "groupBox12CheckBox1").Checked = true;
				});
				var boxes = new System.Collections.Generic.List<string>();
				TheProgram.Answering(box => { boxes.Add(box.Text); TheProgram.Click(box, "OK"); }, () => { TheProgram.ClickOn(start); return true; }, boxes);
				for (int i = 0; i < 100 && TheProgram.OnUi(() => vdataMan.WaveBusyFlag); i++)
					Thread.Sleep(100);
				Assert.False(TheProgram.OnUi(() => vdataMan.WaveBusyFlag), "still sampling");
				Assert.Empty(boxes);
				Assert.Contains("V1 20-40-02-", File.ReadAllText(Path.Combine(dir, ".driver.log")));
				Assert.Equal("CH1|Signal|Scale|kr/min|Baseline|kr/min", TheProgram.OnUi(() => string.Join("|", new[] { "CheckBox1", "Label1", "Label2", "Label3", "Label4", "Label5" }
					.Select(n => TheProgram.AllControls(window).First(c => c.Name == "groupBox11" + n).Text))));

				Hashtable data = dataMan.GetWaveDatas();
				decimal[] ch1 = (decimal[])data["CH1"], ch2 = (decimal[])data["CH2"], ch3 = (decimal[])data["CH3"];
				// The start shift s (a multiple of 10) that makes CH1 the emulator's sine; CH2 follows with phase 1.
				int s = Enumerable.Range(-1, 11).Select(k => k * 10).Last(k => k < 0 || Enumerable.Range(0, 128).All(n => Math.Abs(ch1[n] * 1000 - Sine(n + k, 0)) <= 1));
				Assert.True(s >= 0, string.Join(" ", ch1.Take(10)));
				Assert.All(Enumerable.Range(0, 128), n => Assert.True(Math.Abs(ch2[n] * 1000 - Sine(n + s, 1)) <= 1));
				Assert.All(Enumerable.Range(0, 96), n => Assert.Equal(((n + s) / 10) & 1, (int)ch3[n]));

				Point[] points = TheProgram.OnUi(() => vdataMan.GetWaveData("CH1"));
				int gnd = TheProgram.OnUi(() => vdataMan.GetChGnd("CH1").Y);
				decimal scale = TheProgram.OnUi(() => vdataMan.GetChScale("CH1"));
				int div = TheProgram.OnUi(() => vdataMan.DivHeight);
				Assert.True(points.Length > 100);
				Assert.All(Enumerable.Range(0, points.Length), n => Assert.True(Math.Abs(points[n].Y - (gnd - (double)(ch1[n] / scale) * div)) <= 1));

				// File > Export waveform: the samples as CSV (time, then one column per channel), the picture as BMP.
				string csv = Path.Combine(Path.GetTempPath(), "wave-" + Process.GetCurrentProcess().Id + ".csv"), bmp = Path.ChangeExtension(csv, ".bmp");
				foreach (string path in new[] { csv, bmp }) {
					File.Delete(path);
					Assert.True(TheProgram.Answering(SaveAs(path), () => doc.GetFunction("WaveExportFunction").DoFunction()));
				}
				string[] lines = File.ReadAllLines(csv);
				Assert.Equal("Time[ms],CH1:Speed[kr/min],CH2:Speed[kr/min],CH3:START[-],CH4:START[-]", lines[0]);
				Assert.Equal(129, lines.Length);
				Assert.Equal(ch1[10], decimal.Parse(lines[11].Split(',')[1]));
				int left = TheProgram.OnUi(() => vdataMan.WaveReactangle.Left), divWidth = TheProgram.OnUi(() => vdataMan.DivWidth);
				Assert.All(Enumerable.Range(0, points.Length), n => Assert.True(Math.Abs(decimal.Parse(lines[n + 1].Split(',')[0]) - (decimal)(points[n].X - left) * 2 / divWidth) < 0.001m, lines[n + 1]));
				using (var picture = new Bitmap(bmp))
					Assert.Equal(new Size(680, 440), picture.Size);
				File.Delete(csv);
				File.Delete(bmp);

				// File > Print prints the waveform's picture under its title after the parameters.
				string pdfDir = Path.Combine(Environment.GetEnvironmentVariable("HOME"), "PDF");
				Directory.CreateDirectory(pdfDir);
				string[] before = Directory.GetFiles(pdfDir, "*.pdf");
				Assert.True(TheProgram.Answering(form => form.BeginInvoke((Action)(() => TheProgram.Click(form, "Print"))), () => doc.GetFunction("PrintFunction").DoFunction()));
				// The printer may still hand over another test's page first: the first new PDF with the waveform counts.
				string printed = "";
				var seen = new System.Collections.Generic.HashSet<string>(before);
				for (int i = 0; i < 300 && !printed.Contains("Waveform"); i++, Thread.Sleep(100))
					foreach (string pdf in Directory.GetFiles(pdfDir, "*.pdf").Where(seen.Add)) {
						Thread.Sleep(1000);
						Process text = Process.Start(new ProcessStartInfo("pdftotext", "\"" + pdf + "\" -") { UseShellExecute = false, RedirectStandardOutput = true });
						printed = text.StandardOutput.ReadToEnd();
						text.WaitForExit();
					}
				Assert.True(printed.Contains("Parameters") && printed.Contains("Waveform"), printed);

				// The channel panel: CH1's scale 2 redraws its trace at a quarter of the height, CH2 unticked hides it.
				TheProgram.OnUi(() => {
					TheProgram.AllControls(window).OfType<ComboBox>().First(c => c.Name == "groupBox11ComboBox2").Text = "2";
					TheProgram.AllControls(window).OfType<CheckBox>().First(c => c.Name == "groupBox12CheckBox1").Checked = false;
				});
				Assert.Equal(2, TheProgram.OnUi(() => vdataMan.GetChScale("CH1")));
				Assert.False(TheProgram.OnUi(() => vdataMan.GetChVisible("CH2")));
				points = TheProgram.OnUi(() => vdataMan.GetWaveData("CH1"));
				Assert.All(Enumerable.Range(0, points.Length), n => Assert.True(Math.Abs(points[n].Y - (gnd - (double)(ch1[n] / 2) * div)) <= 1));

				// The T cursor shown, a drag of T1 in the picture moves it (and its reading) one division.
				PictureBox wave = TheProgram.OnUi(() => TheProgram.AllControls(window).OfType<PictureBox>().First(c => c.Name == "pictureBox1"));
				int t1 = TheProgram.OnUi(() => { TheProgram.AllControls(window).OfType<CheckBox>().First(c => c.Name == "tMeasureCheckBox").Checked = true; return vdataMan.GetTMeasureX("T1"); });
				TheProgram.OnUi(() => {
					foreach (var step in new[] { Tuple.Create("OnMouseDown", t1), Tuple.Create("OnMouseMove", t1 + divWidth), Tuple.Create("OnMouseUp", t1 + divWidth) })
						typeof(Control).GetMethod(step.Item1, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(wave, new object[] { new MouseEventArgs(MouseButtons.Left, 1, step.Item2, 200, 0) });
				});
				Assert.Equal(t1 + divWidth, TheProgram.OnUi(() => vdataMan.GetTMeasureX("T1")));

				// CH1's trigger level stays put on screen while its zero line moves a division up and back: its value
				// follows the new zero line.
				TheProgram.OnUi(() => vdataMan.SetTriggerLevelY("CH1", gnd));
				foreach (int y in new[] { gnd - div, gnd }) {
					Assert.True(TheProgram.OnUi(() => vdataMan.SetChGndY("CH1", y)));
					Assert.Equal(TheProgram.OnUi(() => vdataMan.ConvertToYValue("CH1", vdataMan.GetTriggerLevelY("CH1"))),
						TheProgram.OnUi(() => vdataMan.GetTriggerChItemTbl().Values.Cast<TriggerChItem>().First(t => t.ChName == "CH1").Level));
				}
			}
			finally {
				TheProgram.OnUi(() => doc.GetFunction("OfflineModeFunction").DoFunction());
				TheProgram.Answering(form => TheProgram.Click(form, "No"), () => doc.GetFunction("CloseFunction").DoFunction());
			}
		}

		// The view's Favorites button opens the favorites dialog; Save keeps the monitor's settings under a name
		// and comment, Load puts them (trigger mode, time division) back into the view, Delete removes the entry.
		[Fact]
		public void FavoritesSaveLoadAndDeleteTheMonitorSettings()
		{
			IDocument doc = DocumentTests.NewDocument("AR", "AR-D");
			string name = "fav" + Process.GetCurrentProcess().Id, group = doc.GetSystem().RegTypeName;
			try {
				Assert.True(TheProgram.OnUi(() => doc.GetFunction("WaveViewFunction").DoFunction()));
				var vdataMan = (ExWaveViewDataManager)doc.GetProperty("WaveViewData");
				Form window = TheProgram.OnUi(() => TheProgram.Frame.MdiChildren.First(f => TheProgram.AllControls(f).Any(c => c.Name == "favoriteButton")));
				Button favorites = TheProgram.OnUi(() => TheProgram.AllControls(window).OfType<Button>().First(c => c.Name == "favoriteButton"));
				ComboBox mode = TheProgram.OnUi(() => TheProgram.AllControls(window).OfType<ComboBox>().First(c => c.Name == "triggerModeComboBox"));
				var boxes = new System.Collections.Generic.List<string>();
				// Opens the dialog and runs step on it, then closes it; message boxes are answered OK.
				Action<Action<Form>> inDialog = step => {
					bool done = false;
					TheProgram.Answering(form => {
						form = Application.OpenForms.Cast<Form>().Last(f => f.Modal && f.Visible);
						if (form.Name != "WaveFavoriteDialog") {
							boxes.Add(TheProgram.MessageText(form));
							form.BeginInvoke((Action)(() => TheProgram.Click(form, "OK", "Yes")));
						}
						else if (!done) {
							done = true;
							form.BeginInvoke((Action)(() => { step(form); TheProgram.Click(form, "Close"); }));
						}
					}, () => { TheProgram.ClickOn(favorites); return true; });
				};
				Func<Form, string, Control> control = (form, n) => TheProgram.AllControls(form).First(c => c.Name == n);
				Action<Form> select = form => ((ListView)control(form, "listView1")).Items.Cast<ListViewItem>().First(i => i.Text == name).Selected = true;

				ComboBox timeScale = TheProgram.OnUi(() => TheProgram.AllControls(window).OfType<ComboBox>().First(c => c.Name == "timeScaleComboBox"));
				TheProgram.OnUi(() => { mode.SelectedIndex = 1; timeScale.Text = "2"; });
				inDialog(form => {
					control(form, "nameTextBox").Text = name;
					control(form, "commentTextBox").Text = "normal trigger";
					((Button)control(form, "saveButton")).PerformClick();
				});
				Assert.Equal("normal trigger", FavoriteManager.GetFavoriteManager().GetPathTable(group)[name]);

				TheProgram.OnUi(() => { mode.SelectedIndex = 0; timeScale.Text = "1"; });
				Assert.Equal(0, TheProgram.OnUi(() => vdataMan.GetTriggerMode()));
				inDialog(form => { select(form); ((Button)control(form, "loadButton")).PerformClick(); });
				Assert.Equal(1, TheProgram.OnUi(() => vdataMan.GetTriggerMode()));
				Assert.Equal("Normal", TheProgram.OnUi(() => mode.Text));
				Assert.Equal(2, TheProgram.OnUi(() => vdataMan.GetTimeScale()));

				inDialog(form => { select(form); ((Button)control(form, "deleteButton")).PerformClick(); });
				Assert.False(FavoriteManager.GetFavoriteManager().GetPathTable(group).ContainsKey(name));
				Assert.True(boxes.Count == 1 && boxes[0].StartsWith("Delete the selected favorite?"), string.Join(" | ", boxes));
			}
			finally {
				FavoriteManager.GetFavoriteManager().RemoveFavoriteData("", name, group);
				TheProgram.Answering(form => TheProgram.Click(form, "No"), () => doc.GetFunction("CloseFunction").DoFunction());
			}
		}

		// Cut in the favorites list's menu, then Paste into a folder that holds a favorite of the same name: the
		// paste is refused and the cut favorite stays where it was.
		[Fact]
		public void FavoritesCutThenARefusedPasteKeepsTheFavorite()
		{
			IDocument doc = DocumentTests.NewDocument("AR", "AR-D");
			string name = "cut" + Process.GetCurrentProcess().Id, group = doc.GetSystem().RegTypeName;
			FavoriteManager favorites = FavoriteManager.GetFavoriteManager();
			var boxes = new System.Collections.Generic.List<string>();
			try {
				Assert.True(TheProgram.OnUi(() => favorites.AddFavoriteData("", name, group, new ArrayList(), "to cut")
					&& favorites.CreateNewDirectory("", name + "dir", group) && favorites.AddFavoriteData("\\" + name + "dir", name, group, new ArrayList(), "there")));
				Assert.True(TheProgram.OnUi(() => doc.GetFunction("WaveViewFunction").DoFunction()));
				Form window = TheProgram.OnUi(() => TheProgram.Frame.MdiChildren.First(f => TheProgram.AllControls(f).Any(c => c.Name == "favoriteButton")));
				bool done = false;
				TheProgram.Answering(form => {
					form = Application.OpenForms.Cast<Form>().Last(f => f.Modal && f.Visible);
					if (form.Name != "WaveFavoriteDialog") {
						boxes.Add(TheProgram.MessageText(form));
						form.BeginInvoke((Action)(() => TheProgram.Click(form, "OK")));
					}
					else if (!done) {
						done = true;
						form.BeginInvoke((Action)(() => {
							var tree = TheProgram.AllControls(form).OfType<TreeView>().First(c => c.Name == "treeView1");
							var list = TheProgram.AllControls(form).OfType<ListView>().First(c => c.Name == "listView1");
							Func<string, MenuItem> menu = n => list.ContextMenu.MenuItems.Cast<MenuItem>().First(m => m.Name == n);
							list.Items.Cast<ListViewItem>().First(i => i.Text == name).Selected = true;
							menu("cutMenuItem").PerformClick();
							tree.SelectedNode = tree.Nodes[0].Nodes.Cast<TreeNode>().First(t => t.Text == name + "dir");
							menu("pasteMenuItem").PerformClick();
							TheProgram.Click(form, "Close");
						}));
					}
				}, () => { TheProgram.ClickOn(TheProgram.AllControls(window).First(c => c.Name == "favoriteButton")); return true; });
				Assert.Equal("to cut", favorites.GetPathTable(group)[name]);
				Assert.Equal("there", ((Hashtable)favorites.GetPathTable(group)[name + "dir"])[name]);
				Assert.True(boxes.Count == 1, string.Join(" | ", boxes));
			}
			finally {
				favorites.RemoveFavoriteData("", name, group);
				favorites.RemoveFavoriteData("\\" + name + "dir", "", group);
				TheProgram.Answering(form => TheProgram.Click(form, "No"), () => doc.GetFunction("CloseFunction").DoFunction());
			}
		}

		// Rename in the favorites list's menu with no favorite selected does nothing (no error, nothing to edit).
		[Fact]
		public void FavoritesRenameWithNothingSelectedDoesNothing()
		{
			IDocument doc = DocumentTests.NewDocument("AR", "AR-D");
			try {
				Assert.True(TheProgram.OnUi(() => doc.GetFunction("WaveViewFunction").DoFunction()));
				Form window = TheProgram.OnUi(() => TheProgram.Frame.MdiChildren.First(f => TheProgram.AllControls(f).Any(c => c.Name == "favoriteButton")));
				ListView list = null;
				TheProgram.Answering(form => {
					form = Application.OpenForms.Cast<Form>().Last(f => f.Modal && f.Visible);
					list = TheProgram.AllControls(form).OfType<ListView>().First(c => c.Name == "listView1");
					list.ContextMenu.MenuItems.Cast<MenuItem>().First(m => m.Name == "renameMenuItem").PerformClick();
					form.BeginInvoke((Action)(() => TheProgram.Click(form, "Close")));
				}, () => { TheProgram.ClickOn(TheProgram.AllControls(window).First(c => c.Name == "favoriteButton")); return true; });
				Assert.Empty(TheProgram.OnUi(() => list.SelectedItems.Cast<ListViewItem>().ToList()));
				Assert.False(TheProgram.OnUi(() => list.LabelEdit));
			}
			finally {
				TheProgram.Answering(form => TheProgram.Click(form, "No"), () => doc.GetFunction("CloseFunction").DoFunction());
			}
		}

		// Tools > Export waveform favorites writes the ticked groups to a file; Tools > Import waveform favorites
		// reads one back, shows its groups and merges them into the favorites.
		[Fact]
		public void FavoritesExportToAFileAndImportBack()
		{
			string name = "exp" + Process.GetCurrentProcess().Id, group = "ARD";
			string file = Path.Combine(Path.GetTempPath(), name + ".xml");
			FavoriteManager favorites = FavoriteManager.GetFavoriteManager();
			var boxes = new System.Collections.Generic.List<string>();
			Action<Form> answer = form => {
				form = Application.OpenForms.Cast<Form>().Last(f => f.Modal && f.Visible);
				if (form.Name == "WaveFavoriteImportExportDialog") {
					foreach (ListViewItem item in TheProgram.AllControls(form).OfType<ListView>().First().Items)
						item.Checked = item.Text == "AR-D";
					form.BeginInvoke((Action)(() => TheProgram.Click(form, "OK")));
				}
				else if (form.GetType().Name.Contains("MessageBox")) {
					boxes.Add(TheProgram.MessageText(form));
					form.BeginInvoke((Action)(() => TheProgram.Click(form, "OK")));
				}
				else {
					TheProgram.AllControls(form).OfType<ComboBox>().First(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown).Text = file;
					form.BeginInvoke((Action)(() => TheProgram.Click(form, "Save", "Open")));
				}
			};
			try {
				Assert.True(TheProgram.OnUi(() => favorites.AddFavoriteData("", name, group, new ArrayList { "WaveViewTriggerMode" }, "to export")));
				Assert.True(TheProgram.Answering(answer, () => TheProgram.App.GetFunction("WaveFavoriteExportFunction").DoFunction()));
				Assert.Contains("name=\"" + name + "\"", File.ReadAllText(file));
				// A comment written into the exported group is no favorite and does not stop the import.
				File.WriteAllText(file, File.ReadAllText(file).Replace("<data ", "<!-- note --><data "));

				Assert.True(favorites.RemoveFavoriteData("", name, group));
				Assert.True(TheProgram.Answering(answer, () => TheProgram.App.GetFunction("WaveFavoriteImportFunction").DoFunction()));
				Assert.Equal("to export", favorites.GetPathTable(group)[name]);
				Assert.True(boxes.Count == 3 && boxes[0].StartsWith("The favorites were exported.") && boxes[1].StartsWith("Merge the favorites")
					&& boxes[2].StartsWith("The favorites were imported."), string.Join(" | ", boxes));
			}
			finally {
				favorites.RemoveFavoriteData("", name, group);
				File.Delete(file);
			}
		}

		// With the driver silent, START ends the sampling with the link's error in a message box and the view
		// ready to start again.
		[Fact]
		public void SamplingWithTheDriverSilentReportsTheError()
		{
			IDocument doc = DocumentTests.NewDocument("AR", "AR-D");
			try {
				Assert.True(TheProgram.OnUi(() => doc.GetFunction("OnlineModeFunction").DoFunction()));
				Assert.True(TheProgram.OnUi(() => doc.GetFunction("WaveViewFunction").DoFunction()));
				var vdataMan = (ExWaveViewDataManager)doc.GetProperty("WaveViewData");
				Form window = TheProgram.OnUi(() => TheProgram.Frame.MdiChildren.First(f => TheProgram.AllControls(f).Any(c => c.Name == "startButton")));
				Button start = TheProgram.OnUi(() => TheProgram.AllControls(window).OfType<Button>().First(c => c.Name == "startButton"));
				var boxes = new System.Collections.Generic.List<string>();
				Process.Start("kill", "-STOP " + driverPid).WaitForExit();
				try {
					TheProgram.Answering(box => { }, () => { TheProgram.ClickOn(start); return true; });
					for (int i = 0; i < 100 && boxes.Count == 0; i++) {
						Thread.Sleep(100);
						TheProgram.OnUi(() => {
							Form box = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible);
							if (box != null) {
								boxes.Add(TheProgram.MessageText(box));
								box.BeginInvoke((Action)(() => TheProgram.Click(box, "OK")));
							}
						});
					}
				}
				finally {
					Process.Start("kill", "-CONT " + driverPid).WaitForExit();
				}
				Assert.True(boxes.Count == 1 && boxes[0].StartsWith("The waveform could not be sampled.") && boxes[0].Contains("The driver did not answer."), string.Join(" | ", boxes));
				Assert.False(TheProgram.OnUi(() => vdataMan.WaveBusyFlag));
			}
			finally {
				TheProgram.OnUi(() => doc.GetFunction("OfflineModeFunction").DoFunction());
				TheProgram.Answering(form => TheProgram.Click(form, "No"), () => doc.GetFunction("CloseFunction").DoFunction());
			}
		}

		// A double click on a gain tuning grid's cell opens its edit control; Enter sends the value typed.
		static bool EditCell(AxMSFlexGridLib.AxMSFlexGrid grid, int row, int value)
		{
			grid.Row = grid.RowSel = row;
			grid.Col = grid.ColSel = 1;
			typeof(Control).GetMethod("OnDoubleClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(grid, new object[] { EventArgs.Empty });
			NumericUpDown edit = grid.Controls.OfType<NumericUpDown>().First(c => c.Visible);
			edit.Value = value;
			typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(edit, new object[] { new KeyEventArgs(Keys.Return) });
			return true;
		}

		// A mistake: a gain edited in View > Gain tuning before going online is refused with an error box and
		// nothing goes to the driver; the program goes on.
		[Fact]
		public void GainTuningEditBeforeGoingOnlineIsRefused()
		{
			IDocument doc = DocumentTests.NewDocument("NX", "NX-D");
			var boxes = new System.Collections.Generic.List<string>();
			try {
				Form window;
				MonitorTests.CommuCheckBox(doc, "GainTuningViewFunction", out window);
				var grid = TheProgram.OnUi(() => TheProgram.AllControls(window).OfType<AxMSFlexGridLib.AxMSFlexGrid>().First());
				TheProgram.Answering(box => { boxes.Add(TheProgram.MessageText(box)); TheProgram.Click(box, "OK"); }, () => EditCell(grid, 1, 150));
				Assert.Single(boxes);
				Assert.DoesNotContain("V1 20-83-", File.ReadAllText(Path.Combine(dir, ".driver.log")));
				boxes.Clear();
			}
			finally {
				TheProgram.Answering(box => { boxes.Add(TheProgram.MessageText(box)); TheProgram.Click(box, "No", "OK"); }, () => doc.GetFunction("CloseFunction").DoFunction());
			}
		}

		// View > Gain tuning on NX: ticking Online brings the document's gains to the driver's view (monitor and
		// grid); the grid pastes, selects all, copies, initializes and edits a cell, marking rows at their defaults;
		// START samples the waveform; unticking asks, and Yes writes the tuned gains to the driver's NV and the document.
		[Fact]
		public void GainTuningEditsTheGainsOnlineSamplesAndSyncs()
		{
			IDocument doc = DocumentTests.NewDocument("NX", "NX-D");
			var boxes = new System.Collections.Generic.List<string>();
			try {
				Form window;
				CheckBox online = MonitorTests.CommuCheckBox(doc, "GainTuningViewFunction", out window);
				// The document's own (not default) value goes online too.
				Assert.True(TheProgram.OnUi(() => ((IEditDataManager)doc.GetProperty("ParamData")).SetValue(785, 85)));
				Assert.Empty(MonitorTests.GoOnline(online));
				var grid = TheProgram.OnUi(() => TheProgram.AllControls(window).OfType<AxMSFlexGridLib.AxMSFlexGrid>().First());
				Label[] monitor = TheProgram.OnUi(() => Enumerable.Range(1, 3).Select(n => TheProgram.AllControls(window).OfType<Label>().First(c => c.Name == "valueLabel" + n)).ToArray());
				Func<string> monitored = () => TheProgram.OnUi(() => string.Join("|", monitor.Select(l => l.Text)));
				Assert.Equal("Position loop gain [Hz]|50|85|300", TheProgram.OnUi(() => grid.get_TextMatrix(1, 0) + "|" + grid.get_TextMatrix(1, 1) + "|" + grid.get_TextMatrix(2, 1) + "|" + grid.get_TextMatrix(3, 1)));
				Assert.Equal("50|85|300", monitored());
				var gains = (IEditDataManager)doc.GetProperty("GainData");
				Func<int, Color> foreColor = row => TheProgram.OnUi(() => { grid.Row = row; grid.Col = 1; return grid.CellForeColor; });
				Assert.Equal(Color.Gray, foreColor(1));

				// Paste into the first cell: the gains change in the driver's view, the changed row loses its default mark.
				MenuItem[] menu = TheProgram.OnUi(() => grid.ContextMenu.MenuItems.Cast<MenuItem>().ToArray());
				TheProgram.OnUi(() => { Clipboard.SetText("100\r\n90"); grid.Row = grid.RowSel = 1; grid.Col = grid.ColSel = 1; menu[1].PerformClick(); });
				Assert.Equal("100|90|300", TheProgram.OnUi(() => grid.get_TextMatrix(1, 1) + "|" + grid.get_TextMatrix(2, 1) + "|" + grid.get_TextMatrix(3, 1)));
				Assert.Equal(100, gains.GetValue(784));
				Assert.Equal(Color.Black, foreColor(1));
				// The monitor follows (it refreshes on each poll of the driver).
				for (int i = 0; i < 50 && monitored() != "100|90|300"; i++)
					Thread.Sleep(100);
				Assert.Equal("100|90|300", monitored());
				// Select all, copy; initialize the second row only.
				TheProgram.OnUi(() => { menu[2].PerformClick(); menu[0].PerformClick(); });
				Assert.Equal("100\r\n90\r\n300", TheProgram.OnUi(() => Clipboard.GetText()).TrimEnd());
				TheProgram.OnUi(() => { grid.Row = grid.RowSel = 2; grid.Col = grid.ColSel = 1; menu[3].PerformClick(); });
				Assert.Equal(80, gains.GetValue(785));
				Assert.Equal("80", TheProgram.OnUi(() => grid.get_TextMatrix(2, 1)));
				Assert.Equal(Color.Gray, foreColor(2));
				TheProgram.OnUi(() => EditCell(grid, 3, 350));
				Assert.Equal(350, gains.GetValue(786));
				Assert.Equal("350", TheProgram.OnUi(() => grid.get_TextMatrix(3, 1)));

				// START samples once: CH1 is the emulator's sine.
				var vdataMan = (ExWaveViewDataManager)doc.GetProperty("GainWaveViewData");
				TheProgram.OnUi(() => TheProgram.AllControls(window).OfType<ComboBox>().First(c => c.Name == "triggerModeComboBox").Text = "Single");
				TheProgram.Answering(box => { boxes.Add(TheProgram.MessageText(box)); TheProgram.Click(box, "OK"); }, () => { TheProgram.ClickOn(TheProgram.AllControls(window).OfType<Button>().First(c => c.Name == "startButton")); return true; });
				for (int i = 0; i < 100 && TheProgram.OnUi(() => vdataMan.WaveBusyFlag); i++)
					Thread.Sleep(100);
				Assert.Empty(boxes);
				decimal[] ch1 = (decimal[])((IWaveDataManager)gains).GetWaveDatas()["CH1"];
				Assert.Contains(Enumerable.Range(-1, 11), k => Enumerable.Range(0, 128).All(n => Math.Abs(ch1[n] * 1000 - Sine(n + k * 10, 0)) <= 1));
				Assert.True(TheProgram.OnUi(() => vdataMan.GetWaveData("CH1")).Length > 100);

				// Unticking asks; Yes stores the tuned gains in the driver and the document takes them.
				TheProgram.Answering(box => { if (box.GetType().Name != "ProgressDialog") { boxes.Add(TheProgram.MessageText(box)); TheProgram.Click(box, "Yes", "OK"); } }, () => { TheProgram.ClickOn(online); return true; });
				Assert.False(TheProgram.OnUi(() => online.Checked));
				Assert.True(boxes.Count == 1 && boxes[0].StartsWith("The gains were changed online"), string.Join(";", boxes));
				Assert.Equal(100, ((IEditDataManager)doc.GetProperty("ParamData")).GetValue(784));
				Assert.Equal(350, ((IEditDataManager)doc.GetProperty("ParamData")).GetValue(786));
				Assert.Contains("V1 20-01-21-", File.ReadAllText(Path.Combine(dir, ".driver.log")));
				boxes.Clear();
			}
			finally {
				TheProgram.Answering(box => { boxes.Add(TheProgram.MessageText(box)); TheProgram.Click(box, "No", "OK"); }, () => doc.GetFunction("CloseFunction").DoFunction());
			}
		}

		// NX shut-down (NXLib's online shut-down function): when the PC shuts down while the gains are tuned online,
		// it asks; No reads the driver's own gains back (NV) and shows the document's again, then logs out.
		[Fact]
		public void GainTuningShutDownOnNxAsksAndReadsBack()
		{
			IDocument doc = DocumentTests.NewDocument("NX", "NX-D");
			var boxes = new System.Collections.Generic.List<string>();
			try {
				Form window;
				CheckBox online = MonitorTests.CommuCheckBox(doc, "GainTuningViewFunction", out window);
				Assert.Empty(MonitorTests.GoOnline(online));
				var grid = TheProgram.OnUi(() => TheProgram.AllControls(window).OfType<AxMSFlexGridLib.AxMSFlexGrid>().First());
				var gains = (IEditDataManager)doc.GetProperty("GainData");
				MenuItem paste = TheProgram.OnUi(() => grid.ContextMenu.MenuItems[1]);
				TheProgram.OnUi(() => { Clipboard.SetText("150"); grid.Row = grid.RowSel = 1; grid.Col = grid.ColSel = 1; paste.PerformClick(); });
				Assert.Equal(150, gains.GetValue(784));

				var commuView = (IViewManager)doc.GetProperty("GainTuningView");
				bool stopped = TheProgram.Answering(box => { if (box.GetType().Name != "ProgressDialog") { boxes.Add(TheProgram.MessageText(box)); TheProgram.Click(box, "No", "OK"); } }, () => commuView.PreStop(true));
				Assert.True(stopped, string.Join(";", boxes) + " " + commuView.LastError.ToString("X8"));
				Assert.True(boxes.Count == 1 && boxes[0].StartsWith("The gains were changed online"), string.Join(";", boxes));
				Assert.Equal(0, commuView.LastError);
				Assert.Equal(50, gains.GetValue(784));
				Assert.Equal("50", TheProgram.OnUi(() => grid.get_TextMatrix(1, 1)));
				Assert.Equal(50, ((IEditDataManager)doc.GetProperty("ParamData")).GetValue(784));
				string log = File.ReadAllText(Path.Combine(dir, ".driver.log"));
				int written = log.IndexOf("V1 20-83-10-96-00-"), readBack = log.IndexOf("V1 20-01-24-", Math.Max(written, 0));
				Assert.True(written > 0 && readBack > written, log);
				boxes.Clear();
			}
			finally {
				TheProgram.Answering(box => { boxes.Add(TheProgram.MessageText(box)); TheProgram.Click(box, "No", "OK"); }, () => doc.GetFunction("CloseFunction").DoFunction());
			}
		}
	}
}
