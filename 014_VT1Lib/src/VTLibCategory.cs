namespace VT1Lib
{
    /// <summary>
    /// Class offsets of error codes (class id &lt;&lt; 16) for the VT1Lib classes that name theirs
    /// here rather than as a literal.
    /// </summary>
    public enum VTLibCategory
    {
        CMD_READ_MULTI_LOGIC_FOR_IO_TEST_IMPL = 128 << 16,
        EDIT_DATA_MAN_3_PARSER_IMPL = 129 << 16,
        EDIT_DATA_MAN_3_PARSER_EX_IMPL = 130 << 16,
        EDIT_DATA_MAN_4_PARSER_IMPL = 131 << 16,
        EDIT_DATA_MAN_4_PARSER_EX_IMPL = 132 << 16,
        GET_ID_DATA_NUMERIC2_LOGIC_2_PARSER_IMPL = 133 << 16,
        VERIFY_RESULT_COPY_FUNCTION_PARSER_IMPL = 134 << 16,
        WORD_MONITOR_VIEW_LOGIC_IMPL = 135 << 16,
        WORD_MONITOR_VIEW_LOGIC_EX_IMPL = 136 << 16,
    }
}
