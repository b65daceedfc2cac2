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
	// The AZ document's Tools > Firmware update against the emulated driver.
	[Collection("Program")]
	public class FirmwareTests : IDisposable
	{
		readonly string dir = Environment.CurrentDirectory;

		public FirmwareTests()
		{
			TheProgram.App.ToString();
			TheProgram.Driver("\"" + dir + "\" --set @10=0x201 --set @11=0x1 --set @13=0x123 --set @14=0x4567");
		}

		public void Dispose()
		{
			TheProgram.Driver("--stop \"" + dir + "\"");
		}

		// The check session passes (login, ids, logout), the V2 system search reads the installed CPU and
		// firmware version (registers 14 and 13), the tool run with /VER answers its version (0x20:
		// status "0.20"), drive prohibit and permit pass, and the tool run with /COM<port> opens the driver's
		// line (exit 0; a run without the port gives -1 and the failure message): completed.
		[Fact]
		public void FirmwareUpdateRunsTheToolAndCompletes()
		{
			IDocument doc = DocumentTests.NewDocument("AZ", "AZ-D");
			try {
				var messages = new List<string>();
				bool done = TheProgram.Answering(box => { messages.Add(TheProgram.MessageText(box)); TheProgram.Click(box, "OK", "Yes"); },
					() => doc.GetFunction("FirmwareUpdateFunction").DoFunction());
				string all = string.Join(" | ", messages);
				Assert.True(done && messages.Count == 3, all);
				Assert.Contains("Update the driver's firmware", messages[0]);
				Assert.True(messages[1].Contains("CPU 4567 version 1.23") && messages[1].Contains("status 0.20")
					&& messages[1].Contains("Start the update"), all);
				Assert.Contains("The firmware update is complete", messages[2]);
			}
			finally {
				TheProgram.Answering(form => TheProgram.Click(form, "No"), () => doc.GetFunction("CloseFunction").DoFunction());
			}
		}
	}
}
