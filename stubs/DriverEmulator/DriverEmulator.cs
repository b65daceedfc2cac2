// Stand-in: emulated motor driver that answers the program's V1 (8-byte) and V2 (40-byte frame) serial protocol.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;

namespace DriverEmulator
{
    /// <summary>
    /// A register device: V1 keys are (axis, command, option), V2 keys are bank&lt;&lt;16|address.
    /// What a register means (parameter, ID, monitor, ...) is decided by the program's configuration;
    /// the options below only give some registers a behaviour (see Usage).
    /// </summary>
    internal class Program
    {
        const string Usage =
@"usage: mono DriverEmulator.exe [--port PATH] [options]   (no --port: the line is stdin/stdout)
KEY is c:o (V1 command:option, hex; c:* any option) or @a (V2 bank<<16|address, hex); RANGE is KEY or KEY-KEY.
  --login HDR=RES      a 1-byte login header and its reply (repeatable; default 55=AA, 56=AB)
  --header HDR=RES     V1 reply header for a command header (default: HDR|0x40); axis = low 4 bits
  --v2 NAME=CMD        V2 packet command byte: SingleRead 80, SingleWrite 81, FullAddressRead 82,
                       FullAddressWrite 83, NonAddressRead 84, NonAddressWrite 85, MaskAddressRead 86,
                       MaskAddressWrite 87, Mask16bitAddressRead 88 (others: 5-byte base reply)
  --set KEY=VALUE      initial (and default) value, e.g. product/system ids and versions
  --monitor RANGE      values that change over time       --io RANGE     I/O bits that change over time
  --alarm KEY=CODE     current alarm code                  --alarm-history RANGE  older codes, newest first
  --alarm-reset KEY    any access moves the alarm into the history and clears it
  --nvsave KEY         any access stores RAM into NV       --init KEY     any access restores the defaults
  --ressize c:o=N      V1 reply of N bytes: header, status, option, BCC, then 16-bit samples
  --position KEY       position monitor: moves while a drive is on
  --drive KEY=SPEED    any access starts a drive at SPEED (position units per second; repeatable)
  --stop RANGE         any access stops the drive
  --wave-start KEY[=MS]  any access starts a waveform sampling that lasts MS ms (default 500)
  --wave-busy KEY      reads 1 while the sampling runs, 0 once it has finished
  --wave-bits RANGE    upload of I/O samples: 32 one-bit samples (square waves), LSB first, from the
                       sample index in the request's low 16 bits
  --wave-values RANGE  upload of variable samples: 2 int16 samples (sines) from that index, low word first
  --stream-control KEY V2 streaming: a non-zero write starts it, 0 stops it
  --stream-base KEY    base time: the last time stamp handed out
  --stream-time RANGE[=STEP]  each read gives the next time stamp, STEP (default 1) after the last
  --stream-data RANGE  analog data: a sine at the time stamp read before it, phase by place after it
  --stream-bits RANGE  digital data: bit n a square wave of period 16(n+1) samples
  --stream-state KEY   16 once the host left more than the overflow time between reads while streaming, else 0
  --stream-overflow MS overflow time (default 1000)
  --backup KEY         any access copies NV into the backup area
  --restore KEY        any access copies the backup area into NV and RAM
  --backup-value KEY=VALUE  a value the backup area holds from the start
  --alarm-history-clear KEY  any access clears the alarm history
  --axes LIST          V1 axes (IDs, hex, comma-separated) on the link; others get no answer (default: all)
  --axis-value A,KEY=VALUE  the value V1 axis A stores for KEY (what it holds in NV)
  --log                trace every request on stderr
  --drive-data RANGE   any access starts a drive at the request's data as speed (signed; the jog speed)
  --v2-only            V1 requests get no answer (a driver of a V2 series)
  --moving KEY         reads 1 while a drive is on, 0 once it stopped
  --io-test KEY=RANGE  I/O test mode: a write to KEY turns it on (non-zero) or off; writes to RANGE (the test
                       outputs) are ignored while it is off (the reply holds the value kept)";

        static readonly Dictionary<int, byte> logins = new Dictionary<int, byte>();
        static readonly Dictionary<int, int> headers = new Dictionary<int, int>();
        static readonly Dictionary<string, byte> v2Cmd = new Dictionary<string, byte>
        {
            { "SingleRead", 0x80 }, { "SingleWrite", 0x81 }, { "FullAddressRead", 0x82 }, { "FullAddressWrite", 0x83 },
            { "NonAddressRead", 0x84 }, { "NonAddressWrite", 0x85 }, { "MaskAddressRead", 0x86 },
            { "MaskAddressWrite", 0x87 }, { "Mask16bitAddressRead", 0x88 },
        };
        // Register memory: RAM as read and written, NV as stored, defaults as given on the command line.
        static readonly Dictionary<long, int> ram = new Dictionary<long, int>();
        static readonly Dictionary<long, int> nv = new Dictionary<long, int>();
        static readonly Dictionary<long, int> defaults = new Dictionary<long, int>();
        static readonly List<long> monitors = new List<long>(), ios = new List<long>(), history = new List<long>();
        static readonly Dictionary<long, int> resSizes = new Dictionary<long, int>();
        static long alarmKey = -1, alarmResetKey = -1, nvSaveKey = -1, initKey = -1;
        // V1 commands named with any option (c:*)
        static readonly HashSet<long> anyOpt = new HashSet<long>();
        const long AnyOpt = 1L << 32;
        // Test drive: the position moves at the speed of the last drive key until a stop key.
        static readonly Dictionary<long, int> drives = new Dictionary<long, int>();
        static readonly List<long> stops = new List<long>();
        static long positionKey = -1, movingKey = -1;
        static double position, speed;
        static DateTime driveSince = DateTime.Now;
        // Waveform sampling: started by one key, polled by another, uploaded by index.
        static long waveStartKey = -1, waveBusyKey = -1;
        static int waveTime = 500;
        static DateTime waveStart = DateTime.MinValue;
        static readonly List<long> waveBits = new List<long>(), waveValues = new List<long>();
        // V2 streaming: time stamps, data following them, the state.
        static long streamControlKey = -1, streamBaseKey = -1, streamStateKey = -1;
        static readonly List<long> streamTimes = new List<long>(), streamData = new List<long>(), streamBits = new List<long>();
        static int streamStep = 1, streamOverflow = 1000, streamTime, streamChannel;
        static bool streaming, overflow;
        static DateTime streamRead;
        static bool log, v2Only;
        // Backup and restore: the driver keeps one copy of its NV memory.
        static long backupKey = -1, restoreKey = -1, historyClearKey = -1;
        static readonly Dictionary<long, int> backup = new Dictionary<long, int>();
        // Jog: drives at the speed the request carries.
        static readonly List<long> dataDrives = new List<long>();
        // Multi-axis link: the V1 axes that answer (empty: every axis).
        static readonly List<int> axes = new List<int>();
        // I/O test: the mode key and the test outputs it lets be written.
        static long ioTestKey = -1;
        static bool ioTest;
        static readonly List<long> ioTestOutputs = new List<long>();
        static Stream output;
        static byte frameCounter;
        static readonly Queue<byte> input = new Queue<byte>();
        static readonly DateTime start = DateTime.Now;

        const long V2 = 1L << 40;

        static int Main(string[] args)
        {
            string port = null;
            logins[0x55] = 0xAA;
            logins[0x56] = 0xAB;
            bool loginsGiven = false;
            try
            {
                for (int i = 0; i < args.Length; i++)
                {
                    string a = args[i];
                    if (a == "--log") { log = true; continue; }
                    if (a == "--v2-only") { v2Only = true; continue; }
                    if (a == "--help") { Console.Error.WriteLine(Usage); return 0; }
                    if (i + 1 >= args.Length) throw new ArgumentException(a);
                    string v = args[++i];
                    switch (a)
                    {
                        case "--port": port = v; break;
                        case "--login":
                            if (!loginsGiven) { logins.Clear(); loginsGiven = true; }
                            logins[Hex(Left(v))] = (byte)Hex(Right(v)); break;
                        case "--header": headers[Hex(Left(v))] = Hex(Right(v)); break;
                        case "--v2": v2Cmd[Left(v)] = (byte)Hex(Right(v)); break;
                        case "--set": Set(Key(Left(v)), Num(Right(v))); break;
                        case "--monitor": monitors.AddRange(Range(v)); break;
                        case "--io": ios.AddRange(Range(v)); break;
                        case "--alarm": alarmKey = Key(Left(v)); Set(alarmKey, Num(Right(v))); break;
                        case "--alarm-history": history.AddRange(Range(v)); break;
                        case "--alarm-reset": alarmResetKey = Key(v); break;
                        case "--nvsave": nvSaveKey = Key(v); break;
                        case "--init": initKey = Key(v); break;
                        case "--ressize": resSizes[Key(Left(v))] = Num(Right(v)); break;
                        case "--position": positionKey = Key(v); break;
                        case "--drive": drives[Key(Left(v))] = Num(Right(v)); break;
                        case "--stop": stops.AddRange(Range(v)); break;
                        case "--wave-start":
                            waveStartKey = Key(v.Contains("=") ? Left(v) : v);
                            if (v.Contains("=")) waveTime = Num(Right(v));
                            break;
                        case "--wave-busy": waveBusyKey = Key(v); break;
                        case "--wave-bits": waveBits.AddRange(Range(v)); break;
                        case "--wave-values": waveValues.AddRange(Range(v)); break;
                        case "--stream-control": streamControlKey = Key(v); break;
                        case "--stream-base": streamBaseKey = Key(v); break;
                        case "--stream-time":
                            streamTimes.AddRange(Range(v.Contains("=") ? Left(v) : v));
                            if (v.Contains("=")) streamStep = Num(Right(v));
                            break;
                        case "--stream-data": streamData.AddRange(Range(v)); break;
                        case "--stream-bits": streamBits.AddRange(Range(v)); break;
                        case "--stream-state": streamStateKey = Key(v); break;
                        case "--stream-overflow": streamOverflow = Num(v); break;
                        case "--backup": backupKey = Key(v); break;
                        case "--restore": restoreKey = Key(v); break;
                        case "--backup-value": backup[Key(Left(v))] = Num(Right(v)); break;
                        case "--alarm-history-clear": historyClearKey = Key(v); break;
                        case "--drive-data": dataDrives.AddRange(Range(v)); break;
                        case "--axes": foreach (string x in v.Split(',')) axes.Add(Hex(x)); break;
                        case "--axis-value": nv[Key(Left(v).Substring(Left(v).IndexOf(',') + 1)) | ((long)Hex(v.Substring(0, v.IndexOf(','))) << 16)] = Num(Right(v)); break;
                        case "--moving": movingKey = Key(v); break;
                        case "--io-test": ioTestKey = Key(Left(v)); ioTestOutputs.AddRange(Range(Right(v))); break;
                        default: throw new ArgumentException(a);
                    }
                }
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("DriverEmulator: bad argument " + e.Message + "\n" + Usage);
                return 2;
            }

            Stream inStream;
            if (port != null)
            {
                FileStream fs = new FileStream(port, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite, 1);
                inStream = fs;
                output = fs;
            }
            else
            {
                inStream = Console.OpenStandardInput();
                output = Console.OpenStandardOutput();
            }
            Thread reader = new Thread(() => ReadLoop(inStream));
            reader.IsBackground = true;
            reader.Start();
            Console.Error.WriteLine("DriverEmulator: ready on " + (port ?? "stdin/stdout"));

            while (true)
            {
                int b = Next(Timeout.Infinite);
                if (b < 0) return 0;
                try
                {
                    if (b == 0xFF) V2Request();
                    else if (logins.ContainsKey(b)) Login(b);
                    else if (v2Only) Flush();
                    else V1Request((byte)b);
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine("DriverEmulator: " + e.Message);
                }
            }
        }

        // ---------------------------------------------------------------- line

        static void ReadLoop(Stream s)
        {
            byte[] buf = new byte[512];
            while (true)
            {
                int n;
                try { n = s.Read(buf, 0, buf.Length); } catch { n = 0; }
                lock (input)
                {
                    if (n <= 0) { closed = true; Monitor.PulseAll(input); return; }
                    for (int i = 0; i < n; i++) input.Enqueue(buf[i]);
                    Monitor.PulseAll(input);
                }
            }
        }
        static bool closed;

        /// <summary>Next received byte, -1 on timeout or end of line.</summary>
        static int Next(int timeout)
        {
            lock (input)
            {
                DateTime limit = DateTime.Now.AddMilliseconds(timeout);
                while (input.Count == 0)
                {
                    if (closed) return -1;
                    int wait = timeout == Timeout.Infinite ? Timeout.Infinite : (int)(limit - DateTime.Now).TotalMilliseconds;
                    if (timeout != Timeout.Infinite && wait <= 0) return -1;
                    Monitor.Wait(input, wait);
                }
                return input.Dequeue();
            }
        }

        static byte[] Read(byte first, int count)
        {
            byte[] r = new byte[count];
            r[0] = first;
            for (int i = 1; i < count; i++)
            {
                int b = Next(200);
                if (b < 0) return null;
                r[i] = (byte)b;
            }
            return r;
        }

        /// <summary>Drops what follows a broken request, so the next one starts clean.</summary>
        static void Flush()
        {
            while (Next(30) >= 0) { }
        }

        static void Send(byte[] data)
        {
            if (log) Console.Error.WriteLine("  -> " + BitConverter.ToString(data));
            output.Write(data, 0, data.Length);
            output.Flush();
        }

        static byte Xor(byte[] d, int from, int to)
        {
            byte x = 0;
            for (int i = from; i < to; i++) x ^= d[i];
            return x;
        }

        // ---------------------------------------------------------------- V1

        static void Login(int header)
        {
            // A login may be padded with zeros to its command size; they are not answered.
            while (true)
            {
                lock (input) { if (input.Count == 0 || input.Peek() != 0) break; }
                Next(0);
            }
            if (log) Console.Error.WriteLine("login " + header.ToString("X2"));
            Send(new byte[] { logins[header] });
        }

        static void V1Request(byte first)
        {
            byte[] q = Read(first, 8);
            if (q == null || Xor(q, 0, 7) != q[7])
            {
                if (log) Console.Error.WriteLine("V1 broken request " + (q == null ? "(short)" : BitConverter.ToString(q)));
                Flush();
                return;
            }
            if (log) Console.Error.WriteLine("V1 " + BitConverter.ToString(q));
            int header = q[0] & 0xF0, axis = q[0] & 0x0F;
            int cmd = q[1] & 0x7F, opt = q[2];
            bool write = (q[1] & 0x80) != 0;
            long key = (cmd << 8) | opt;
            long role = anyOpt.Contains(cmd) ? AnyOpt | (uint)(cmd << 8) : key;
            int resHeader = headers.ContainsKey(header) ? headers[header] : header | 0x40;
            if (axes.Count > 0 && !axes.Contains(axis)) return;

            int size;
            if (resSizes.TryGetValue(key, out size) && size > 8)
            {
                // Block reply: header, status, option, BCC (XOR of all bytes is zero), 16-bit samples.
                byte[] block = new byte[size];
                block[0] = (byte)(resHeader | axis);
                block[2] = (byte)opt;
                for (int i = 4; i + 1 < size; i += 2)
                {
                    short s = (short)(ios.Contains(key) ? Bits(i / 2) : Wave(i));
                    block[i] = (byte)s;
                    block[i + 1] = (byte)(s >> 8);
                }
                block[3] = Xor(block, 0, size);
                Send(block);
                return;
            }

            int value = Access(key | ((long)axis << 16), role, write, BitConverter.ToInt32(q, 3));
            byte[] r = new byte[8];
            r[0] = (byte)(resHeader | axis);
            r[1] = 0;   // status OK for every formatter
            r[2] = (byte)opt;
            BitConverter.GetBytes(value).CopyTo(r, 3);
            r[7] = Xor(r, 0, 7);
            Send(r);
        }

        // ---------------------------------------------------------------- V2

        static void V2Request()
        {
            List<byte> packet = new List<byte>();
            byte first = 0xFF;
            while (true)
            {
                byte[] f = Read(first, 40);
                if (f == null || Xor(f, 0, 40) != 0)
                {
                    if (log) Console.Error.WriteLine("V2 broken frame");
                    Flush();
                    return;
                }
                for (int i = 4; i < 36; i++) packet.Add(f[i]);
                if ((f[1] & 0x02) != 0) break;
                int b = Next(200);
                if (b != 0xFF) { Flush(); return; }
                first = (byte)b;
            }
            int len = packet[0] | (packet[1] << 8);
            if (len < 5 || len > packet.Count)
            {
                Flush();
                return;
            }
            byte[] p = packet.GetRange(0, len).ToArray();
            if (Xor(p, 0, len) != 0) return;
            if (log) Console.Error.WriteLine("V2 " + BitConverter.ToString(p));

            byte cmd = p[2], id = p[len - 2];
            List<byte> r = new List<byte>();
            string kind = null;
            foreach (KeyValuePair<string, byte> c in v2Cmd) if (c.Value == cmd) kind = c.Key;
            int bank = len > 4 ? p[3] : 0;
            switch (kind)
            {
                case "SingleRead":
                    r.AddRange(BitConverter.GetBytes(Access(V2Key(bank, U16(p, 4)), write: false)));
                    break;
                case "SingleWrite":
                    Access(V2Key(bank, U16(p, 4)), true, BitConverter.ToInt32(p, 6));
                    r.Add(0);
                    break;
                case "FullAddressRead":
                    for (int i = 4; i + 1 < len - 2; i += 2) r.AddRange(BitConverter.GetBytes(Access(V2Key(bank, U16(p, i)), false)));
                    break;
                case "FullAddressWrite":
                    for (int i = 4; i + 5 < len - 2; i += 6) { Access(V2Key(bank, U16(p, i)), true, BitConverter.ToInt32(p, i + 2)); r.Add(0); }
                    break;
                case "NonAddressRead":
                    for (int k = 0, a = U16(p, 4), n = U16(p, 6); k < n; k++) r.AddRange(BitConverter.GetBytes(Access(V2Key(bank, a + k), false)));
                    break;
                case "NonAddressWrite":
                    for (int i = 6, a = U16(p, 4); i + 3 < len - 2; i += 4, a++) { Access(V2Key(bank, a), true, BitConverter.ToInt32(p, i)); r.Add(0); }
                    break;
                case "MaskAddressRead":
                    {
                        // First address big-endian, the others give only their low byte.
                        int high = p[4];
                        r.AddRange(BitConverter.GetBytes(Access(V2Key(bank, (high << 8) | p[5]), false)));
                        for (int i = 6; i < len - 2; i++) r.AddRange(BitConverter.GetBytes(Access(V2Key(bank, (high << 8) | p[i]), false)));
                        break;
                    }
                case "MaskAddressWrite":
                    {
                        int high = p[4];
                        Access(V2Key(bank, (high << 8) | p[5]), true, BitConverter.ToInt32(p, 6));
                        r.Add(0);
                        for (int i = 10; i + 4 < len - 2; i += 5) { Access(V2Key(bank, (high << 8) | p[i]), true, BitConverter.ToInt32(p, i + 1)); r.Add(0); }
                        break;
                    }
                case "Mask16bitAddressRead":
                    {
                        int a = U16(p, 4), mask = U16(p, 6), n = U16(p, 8);
                        for (int k = 0, found = 0; found < n; k++)
                        {
                            if (mask == 0 || ((mask >> (k % 16)) & 1) == 1)
                            {
                                r.AddRange(BitConverter.GetBytes(mask == 0 ? 0 : Access(V2Key(bank, a + k), false)));
                                found++;
                            }
                        }
                        break;
                    }
            }
            // [len lo][len hi][cmd] payload [id][bcc]
            byte[] reply = new byte[r.Count + 5];
            reply[0] = (byte)reply.Length;
            reply[1] = (byte)(reply.Length >> 8);
            reply[2] = cmd;
            r.CopyTo(reply, 3);
            reply[reply.Length - 2] = id;
            reply[reply.Length - 1] = Xor(reply, 0, reply.Length - 1);
            SendFrames(reply);
        }

        static void SendFrames(byte[] packet)
        {
            int n = (packet.Length + 31) / 32;
            byte[] all = new byte[n * 40];
            ushort clock = (ushort)(DateTime.Now - start).TotalMilliseconds;
            for (int i = 0; i < n; i++)
            {
                int o = i * 40;
                all[o] = 0xFF;
                all[o + 1] = (byte)((i == 0 ? 1 : 0) | (i == n - 1 ? 2 : 0));
                all[o + 2] = (byte)i;
                all[o + 3] = (byte)n;
                Array.Copy(packet, i * 32, all, o + 4, Math.Min(32, packet.Length - i * 32));
                all[o + 36] = (byte)clock;
                all[o + 37] = (byte)(clock >> 8);
                all[o + 38] = frameCounter++;
                all[o + 39] = Xor(all, o, o + 39);
            }
            Send(all);
        }

        static int U16(byte[] p, int i) { return p[i] | (p[i + 1] << 8); }
        static long V2Key(int bank, int address) { return V2 | (long)(((bank & 0xFF) << 16) | (address & 0xFFFF)); }

        // ---------------------------------------------------------------- registers

        static int Access(long key, bool write, int value = 0) { return Access(key, key, write, value); }

        /// <summary>
        /// Reads or writes one register. key is the register itself (V1: with the axis), role the key
        /// the command line names (V1: without the axis). value is what a request carries (V1: always).
        /// </summary>
        static int Access(long key, long role, bool write, int value)
        {
            lock (ram)
            {
                if (role == nvSaveKey)
                {
                    foreach (KeyValuePair<long, int> e in ram) nv[e.Key] = e.Value;
                    return 0;
                }
                if (role == historyClearKey)
                {
                    foreach (long h in history) ram[h] = 0;
                    if (log) Console.Error.WriteLine("alarm history cleared");
                    return 0;
                }
                if (role == backupKey || role == restoreKey)
                {
                    // The stored data: NV over the defaults.
                    if (role == backupKey)
                    {
                        backup.Clear();
                        foreach (KeyValuePair<long, int> e in defaults) backup[e.Key] = e.Value;
                        foreach (KeyValuePair<long, int> e in nv) backup[e.Key] = e.Value;
                    }
                    else
                        foreach (KeyValuePair<long, int> e in backup) ram[e.Key] = nv[e.Key] = e.Value;
                    if (log) Console.Error.WriteLine((role == backupKey ? "backup " : "restore ") + backup.Count);
                    return 0;
                }
                if (role == initKey)
                {
                    ram.Clear();
                    nv.Clear();
                    return 0;
                }
                if (role == alarmResetKey)
                {
                    int code = Get(alarmKey, alarmKey);
                    if (code != 0 && history.Count > 0)
                    {
                        for (int i = history.Count - 1; i > 0; i--) ram[history[i]] = Get(history[i - 1], history[i - 1]);
                        ram[history[0]] = code;
                    }
                    ram[alarmKey] = 0;
                    if (log) Console.Error.WriteLine("alarm " + code.ToString("X") + " reset");
                    return 0;
                }
                DateTime now = DateTime.Now;
                if (drives.ContainsKey(role) || stops.Contains(role))
                {
                    position += speed * (now - driveSince).TotalSeconds;
                    driveSince = now;
                    speed = drives.ContainsKey(role) ? drives[role] : 0;
                }
                if (dataDrives.Contains(role))
                {
                    position += speed * (now - driveSince).TotalSeconds;
                    driveSince = now;
                    speed = value;
                }
                if (role == positionKey) return (int)(position + speed * (now - driveSince).TotalSeconds);
                if (role == movingKey) return speed != 0 ? 1 : 0;
                if (role == waveStartKey) waveStart = now;
                if (role == waveBusyKey) return now < waveStart.AddMilliseconds(waveTime) ? 1 : 0;
                // Each sampling starts 10 samples further into the signal per second since the emulator started.
                int shift = waveStart > start ? (int)(waveStart - start).TotalSeconds * 10 : 0;
                int index = waveBits.IndexOf(role);
                if (index >= 0)
                {
                    int bits = 0;
                    for (int i = 0; i < 32; i++) bits |= Square((value & 0xFFFF) + i + shift, 20 * (index + 1)) << i;
                    return bits;
                }
                index = waveValues.IndexOf(role);
                if (index >= 0)
                {
                    int n = (value & 0xFFFF) + shift;
                    return (Sine(n, index) & 0xFFFF) | (Sine(n + 1, index) << 16);
                }
                if (role == streamControlKey && write)
                {
                    streaming = value != 0;
                    overflow = false;
                    streamRead = now;
                }
                if (role == streamBaseKey || role == streamStateKey)
                {
                    // Between the reads of a batch the driver buffers its samples; a late read finds the buffer overflowed.
                    if (streaming && (now - streamRead).TotalMilliseconds > streamOverflow) overflow = true;
                    streamRead = now;
                    if (role == streamBaseKey) return streamTime;
                    return overflow ? 16 : 0;
                }
                if (streamTimes.Contains(role))
                {
                    streamChannel = 0;
                    return streamTime += streamStep;
                }
                if (streamData.Contains(role)) return Sine(streamTime / streamStep, streamChannel++);
                if (streamBits.Contains(role))
                {
                    int bits = 0;
                    for (int i = 0; i < 16; i++) bits |= Square(streamTime / streamStep, 16 * (i + 1)) << i;
                    streamChannel++;
                    return bits;
                }
                index = monitors.IndexOf(role);
                if (index >= 0) return Wave(index);
                index = ios.IndexOf(role);
                if (index >= 0) return Bits(index);
                if (write && role == ioTestKey)
                {
                    ioTest = value != 0;
                    if (log) Console.Error.WriteLine("I/O test mode " + (ioTest ? "on" : "off"));
                }
                if (write && !ioTest && ioTestOutputs.Contains(role)) return Get(key, role);
                if (write)
                {
                    ram[key] = value;
                    return value;
                }
                return Get(key, role);
            }
        }

        static int Get(long key, long role)
        {
            int v;
            if (ram.TryGetValue(key, out v) || nv.TryGetValue(key, out v) || defaults.TryGetValue(role, out v)) return v;
            return 0;
        }

        static void Set(long key, int value)
        {
            defaults[key] = value;
        }

        /// <summary>Monitor value: a slow sine wave, one phase per register.</summary>
        static int Wave(int index)
        {
            double t = (DateTime.Now - start).TotalSeconds;
            return (int)(1000 * Math.Sin(t + index));
        }

        /// <summary>Sample n of a sine of 100 samples a period, amplitude 1000, phase by channel.</summary>
        static int Sine(int n, int channel)
        {
            return (int)(1000 * Math.Sin(2 * Math.PI * n / 100 + channel));
        }

        /// <summary>Sample n of a square wave: 0 for half a period, then 1.</summary>
        static int Square(int n, int period)
        {
            return (n / (period / 2)) & 1;
        }

        /// <summary>I/O word: one bit walking through the word, at its own pace per register.</summary>
        static int Bits(int index)
        {
            int step = (int)((DateTime.Now - start).TotalMilliseconds / (500 + 100 * index));
            return 1 << (step % 16);
        }

        // ---------------------------------------------------------------- arguments

        static string Left(string s) { int i = s.IndexOf('='); if (i < 0) throw new ArgumentException(s); return s.Substring(0, i); }
        static string Right(string s) { return s.Substring(s.IndexOf('=') + 1); }
        static int Hex(string s) { return int.Parse(s.StartsWith("0x") ? s.Substring(2) : s, NumberStyles.HexNumber); }
        static int Num(string s) { return s.StartsWith("0x") ? (int)uint.Parse(s.Substring(2), NumberStyles.HexNumber) : int.Parse(s); }

        static long Key(string s)
        {
            if (s.StartsWith("@")) return V2 | (uint)Hex(s.Substring(1));
            int c = s.IndexOf(':');
            if (c < 0) throw new ArgumentException(s);
            if (s.Substring(c + 1) == "*")
            {
                anyOpt.Add(Hex(s.Substring(0, c)) & 0x7F);
                return AnyOpt | (uint)((Hex(s.Substring(0, c)) & 0x7F) << 8);
            }
            return ((Hex(s.Substring(0, c)) & 0x7F) << 8) | Hex(s.Substring(c + 1));
        }

        static IEnumerable<long> Range(string s)
        {
            int d = s.IndexOf('-');
            long from = Key(d < 0 ? s : s.Substring(0, d));
            string last = d < 0 ? null : s.Substring(d + 1);
            long to = last == null ? from
                : last.StartsWith("@") || last.Contains(":") ? Key(last)
                : (from & V2) != 0 ? V2 | (uint)Hex(last)
                : (from & ~0xFFL) | (uint)Hex(last);
            for (long k = from; k <= to; k++) yield return k;
        }
    }
}
