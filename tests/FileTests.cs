using System;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using MEXE02CommonLib;
using Xunit;

namespace MEXE02.Tests
{
	// On a new AZ-D document: Save As / Save and File > Open of the .mx2 file, CSV export of
	// the parameter grid, print to the PDF printer (cups-pdf writes ~/PDF), print preview, page setup with
	// the header dialog. Buttons that open another modal form are clicked after the timer tick returns.
	[Collection("Program")]
	public class FileTests
	{
		static readonly string dir = Path.Combine(Path.GetTempPath(), "mexe02-files-" + Process.GetCurrentProcess().Id);
		static readonly string pdfDir = Path.Combine(Environment.GetEnvironmentVariable("HOME"), "PDF");

		static string NewPath(string name)
		{
			Directory.CreateDirectory(dir);
			string path = Path.Combine(dir, name);
			File.Delete(path);
			return path;
		}

		static void Later(Form form, params string[] buttons)
		{
			form.BeginInvoke((Action)(() => TheProgram.Click(form, buttons)));
		}

		// The topmost modal form: the timer hands over the first one open.
		static Form Top()
		{
			return Application.OpenForms.Cast<Form>().Last(f => f.Modal && f.Visible);
		}

		// Answers a file dialog: the path into its file name box, then Save / Open.
		static Action<Form> FileDialog(string path)
		{
			return form => {
				form = Top();
				ComboBox name = TheProgram.AllControls(form).OfType<ComboBox>().First(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown);
				name.Text = path;
				Later(form, "Save", "Open");
			};
		}

		static string Title(IDocument doc)
		{
			ClientWindowManager clientWin = (ClientWindowManager)doc.GetProperty("ClientWindowManager");
			return TheProgram.OnUi(() => ((Control)clientWin.GetActiveEditMenuView()).FindForm().Text);
		}

		static IEditDataManager Params(IDocument doc)
		{
			return (IEditDataManager)doc.GetProperty("ParamData");
		}

		static void Close(IDocument doc)
		{
			TheProgram.Answering(form => Later(Top(), "No"), () => doc.GetFunction("CloseFunction").DoFunction());
		}

		// Prints the document from its print dialog and returns the text of the PDF the printer writes (pdftotext
		// with option, e.g. -bbox for the words' places in points).
		static string PrintToPdf(IDocument doc, string option = "")
		{
			Directory.CreateDirectory(pdfDir);
			string[] before = Directory.GetFiles(pdfDir, "*.pdf");
			Assert.True(TheProgram.Answering(form => Later(Top(), "Print"), () => doc.GetFunction("PrintFunction").DoFunction()));
			for (int i = 0; i < 300; i++) {
				string pdf = Directory.GetFiles(pdfDir, "*.pdf").Except(before).FirstOrDefault();
				if (pdf != null) {
					Thread.Sleep(1000);
					Process p = Process.Start(new ProcessStartInfo("pdftotext", option + " \"" + pdf + "\" -") { UseShellExecute = false, RedirectStandardOutput = true });
					string text = p.StandardOutput.ReadToEnd();
					p.WaitForExit();
					return text;
				}
				Thread.Sleep(100);
			}
			throw new TimeoutException("no PDF in " + pdfDir);
		}

		[Fact]
		public void SaveAsAndSaveWriteTheFile()
		{
			IDocument doc = DocumentTests.NewDocument("AZ", "AZ-D");
			string path = NewPath("saveas.mx2");
			try {
				Assert.True(TheProgram.OnUi(() => Params(doc).SetValue(771, 12345)));
				Assert.True(TheProgram.Answering(FileDialog(path), () => doc.GetFunction("FileSaveAsFunction").DoFunction()));
				Assert.Equal(path, doc.FilePath);
				Assert.True(new FileInfo(path).Length > 0);
				Assert.StartsWith("saveas.mx2 |", Title(doc));

				// Save writes the same file again, without a dialog.
				DateTime written = File.GetLastWriteTimeUtc(path);
				Thread.Sleep(1100);
				Assert.True(TheProgram.OnUi(() => Params(doc).SetValue(771, 7)));
				Assert.StartsWith("saveas.mx2* |", Title(doc));
				Assert.True(TheProgram.Answering(form => Later(Top(), "Cancel"), () => doc.GetFunction("FileSaveFunction").DoFunction()));
				Assert.Equal(path, doc.FilePath);
				Assert.True(File.GetLastWriteTimeUtc(path) > written);
				Assert.StartsWith("saveas.mx2 |", Title(doc));
			}
			finally {
				Close(doc);
			}
		}

		// Save As to an existing file of a type not offered is refused with an error and leaves that file as it was.
		[Fact]
		public void SaveAsToAnotherTypeKeepsThatFile()
		{
			IDocument doc = DocumentTests.NewDocument("AZ", "AZ-D");
			string path = NewPath("keep.txt");
			File.WriteAllText(path, "keep");
			try {
				Assert.False(TheProgram.Answering(form => { if (Top().GetType().Name == "MessageBoxForm") Later(Top(), "Yes", "OK"); else FileDialog(path)(form); },
					() => doc.GetFunction("FileSaveAsFunction").DoFunction()));
				Assert.Equal("keep", File.ReadAllText(path));
			}
			finally {
				Close(doc);
			}
		}

		[Fact]
		public void OpenRecreatesTheSavedDocument()
		{
			IDocument doc = DocumentTests.NewDocument("AZ", "AZ-D");
			string path = NewPath("open.mx2");
			Assert.True(TheProgram.OnUi(() => Params(doc).SetValue(771, 4321) && Params(doc).SetValue(773, 0xA)));
			Assert.True(TheProgram.Answering(FileDialog(path), () => doc.GetFunction("FileSaveAsFunction").DoFunction()));
			ISeries series = doc.Series;
			Close(doc);

			Assert.True(TheProgram.Answering(FileDialog(path), () => TheProgram.App.GetFunction("FileOpenFunction").DoFunction()));
			IDocument opened = series.GetDocumentList().Cast<IDocument>().Single(d => d.FilePath == path);
			try {
				Assert.Equal(4321, Params(opened).GetValue(771));
				Assert.Equal(0xA, Params(opened).GetValue(773));
				Assert.Equal(500, Params(opened).GetValue(770));
				Assert.Equal("AZ-D", opened.GetSystem().SystemName);
			}
			finally {
				Close(opened);
			}
		}

		// On the AR series (V1, header with the actuator ids): Save As an .mx2a file, File > Open of it.
		[Fact]
		public void ArFileSavesAndOpensWithItsValues()
		{
			IDocument doc = DocumentTests.NewDocument("AR", "AR-D");
			string path = NewPath("ar.mx2a");
			ISeries series = doc.Series;
			try {
				Assert.True(TheProgram.OnUi(() => Params(doc).SetValue(771, 2468) && Params(doc).SetValue(772, 0)));
				Assert.True(TheProgram.Answering(FileDialog(path), () => doc.GetFunction("FileSaveAsFunction").DoFunction()));
				Assert.StartsWith("ar.mx2a ID=0 |", Title(doc));
			}
			finally {
				Close(doc);
			}

			Assert.True(TheProgram.Answering(FileDialog(path), () => TheProgram.App.GetFunction("FileOpenFunction").DoFunction()));
			IDocument opened = series.GetDocumentList().Cast<IDocument>().Single(d => d.FilePath == path);
			try {
				Assert.Equal(2468, Params(opened).GetValue(771));
				Assert.Equal(0, Params(opened).GetValue(772));
				Assert.Equal(1000, Params(opened).GetValue(769));
				Assert.Equal("AR-D", opened.GetSystem().SystemName);
				Assert.StartsWith("ar.mx2a ID=0 |", Title(opened));
			}
			finally {
				Close(opened);
			}
		}

		// Closing a changed document with the window's own close box (Mono: MdiWindowManager's title buttons) asks
		// whether to save the changes; Yes saves it (Save As for an untitled one) and closes it, in every system.
		[Theory]
		[InlineData("AR", "AR-D", 771, "closed.mx2a")]
		[InlineData("AZ", "AZ-D", 771, "closed.mx2")]
		[InlineData("NX", "NX-D", 784, "closednx.mx2a")]
		public void CloseBoxAsksAndYesSavesTheChangedDocument(string series, string system, int id, string name)
		{
			IDocument doc = DocumentTests.NewDocument(series, system);
			string path = NewPath(name);
			string untitled = doc.FilePath;
			ISeries theSeries = doc.Series;
			try {
				Assert.True(TheProgram.OnUi(() => Params(doc).SetValue(id, 10)));
				ClientWindowManager clientWin = (ClientWindowManager)doc.GetProperty("ClientWindowManager");
				Form window = TheProgram.OnUi(() => ((Control)clientWin.GetActiveEditMenuView()).FindForm());
				// The close box as the mouse presses and releases it, once drawn (a maximized window's is in the frame's menu bar).
				BindingFlags all = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
				object manager = TheProgram.OnUi(() => typeof(Form).GetField("window_manager", all).GetValue(window));
				Func<Rectangle> closeBox = () => {
					object buttons = manager.GetType().GetProperty(window.WindowState == FormWindowState.Maximized ? "MaximizedTitleButtons" : "TitleButtons", all).GetValue(manager);
					object close = buttons.GetType().GetField("CloseButton", all).GetValue(buttons);
					return (Rectangle)close.GetType().GetField("Rectangle", all).GetValue(close);
				};
				for (int i = 0; i < 50 && TheProgram.OnUi(closeBox).IsEmpty; i++)
					Thread.Sleep(100);
				Rectangle box = TheProgram.OnUi(closeBox);
				string question = null;
				TheProgram.Answering(form => {
					if (form.GetType().Name != "MessageBoxForm")
						FileDialog(path)(form);
					else if (question == null) {
						question = TheProgram.MessageText(form);
						Later(form, "Yes");
					}
					else
						Later(form, "Cancel");
				}, () => {
					foreach (string step in new[] { "HandleTitleBarDown", "HandleTitleBarUp" })
						manager.GetType().GetMethod(step, all).Invoke(manager, new object[] { box.X + box.Width / 2, box.Y + box.Height / 2 });
					return true;
				});

				Assert.StartsWith("Save the changes to " + untitled + "?", question);
				Assert.True(new FileInfo(path).Length > 0);
				Assert.DoesNotContain(doc, theSeries.GetDocumentList().Cast<IDocument>());
			}
			finally {
				if (theSeries.GetDocumentList().Contains(doc))
					Close(doc);
			}
		}

		// Local data: the parameters alone saved to an .edc file and loaded back into the open document; the grid
		// saved as CSV.
		[Fact]
		public void LocalDataSavesAndLoadsTheParameters()
		{
			IDocument doc = DocumentTests.NewDocument("AZ", "AZ-D");
			string path = NewPath("local.edc");
			try {
				Assert.True(TheProgram.OnUi(() => Params(doc).SetValue(771, 3333)));
				Assert.True(TheProgram.Answering(FileDialog(path), () => doc.GetFunction("LocalDataSaveFunction").DoFunction()));
				Assert.True(new FileInfo(path).Length > 0);
				Assert.True(TheProgram.OnUi(() => Params(doc).SetValue(771, 5) && Params(doc).SetValue(772, 0)));

				Assert.True(TheProgram.Answering(FileDialog(path), () => doc.GetFunction("LocalDataOpenFunction").DoFunction()));
				Assert.Equal(3333, Params(doc).GetValue(771));
				Assert.Equal(1, Params(doc).GetValue(772));
				Assert.Contains(doc, doc.Series.GetDocumentList().Cast<IDocument>());

				// The grid as CSV: its rows as they are (cells tab-separated).
				string csv = NewPath("local.csv");
				Assert.True(TheProgram.Answering(FileDialog(csv), () => doc.GetFunction("LocalDataSaveFunction").DoFunction()));
				Assert.Contains("Operating speed [Hz]\t3333", File.ReadAllLines(csv));
			}
			finally {
				Close(doc);
			}
		}

		// The column layout shown is saved in the file's header (HeaderItem3.ColumnsAppearance 1 = one column) and
		// the file opens with the operation data showing that many columns; a layout the open's converter does not know
		// (7) is refused and leaves no window.
		[Fact]
		public void OpenAppliesTheColumnLayoutOfTheFile()
		{
			IDocument doc = DocumentTests.NewDocument("AZ", "AZ-D");
			string path = NewPath("columns.mx2");
			ISeries series = doc.Series;
			try {
				Assert.True(TheProgram.OnUi(() => doc.GetFunction("ColumnsShow1Function").DoFunction()));
				Assert.True(TheProgram.Answering(FileDialog(path), () => doc.GetFunction("FileSaveAsFunction").DoFunction()));
			}
			finally {
				Close(doc);
			}
			// The file at its header's column layout (after the application name, the ids and the revision).
			Func<FileStream> layout = () => {
				FileStream fs = File.Open(path, FileMode.Open);
				BinaryReader header = new BinaryReader(fs);
				header.ReadString();
				fs.Seek(8, SeekOrigin.Current);
				header.ReadChars(HeaderItem.REVISION_LENGTH);
				fs.Seek(8, SeekOrigin.Current);
				return fs;
			};
			using (FileStream fs = layout())
				Assert.Equal(1UL, new BinaryReader(fs).ReadUInt64());

			Assert.True(TheProgram.Answering(FileDialog(path), () => TheProgram.App.GetFunction("FileOpenFunction").DoFunction()));
			IDocument opened = series.GetDocumentList().Cast<IDocument>().Single(d => d.FilePath == path);
			try {
				Assert.Equal(1, ((ColumnsShowManagerImpl)opened.GetProperty("ColumnsShowManager")).ColShow);
				Assert.True(((ClientMenuManager)opened.GetProperty("ClientMenuManager")).GetMenuItem("ColumnsShow1Function").Checked);
				Assert.True(TheProgram.OnUi(() => opened.GetFunction("OpDataViewFunction").DoFunction()));
				Assert.Equal("\tNo.1", TheProgram.OnUi(() => (string)((IEditViewManager)opened.GetViewManager("OpDataView")).GetCellDatas()[0]));
			}
			finally {
				Close(opened);
			}

			using (FileStream fs = layout())
				new BinaryWriter(fs).Write(7UL);
			Assert.False(TheProgram.Answering(form => { if (Top().Text == "Open") FileDialog(path)(form); else Later(Top(), "OK"); },
				() => TheProgram.App.GetFunction("FileOpenFunction").DoFunction()));
			Assert.DoesNotContain(series.GetDocumentList().Cast<IDocument>(), d => d.FilePath == path);
			Assert.DoesNotContain(TheProgram.OnUi(() => Application.OpenForms.Cast<Form>().Where(f => f.Visible).Select(f => f.Text).ToList()), t => t.StartsWith("columns.mx2"));
		}

		// The emulated driver on the program's COM1 (stubs/start-driver.sh ARGS, or --stop).
		static void Driver(string args)
		{
			string root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ".."));
			var psi = new ProcessStartInfo("bash", "\"" + Path.Combine(root, "stubs", "start-driver.sh") + "\" " + args);
			psi.UseShellExecute = false;
			psi.RedirectStandardOutput = true;
			using (Process p = Process.Start(psi)) {
				p.StandardOutput.ReadToEnd();
				p.WaitForExit();
			}
		}

		// Paste of data read from the driver: the driver's position (AZ-D ids in registers 10/11, position
		// in 40) goes into the operation data's No.1 position.
		[Fact]
		public void PasteTakesThePositionFromTheDriver()
		{
			string cwd = "\"" + Environment.CurrentDirectory + "\"";
			TheProgram.App.ToString();
			Driver(cwd + " --set @10=0x201 --set @11=0x1 --set @40=4321");
			IDocument doc = DocumentTests.NewDocument("AZ", "AZ-D");
			try {
				Assert.True(TheProgram.OnUi(() => doc.GetFunction("OpDataViewFunction").DoFunction()));
				Assert.True(TheProgram.Answering(form => TheProgram.Click(form, "OK"), () => doc.GetFunction("PastePositionFunction").DoFunction()));
				Assert.Equal(4321, ((IEditDataManager)doc.GetProperty("OpData")).GetValue(816));
				Assert.Equal("Position [step]\t4321\t0\t0", TheProgram.OnUi(() => (string)((IEditViewManager)doc.GetViewManager("OpDataView")).GetCellDatas()[1]));
			}
			finally {
				Close(doc);
				Driver("--stop " + cwd);
			}
		}

		[Fact]
		public void ExportWritesTheGridAsCsv()
		{
			IDocument doc = DocumentTests.NewDocument("AZ", "AZ-D");
			string path = NewPath("grid.csv");
			try {
				Assert.True(TheProgram.Answering(FileDialog(path), () => doc.GetFunction("ExportFunction").DoFunction()));
				string[] lines = File.ReadAllLines(path);
				Assert.Equal("Parameters", lines[0]);
				Assert.Contains("Operating speed [Hz],1000", lines);
				Assert.Contains("Rotation direction,Clockwise", lines);
			}
			finally {
				Close(doc);
			}
		}

		[Fact]
		public void PrintWritesTheGridToThePrinter()
		{
			IDocument doc = DocumentTests.NewDocument("AZ", "AZ-D");
			try {
				string text = PrintToPdf(doc);
				Assert.Contains("Parameters", text);
				Assert.Contains("Standstill current [%]", text);
				Assert.Contains("Clockwise", text);
			}
			finally {
				Close(doc);
			}
		}

		[Fact]
		public void PreviewShowsThePagesOfTheGrid()
		{
			IDocument doc = DocumentTests.NewDocument("AZ", "AZ-D");
			try {
				// The page counter leaves its designer range (1-100) once the preview has drawn the pages.
				decimal pages = 0;
				int ticks = 0;
				Assert.True(TheProgram.Answering(form => {
					form = Top();
					NumericUpDown page = TheProgram.AllControls(form).OfType<NumericUpDown>().Single();
					if (page.Maximum != 100 || ++ticks == 30) {
						pages = page.Maximum;
						Later(form, "Close");
					}
				}, () => doc.GetFunction("PrintPreviewFunction").DoFunction()));
				Assert.Equal(1, pages);
			}
			finally {
				Close(doc);
			}
		}

		[Fact]
		public void PageSetupHeaderIsPrinted()
		{
			IDocument doc = DocumentTests.NewDocument("AZ", "AZ-D");
			try {
				int step = 0;
				Assert.True(TheProgram.Answering(form => {
					form = Top();
					if (step == 0 && form.Text == "Page Setup") {
						step = 1;
						Later(form, "Header...");
					}
					else if (step == 1 && form.Text == "Header") {
						step = 2;
						TheProgram.AllControls(form).OfType<TextBox>().Single(t => t.Name == "txb_LeftString").Text = "Header of the test";
						TheProgram.AllControls(form).OfType<TextBox>().Single(t => t.Name == "txb_RightString").Text = "RightText";
						Later(form, "OK");
					}
					else if (step == 2 && form.Text == "Page Setup") {
						step = 3;
						Later(form, "OK");
					}
				}, () => doc.GetFunction("PageSetupFunction").DoFunction()));
				Assert.Equal(3, step);
				string page = PrintToPdf(doc, "-bbox");
				Assert.Matches(">Header</word>\\s*<word[^>]*>of</word>\\s*<word[^>]*>the</word>\\s*<word[^>]*>test</word>", page);
				// The right text ends at the right margin: 98/100 in from the A4 page's right edge (595 pt), at about 524 pt.
				double right = double.Parse(Regex.Match(page, "xMax=\"([0-9.]+)\"[^>]*>RightText<").Groups[1].Value, CultureInfo.InvariantCulture);
				Assert.InRange(right, 510, 530);
			}
			finally {
				Close(doc);
			}
		}
	}
}
