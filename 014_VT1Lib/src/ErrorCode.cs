namespace VT1Lib
{
    /// <summary>
    /// Local error codes (before the class offset is added) that VT1Lib classes name rather than
    /// write as numbers; the numbers are the ones the other classes use for the same cases.
    /// </summary>
    public static class ErrorCode
    {
        /// <summary>No error.</summary>
        public const int ERR_NON = 0;
        public const int NORMAL = 0;

        /// <summary>Wrong element in a definition file.</summary>
        public const int ERR_XML_INVALID_STRUCTURE = 289;

        /// <summary>Missing or empty attribute.</summary>
        public const int BaseCode290 = 290;
        public const int NoAttribute = 290;
        public const int NOT_SET_ESSENTIAL_XMLINFORMATION = 290;

        /// <summary>A key that is already registered.</summary>
        public const int BaseCode302 = 302;
        public const int NameAlreadyExists = 302;

        /// <summary>A document property that does not exist / is of another type.</summary>
        public const int OBJECT_NOT_FOUND = 393;
        public const int OBJECT_TYPE_IS_DIFFERENT = 394;

        /// <summary>A logic that is missing or cannot be taken.</summary>
        public const int BaseCode800 = 800;
        public const int NoLogic = 800;
        public const int NOT_SET_LOGIC = 800;
        public const int ADDLOGIC_NG = 800;

        /// <summary>A code that is already mapped.</summary>
        public const int AlreadyAdded = 801;

        /// <summary>More logics than the function takes.</summary>
        public const int LOGIC_ALREADY_UPPER_LIMIT = 802;

        /// <summary>A value read from the driver has no entry in the swap table.</summary>
        public const int BaseCode5154 = 5154;

        /// <summary>A control named in the definition is not on the screen.</summary>
        public const int CTL_NOT_FOUND = 5677;
    }
}
