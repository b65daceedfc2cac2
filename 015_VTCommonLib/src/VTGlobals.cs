/*
 * Shared constants of the communication library: small integer names, a timeout, field indexes of
 * the V1 and wave replies, multibank status codes, and the parts of the packet formatters' error
 * codes. Several indexes are derived from others, so changing a base such as WAVE_EX_DATAA_0 or
 * DATAMAX moves every later channel offset.
 */
namespace VTCommonLib
{
    /// <summary>
    /// VTCommonLibの共通定数
    /// </summary>
    public static class VTGlobals
    {
        public const int ZERO = 0;
        public const int ONE = 1;
        public const int TWO = 2;
        public const int FOUR = 4;
        public const int EIGHT = 8;
        public const int SIXTEEN = 16;
        public const int TWENTY_FOUR = 24;
        /// <summary>
        /// Timeout.Infinite is -1, the value System.Threading timers and waits take as no time
        /// limit.
        /// </summary>
        public const int TIMER_INFINITE = System.Threading.Timeout.Infinite;

        // Queue ids are counted up from here.
        public const int QUEUEID_MIN = 0;
        // Watchdog of a blocking Write, per expected reply [ms].
        public const int WRITE_SEND_TIME_OUT = 5000;

        // Address items of the single read/write packets
        public const int ADDRESS_ITEM_COUNT = 1;
        public const int ADDRESS_ITEM_BASE_COUNT = 0;
        public const int ADDRESS_LOW_WORD = 0;
        public const int ADDRESS_HIGH_WORD = 1;

        // V1 reply layout: header, status (cmd echo), opt, data 0..3, BCC
        public const int HEAD = 0;
        /// <summary>
        /// HEAD and RESPONSE_HEL both name index 0, and RESPONSE_ERR and RESPONSE_CMD both name
        /// index 1, so each pair must stay equal. DATA_RES_BCC at 7 follows opt at 2 and the four
        /// data items at 3 to 6.
        /// </summary>
        public const int RESPONSE_HEL = 0;
        public const int RESPONSE_ERR = 1;
        public const int RESPONSE_CMD = 1;
        public const int RESPONSE_OPT = 2;
        public const int DATA_RES_BCC = 7;
        public const int ONEWORD_3F = 0x3F;

        // Status codes in the top two bits of a separated (multibank) data reply
        public const int RES_CODE_SUCCESS = 0;
        /// <summary>
        /// Two bits allow exactly four codes, 0 to 3, which these four constants use up.
        /// </summary>
        public const int RES_CODE_ERROR_PARAM = 1;
        public const int RES_CODE_ERROR_DATA = 2;
        public const int RES_CODE_ERROR_NVMEMORY = 3;

        // Wave replies: head, error, opt, BCC, I/O, then the channels
        public const int WAVE_EX_ERROR = 1;
        /// <summary>
        /// I/O A at 4 and I/O B at 8 leave four positions each, ending where channel data starts at
        /// WAVE_EX_DATAA, 12.
        /// </summary>
        public const int WAVE_EX_OPT = 2;
        public const int WAVE_EX_BCC = 3;
        public const int WAVE_EX_IOA = 4;
        public const int WAVE_EX_IOB = 8;
        public const int SHORT_NUMBER = 32;
        public const int WAVE_EX_DATAA = 12;
        /// <summary>
        /// Channel B starts SHORT_NUMBER * TWO positions after channel A: 12 + 32 * 2 = 76.
        /// </summary>
        public const int WAVE_EX_DATAB = WAVE_EX_DATAA + SHORT_NUMBER * TWO;
        public const int DATAMAX = 8;
        public const int WAVE_EX_DATAIO = 4;
        public const int WAVE_EX_DATAA_0 = 12;
        /// <summary>
        /// A second layout with a stride of DATAMAX * FOUR = 32: A at 12, B at 44, C at 76, D at
        /// 108. WAVE_EX_DATAB and WAVE_EX_DATAC_0 are both 76 only by arithmetic.
        /// </summary>
        public const int WAVE_EX_DATAB_0 = WAVE_EX_DATAA_0 + DATAMAX * FOUR;
        public const int WAVE_EX_DATAC_0 = WAVE_EX_DATAB_0 + DATAMAX * FOUR;
        public const int WAVE_EX_DATAD_0 = WAVE_EX_DATAC_0 + DATAMAX * FOUR;

        // Error code parts: library offset, class offsets (as ClassCode) and codes
        public const int VTCOMMON_ERROR_OFFSET = 0x14000000;
        /// <summary>
        /// Class parts take their values from ClassCode and error codes from VTCOMMON_ERROR, so
        /// these constants follow those enums.
        /// </summary>
        public const int VTCOMMON_QUEUEING_WRITEMULTI = (int)ClassCode.WRITEMULTITYPE;
        public const int VTCOMMON_QUEUEING_WRITEMULTI2 = (int)ClassCode.WRITEMULTITYPE2;
        public const int VTCOMMON_WRITEWAITHREAD = (int)ClassCode.WRITEWAITTHREAD;
        public const int VTCOMMON_RESPONSE_ERROR = (int)ClassCode.SENDRCVCOMMANDITEMTHREAD2;
        public const int VTCOMMON_WAIT = (int)VTCOMMON_ERROR.COMMUNI_PORT_DETECTTIMEOUT;

        public const int VTCOMMON_RELAYATOM_SINGLEREAD = (int)ClassCode.SINGLEREADPACKETFORMATTERIMPL;
        public const int VTCOMMON_RELAYATOM_SINGLEWRITE = (int)ClassCode.SINGLEWRITEPACKETFORMATTERIMPL;
        /// <summary>
        /// The single-write codes are plain literals, unlike the other groups, which take theirs
        /// from VTCOMMON_ERROR.
        /// </summary>
        public const int VTCOMMON_RELAYATOM_SINGLEWRITE_CALCBCC_ERROR = 0x1400;
        public const int VTCOMMON_RELAYATOM_SINGLEWRITE_RES_PACKETHEADER_ERROR = 0x1401;
        public const int VTCOMMON_RELAYATOM_SINGLEWRITE_RESULT_ERROR = 0x1415;

        public const int VTCOMMON_RELAYATOM_SEPARATED_CMPROTO = (int)ClassCode.DATACOMMANDPROTOCOLFORMATTER2IMPL;
        /// <summary>
        /// The BCC, header and result errors have the same VTCOMMON_ERROR values in the separated,
        /// org and wavestore groups, so the code alone does not tell which group raised it.
        /// </summary>
        public const int VTCOMMON_RELAYATOM_SEPARATED_CALCBCC_ERROR = (int)VTCOMMON_ERROR.COMMUNI_PROTOCOL_BCCMISSMATCH;
        public const int VTCOMMON_RELAYATOM_SEPARATED_RES_PACKETHEADER_ERROR = (int)VTCOMMON_ERROR.COMMUNI_PROTOCOL_RESPONSEHEADMISSMATCH;
        public const int VTCOMMON_RELAYATOM_SEPARATED_RESULT_ERROR = (int)VTCOMMON_ERROR.COMMUNI_RESPONSE_UNKNOWN;

        public const int VTCOMMON_RELAYATOM_ORG_CMDPROTO = (int)ClassCode.WAVEEXCOMMANDPROTOCOLFORMATTERIMPL;
        public const int VTCOMMON_RELAYATOM_ORG_COMDATA = (int)ClassCode.WAVEEXCOMMANDDATA;
        public const int VTCOMMON_RELAYATOM_ORG_CALCBCC_ERROR = (int)VTCOMMON_ERROR.COMMUNI_PROTOCOL_BCCMISSMATCH;
        public const int VTCOMMON_RELAYATOM_ORG_RES_PACKETHEADER_ERROR = (int)VTCOMMON_ERROR.COMMUNI_PROTOCOL_RESPONSEHEADMISSMATCH;
        public const int VTCOMMON_RELAYATOM_ORG_RESULT_ERROR = (int)VTCOMMON_ERROR.COMMUNI_RESPONSE_UNKNOWN;

        public const int VTCOMMON_RELAYATOM_WAVESTORE_CMDPROTO = (int)ClassCode.WAVEEX2COMMANDPROTOCOLFORMATTERIMPL;
        public const int VTCOMMON_RELAYATOM_WAVESTORE_COMDATA = (int)ClassCode.WAVEEX2COMMANDDATAIMPL;
        public const int VTCOMMON_RELAYATOM_WAVESTORE_CALCBCC_ERROR = (int)VTCOMMON_ERROR.COMMUNI_PROTOCOL_BCCMISSMATCH;
        public const int VTCOMMON_RELAYATOM_WAVESTORE_RES_PACKETHEADER_ERROR = (int)VTCOMMON_ERROR.COMMUNI_PROTOCOL_RESPONSEHEADMISSMATCH;
        public const int VTCOMMON_RELAYATOM_WAVESTORE_RESULT_ERROR = (int)VTCOMMON_ERROR.COMMUNI_RESPONSE_UNKNOWN;
        public const int VTCOMMON_RELAYATOM_WAVESTORE_RESPONCESIZE_ERROR = (int)VTCOMMON_ERROR.COMMUNI_UNANALYZABLE_RESPONSE;
    }
}
