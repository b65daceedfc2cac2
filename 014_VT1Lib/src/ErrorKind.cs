namespace VT1Lib
{
    /// <summary>
    /// Error-code parts of the VT1 library: module offsets (VT1_*), class offsets and local
    /// codes. A code is local code + module offset + class offset.
    /// </summary>
    public enum ErrorKind
    {
        // local codes
        INVALID_PARAMETER = 290,
        ONLINEMODEMMANAGER_NOT_FOUND = 393,
        LOGIC_ADD_FAILED = 800,
        LOGIC_CHECK_FAILED = 805,
        // mask of the local code
        ALL_ERROR = 0xFFFF,
        // module offsets
        VT1_FUNCTION = 0x18000000,
        VT1_PARSER = 0x18000000,
        // class offsets
        PRESTOP_CHECK_STATUS_FUNCTION = 0x03B00000,
        PRESTOP_CHECK_STATUS_PARSER = 0x03B10000,
        PRESTOP_CHECK_STATUS2_FUNCTION = 0x03B20000,
        PRESTOP_CHECK_STATUS2_PARSER = 0x03B30000,
        PID_ALARM_VIEW_LOGIC = 0x03B40000,
        PID_MODEL_VIEW_LOGIC = 0x03B50000,
        PARENT_UPLOAD_SUBFUNCTION = 0x03B60000,
        PARENTUPLOAD_SUBFUNC = 0x03B70000,
        ONLINE_MODE_MANAGER3 = 0x03B80000,
    }
}
