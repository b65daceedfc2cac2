using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using MEXE02CommonLib;
using Xunit;

namespace MEXE02.Tests
{
	// The main window and the application functions of the shipped MEXE02.xml,
	// run by their keynames as the menus run them.
	[Collection("Program")]
	public class FrameWindowTests
	{
		static FrameWindow Frame { get { return TheProgram.App.FrameWindow; } }

		static bool Run(string keyname)
		{
			IFunction function = TheProgram.App.GetFunction(keyname);
			Assert.NotNull(function);
			return TheProgram.OnUi(() => function.DoFunction());
		}

		// StartUp.Main loads the configuration and opens the frame with its menus, tool bar and status bar.
		[Fact]
		public void StartsWithTheMenusToolBarAndStatusBarOfTheConfiguration()
		{
			string[] menus = TheProgram.OnUi(() => Frame.GetMainMenu().MenuItems.Cast<MenuItem>().Select(m => m.Text.Replace("&", "")).ToArray());
			Assert.Equal(new[] { "File", "Edit", "View", "Tools", "Window", "Help" }, menus);
			Assert.True(TheProgram.OnUi(() => Frame.GetToolBar().Buttons.Count) > 0);
			Assert.True(TheProgram.OnUi(() => Frame.GetControlVisible("statusBar1")));
		}

		// View > Tool bar / Status bar hide and show the frame's bar and set the menu's check mark.
		[Fact]
		public void ViewMenuTogglesTheBarsAndTheirCheckMarks()
		{
			MenuManager menus = (MenuManager)TheProgram.App.GetProperty("MenuManager");
			foreach (string key in new[] { "ToolBarVisibleFunction", "StatusBarVisibleFunction" }) {
				string control = key == "ToolBarVisibleFunction" ? "toolBar1" : "statusBar1";
				Assert.True(Run(key));
				Assert.False(TheProgram.OnUi(() => Frame.GetControlVisible(control)));
				Assert.False(TheProgram.OnUi(() => menus.GetMenuItem(key).Checked));
				Assert.True(Run(key));
				Assert.True(TheProgram.OnUi(() => Frame.GetControlVisible(control)));
				Assert.True(TheProgram.OnUi(() => menus.GetMenuItem(key).Checked));
			}
		}

		// The Window menu's items are enabled only while document windows are open; a layout runs on the frame.
		[Fact]
		public void WindowMenuEnablesItsItemsOnlyWithDocumentWindows()
		{
			MenuManager menus = (MenuManager)TheProgram.App.GetProperty("MenuManager");
			Assert.True(Run("WindowMenuPopupFunction"));
			Assert.All(TheProgram.OnUi(() => menus.GetMenuItem("WindowMenuPopupFunction").MenuItems.Cast<MenuItem>().Select(m => m.Enabled).ToArray()), Assert.False);
			Assert.True(Run("TileVerticalFunction"));
		}

		// Help > About shows the About dialog over the frame.
		[Fact]
		public void HelpAboutShowsTheAboutDialog()
		{
			var answered = new List<string>();
			Assert.True(TheProgram.Answering(f => f.Close(), () => TheProgram.App.GetFunction("VersionFunction").DoFunction(), answered));
			Assert.Equal(new[] { "About MEXE02" }, answered);
		}

		// Help > Manual with the manual absent reports that the file does not exist.
		[Fact]
		public void HelpManualReportsAMissingFile()
		{
			var answered = new List<string>();
			IFunction manual = TheProgram.App.GetFunction("ManualFunction");
			TheProgram.Answering(f => TheProgram.Click(f, "OK"), () => manual.DoFunction(), answered);
			Assert.Equal(new[] { "MEXE02" }, answered);
			Assert.Equal((int)MEXE02_ERROR.EXTERNAL_FILE_EXIST, ((ILastError)manual).LastError & 0xFFFF);
		}

		// Tools > Common options writes the dialog's choices to the ComOption settings on OK.
		[Fact]
		public void CommonOptionsStoresTheChoicesOnOk()
		{
			RegistryManager settings = RegistryManager.GetRegistryManager();
			bool before = settings.GetRegistryValue("ComOption", "PortWaitEnable") == true.ToString();
			TheProgram.Answering(f => {
				CheckBox box = TheProgram.AllControls(f).OfType<CheckBox>().First(c => c.Name == "tabPage1CheckBox1");
				box.Checked = !box.Checked;
				TheProgram.Click(f, "OK");
			}, () => TheProgram.App.GetFunction("CommonOptionFunction").DoFunction());
			Assert.Equal((!before).ToString(), settings.GetRegistryValue("ComOption", "PortWaitEnable"));
		}

		// Common options > Temporary folder > Reset where the folder cannot be made (a file stands in its place)
		// gives its one message and goes no further.
		[Fact]
		public void ResetToAFolderThatCannotBeMadeGivesOneMessage()
		{
			IFunction options = TheProgram.App.GetFunction("CommonOptionFunction");
			string blocker = System.IO.Path.Combine(Environment.CurrentDirectory, RegistryManager.GetRegistryManager().GetRegistryInitValue("Application", "TempFolder"));
			bool made = System.IO.Directory.Exists(blocker);	// by an earlier job: set aside while the file stands there
			if (made)
				System.IO.Directory.Move(blocker, blocker + ".aside");
			System.IO.File.WriteAllText(blocker, "");
			Form dialog = null;
			int messages = 0;
			Exception failure = null;
			try {
				TheProgram.Answering(f => {
					if (dialog == null) {
						dialog = f;
						f.BeginInvoke((Action)(() => {
							try { TheProgram.ClickOn(TheProgram.AllControls(f).First(c => c.Name == "tabPage2Button2")); }
							catch (Exception e) { failure = e; }
							TheProgram.Click(f, "Cancel");
						}));
					}
					else if (f != dialog) {
						messages++;
						TheProgram.Click(f, "OK");
					}
				}, () => options.DoFunction());
			}
			finally {
				System.IO.File.Delete(blocker);
				if (made)
					System.IO.Directory.Move(blocker + ".aside", blocker);
			}
			Assert.Null(failure);
			Assert.Equal(1, messages);
		}
	}
}
