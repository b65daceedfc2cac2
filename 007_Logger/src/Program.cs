/*
 * Copies log data that a parent process sends over an anonymous pipe into a file. Seven
 * command-line arguments are parsed first. The output directory is then created and the log file
 * created or truncated. A loop reads one-byte commands from the pipe: 0xa0 is followed by an
 * 8-byte length and that many body bytes, which are streamed into the file. The loop ends on 0xff,
 * a negative length, or the pipe closing. Exceptions inside the try block set exit code 1.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Text;
using System.Threading;
using System.Security.Principal;
using System.Security.AccessControl;

/// <summary>
/// Values are reported to the parent through Environment.ExitCode.
/// </summary>
public enum LOGGER_ERROR
{
	LOGGER_LESS_ARGUMENT = 12715,
	LOGGER_LESSSAVEAREA = 12714,
}

namespace Logger
{
	class Program
	{
		static void Main(string[] args)
		{
			// args[0] through args[6] are all read, so six or fewer arguments end the run with
			// LOGGER_LESS_ARGUMENT before any file is touched.
			if (args.Length <= 6) {
				Environment.ExitCode = (int)LOGGER_ERROR.LOGGER_LESS_ARGUMENT;
				return;
			}
			string pipeHandleAsString = args[0];
			string outputDir = args[1];
			string logFileName = args[2];
			// This runs before the try block, so a non-numeric value throws here instead of
			// producing exit code 1.
			long minFreeSpaceBytes = long.Parse(args[3]);
			string owner = args[4];
			string groupName = args[5];

			DriveInfo drive = new DriveInfo(Path.GetPathRoot(outputDir));
			Encoding encoding = System.Text.Encoding.GetEncoding(args[6]);
			try{


                string dirPath = outputDir;
                System.IO.Directory.CreateDirectory(dirPath);

                // We get a server-side pipe handle, so we can now initialize an anonymous pipe client
                CancellationTokenSource cancellation = new CancellationTokenSource();
                CancellationToken ct = cancellation.Token;


                // File.Create truncates any existing file, so no older bytes remain after the
                // new log.
                FileStream fileOutputStream = File.Create(Path.Combine(dirPath, logFileName));
                // The handle string is the inherited client end of the parent's pipe, opened
                // read-only; the using block disposes it when the loop ends.
                using (PipeStream pipeClient = new AnonymousPipeClientStream(PipeDirection.In, pipeHandleAsString)) {

                    byte[] command = new byte[1];
                    StreamWriter writer = new StreamWriter(fileOutputStream, encoding);
                    writer.AutoFlush = false;

                    bool finish = false;

                    while (!finish) {
                        // A zero-byte read means the parent closed its end, so the loop stops.
                        if (pipeClient.Read(command,  0,command.Length) == 0) {
                            break;
                        }

                        switch (command[0]) {
                            case 0x00:
                                break;
                            case 0x01:
                                break;
                            case 0x02:
                                // dispose
                                fileOutputStream.Close();
                                fileOutputStream.Dispose();
                                break;
                            case 0xa0:
                                // The length is decoded with BitConverter, so it uses this
                                // machine's byte order.
                                byte[] dataLengthBuffer = new byte[8];
                                pipeClient.Read(dataLengthBuffer, 0, dataLengthBuffer.Length);

                                long dataLength = BitConverter.ToInt64(dataLengthBuffer, 0);
                                // A negative length ends the session instead of reading a body.
                                if (dataLength < 0) {
                                    finish = true;
                                    break;
                                }

                                // The buffer is capped at 81920 bytes. For example, a length of
                                // 200000 is read as 81920, 81920 and 36160. A length of 0 skips
                                // the loop and only flushes.
                                byte[] databodyBuffer = new byte[(int)Math.Min(dataLength, 81920L)];
                                long remaining = dataLength;
                                while (remaining > 0) {
                                    int read = pipeClient.Read(databodyBuffer, 0, (int)Math.Min(remaining, (long)databodyBuffer.Length));
                                    // If the pipe closes mid-body, the bytes already written stay
                                    // in the file and the session ends.
                                    if (read == 0) {
                                        finish = true;
                                        break;
                                    }
                                    fileOutputStream.Write(databodyBuffer, 0, read);
                                    remaining -= read;
                                }
                                fileOutputStream.Flush();
                                break;
                            case 0xfe:
                                break;
                            // 0xff is the normal end-of-session command.
                            case 0xff:
                                finish = true;
                                break;
                        }



                    }

                }




			}catch(Exception){
				// Any exception in the try block, including pipe or file errors, maps to exit code
				// 1.
				Environment.ExitCode = 1;
			}
		}

		/// <summary>
		/// Conditional("DEBUG") removes calls to this method from non-DEBUG builds.
		/// </summary>
		[Conditional("DEBUG")]
		private static void DebugWriteLine(string str)
		{
			Console.WriteLine(str);
		}

		[Conditional("DEBUG")]
		private static void WaitAnyKey()
		{
			Console.ReadKey();
		}


	}
}
