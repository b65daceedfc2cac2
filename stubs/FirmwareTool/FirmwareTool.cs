// Stand-in: the firmware-update tool that ToolsLib embeds as resource AZ1SD and runs; it answers through its exit code.
using System;
using System.Globalization;
using System.IO.Ports;

namespace FirmwareTool
{
    /// <summary>
    /// Arguments, as the configuration passes them (exeargs comargs/otherargs, beforeargs args):
    ///   /VER                 exit code = carried firmware version (one byte: a Unix exit status has no more)
    ///   /COM&lt;n&gt;              update the driver on COM&lt;n&gt;: 0 when done, -1 when the port does not open
    ///   /NEWVER hh           the firmware version this tool carries (hex, default 20)
    ///   /POSX x /POSY y      where the program's window is (no window here, so unused)
    /// </summary>
    internal static class Program
    {
        static int Main(string[] args)
        {
            int version = 0x20;
            int port = -1;
            bool query = false;
            for (int i = 0; i < args.Length; i++)
            {
                string a = args[i].ToUpperInvariant();
                if (a == "/VER") query = true;
                else if (a == "/NEWVER" && i + 1 < args.Length) version = int.Parse(args[++i], NumberStyles.HexNumber);
                else if (a.StartsWith("/COM")) port = int.Parse(a.Substring(4));
            }
            if (query)
            {
                return version & 0x7F;
            }
            if (port < 0)
            {
                return -1;
            }
            // The real tool rewrites the firmware over the line; this one only checks that the line opens.
            try
            {
                using (SerialPort sp = new SerialPort("COM" + port, 9600, Parity.None, 8, StopBits.One))
                {
                    sp.Open();
                }
                return 0;
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("FirmwareTool: " + e.Message);
                return -1;
            }
        }
    }
}
