/*
 * Low error codes for this library, grouped into hex ranges by area. They are not contiguous, so a
 * new code must take an unused value. Formatters add the library code 0x14000000 and a class code
 * before storing a value in lastError. Every value here stays well below 0x14000000.
 */
namespace VTCommonLib
{
  /// <summary>
  /// VTCOMMON_ERROR列挙型クラスです。
  /// </summary>
  public enum VTCOMMON_ERROR : int
  {
    /// <summary>
    /// Zero means success.
    /// </summary>
    OK = 0x00000000,
    APPLICATION_BAD_XMLFILE_STRUCTURE = 0x00001390,
    FILE_NOSAVE = 0x000013A0,

    // for Data.cs
    COMMON_DOC_VALUEOUTOFRANGE = 0x00001400,
    COMMON_COMMUNI_NODATA = 0x00001401,
    COMMON_DEBUG_ADDRESPONSEHANDLERFAIL = 0x00001410,
    COMMON_DEBUG_REMOVERESPONSEHANDLERFAIL = 0x00001411,

    // for CommandProtocolFormatter
    COMMUNI_PROTOCOL_BCCMISSMATCH = 0x00001420,
    /// <summary>
    /// Raised when the first response byte differs from the expected header combined with the axis.
    /// </summary>
    COMMUNI_PROTOCOL_RESPONSEHEADMISSMATCH = 0x00001421,

    // for PacketMain
    COMMUNI_PROTOCOL_NOCOMMAND = 0x00001422,
    // for CommandQueueManager1Impl
    COMMUNI_PROTOCOL_QUEUELEVELOUTOFRANGE = 0x00001423,
    // for CommandQueueItem
    COMMUNI_PROTOCOL_NOCOMMANDSET = 0x00001424,
    // for DataCommandProtocolFormatter
    COMMUNI_PROTOCOL_INDOWNLOADENDPROCESS = 0x00001425,
    // for DataCommandProtocolFormatter
    COMMUNI_PROTOCOL_INDOWNLOADPROCESS = 0x00001426,
    // for DataCommandProtocolFormatter
    COMMUNI_PROTOCOL_INUPLOADENDPROCESS = 0x00001427,
    // for DataCommandProtocolFormatter
    COMMUNI_PROTOCOL_INUPLOADPROCESS = 0x00001428,
    // for CommandProtocolFormatter
    COMMUNI_UNANALYZABLE_RESPONSE = 0x00001429,
    COMMUNI_RESPONSE_ADDRESSERROR = 0x0000142A,
    // for DataCommandProtocolFormatter
    COMMUNI_RESPONSE_EXCUTEERROR = 0x00001430,
    // for DataCommandProtocolFormatter
    COMMUNI_RESPONSE_DATAERROR = 0x00001431,
    // for ResponseCode.cs
    COMMUNI_RESPONSE_OPTERROR = 0x00001432,
    COMMUNI_RESPONSE_NVMEMORYACCESSBUSY = 0x00001433,
    /// <summary>
    /// Response code 3 maps here in GeneralCommandProtocolFormatter3Impl.
    /// </summary>
    COMMUNI_RESPONSE_NVMEMORYERROR = 0x00001434,

    /// <summary>
    /// レスポンス解析でエラーが発生しました。
    /// </summary>
    COMMUNI_RESPONSE_UNKNOWN = 0x00001435,
    COMMUNI_RESPONSE_WAVEERROR = 0x00001436,
    /// <summary>
    /// Response code 2 maps here in GeneralCommandProtocolFormatter3Impl.
    /// </summary>
    COMMUNI_RESPONSE_PRMIDERROR = 0x00001437,
    COMMUNI_RESPONSE_CMDERR = 0x00001438,
    COMMUNI_RESPONSE_USERINTERFACE = 0x00001439,
    COMMUNI_RESPONSE_EXENVMEM = 0x0000143A,
    COMMUNI_RESPONSE_SETOUTRANGE = 0x0000143B,
    COMMUNI_RESPONSE_EXECMDERR = 0x0000143C,
    /// <summary>
    /// The 0x1440 to 0x1462 entries sit in separate sixteen-value blocks for ports, protocol
    /// versions and key names.
    /// </summary>
    COMMUNI_PORT_DETECTTIMEOUT = 0x00001440,
    UNKNOWN_PROTOCOL_VERSION = 0x00001450,
    COMMUNI_KEYNAME_OVERLAP = 0x00001460,
    COMMUNI_DIFFERENT_BANK = 0x00001461,
    COMMUNI_COMMAND_NOTFOUND = 0x00001462,
  }
}
