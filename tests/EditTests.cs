using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using AxMSFlexGridLib;
using MEXE02CommonLib;
using Xunit;

namespace MEXE02.Tests
{
	// Edit menu, editing in the grid, undo/redo on the AR document's parameter grid (AR_D1.xml):
	// rows 0-2 value cells (gids 769-771), row 3 a string cell (772), rows 4-5 hex cells (773, 774).
	[Collection("Program")]
	public class EditTests
	{
		internal class Grid : IDisposable
		{
			public IDocument Doc;
			public IEditMenuView View;
			public AxMSFlexGrid Flex;
			public IEditDataManager Data;

			// The parameter grid, or the grid the view function shows on the data manager named.
			public Grid(string viewFunction = null, string data = "ParamData")
			{
				Doc = DocumentTests.NewDocument("AR", "AR-D");
				ClientWindowManager clientWin = (ClientWindowManager)Doc.GetProperty("ClientWindowManager");
				if (viewFunction != null)
					Assert.True(TheProgram.OnUi(() => Doc.GetFunction(viewFunction).DoFunction()));
				View = TheProgram.OnUi(() => clientWin.GetActiveEditMenuView());
				Flex = TheProgram.OnUi(() => TheProgram.AllControls((Control)View).OfType<AxMSFlexGrid>().First());
				Data = (IEditDataManager)Doc.GetProperty(data);
			}

			// A grid of a document open already (the caller closes the document).
			public Grid(IDocument doc, AxMSFlexGrid flex)
			{
				Doc = doc;
				Flex = flex;
			}

			// Selects data cells (col, row from 0 in the data area).
			public void Select(int col, int row, int colSel, int rowSel)
			{
				TheProgram.OnUi(() => {
					Flex.Row = row + Flex.FixedRows; Flex.Col = col + Flex.FixedCols;
					Flex.RowSel = rowSel + Flex.FixedRows; Flex.ColSel = colSel + Flex.FixedCols;
				});
			}

			public string Text(int col, int row)
			{
				return TheProgram.OnUi(() => Flex.get_TextMatrix(row + Flex.FixedRows, col + Flex.FixedCols));
			}

			// Runs a document function (menu entry) answering any message box with OK; returns the boxes answered.
			public List<string> Run(string keyname)
			{
				List<string> answered = new List<string>();
				TheProgram.Answering(form => TheProgram.Click(form, "OK"), () => Doc.GetFunction(keyname).DoFunction(), answered);
				return answered;
			}

			// Types into the cell the way a user does: F2 on the grid puts the cell's editor over it, the text
			// goes into the editor, Enter commits it. Null when the cell opens no editor.
			public List<string> Type(int row, string text)
			{
				Select(0, row, 0, row);
				// Each step on its own, so the program's message loop runs between them as between a user's keys
				// (a box that refuses the edit answered with OK).
				Control editor = TheProgram.Answering(form => TheProgram.Click(form, "OK"), () => {
					Key(Flex, Keys.F2);
					return Flex.Controls.Cast<Control>().LastOrDefault(c => c.Visible);
				});
				if (editor == null)
					return null;
				TheProgram.OnUi(() => {
					editor.Focus();
					editor.Text = text;
					// What a key typed into an up-down box sets (Mono's Text setter leaves it as it was).
					if (editor is UpDownBase)
						typeof(UpDownBase).GetProperty("UserEdit", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(editor, true);
				});
				List<string> answered = new List<string>();
				TheProgram.Answering(form => TheProgram.Click(form, "OK"), () => {
					Key(editor is UpDownBase ? editor.Controls.OfType<TextBox>().FirstOrDefault() ?? editor : editor, Keys.Return);
					return true;
				}, answered);
				return answered;
			}

			static void Key(Control c, Keys key)
			{
				MethodInfo onKeyDown = typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance);
				onKeyDown.Invoke(c, new object[] { new KeyEventArgs(key) });
			}

			public void Dispose()
			{
				// Edited documents ask whether to save: no.
				TheProgram.Answering(form => TheProgram.Click(form, "No"), () => Doc.GetFunction("CloseFunction").DoFunction());
			}
		}

		[Fact]
		public void EditMenuSelectsAllCopiesPastesAndInitializes()
		{
			using (Grid g = new Grid()) {
				g.Run("EditAllSelectFunction");
				Assert.Equal(g.Flex.Rows - 1, TheProgram.OnUi(() => Math.Max(g.Flex.Row, g.Flex.RowSel)));
				g.Run("EditCopyFunction");
				string copied = TheProgram.OnUi(() => Clipboard.GetText());
				Assert.StartsWith("100.0", copied);

				// Two values pasted over the first two cells, one undoable step.
				TheProgram.OnUi(() => Clipboard.SetText("12.5\r\n20.0"));
				g.Select(0, 0, 0, 0);
				Assert.Empty(g.Run("EditPasteFunction"));
				Assert.Equal(125, g.Data.GetValue(769));
				Assert.Equal(200, g.Data.GetValue(770));
				Assert.Equal("12.5", g.Text(0, 0));

				// A block that runs past the last row does not fit: an error, nothing stored.
				TheProgram.OnUi(() => Clipboard.SetText("1\r\n2\r\n3"));
				g.Select(0, 5, 0, 5);
				Assert.Single(g.Run("EditPasteFunction"));
				Assert.Equal(0, g.Data.GetValue(774));

				// Initialize selection puts the selected cells back to their defaults.
				g.Select(0, 0, 0, 1);
				g.Run("EditInitializePartsFunction");
				Assert.Equal(1000, g.Data.GetValue(769));
				Assert.Equal(500, g.Data.GetValue(770));
				Assert.Equal("100.0", g.Text(0, 0));
			}
		}

		static Color BackColor(Grid g, int row)
		{
			return TheProgram.OnUi(() => {
				g.Select(0, row, 0, row);
				return g.Flex.CellBackColor;
			});
		}

		[Fact]
		public void TypedValuesAreStoredAndShown()
		{
			using (Grid g = new Grid()) {
				Color unchanged = BackColor(g, 0);
				// Value cell: the number in its display units (no decimals here).
				Assert.Empty(g.Type(2, "1234"));
				Assert.Equal(1234, g.Data.GetValue(771));
				Assert.Equal("1234", g.Text(0, 2));
				Assert.NotEqual(unchanged, BackColor(g, 2));
				// Hex cell: hex digits, shown padded to its digits.
				Assert.Empty(g.Type(5, "1A2B"));
				Assert.Equal(0x1A2B, g.Data.GetValue(774));
				Assert.Equal("1A2B", g.Text(0, 5));
				// String cell: a text of its list stores that entry's value.
				Assert.Empty(g.Type(3, "Counterclockwise"));
				Assert.Equal(0, g.Data.GetValue(772));
				Assert.Equal("Counterclockwise", g.Text(0, 3));
				Assert.Equal(unchanged, BackColor(g, 0));
			}
		}

		// The data manager checks each value against its parameter's limits: a pasted value past them is
		// refused with its error and nothing is stored; so is a text that is no number.
		[Fact]
		public void ValuesPastTheirLimitsAreRefused()
		{
			using (Grid g = new Grid()) {
				g.Select(0, 0, 0, 0);
				TheProgram.OnUi(() => Clipboard.SetText("100.1"));
				Assert.Single(g.Run("EditPasteFunction"));
				Assert.Equal(1000, g.Data.GetValue(769));
				TheProgram.OnUi(() => Clipboard.SetText("1x"));
				Assert.Single(g.Run("EditPasteFunction"));
				Assert.Equal(1000, g.Data.GetValue(769));
				Assert.Equal("100.0", g.Text(0, 0));
			}
		}

		[Fact]
		public void EditsAreUndoneAndRedone()
		{
			using (Grid g = new Grid()) {
				g.Type(2, "777");
				Assert.Equal(777, g.Data.GetValue(771));
				g.Type(2, "888");
				Assert.Equal(888, g.Data.GetValue(771));
				g.Run("UndoFunction");
				Assert.Equal(777, g.Data.GetValue(771));
				g.Run("UndoFunction");
				Assert.Equal(1000, g.Data.GetValue(771));
				Assert.Equal("1000", g.Text(0, 2));
				g.Run("RedoFunction");
				Assert.Equal(777, g.Data.GetValue(771));
				Assert.Equal("777", g.Text(0, 2));
			}
		}

		// A relation cell: choosing a home-seeking method other than "None" also enables home-seeking, in one
		// step; the network-address cell shows the name of the address it holds and takes a pasted name.
		[Fact]
		public void RelationAndNetworkAddressCells()
		{
			using (Grid g = new Grid("HomeSetupViewFunction", "SetupExData")) {
				Assert.Equal("Disable", g.Text(0, 1));
				Assert.Empty(g.Type(0, "3-sensor with home sensor"));
				Assert.Equal(2, g.Data.GetValue(790));
				Assert.Equal(1, g.Data.GetValue(791));
				Assert.Equal("Enable", g.Text(0, 1));
				g.Run("UndoFunction");
				Assert.Equal(0, g.Data.GetValue(791));
				Assert.Equal("Disable", g.Text(0, 1));
				// "None" pasted as the method leaves home-seeking as it is.
				Assert.Empty(g.Type(0, "3-sensor with home sensor"));
				Assert.Empty(g.Type(1, "Disable"));
				TheProgram.OnUi(() => Clipboard.SetText("None"));
				g.Select(0, 0, 0, 0);
				Assert.Empty(g.Run("EditPasteFunction"));
				Assert.Equal(0, g.Data.GetValue(790));
				Assert.Equal(0, g.Data.GetValue(791));

				Assert.Equal("Command position", g.Text(0, 2));
				TheProgram.OnUi(() => Clipboard.SetText("Feedback position"));
				g.Select(0, 2, 0, 2);
				Assert.Empty(g.Run("EditPasteFunction"));
				Assert.Equal(0xCC, g.Data.GetValue(792));
				Assert.Equal("Feedback position", g.Text(0, 2));
			}
		}

		// Cells enabled per mode: in the jog grid's mode the acceleration is fixed, so a paste over both
		// cells stores only the speed, and the acceleration cannot be opened for editing.
		[Fact]
		public void CellsDisabledInTheModeAreNotEdited()
		{
			using (Grid g = new Grid("JogSetupViewFunction", "SetupExData")) {
				TheProgram.OnUi(() => Clipboard.SetText("500\r\n20"));
				g.Select(0, 0, 0, 1);
				Assert.Empty(g.Run("EditPasteFunction"));
				Assert.Equal(500, g.Data.GetValue(793));
				Assert.Equal(10, g.Data.GetValue(794));
				Assert.Null(g.Type(1, "30"));
				Assert.Equal(10, g.Data.GetValue(794));
				Assert.Equal("10", g.Text(0, 1));
			}
		}

		// Input-support view: View > Address input lists the series' monitor addresses (write and read
		// address); choosing one writes its name and write address into the target box; its numeric field is checked when left and stepped by Up/Down.
		[Fact]
		public void AddressInputWritesTheChosenAddress()
		{
			IDocument doc = DocumentTests.NewDocument("AR", "AR-D");
			try {
				Assert.True(TheProgram.OnUi(() => doc.GetFunction("InputSupportViewFunction").DoFunction()));
				Control view = TheProgram.OnUi(() => ((IViewManager)doc.GetProperty("InputSupportView")).CreateView());
				ListView list = TheProgram.OnUi(() => TheProgram.AllControls(view).OfType<ListView>().First(l => l.Name == "AddressListView"));
				Assert.Equal("Command position 00C6,Feedback position 00CC,Operating speed 00C8", TheProgram.OnUi(() =>
					string.Join(",", list.Items.Cast<ListViewItem>().Select(item => item.Text + " " + item.SubItems[1].Text))));
				TheProgram.OnUi(() => list.Items[1].Selected = true);
				Assert.Equal("Feedback position (00CC)", TheProgram.OnUi(() =>
					TheProgram.AllControls(view).First(c => c.Name == "TargetInputTextBox").Text));

				// The numeric field (0-5000, increment 10) when left: clamped, down to the increment, bad text undone.
				NumericUpDown speed = TheProgram.OnUi(() => TheProgram.AllControls(view).OfType<NumericUpDown>().First(n => n.Name == "SpeedValueNumericUpDown"));
				MethodInfo onLeave = typeof(Control).GetMethod("OnLeave", BindingFlags.NonPublic | BindingFlags.Instance);
				Func<string, decimal> leave = text => TheProgram.OnUi(() => { speed.Text = text; onLeave.Invoke(speed, new object[] { EventArgs.Empty }); return speed.Value; });
				Assert.Equal(5000m, leave("12345"));
				Assert.Equal(1230m, leave("1234"));
				Assert.Equal(1230m, leave("12a"));
				// Up and Down add and take the step field's value, within the range.
				NumericUpDown step = TheProgram.OnUi(() => TheProgram.AllControls(view).OfType<NumericUpDown>().First(n => n.Name == "StepValueNumericUpDown"));
				TheProgram.OnUi(() => step.Value = 1000);
				Func<string, decimal> press = name => TheProgram.OnUi(() => {
					TheProgram.ClickOn(TheProgram.AllControls(view).First(c => c.Name == name));
					return speed.Value; });
				Assert.Equal(230m, press("DownButton"));
				Assert.Equal(0m, press("DownButton"));
				Assert.Equal(1000m, press("UpButton"));
			} finally {
				TheProgram.Answering(form => TheProgram.Click(form, "No"), () => doc.GetFunction("CloseFunction").DoFunction());
			}
		}

		// List-view search: typing in the box above the address list selects the first name that
		// begins with the text (and so fills the target box); text no name begins with leaves the selection.
		[Fact]
		public void SearchTextSelectsTheMatchingRow()
		{
			IDocument doc = DocumentTests.NewDocument("AR", "AR-D");
			try {
				Assert.True(TheProgram.OnUi(() => doc.GetFunction("InputSupportViewFunction").DoFunction()));
				Control view = TheProgram.OnUi(() => ((IViewManager)doc.GetProperty("InputSupportView")).CreateView());
				ListView list = TheProgram.OnUi(() => TheProgram.AllControls(view).OfType<ListView>().First(l => l.Name == "AddressListView"));
				Control search = TheProgram.OnUi(() => TheProgram.AllControls(view).First(c => c.Name == "AddressSearchTextBox"));
				Func<string, string> type = text => TheProgram.OnUi(() => { search.Text = text;
					return string.Join(",", list.SelectedItems.Cast<ListViewItem>().Select(item => item.Text)); });
				Assert.Equal("Feedback position", type("feed"));
				Assert.Equal("Feedback position (00CC)", TheProgram.OnUi(() =>
					TheProgram.AllControls(view).First(c => c.Name == "TargetInputTextBox").Text));
				Assert.Equal("Operating speed", type("Operating"));
				Assert.Equal("Operating speed", type("xyz"));
			} finally {
				TheProgram.Answering(form => TheProgram.Click(form, "No"), () => doc.GetFunction("CloseFunction").DoFunction());
			}
		}

		// Position data (View > Positioning): the positioning view's edit managers are its position table's
		// (IBaseViewManager.GetEditDataManager/GetEditViewManager): leaving the position No. shows the No.'s position
		// from the table; Set copies the target position and speed into the No.'s row.
		[Fact]
		public void PositioningSetCopiesTheTargetsIntoTheRowOfTheNo()
		{
			IDocument doc = DocumentTests.NewDocument("AR", "AR-D");
			try {
				Assert.True(TheProgram.OnUi(() => doc.GetFunction("PositioningViewFunction").DoFunction()));
				IBaseViewManager positioning = (IBaseViewManager)doc.GetProperty("PositioningChildView");
				Assert.Same(doc.GetProperty("PosDataView"), positioning.GetEditViewManager());
				IEditDataManager data = positioning.GetEditDataManager();
				Control view = TheProgram.OnUi(() => ((IViewManager)doc.GetProperty("PositioningView")).CreateView());
				Func<string, Control> find = name => TheProgram.OnUi(() => TheProgram.AllControls(view).First(c => c.Name == name));
				NumericUpDown no = (NumericUpDown)find("NoValueNumericUpDown");
				TheProgram.OnUi(() => {
					data.SetValue(786, 55);
					no.Value = 1;
					typeof(Control).GetMethod("OnLeave", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(no, new object[] { EventArgs.Empty });
				});
				Assert.Equal("55", TheProgram.OnUi(() => find("PositionInputTextBox").Text));

				TheProgram.OnUi(() => {
					find("PositionInputTextBox").Text = "1234";
					find("SpeedInputTextBox").Text = "567";
					TheProgram.ClickOn(find("SetButton"));
				});
				Assert.Equal(new[] { 0, 1000, 1234, 567, 0, 1000 }, new[] { 784, 785, 786, 787, 788, 789 }.Select(gid => data.GetValue(gid)).ToArray());
				AxMSFlexGrid table = TheProgram.OnUi(() => TheProgram.AllControls(view).OfType<AxMSFlexGrid>().First());
				Assert.Equal("1234 567", TheProgram.OnUi(() => table.get_TextMatrix(2, 1) + " " + table.get_TextMatrix(2, 2)));
			} finally {
				TheProgram.Answering(form => TheProgram.Click(form, "No"), () => doc.GetFunction("CloseFunction").DoFunction());
			}
		}
	}
}
