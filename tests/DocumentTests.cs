/*
 * Drives the File > New dialog and the Close function through the running program and checks what
 * they leave behind. NewDocument answers the modal new-file dialog by choosing a series tab and a
 * system. It then returns the document that this adds to the series list. Both tests build on it,
 * read the window through the document's ClientWindowManager and close every document they open.
 */
using System.Collections;
using System.Linq;
using System.Windows.Forms;
using MEXE02CommonLib;
using Xunit;

namespace MEXE02.Tests
{
	// File > New and Close on the shipped series: the system dialog creates a document from the system's
	// XML whose window shows its tree and first view (the parameter grid); CloseFunction closes it again.
	[Collection("Program")]
	public class DocumentTests
	{
		// Runs File > New, choosing series/system in the dialog; returns the new document.
		internal static IDocument NewDocument(string series, string system)
		{
			IApplication app = TheProgram.App;
			ISeries theSeries = app.GetSeries().Cast<ISeries>().First(s => s.SeriesName == series);
			// The count is taken before the dialog so that the check below proves exactly one
			// document was added. It relies on new documents being appended, which is why the last
			// entry is returned.
			int before = theSeries.GetDocumentList().Count;
			bool done = TheProgram.Answering(form => {
				TabControl tabs = TheProgram.AllControls(form).OfType<TabControl>().First();
				tabs.SelectedTab = tabs.TabPages[series];
				((ListBox)tabs.SelectedTab.Controls[0]).SelectedItem = system;
				TheProgram.Click(form, "OK");
			}, () => app.GetFunction("NewFileFunction").DoFunction());
			Assert.True(done);
			ArrayList docs = theSeries.GetDocumentList();
			Assert.Equal(before + 1, docs.Count);
			return (IDocument)docs[docs.Count - 1];
		}

		[Fact]
		public void NewFileOpensTheSystemWithItsTreeAndParameterGrid()
		{
			IDocument first = NewDocument("AR", "AR-D");
			IDocument second = NewDocument("AZ", "AZ-D");
			try {
				// Untitled names count up.
				int n = int.Parse(first.FilePath.Substring("Untitled".Length));
				Assert.Equal("Untitled" + (n + 1), second.FilePath);

				ClientWindowManager clientWin = (ClientWindowManager)second.GetProperty("ClientWindowManager");
				// Every control read goes through OnUi because WinForms controls may only be
				// touched on the thread that created them.
				Assert.Equal("ParamView", TheProgram.OnUi(() => clientWin.ActiveViewManagerName));
				IEditMenuView grid = TheProgram.OnUi(() => clientWin.GetActiveEditMenuView());
				Assert.NotNull(grid);
				Form window = TheProgram.OnUi(() => ((Control)grid).FindForm());
				Assert.True(TheProgram.OnUi(() => window.Visible && window.MdiParent == TheProgram.Frame));
				TreeView tree = TheProgram.OnUi(() => TheProgram.AllControls(window).OfType<TreeView>().First());
				Assert.Equal("Parameters", TheProgram.OnUi(() => tree.SelectedNode.Text));
			}
			finally {
				// Both documents are closed in finally, so a failed assertion doesn't leave
				// windows open for the other tests in the Program collection.
				TheProgram.OnUi(() => { first.GetFunction("CloseFunction").DoFunction(); second.GetFunction("CloseFunction").DoFunction(); });
			}
		}

		[Fact]
		public void CloseFunctionClosesTheDocumentWindow()
		{
			IDocument doc = NewDocument("AR", "AR-D");
			ClientWindowManager clientWin = (ClientWindowManager)doc.GetProperty("ClientWindowManager");
			// The window and the series are captured before closing, so the checks afterwards
			// don't have to go through the closed document.
			Form window = TheProgram.OnUi(() => ((Control)clientWin.GetActiveEditMenuView()).FindForm());
			ISeries series = doc.Series;

			Assert.True(TheProgram.OnUi(() => doc.GetFunction("CloseFunction").DoFunction()));

			// Either outcome counts as closed: the form was disposed, or it was merely removed
			// from the frame's MDI children.
			Assert.True(TheProgram.OnUi(() => window.IsDisposed || !TheProgram.Frame.MdiChildren.Contains(window)));
			Assert.DoesNotContain(doc, series.GetDocumentList().Cast<IDocument>());
		}
	}
}
