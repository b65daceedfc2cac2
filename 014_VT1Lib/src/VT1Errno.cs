namespace VT1Lib
{
    /// <summary>
    /// Local error codes of VT1Lib classes (before the class offset is added), the same numbers the
    /// other classes use as literals.
    /// </summary>
    public enum VT1Errno
    {
        /// <summary>Wrong element name in a definition file.</summary>
        FILE_EDIT_FILE_ELEMENT_NAME = 289,
        /// <summary>Missing or empty attribute in a definition file.</summary>
        FILE_EDIT_FILE_ATTRIBUTE = 290,
        /// <summary>Parameter id in a definition file is not a number.</summary>
        FILE_EDIT_FILE_PATAM_ID = 291,
        /// <summary>A value could not be converted to its view text.</summary>
        FAIL_TO_CONVERT_VIEW = 864,
    }
}
