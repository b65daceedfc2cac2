/*
 * Runs the Logger assembly's entry point in this process and drives it over an anonymous pipe.
 * Each message is a command byte, followed, when a body is given, by an 8-byte length and the
 * body. RunLogger clears Environment.ExitCode before and after each run so one test's code cannot
 * leak into another. The tests check the written file, and the exit codes for too few arguments
 * and for a folder that cannot be made.
 */
using System;
using System.IO;
using System.IO.Pipes;
using System.Reflection;
using System.Text;
using Xunit;

namespace MEXE02.Tests
{
	// The Logger program, started with its seven arguments and the client end of an anonymous pipe.
	public class LoggerTests
	{
		static readonly Assembly logger = Assembly.Load("Logger");

		static int RunLogger(string[] args)
		{
			Environment.ExitCode = 0;
			logger.EntryPoint.Invoke(null, new object[] { args });
			int code = Environment.ExitCode;
			Environment.ExitCode = 0;
			return code;
		}

		static void Send(PipeStream pipe, byte command, byte[] body = null)
		{
			pipe.WriteByte(command);
			if (body != null) {
				// BitConverter writes the length in the machine's byte order.
				pipe.Write(BitConverter.GetBytes((long)body.Length), 0, 8);
				pipe.Write(body, 0, body.Length);
			}
		}

		[Fact]
		public void WritesTheBodiesItIsSentToItsFileAndClosesItOnTheCloseCommand()
		{
			string dir = Path.Combine(Path.GetTempPath(), "loggertest-" + Guid.NewGuid().ToString("N"));
			using (var server = new AnonymousPipeServerStream(PipeDirection.Out, HandleInheritability.Inheritable)) {
				string handle = server.GetClientHandleAsString();
				// Running on another task lets the test write while the entry point reads.
				var run = System.Threading.Tasks.Task.Run(() => RunLogger(new[] { handle, dir, "trace.log", "0", "owner", "group", "utf-8" }));
				Send(server, 0xa0, Encoding.ASCII.GetBytes("first line\n"));
				Send(server, 0x00);
				Send(server, 0xa0, new byte[100000]);
				Send(server, 0x02);
				Send(server, 0xff);
				Assert.True(run.Wait(30000));
			}
			byte[] written = File.ReadAllBytes(Path.Combine(dir, "trace.log"));
			// Both 0xa0 bodies are expected in the file: 11 bytes, then 100000.
			Assert.Equal(11 + 100000, written.Length);
			Assert.Equal("first line\n", Encoding.ASCII.GetString(written, 0, 11));
			Directory.Delete(dir, true);
		}

		[Fact]
		public void EndsWithTheMissingArgumentCodeWhenGivenSixArguments()
		{
			Assert.Equal(12715, RunLogger(new[] { "0", "dir", "f.log", "0", "o", "g" }));
		}

		[Fact]
		public void EndsWithANonZeroCodeWhenItsFolderCannotBeMade()
		{
			string file = Path.GetTempFileName();
			// The folder's parent is an ordinary file, so the folder cannot be created.
			int code = RunLogger(new[] { "0", Path.Combine(file, "logs"), "f.log", "0", "o", "g", "utf-8" });
			File.Delete(file);
			Assert.NotEqual(0, code);
		}
	}
}
