using System;
using System.IO;
using MEXE02CommonLib;
using Xunit;

namespace MEXE02.Tests
{
	// File > Exit closes the main window; StartUp.Main then saves the settings and returns.
	// Its collection's name sorts after "Program", so it runs once the other program tests are done.
	[Collection("Program ~ exit")]
	public class ProgramExitTests
	{
		[Fact]
		public void ExitClosesTheProgramAndSavesTheSettings()
		{
			IApplication app = TheProgram.App;
			RegistryManager settings = RegistryManager.GetRegistryManager();
			string interval = new Random().Next(1, 4).ToString();
			settings.AddRegistryValue("ComOption", "MonitorPollingInterval", interval);
			string file = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
				settings.ApplicationFolder, settings.UserCustomizeDataFileName);
			File.Delete(file);

			TheProgram.Frame.BeginInvoke(new Action(() => app.GetFunction("ExitFunction").DoFunction()));

			Assert.True(TheProgram.WaitForExit(30000));
			Assert.Contains("<value key=\"MonitorPollingInterval\">" + interval + "</value>", File.ReadAllText(file));
		}
	}
}
