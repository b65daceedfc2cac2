using System.Runtime.InteropServices;

namespace PortLib
{
    /// <summary>
    /// The order matches the DCB ParityBit values 0–3 (none, odd, even, mark). Rs232c.Open maps any
    /// other value to Space.
    /// </summary>
    enum DataParity
    {
        Parity_None,
        Parity_Odd,
        Parity_Even,
        Parity_Mark
    }

    /// <summary>
    /// The order matches the DCB StopBits values 0, 1 and 2, meaning 1, 1.5 and 2 stop bits.
    /// </summary>
    enum DataStopBit
    {
        StopBit_1,
        StopBit_1Five,
        StopBit_2
    }
    /// <summary>
    /// The values 0–3 fit the two-bit RTS field of FlowControl.
    /// </summary>
    enum RTSControlFlows
    {
        Disable,
        Enable,
        Handshake,
        Toggle
    }
    /// <summary>
    /// The values 0–2 fit the two-bit DTR field of FlowControl.
    /// </summary>
    enum DTRControlFlows
    {
        Disable,
        Enable,
        Handshake
    }

    //
    // COM用の構造体群定義始まり
    //
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct COMMTIMEOUTS
    {
        /// <summary>
        /// These are five 32-bit fields in Win32 order. The struct is passed by ref to
        /// Get/SetCommTimeouts, so field order and sizes must not change.
        /// </summary>
        internal int ReadIntervalTimeout;
        internal int ReadTotalTimeoutMultiplier;
        internal int ReadTotalTimeoutConstant;
        internal int WriteTotalTimeoutMultiplier;
        internal int WriteTotalTimeoutConstant;
    }

    /// <summary>
    /// With Pack=1 these fields add up to 28 bytes, the size of the Win32 DCB: 3×4 + 3×2 + 3×1 +
    /// 5×1 + 2 = 28.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack=1)]
    internal struct DCB
    {
        internal	uint	DCBlength;		    //*   Sizeof(DCB) 
        internal	uint	BaudRate;			//*   Baudrate at which running       
        /// <summary>
        /// The Win32 DCB bit fields are packed into this one word. Rs232cConfigImpl reads and
        /// writes them with its mask/shift pairs.
        /// </summary>
        internal	uint	FlowControl;
        internal	ushort	wReserved;			//*   Not currently used 
        internal	ushort	XonLim;				//*   Transmit XON threshold 
        internal	ushort	XoffLim;			//*   Transmit XOFF threshold 
        internal	byte	ByteSize;			//*   Number of bits/byte, 4-8 
        internal	byte	ParityBit;			//*   0-4=no,odd,even,mark,space 
        internal	byte	StopBits;			//*   0,1,2 = 1, 1.5, 2 
        internal	sbyte	XonChar;			//*   Tx and Rx XON character 
        internal	sbyte	XoffChar;			//*   Tx and Rx XOFF character 
        internal	sbyte	ErrorChar;			//*   Error replacement char 
        internal	sbyte	EofChar;			//*   End of Input character 
        internal	sbyte	EvtChar;			//*   Received Event character 
        internal	ushort	wReserved2;			//*   Fill for now. 
    };

    [StructLayout(LayoutKind.Sequential, Pack=1)]
    internal struct OVERLAPPED
    {
        internal int Internal;
        internal int InternalHigh;
        internal int Offset;
        internal int OffsetHigh;
        internal int hEvent;
    }
    //
    // COM用の構造体群定義終わり
    //
	internal enum	ClassCode
	{
		/// <summary>
		/// Class parts go in steps of 0x10000. An error number below 0x10000 therefore never spills
		/// into the next class, and the library part sits above them all at 0x0C000000.
		/// </summary>
		PORTFUNCTIONPARSERIMPL		= 0x000,
		PORTMANAGERIMPL				= 0x10000,
		PORTOPTIONDIALOG			= 0x20000,
		PORTOPTIONDIALOGPARSERIMPL	= 0x30000,
		RS232C						= 0x40000,
		RS232CBACKUP				= 0x50000,
		RS232CCONFIGIMPL			= 0x60000,
		RS232CDEFINE				= 0x70000,
        CONVERTPORTERRORCODELOGIC   = 0x80000,
        PORTNAMEUPDATELOGICIMPL     = 0x90000,
    }
	/// <summary>
	/// ライブラリコードを宣言した列挙型です。
	/// </summary>
	internal	enum	LibraryCode
	{
        //DLLのエラーコード PortLib.dllはここに定義する。
        PORTLIB_DLL         = 0x0c000000
    }
	/// <summary>
	/// These are raw codes, before the library and class parts are added. All of them stay below
	/// 0x10000, so a summed code can be split apart again.
	/// </summary>
	public enum PORT_ERROR
	{
		COMMUNI_PORTALREADYOPEND        = 4512,	// ポートが既にオープンされている
		COMMUNI_PORTOPENFAIL            = 4513,	// ポートのｵｰﾌﾟﾝに失敗しました.
		COMMUNI_PURGECOMMFAIL           = 4514,	// ポートｸﾘｱ ｴﾗｰ
		COMMUNI_GETCOMMSTATEFAIL        = 4515,	// DCB構造体の取得に失敗しました
		COMMUNI_BUILDCOMMDCBFAIL        = 4516,	// DCBﾌﾞﾛｯｸの作成に失敗しました
		COMMUNI_SETCOMMSTATEFAIL        = 4517,	// ﾎﾟｰﾄ情報の設定に失敗しました
		COMMUNI_SETUPCOMMFAIL           = 4518,	// ﾒﾓﾘ作成に失敗しました
		COMMUNI_CLOSEHANDLEFAIL         = 4519,	// ﾎﾟｰﾄの復帰に失敗しました
		COMMUNI_PORTNOTOPEND            = 4520,	// RS-232Cポートがオープンされていない
		COMMUNI_WRITECREATEEVENTFAIL    = 4521,	// 送信ｲﾍﾞﾝﾄのｾｯﾄに失敗しました
		COMMUNI_WRITEFILEFAIL           = 4522,	// ライトファイルの実行に失敗しました
		COMMUNI_GETOVERLAPPEDRESULTFAIL = 4523,	// ｵｰﾊﾞｰﾗｯﾌﾟﾄﾞ結果の取得に失敗しました
		COMMUNI_WRITETIMEOUT            = 4524,	// 送信のﾀｲﾑｱｳﾄ
		COMMUNI_READCREATEEVENTFAIL     = 4525,	// 受信ｲﾍﾞﾝﾄのｾｯﾄに失敗しました.
		COMMUNI_READFILEFAIL            = 4526,	// ﾘｰﾄﾞﾌｧｲﾙの実行に失敗しました.
		COMMUNI_READTIMEOUT             = 4527,	// 受信のﾀｲﾑｱｳﾄ
		COMMUNI_SETCOMMTIMEOUTSFAIL     = 4528,	// 受信ﾀｲﾑｱｳﾄ値の設定に失敗しました
		COMMUNI_INIT_DATABITOUTOFRANGE  = 4529,	// データビットの値が無効です
		COMMUNI_INIT_PORTNOOUTOFRANGE   = 4530,	// ポートＮｏの値が無効です
		COMMUNI_INIT_FAIL               = 4531,	// Rs-232Cライブラリの初期化に失敗しました
		COMMUNI_COMERROR_DETECTED       = 4532,	// 通信エラーが検出されました
		COMMUNI_PC_IS_UNSTABLE          = 4533,	// PCが不安定な状態を無視して無理やりポートオープンしました
		COMMUNI_COMPORT_NOT_FOUND       = 4534, // 指定したポートが存在しないかポートオープンに失敗しました
		COMMUNI_COMPORT_DIALOG_FAIL     = 4535, // リソースが欠損している可能性があります
		CLOSE                           = COMMUNI_CLOSEHANDLEFAIL,	// CheckPortError: not a port error while retrying
		TIMEOUT                         = COMMUNI_READTIMEOUT,
    }
}
