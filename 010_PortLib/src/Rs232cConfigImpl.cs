/*
 * Keeps the serial-port settings for the library. These include a DCB whose FlowControl bit field
 * is built through private mask-and-shift properties. Port number, baud rate and option flags are
 * reread from the registry's ComOption section on each get. AddLogic installs the
 * PortOptionDialog, and DoFunction shows it, saves the port the user confirms and reports any
 * error from the dialog. AddLogic with the dialog must run before DoFunction or PortName, because
 * both dereference the dialog.
 */
using System;
using System.Windows.Forms;
using MEXE02CommonLib;

namespace PortLib
{
	public class Rs232cConfigImpl : IAddLogic,IFunction,ILastError
	{
		//コマンド有効フラグ
        private bool	breakOperation = false;

        //エラー発生時のシステムエラー,クラス毎のエラー
        private	int		lastError = 0;

        //シリアルポート情報
        private int     baudRate = 9600;

        //メンバデータ
        private	const		int		DATABITMAX = 8;
        /// <summary>
        /// DataBit accepts only values from 5 to 8, the range between these two constants.
        /// </summary>
        private const       int     DATABITMIN = 5;

        private	DataParity			parity;
        private	DataStopBit			stopBit;
		private	int					dataBit = DATABITMAX;
        private bool                binaryMode = true;
        private DCB                 deviceControlBlock;
        private bool                parityCheck = false;
        private bool                outCTS = false;
        private bool                outDSR = false;
        private DTRControlFlows     dTRControl;
        private bool                dSRSensitive = false;
        private bool                txContinueOnXOff = false;
        private bool                outX = false;
        private bool                inX = false;
        private bool                replaceErrorChar = false;
        private bool                discardNulls = false;
        private RTSControlFlows     rTSControl;
        private bool                abortOnError = false;
        private sbyte               errorChar = 0;
        private sbyte               eofChar = 0;
        private sbyte               evtChar = 0;

        // Device Control Blockを初期化するときに必要な入力してほしい文字の扱いについて
        private sbyte               xonChar = 17;
        /// <summary>
        /// 17 and 19 are the ASCII XON (DC1) and XOFF (DC3) codes; the constructor copies both into
        /// the DCB.
        /// </summary>
        private sbyte               xoffChar = 19;

        //シリアルポート情報
        private int		port = 1;
        private	bool	isPortOpenWait = false;

        private PortOptionDialog    portOptionDlg;
        private ErrorMessageManager errMesManager = ErrorMessageManager.GetErrorMessageManager();
        private RegistryManager     regMan = RegistryManager.GetRegistryManager();
        private ErrorMessageManager errorInfo = ErrorMessageManager.GetErrorMessageManager();

        // portLibが独自に書き込みをする為のDevice Control Block変更に使用する為に定義する
		private readonly	uint	fBinaryMask = 0x00000001;				// 1ﾋﾞｯﾄ左シフト左
		private readonly    int     fBinaryShift = 0;	                    // 1ﾋﾞｯﾄ左シフト左

		private readonly	uint	fParityMask = 0x00000002;				// 1ﾋﾞｯﾄ左シフト左
		private readonly    int     fParityShift = 1;

        private readonly    uint    fOutxCtsFlowMask = 0x00000004;          // 1ﾋﾞｯﾄ左シフト左
		private readonly    int     fOutxCtsFlowShift = 2;

        private readonly    uint    fOutxDsrFlowMask = 0x00000008;          // 1ﾋﾞｯﾄ左シフト左
        private readonly    int     fOutxDsrFlowShift = 3;

        /// <summary>
        /// Two-bit fields use a mask of two ones: 0x30 is 0b11 shifted left by 4, so values 0 to 3
        /// fit. Each mask equals the field's ones shifted by its matching Shift value.
        /// </summary>
        private readonly    uint    fDtrControlMask  = 0x00000030;          // 2ﾋﾞｯﾄ左シフト左
        private readonly    int     fDtrControlShift = 4;

		private readonly	uint	fDsrSensitivityMask = (uint)0x00000040;	// 1ﾋﾞｯﾄ左シフト左
		private readonly    int     fDsrSensitivityShift = 6;

        private readonly    uint    fTXContinueOnXoffMask = 0x00000080;     // 1ﾋﾞｯﾄ左シフト左
        private readonly    int     fTXContinueOnXoffShift = 7;

        private readonly    uint    fOutXMask = (uint)0x00000100;           // 1ﾋﾞｯﾄ左シフト左
        private readonly    int     fOutXShift = 8;

		private readonly    uint    fInXMask = (uint)0x00000200;            // 1ﾋﾞｯﾄ左シフト左
        private readonly    int     fInXShift = 9;

        private readonly    uint    fErrorCharMask = (uint)0x00000400;      // 1ﾋﾞｯﾄ左シフト左
        private readonly    int     fErrorCharShift = 10;

        private readonly    uint    fNullMask = (uint)0x00000800;           // 1ﾋﾞｯﾄ左シフト左
        private readonly    int     fNullShift = 11;

        private readonly    uint    fRtsControlMask = (uint)0x00003000;     // 2ﾋﾞｯﾄ左シフト左
        private readonly    int     fRtsControlShift = 12;

        private readonly    uint    fAbortOnErrorMask = (uint)0x00004000;   // 1ﾋﾞｯﾄ左シフト左
        private readonly    int     fAbortOnErrorShift = 14;


        /// <summary>
        /// Runs each flag setter with its field's default value. Only binaryMode is true and the
        /// default enum values are 0, so FlowControl ends up as 0x00000001. The character fields
        /// are then copied into the DCB.
        /// </summary>
        public Rs232cConfigImpl()
        {
            fBinary = binaryMode;
            fParity = parityCheck;
            fOutxCtsFlow = outCTS;
            fOutxDsrFlow = outDSR;
            fDtrControl = dTRControl;
            fDsrSensitivity = dSRSensitive;
            fTXContinueOnXoff = txContinueOnXOff;
            fOutX = outX;
            fInX = inX;
            fErrorChar = replaceErrorChar;
            fNull = discardNulls;
            fRtsControl = rTSControl;
            fAbortOnError = abortOnError;

            deviceControlBlock.XonChar = xonChar;
            deviceControlBlock.XoffChar = xoffChar;
            deviceControlBlock.ErrorChar = errorChar;
            deviceControlBlock.EofChar = eofChar;
            deviceControlBlock.EvtChar = evtChar;
        }

        // 以下のクラス変数は portLibが独自に作成してComPortの設定をする為だけに使用している。
        private bool fBinary
        {
            // Tests bit 0 alone, so other FlowControl bits do not affect the result.
            get
            {
                // 0ﾋﾞｯﾄ以外をマスク
                return ((deviceControlBlock.FlowControl & fBinaryMask) == 0) ? false : true;
            }
            set
            {
                // Only true is written, and false leaves bit 0 as it is. Every setter here works
                // the same way: it ORs bits in and never clears them.
                if (value == true)
                {
                    deviceControlBlock.FlowControl |= Convert.ToUInt32(value) << fBinaryShift;
                }
            }
        }

        private bool fParity
        {
            get
            {
                return ((deviceControlBlock.FlowControl & fParityMask) == 0) ? false : true;
            }
            set
            {
                deviceControlBlock.FlowControl |= Convert.ToUInt32(value) << fParityShift;
            }
        }

        private bool fOutxCtsFlow
        {
            get
            {
                return ((deviceControlBlock.FlowControl & fOutxCtsFlowMask) == 0) ? false : true;
            }
            set
            {
                deviceControlBlock.FlowControl |= Convert.ToUInt32(value) << fOutxCtsFlowShift;
            }
        }

        private bool fOutxDsrFlow
        {
            get
            {
                return ((deviceControlBlock.FlowControl & fOutxDsrFlowMask) == 0) ? false : true;
            }
            set
            {
                deviceControlBlock.FlowControl |= Convert.ToUInt32(value) << fOutxDsrFlowShift;
            }
        }

        private DTRControlFlows fDtrControl
        {
            get
            {
                // Masks bits 4–5 and shifts them down. For example, FlowControl 0x21 gives 0x20 >>
                // 4 = 2, which is Handshake.
                return ((DTRControlFlows)((deviceControlBlock.FlowControl & fDtrControlMask) >> fDtrControlShift));
            }
            set
            {
                // OR only adds bits. Writing Enable (1) after Handshake (2) leaves 0x30, which
                // reads back as 3, a value DTRControlFlows does not name.
                deviceControlBlock.FlowControl |= (Convert.ToUInt32(value) << fDtrControlShift);
            }
        }

        private bool fDsrSensitivity
        {
            get
            {
                return ((deviceControlBlock.FlowControl & fDsrSensitivityMask) == 0) ? false : true;
            }
            set
            {
                deviceControlBlock.FlowControl |= Convert.ToUInt32(value) << fDsrSensitivityShift;
            }
        }

        private bool fTXContinueOnXoff
        {
            get
            {
                return ((deviceControlBlock.FlowControl & fTXContinueOnXoffMask) == 0) ? false : true;
            }
            set
            {
                deviceControlBlock.FlowControl |= Convert.ToUInt32(value) << fTXContinueOnXoffShift;
            }
        }

        private bool fOutX
        {
            get
            {
                return ((deviceControlBlock.FlowControl & fOutXMask) == 0) ? false : true;
            }
            set
            {
                deviceControlBlock.FlowControl |= Convert.ToUInt32(value) << fOutXShift;
            }
        }

        private bool fInX
        {
            get
            {
                return ((deviceControlBlock.FlowControl & fInXMask) == 0) ? false : true;
            }
            set
            {
                deviceControlBlock.FlowControl |= Convert.ToUInt32(value) << fInXShift;
            }
        }

        private bool fErrorChar
        {
            get
            {
                return ((deviceControlBlock.FlowControl & fErrorCharMask) == 0) ? false : true;
            }
            set
            {
                deviceControlBlock.FlowControl |= Convert.ToUInt32(value) << fErrorCharShift;
            }
        }

        private bool fNull
        {
            get
            {
                return ((deviceControlBlock.FlowControl & fNullMask) == 0) ? false : true;
            }
            set
            {
                deviceControlBlock.FlowControl |= Convert.ToUInt32(value) << fNullShift;
            }
        }

        private RTSControlFlows fRtsControl
        {
            get
            {
                // Masks bits 12–13. For example, FlowControl 0x3001 gives 0x3000 >> 12 = 3, which
                // is Toggle.
                return ((RTSControlFlows)((deviceControlBlock.FlowControl & fRtsControlMask) >> fRtsControlShift));
            }
            set
            {
                deviceControlBlock.FlowControl |= (Convert.ToUInt32(value) << fRtsControlShift);
            }
        }

        private bool fAbortOnError
        {
            get
            {
                return ((deviceControlBlock.FlowControl & fAbortOnErrorMask) == 0) ? false : true;
            }
            set
            {
                deviceControlBlock.FlowControl |= Convert.ToUInt32(value) << fAbortOnErrorShift;
            }
        }

        //ここから、ポート情報の読み出し。
        internal int BaudRate
        {
            // A registry value that is present and numeric overwrites the field. A missing value,
            // or one that fails to parse, leaves the last value in place. The setter stores only
            // the field, so a value stored in the registry wins on the next get.
            get
            {
                try
                {
                    string x = regMan.GetRegistryValue("ComOption", "BaudRate");
                    if (x != null)
                        baudRate = int.Parse(x);
                }
                catch { }
                return this.baudRate;
            }
            set
            {
                this.baudRate = value;
            }
        }
        /// <summary>
        /// データビットの内容を読み出す。
        /// </summary>
        internal int DataBit
        {
            get { return this.dataBit; }
            set
            {
                // An out-of-range value such as 9 leaves dataBit unchanged and sets lastError to
                // 4529 + 0x0C000000 + 0x60000.
                if (DATABITMIN <= value && value <= DATABITMAX)
                    this.dataBit = value;
                else
                    //エラーにして抜ける。(５～８は超えちゃダメ)
                    SetLastError((int)PORT_ERROR.COMMUNI_INIT_DATABITOUTOFRANGE);
            }
        }
        internal DataParity ParityBit
        {
            get { return this.parity; }
            set { this.parity = value; }
        }
        internal int Port
        {
            get
            {
                // Resets to 1 before each read, so a missing or unparseable ComPort value yields
                // port 1 rather than an earlier value.
                port = 1;
                try
                {
                    string x = regMan.GetRegistryValue("ComOption", "ComPort");
                    if (x != null)
                        port = int.Parse(x);
                }
                catch { }
                return this.port;
            }
            set
            {
                // Writes the port to the registry, which is where the getter reads it back from.
                port = value;
                regMan.AddRegistryValue("ComOption", "ComPort", port.ToString());
            }
        }

        internal String PortName
        {
            // Goes through Port, so the registry is read here. It needs the dialog that AddLogic
            // installs.
            get { return portOptionDlg.GetPortName(this.Port); }
        }

        internal bool IsPortOpenWait
        {
            get
            {
                // bool.Parse accepts True or False in any letter case. Anything else throws, the
                // exception is swallowed, and the false default is kept.
                isPortOpenWait = false;
                try
                {
                    string x = regMan.GetRegistryValue("ComOption", "PortWaitEnable");
                    if (x != null)
                        isPortOpenWait = bool.Parse(x);
                }
                catch { }
                return isPortOpenWait;
            }
        }

        internal bool IsPcStabikityCheck
        {
            get
            {
                // Follows the same rule as IsPortOpenWait, for the PcStabilityCheckEnable value.
                bool isCheck = false;
                try
                {
                    string x = regMan.GetRegistryValue("ComOption", "PcStabilityCheckEnable");
                    if (x != null)
                        isCheck = bool.Parse(x);
                }
                catch { }
                return isCheck;
            }
        }

        internal DataStopBit StopBit
        {
            get { return stopBit; }
            set { stopBit = value; }
        }

        internal DCB DeviceControlBlock
        {
            // DCB is a struct, so the getter hands out a copy. The setter ignores its value, which
            // leaves the DCB changeable only through the constructor and the private flag
            // properties.
            get { return deviceControlBlock; }
            set { }
        }

        public	bool	AddLogic(string key,Object o)
		{
			// A null key or object sets lastError from code 800 and returns false. Unknown keys
			// are accepted and ignored. A non-dialog object under PortOptionDialog throws
			// InvalidCastException to the caller.
			if(o == null || key == null)
			{
				SetLastError(800);
				return(false);
			}
            switch (key)
            {
                case "PortOptionDialog":
                    portOptionDlg = (PortOptionDialog)o;
                    break;
            }
            return (true);
        }

        public	bool	BreakOperation 
		{
			get{ return(this.breakOperation);}
			set{ this.breakOperation = value;}
		}

        public	bool	CheckSetLogic()
        {
            return(true);
        }

        /// <summary>
        /// Returns false on any exception, including a missing dialog, without recording an error.
        /// Otherwise it returns true, even when the dialog was cancelled or reported an error.
        /// </summary>
        public	bool	DoFunction()
		{
            //ダイアログが非表示になり、OKボタンが押下されていたら.COMっポート番号を変更
            try
            {
                // Port rereads the registry, so the dialog opens on the stored port.
                portOptionDlg.SelctPortNo = this.Port;
                if (portOptionDlg.ShowDialog(errorInfo.OwnerWindow) == DialogResult.OK)
                {
                    // Only an OK result changes the port, and the Port setter also writes it to
                    // the registry.
                    this.Port = portOptionDlg.SelctPortNo;
                    //portName変更したのでステータスフィールドも変更
                    StatusBarManager.GetStatusBarManager().UpdateView();
                }
                //ポートオープン失敗してたらエラー表示
                if (portOptionDlg.LastError != 0)
                {
					// This check runs whether or not OK was pressed. The dialog's own code is
					// passed as the detail beside this class's COMMUNI_COMPORT_NOT_FOUND code.
					errMesManager.SetError(GetLastError((int)PORT_ERROR.COMMUNI_COMPORT_NOT_FOUND), portOptionDlg.LastError, MessageBoxButtons.OK);

				}
				return(true);
			}
			catch{return(false);}
		}

        public	int		LastError
		{
			get{return(lastError);}
		}

		// エラーコードを計算する関数
		private int GetLastError(int errorCode) // エラー値の構築
		{
			// Uses this class's offset 0x60000, so AddLogic's code 800 becomes 0x0C060000 + 800 =
			// 201720608.
			return(errorCode + (int)LibraryCode.PORTLIB_DLL + (int)ClassCode.RS232CCONFIGIMPL);
		}
		// SetLastError()でlastErrorにエラーコードをセットする
		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
