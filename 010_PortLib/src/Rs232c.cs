/*
 * Wraps a System.IO.Ports.SerialPort for request–reply RS-232C exchanges, and records failures as
 * composed error codes instead of throwing them. The setting properties only store values in
 * fields; the SerialPort receives them when Open runs. A caller sets ReceivedBytes to the reply
 * length, calls Write, then calls Read. Read polls until that many bytes are waiting, reads them
 * all into the shared ReceiveData buffer and copies the first ReceivedBytes into the caller's
 * array. Each operation clears lastError first, so LastError and SystemLastError describe only the
 * most recent failure.
 */
using System;
using System.Runtime.InteropServices;
using System.IO;
using System.IO.Ports;
using System.Threading;

namespace PortLib
{
    /// <summary>
    /// These values combine with bitwise OR, so TxClear | RXClear gives 0x000C and clears both
    /// queues. They match the PURGE_ constants below.
    /// </summary>
    internal enum PurgeBuffers
    {
        TxAbort  = 0x0001,
        RXAbort  = 0x0002,
        TxClear  = 0x0004,
        RXClear  = 0x0008
    };
    /// <summary>
    /// RS-232C通信を扱うクラス
    /// </summary>
    internal class Rs232c 
    {
        /// <summary>
        /// 0x80000000 is above int.MaxValue, so the cast needs unchecked and yields int.MinValue
        /// (-2147483648).
        /// </summary>
        private const	int     GENERIC_READ = unchecked((int)0x80000000);
		private const	int     GENERIC_WRITE = ((int)0x40000000);
		private const	int     INVALID_HANDLE_VALUE = -1;
        private const   int     INITBUFFERSIZE = 512;
		private const	int     OPEN_EXISTING = 3;
        private const   int     PURGE_RXABORT = 0x0002;
        private const   int     PURGE_RXCLEAR = 0x0008;
        private const   int     PURGE_TXABORT = 0x0001;
        private const   int     PURGE_TXCLEAR = 0x0004;
        private const   int     FILE_FLAG_OVERLAPPED = 0x40000000;
        private const   int     ERROR_IO_PENDING = 997;
        private const   int     WAIT_OBJECT_0 = 0;
        private const   int     ERROR_IO_INCOMPLETE = 996;
        private const   int     WAIT_TIMEOUT = 258;
        /// <summary>
        /// When miTimeout equals INFINITE, Read's polling loop waits with no deadline.
        /// </summary>
        private const   int     INFINITE = -1;

        [DllImport("kernel32.dll")]
        private static extern int BuildCommDCB(string lpDef, ref DCB lpDCB);
        [DllImport("kernel32.dll")]
        private static extern int ClearCommError(int hFile, int lpErrors, int l);
        [DllImport("kernel32.dll")]
        private static extern int CloseHandle(int hObject);
        [DllImport("kernel32.dll")]
        private static extern int CreateEvent(int lpEventAttributes, int bManualReset, int bInitialState, [MarshalAs(UnmanagedType.LPStr)] string lpName);
        [DllImport("kernel32.dll")]
        private static extern int CreateFile([MarshalAs(UnmanagedType.LPStr)] string lpFileName, int dwDesiredAccess, int dwShareMode, int lpSecurityAttributes, int dwCreationDisposition, int dwFlagsAndAttributes, int hTemplateFile);
        [DllImport("kernel32.dll")]
        private static extern int GetCommState(int hCommDev, ref DCB lpDCB);
        // Mono has no kernel32: the last system error comes from the marshaller.
        private static int GetLastError() { return Marshal.GetLastWin32Error(); }
        [DllImport("kernel32.dll")]
        private static extern int GetOverlappedResult(int hFile, ref OVERLAPPED lpOverlapped, ref int lpNumberOfBytesTransferred, int bWait);
        [DllImport("kernel32.dll")]
        private static extern int PurgeComm(int hFile, int dwFlags);
        [DllImport("kernel32.dll")]
        private static extern int ReadFile(int hFile, byte[] Buffer, int nNumberOfBytesToRead, ref int lpNumberOfBytesRead, ref OVERLAPPED lpOverlapped);
        [DllImport("kernel32.dll")]
        private static extern int SetCommTimeouts(int hFile, ref COMMTIMEOUTS lpCommTimeouts);
        [DllImport("kernel32.dll")]
        private static extern int SetCommState(int hCommDev, ref DCB lpDCB);
        [DllImport("kernel32.dll")]
        private static extern int SetupComm(int hFile, int dwInQueue, int dwOutQueue);
        [DllImport("kernel32.dll")]
        private static extern int WaitForSingleObject(int hHandle, int dwMilliseconds);
        [DllImport("kernel32.dll")]
        private static extern int WriteFile(int hFile, byte[] Buffer, int nNumberOfBytesToWrite, ref int lpNumberOfBytesWritten, ref OVERLAPPED lpOverlapped);


		private int		mhRS = INVALID_HANDLE_VALUE;
		private int		miPort = 1;
		private int		miTimeout = 3000;
		private int		miBaudRate = 9600;
		private int		miDataBit = 8;
        private int     miBufferSize = INITBUFFERSIZE;
        private DataParity meParity;
        private DataStopBit meStopBit;
        private DCB     uDcb;

		private bool			mbWaitOnRead;
		private OVERLAPPED		muOverlapped;
		private OVERLAPPED		muOverlappedW;

        private string softwareFlow = "off";
        private string hardwareFlow = "off";

        //エラー発生時のシステムエラー(Win32errorCode)

        private int readByte = 0;
		private int		systemlastError = 0;
        private int     lastError = 0;

        private Rs232cBackUp rsBkup = new Rs232cBackUp();

        /// <summary>
        /// One SerialPort instance serves every Open and Close cycle of this object, so settings
        /// and handlers stay attached between cycles.
        /// </summary>
        SerialPort   rsPort = new SerialPort();
        /// <summary>
        /// The DataReceived handler fills this buffer on the SerialPort event thread, and Read
        /// copies from it. It starts at INITBUFFERSIZE (512) bytes and ReceivedBytes enlarges it to
        /// hold a whole reply.
        /// </summary>
        byte[] ReceiveData = new byte[INITBUFFERSIZE];
        /// <summary>
        /// The DataReceived handler sets this once a full block has been read into ReceiveData.
        /// Write resets it before sending, so a set state refers to data that arrived after that
        /// write.
        /// </summary>
        ManualResetEvent receiveReady = new ManualResetEvent(false);

        /// <summary>
        /// Applies defaults to the SerialPort: COM1 from miPort, 8 data bits, no parity, one stop
        /// bit, no handshake, 512-byte buffers, a 3000 ms read timeout and a 500 ms write timeout.
        /// The baud rate is applied only by Open. A failure here is recorded as COMMUNI_INIT_FAIL
        /// and does not escape, so LastError is the only sign of it.
        /// </summary>
        public Rs232c()
        {
            try
            {
                rsPort.DataBits = miDataBit;
                rsPort.Encoding = System.Text.Encoding.ASCII;
                rsPort.Handshake = Handshake.None;

                rsPort.Parity = Parity.None;
                rsPort.PortName = "COM" + Port.ToString();
                rsPort.ReadBufferSize = miBufferSize;
                rsPort.ReadTimeout = miTimeout;

                rsPort.StopBits = StopBits.One;
                rsPort.WriteBufferSize = miBufferSize;
                rsPort.WriteTimeout = 500;

                // Handlers are attached only here, so closing and reopening the same instance does
                // not attach them twice.
                rsPort.DataReceived += new SerialDataReceivedEventHandler(OnRsPortDataReceived);
                rsPort.ErrorReceived += new SerialErrorReceivedEventHandler(OnRsPortErrorReceived);

            }
            catch (Exception)
            {
                SetLastError((int)PORT_ERROR.COMMUNI_INIT_FAIL);
                systemlastError = GetLastError();
            }
        }
        // OnRs232cDataReceivedイベント
        private void OnRsPortDataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            try
            {
                // Only character data is handled; an Eof event type returns without reading.
                if (e.EventType == SerialData.Chars)
                {
                    SerialPort p = (SerialPort)sender;
                    int mreadByte = p.BytesToRead;
                    // When fewer than readByte bytes are waiting, the handler leaves them in the
                    // driver and a later event retries with the larger count. For example, with
                    // readByte 10 and 4 bytes waiting, nothing is read until at least 10 have
                    // arrived.
                    if (mreadByte < readByte)
                    {
                        return;
                    }

                    // All waiting bytes are read, which may be more than readByte; Read copies
                    // only the first readByte. If more bytes are waiting than ReceiveData holds,
                    // this read throws and the catch records COMMUNI_READFILEFAIL.
                    if (rsPort.Read(ReceiveData, 0, mreadByte) == mreadByte)
                        receiveReady.Set();
                }
            }
            catch (Exception)
            {
                SetLastError((int)PORT_ERROR.COMMUNI_READFILEFAIL);
                systemlastError = GetLastError();
            }
        }
        /// <summary>
        /// Any line error reported by the port is recorded as COMMUNI_COMERROR_DETECTED. Read
        /// checks lastError after its own read, so an error recorded while Read is running makes
        /// that Read return false.
        /// </summary>
        private void OnRsPortErrorReceived(object sender, SerialErrorReceivedEventArgs e)
        {
            SetLastError((int)PORT_ERROR.COMMUNI_COMERROR_DETECTED);
            systemlastError = GetLastError();
        }

        /// <summary>
        /// 直前に発生したシステムのエラーを取得する。
        /// </summary>
        internal int SystemLastError
        {
            get{ return this.systemlastError;}
        }

        /// <summary>
        /// クラス内の直前のエラーを取得を取得する。
        /// </summary>
        internal int LastError
        {
            get{ return this.lastError;}
        }

        /// <summary>
        /// ポートオープン状態を取得する。
        /// </summary>
        internal bool IsOpen
        {
            // Reads the SerialPort directly, so it turns false after Close even though the setting
            // fields keep their values.
            get { return (rsPort.IsOpen);}
        }
        /// <summary>
        /// ボーレートを取得/設定する。
        /// </summary>
        internal int BaudRate
        {
            // Like the other setting properties, this only stores the value. It reaches the
            // SerialPort at the next Open, so a change made while the port is open has no effect
            // until the port is reopened.
            get{ return miBaudRate;}
            set{ miBaudRate = value;}
        }
        /// <summary>
        /// バッファサイズを取得/設定する。
        /// </summary>
        internal int BufferSize
        {
            get { return miBufferSize; }
            set { miBufferSize = value; }
        }

        /// <summary>
        /// データビットを取得／設定する。
        /// </summary>
        internal int DataBit
        {
            get{ return miDataBit;}
            set{ miDataBit=value;}
        }
        /// <summary>
        /// パリティビットを取得／設定する。
        /// </summary>
        internal DataParity ParityBit
        {
            get{ return meParity;}
            set{ meParity=value;}
        }
        /// <summary>
        /// 使用するポートＮｏを取得／設定する。
        /// </summary>
        internal int Port
        {
            get{ return miPort;}
            set{ miPort = value;}
        }

        /// <summary>
        /// ストップビットを取得／設定する。
        /// </summary>
        internal DataStopBit StopBit
        {
            get{ return meStopBit;} 
            set{ meStopBit = value;}
        }
        /// <summary>
        /// タイムアウトを取得／設定する。
        /// </summary>
        internal int Timeout
        {
            // A zero is replaced by 500 ms, and -1 (INFINITE) is kept, which makes Read wait
            // without limit. Only Read's polling uses this value; rsPort.ReadTimeout keeps the
            // value the constructor set.
            get{ return miTimeout;}
            set{ if(value ==0) miTimeout =System.Convert.ToInt32(500);
                else miTimeout =System.Convert.ToInt32(value);}
        }
        /// <summary>
        /// ＤＣＢを取得／設定する。
        /// </summary>
        internal DCB Dcb
        {
            get{return uDcb;}
            set{uDcb=value;}

        }
        /// <summary>
        /// RS-232C通信を開始する(デフォルトパラメータ指定)。
        /// </summary>
        /// <param name="Port">ポートNo。</param>
        /// <param name="BaudRate">通信速度。</param>
        /// <param name="DataBit">データビット。</param>
        /// <param name="ParityBit">パリティビットを取得/設定する。</param>
        /// <param name="StopBit">ストップビット。</param>
        /// <returns> bool 通信が成功したか否か。</returns>

        internal bool Open(int Port,int BaudRate,int DataBit,DataParity ParityBit,DataStopBit StopBit,int BufferSize)
        {
            // Each argument goes through its property before the call to Open(), so the values
            // also remain for later parameterless Open calls.
            this.Port=Port;
            this.BaudRate=BaudRate;
            this.DataBit=DataBit;
            this.ParityBit=ParityBit;
            this.StopBit=StopBit;
            this.BufferSize = BufferSize;
            return this.Open();
        }
        /// <summary>
        /// RS-232C通信を開始する(プロパティの現在値を初期値として指定)。
        /// </summary>
        /// <returns> bool 通信が成功したか否か。</returns>
		internal bool Open()
        {
            //エラーを全クリア
            lastError = 0;
            systemlastError = 0;
			// All settings are applied before rsPort.Open. Setting PortName or a buffer size on a
			// port that is already open throws InvalidOperationException, as does opening it
			// twice. That exception lands in the first catch and is reported as
			// COMMUNI_PORTALREADYOPEND.
			try
			{
                rsPort.PortName = "COM" + miPort.ToString();
                rsPort.BaudRate = miBaudRate;
                rsPort.DataBits = miDataBit;
                // Any value outside the four named parities falls through to Space.
                switch (meParity)
                {
                    case DataParity.Parity_Even:
                        rsPort.Parity = Parity.Even;
                        break;
                    case DataParity.Parity_Mark:
                        rsPort.Parity = Parity.Mark;
                        break;
                    case DataParity.Parity_None:
                        rsPort.Parity = Parity.None;
                        break;
                    case DataParity.Parity_Odd:
                        rsPort.Parity = Parity.Odd;
                        break;
                    default:
                        rsPort.Parity = Parity.Space;
                        break;
                }
                // Any value outside the three named stop-bit settings maps to StopBits.None.
                // SerialPort rejects that value with ArgumentOutOfRangeException, which the final
                // catch handles.
                switch (meStopBit)
                {
                    case DataStopBit.StopBit_1:
                        rsPort.StopBits = StopBits.One;
                        break;
                    case DataStopBit.StopBit_1Five:
                        rsPort.StopBits = StopBits.OnePointFive;
                        break;
                    case DataStopBit.StopBit_2:
                        rsPort.StopBits = StopBits.Two;
                        break;
                    default:
                        rsPort.StopBits = StopBits.None;
                        break;
                }
                // Buffer size
                rsPort.ReadBufferSize = miBufferSize;
                rsPort.WriteBufferSize = miBufferSize;

                rsPort.Open();
                return true;
            }
            catch (InvalidOperationException)
            {
                //オープンに失敗した(ライブラリ)
                SetLastError((int)PORT_ERROR.COMMUNI_PORTALREADYOPEND);
                systemlastError = GetLastError();
                return false;
            }
            //ポートがビジー
            catch (UnauthorizedAccessException)
            {
                //オープンに失敗した(ライブラリ)
                SetLastError((int)PORT_ERROR.COMMUNI_PORTOPENFAIL);
                // A busy port and a missing port both map to COMMUNI_PORTOPENFAIL, so LastError
                // alone cannot tell them apart.
                systemlastError = GetLastError();
                return false;
            }
            //ポートが存在しない
            catch (IOException)
            {
                //オープンに失敗した(ライブラリ)
                SetLastError((int)PORT_ERROR.COMMUNI_PORTOPENFAIL);
                systemlastError = GetLastError();
                return false;
            }
            catch
            {
                //オープンに失敗した(ライブラリ)
                SetLastError(2);
                systemlastError = GetLastError();
                return false;
            }
		}
		/// <summary>
		/// COM ポートをクローズする。
		/// </summary>
		internal void Close()
		{
            // Errors are cleared first. Closing a port that is not open does nothing and leaves
            // LastError at 0.
            lastError = 0;
            systemlastError = 0;

			try
			{
                //ポートOPEN済みなら、クローズして復帰する。
                if (rsPort.IsOpen)
                {
                    //ハンドル復帰
                    rsPort.Close();
                }
			} 
			catch (Exception )
			{
				//クローズに失敗した.
                SetLastError((int)PORT_ERROR.COMMUNI_CLOSEHANDLEFAIL);
                systemlastError = GetLastError();
			}
		}

        /// <summary>
		/// 指定ポートへデータを書き込む。
		/// </summary>
		/// <param name="data">書き込むデータ。</param>
		/// <returns> bool 処理が成功したか否か。</returns>

        internal bool Write(byte[] data)
        {
            //エラーを全クリア
            lastError = 0;
            
            // Sends the whole array synchronously. rsPort.Write blocks for up to the 500 ms
            // WriteTimeout, and the resulting TimeoutException lands in the catch as
            // COMMUNI_WRITEFILEFAIL. A null array fails the same way. Only lastError is cleared on
            // entry, so SystemLastError can still hold an earlier value after a successful write.
            try
            {
                //ポートオープンチェック
                if (rsPort.IsOpen == false)
                {
                    // A closed port is reported with the write-failure code, not with
                    // COMMUNI_PORTNOTOPEND.
                    SetLastError((int)PORT_ERROR.COMMUNI_WRITEFILEFAIL);
                    systemlastError = GetLastError();
                    return false;
                }

                receiveReady.Reset();

                rsPort.Write(data, 0, data.Length);
                return true;
            }
            catch (Exception)
            {
                SetLastError((int)PORT_ERROR.COMMUNI_WRITEFILEFAIL);
                systemlastError = GetLastError();
                return false;
            }
 
        }
        // 
        // RS-232Cデータ受信処理
        //
        internal bool Read(ref byte[] data,int timeOut)
        {
            // This goes through the Timeout property, so the zero-to-500 rule applies and the new
            // value stays in effect for later reads.
            Timeout = timeOut;
            return Read(ref data);
        }

        /// <summary>
        /// Polls the driver's receive count about every millisecond until readByte bytes are
        /// waiting or miTimeout expires. It then reads everything waiting into ReceiveData and
        /// copies the first readByte bytes into data. data must hold at least readByte bytes;
        /// otherwise Array.Copy throws and COMMUNI_READFILEFAIL is recorded.
        /// </summary>
        internal bool Read(ref byte[] data)
        {
            lastError = 0;
            try
            {
                // Mono never raises DataReceived: wait for the whole block in the driver buffer, then
                // read everything waiting as the handler did.
                DateTime limit = DateTime.Now.AddMilliseconds(miTimeout);
                // The deadline is fixed before the loop starts. With miTimeout 3000, Read gives up
                // about three seconds after the call, even if bytes are still trickling in.
                while (rsPort.BytesToRead < readByte && (miTimeout == INFINITE || DateTime.Now < limit))
                {
                    Thread.Sleep(1);
                }
                int waiting = rsPort.BytesToRead;
                // A short count, from either the wait or the read, is reported as
                // COMMUNI_READTIMEOUT, and SystemLastError is left unchanged. If more bytes are
                // waiting than ReceiveData can hold, rsPort.Read throws, and that is handled as
                // COMMUNI_READFILEFAIL.
                if (waiting < readByte || rsPort.Read(ReceiveData, 0, waiting) < readByte)
                {
                    SetLastError((int)PORT_ERROR.COMMUNI_READTIMEOUT);
                    return false;
                }
                // Picks up an error that ErrorReceived recorded while this read was waiting.
                if (this.lastError != 0)
                {
                    return false;
                }
                // Bytes beyond readByte were already taken from the driver buffer by the read
                // above and are not returned. The next Read starts with whatever arrives
                // afterwards.
                Array.Copy(ReceiveData, data, this.readByte);
                return true;
            }
            catch (Exception)
            {
                SetLastError((int)PORT_ERROR.COMMUNI_READFILEFAIL);
                systemlastError = GetLastError();
                return false;
            }
        }
        /// <summary>
        /// Sets how many bytes a reply must contain. The buffer only grows: a value of 600 replaces
        /// the 512-byte array with a new 600-byte one, and a later value of 100 keeps the 600-byte
        /// array.
        /// </summary>
        public int ReceivedBytes
        {
            get { return readByte; }
            set
            {
                readByte = value;
                if (readByte > ReceiveData.Length)
                {
                    ReceiveData = new byte[readByte];
                }
            }
        }

        private bool pSetTimeout()
        {
            return true;
        }

        /// <summary>
        /// 受信バッファ中のデータを廃棄する。
        /// </summary>
        /// <returns>実行結果</returns>
        internal bool ClearInputBuffer()
        {
            //エラーを全クリア
            lastError = 0;
            // DiscardInBuffer on a closed port throws InvalidOperationException, which is reported
            // as COMMUNI_PURGECOMMFAIL.
            systemlastError = 0;

            try
            {
                rsPort.DiscardInBuffer();
                return true;
            }
            catch (Exception)
            {
                SetLastError((int)PORT_ERROR.COMMUNI_PURGECOMMFAIL);
                systemlastError = GetLastError();
                return false;
            }
        }
        /// <summary>
        /// 送信バッファ中のデータを廃棄する。
        /// </summary>
        /// <returns>実行結果</returns>
        internal bool ClearOutputBuffer()
        {
            //エラーを全クリア
            lastError = 0;
            systemlastError = 0;

            try
            {
                rsPort.DiscardOutBuffer();
                return true;
            }
            catch (Exception)
            {
                SetLastError((int)PORT_ERROR.COMMUNI_PURGECOMMFAIL);
                systemlastError = GetLastError();
                return false;
            }
        }
        /// <summary>
        /// 受信・送信バッファ中のデータを廃棄する。
        /// </summary>
        /// <returns>実行結果</returns>
        internal bool ClearBufferAll()
        {
            //エラーを全クリア
            lastError = 0;
            systemlastError = 0;

            try
            {
                // A closed port returns true without clearing anything. The output queue is
                // cleared only if the input clear succeeded. Each helper clears and sets lastError
                // itself, so any failure code comes from the helper that failed.
                bool Flag = true;
                //ポートOPEN済みなら、バッファをクリアする。
                if (rsPort.IsOpen)
                {
                    Flag = ClearInputBuffer();
                    if (Flag == true)
                    {
                        Flag = ClearOutputBuffer();
                    }
                }
                return Flag;
            }
            catch (Exception)
            {
                SetLastError((int)PORT_ERROR.COMMUNI_PURGECOMMFAIL);
                systemlastError = GetLastError();
                return false;
            }
        }

        // エラーコードを計算する関数
        private int GetLastError(int errorCode) // エラー値の構築
        {
            // Error codes are the sum of three parts: the reason, the library offset 0x0C000000
            // and this class's offset 0x40000. For COMMUNI_READTIMEOUT (4527), the result is
            // 0x0C040000 + 4527 = 201593263.
            return (errorCode + (int)LibraryCode.PORTLIB_DLL + (int)ClassCode.RS232C);
        }
        // SetLastError()でlastErrorにエラーコードをセットする
        private void SetLastError(int error_code)
        {
            // Overwrites any earlier code, so only the latest failure is kept.
            lastError = GetLastError(error_code);
        }
	}
}
