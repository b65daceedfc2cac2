/*
 * Exercises the communication layer against a driver process: each CommTests instance starts the
 * driver through a bash script, reads its process id from the output, and parses an XML
 * application file into a fresh ApplicationImpl. It then sends commands through the protocol
 * managers that file builds. Disposal closes the port before the driver is stopped. The shared
 * "Driver" collection keeps xUnit from running these tests in parallel with one another.
 * WriteWaitTests checks WriteWaitThread on its own, with no driver.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Xml;
using MEXE02;
using MEXE02CommonLib;
using VTCommonLib;
using Xunit;

namespace MEXE02.Tests
{
	// PortLib, the command queues and the protocol
	// managers, built from XML by their own parsers, against the emulated driver of stubs/ on COM1.
	[Collection("Driver")]
	public class CommTests : IDisposable
	{
		static readonly string root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ".."));
		// Mono opens COM1 relative to the working directory.
		readonly string dir = Environment.CurrentDirectory;
		/// <summary>
		/// Parsed from the script's DRIVER_PID= line; stays 0 when that line is missing.
		/// </summary>
		readonly int driverPid;
		readonly ApplicationImpl app = new ApplicationImpl();

		public CommTests()
		{
			// Substring(11) skips the 11 characters of "DRIVER_PID=". If no line matches,
			// driverPid stays 0 and the assertion fails with the whole script output as its
			// message.
			string output = Run("start-driver.sh", dir, "--monitor", "30:00");
			foreach (string line in output.Split('\n'))
				if (line.StartsWith("DRIVER_PID="))
					driverPid = int.Parse(line.Substring(11));
			Assert.True(driverPid > 0, output);
		}

		public void Dispose()
		{
			// The port is closed first, while the driver still runs; the null check covers a test
			// that failed before any port manager existed.
			app.PortManager?.ClosePort();
			Run("start-driver.sh", "--stop", dir);
		}

		static string Run(string script, params string[] args)
		{
			// Only the script path is quoted, and the arguments are joined by single spaces, so
			// each argument must contain no spaces.
			var psi = new ProcessStartInfo("bash", "\"" + Path.Combine(root, "stubs", script) + "\" " + string.Join(" ", args));
			psi.UseShellExecute = false;
			psi.RedirectStandardOutput = true;
			// Standard output is read to the end before WaitForExit, so a full pipe cannot block
			// the script while the test waits for it.
			using (Process p = Process.Start(psi)) {
				string text = p.StandardOutput.ReadToEnd();
				p.WaitForExit();
				return text;
			}
		}

		/// <summary>
		/// Comments and whitespace nodes are skipped. A failing element stops the test with its
		/// name and the parser's error in hex.
		/// </summary>
		void Parse(string file)
		{
			var xml = new XmlDocument();
			xml.Load(Path.Combine(root, "tests", "Comm", file));
			var util = new ParserUtil(app);
			foreach (XmlNode node in xml.DocumentElement.ChildNodes)
				if (node is XmlElement)
					Assert.True(util.ProcessElement(node) == ParserUtil.ParseResult.Success, node.Name + ": " + util.LastError.ToString("X"));
		}

		static CommandData Command(ICommandProtocolFormatter formatter, byte header, byte cmd, byte opt, byte resHeader)
		{
			return new CommandData(formatter, header, cmd, opt, resHeader);
		}

		// V1 keys of the tests: login 55/AA (1 byte each way), general commands with header 20/60.
		static void AddV1Commands(IProtocolManager pm)
		{
			// All four commands are keyed by name. Later lookups such as GetCommandData("PRM_R")
			// depend on these exact keys.
			pm.AddCommandData("LOGIN", Command(new LoginCommandProtocolFormatterImpl(1, 1), 0x55, 0, 0, 0xAA));
			pm.AddCommandData("PRM_W", Command(new GeneralCommandProtocolFormatter4Impl(8, 8), 0x20, 0x03, 0x12, 0x60));
			pm.AddCommandData("PRM_R", Command(new GeneralCommandProtocolFormatterImpl(8, 8), 0x20, 0x03, 0x12, 0x60));
			pm.AddCommandData("MON", Command(new GeneralCommandProtocolFormatterImpl(8, 8), 0x20, 0x30, 0x00, 0x60));
		}

		[Fact]
		public void V1LoginParameterWriteReadAndPolling()
		{
			Parse("AppV1.xml");
			IProtocolManager pm = app.GetProtocolManager("ProtocolManager1");
			AddV1Commands(pm);
			Assert.True(pm.OpenPort(1), pm.LastError.ToString("X"));
			Assert.Equal(0, pm.WriteSP("LOGIN"));

			// PRM_W and PRM_R carry the same header, command and option, so the value written,
			// 1234, is what PRM_R's ResData must return.
			pm.GetCommandData("PRM_W").CmdData = 1234;
			Assert.Equal(0, pm.Write("PRM_W"));
			Assert.Equal(0, pm.Write("PRM_R"));
			Assert.Equal(1234, pm.GetCommandData("PRM_R").ResData);

			int polls = 0, failures = 0;
			var values = new System.Collections.Generic.HashSet<int>();
			// The callback runs once per poll. It counts non-zero results and collects each
			// distinct MON value.
			SendDataIdItem id = pm.PollingMulti(new[] { "MON" }, result => {
				if (result != 0) failures++;
				values.Add(pm.GetCommandData("MON").ResData);
				polls++;
			});
			Assert.NotNull(id);
			// Waits at most 100 × 50 ms = 5 s for five polls.
			for (int i = 0; i < 100 && polls < 5; i++) Thread.Sleep(50);
			// Polling is removed before the assertions, so no callback changes the counters while
			// they are checked.
			pm.DeleteSendData(id);
			Assert.True(polls >= 5 && failures == 0, polls + " polls, " + failures + " failures");
			Assert.True(values.Count > 1, "the monitor value does not change");
		}

		[Fact]
		public void TimeoutWhenTheDriverIsStopped()
		{
			Parse("AppV1.xml");
			IProtocolManager pm = app.GetProtocolManager("ProtocolManager1");
			AddV1Commands(pm);
			Assert.True(pm.OpenPort(0));
			// SIGSTOP freezes the driver, so no reply arrives. The finally block sends SIGCONT so
			// that Dispose can still stop it.
			Process.Start("kill", "-STOP " + driverPid).WaitForExit();
			try {
				// COMMUNI_READTIMEOUT of PortLib's Rs232c, after the retries
				Assert.Equal(0x0C0411AF, pm.Write("PRM_R"));
			}
			finally {
				Process.Start("kill", "-CONT " + driverPid).WaitForExit();
			}
		}

		// Parameter gid 0x0312 (command 3, option 0x12) as the program's data manager holds it.
		static Data Parameter(int value)
		{
			// These are the same header, command, option and response header as PRM_W, so the
			// driver sees the same parameter.
			var data = new Data(new DataCommandProtocolFormatterImpl(8, 8), 0x20, 0x03, 0x12, 0x60);
			data.CmdData = value;
			return data;
		}

		/// <summary>
		/// The shared AutoResetEvent resets after each WaitOne, so it serves both waits. The second
		/// command carries 0, and the test expects its reply, decoded by extract, to hold the
		/// earlier value.
		/// </summary>
		int WriteThenRead(ProtocolManager2Impl pm, int value, Func<byte[], int> extract)
		{
			var done = new AutoResetEvent(false);
			int result = -1, read = 0;
			Assert.NotNull(pm.WriteMulti(new[] { Parameter(value) }, r => { result = r; done.Set(); }));
			Assert.True(done.WaitOne(3000));
			Assert.Equal(0, result);
			Assert.NotNull(pm.WriteMulti(new[] { Parameter(0) }, r => { result = r; done.Set(); },
				(r, key, response) => read = extract(response)));
			Assert.True(done.WaitOne(3000));
			Assert.Equal(0, result);
			return read;
		}

		[Fact]
		public void V1ParameterWrittenThenReadBackThroughProtocolManager2()
		{
			Parse("AppV2.xml");
			var pm = (ProtocolManager2Impl)app.GetProtocolManager("ProtocolManager2");
			// The version table is added before the commands, and both the manager and
			// VersionControl are switched to V1.
			pm.AddCommandVersionTable("V1");
			AddV1Commands(pm);
			pm.AddCommandData("DataRW", Command(new DataCommandProtocolFormatterImpl(8, 8), 0x20, 0, 0, 0x60));
			pm.ProtocolVersion = "V1";
			((VersionControl)app.GetProperty("VersionControl")).ProtocolVersion = "V1";
			Assert.True(pm.OpenPort(0));
			Assert.Equal(0, pm.WriteSP("LOGIN"));
			Assert.Equal(-7, WriteThenRead(pm, -7, response => new DataCommandProtocolFormatterImpl(8, 8).ExtractData(response)));
		}

		[Fact]
		public void V2LoginParameterWrittenThenReadBack()
		{
			Parse("AppV2.xml");
			var pm = (ProtocolManager2Impl)app.GetProtocolManager("ProtocolManager2");
			pm.AddCommandVersionTable("V2");
			pm.AddCommandData("LOGIN", Command(new LoginCommandProtocolFormatterImpl(1, 1), 0x56, 0, 0, 0xAB));
			// As the login logic does: the version that logged in goes to the version control, and so to the queues.
			pm.ProtocolVersion = "V2";
			Assert.True(pm.OpenPort(0));
			Assert.Equal(0, pm.WriteSP("LOGIN"));
			((VersionControl)app.GetProperty("VersionControl")).ProtocolVersion = "V2";
			Assert.Equal(100000, WriteThenRead(pm, 100000, response => {
				// "Data-786" is gid 0x312 in decimal (3 × 256 + 18). The formatter fills that
				// address item's Data from the reply.
				var items = new System.Collections.ArrayList { pm.GetAddressItem("Data-786") };
				new NonAddressReadPacketFormatterImpl(0x84).ExtractData(response, items);
				return ((AddressItem)items[0]).Data;
			}));

			// One read of the 100 registers from 0x300: its reply (13 frames, 520 bytes) comes back whole.
			var block = new CommandData2(new NonAddressReadPacketFormatterImpl(0x84));
			// The same key is added 100 times; the comment above counts them as the registers
			// 0x300 to 0x363.
			for (int i = 0; i < 100; i++)
				block.AddAddressMapKey("Data-768");
			pm.AddCommandData("Read100", block);
			var done = new AutoResetEvent(false);
			int result = -1, read = 0;
			// Offset 3 + 0x12 × 4 = 75 is read as register 0x312 (0x300 + 0x12), where 100000 was
			// written earlier.
			Assert.NotNull(pm.WriteMulti(new[] { "Read100" }, r => { result = r; done.Set(); }, (r, key, response) => read = BitConverter.ToInt32(response, 3 + 0x12 * 4)));
			Assert.True(done.WaitOne(3000));
			Assert.Equal(0, result);
			Assert.Equal(100000, read);
		}
	}

	// A write's reply can come back before the writer starts waiting for it (the command goes out as soon as it
	// is queued): the wait ends with that reply instead of timing out after 5 s.
	public class WriteWaitTests
	{
		[Fact]
		public void AReplyBeforeTheWaitEndsIt()
		{
			var wait = new WriteWaitThread();
			// The reply is delivered before WriteWait starts, which is the order this test checks.
			wait.EventReset();
			wait.OnWriteWaitResponse(0);
			Stopwatch watch = Stopwatch.StartNew();
			// Finishing well under 1 s shows that the earlier reply ended the wait, not the 5 s
			// timeout.
			Assert.Equal(0, wait.WriteWait(1));
			Assert.True(watch.ElapsedMilliseconds < 1000);
		}
	}
}
