namespace VT1Lib
{
    /// <summary>
    /// Local error codes by kind (the numbers the other VT1Lib classes use for the same cases),
    /// and the severity part added to a whole error code.
    /// </summary>
    public static class ErrorLevel
    {
        /// <summary>Severity part of an error code.</summary>
        public const int Error = 0;

        /// <summary>Wrong element.</summary>
        public const int ERROR_LV_1 = 289;
        /// <summary>A definition file could not be read.</summary>
        public const int ERROR_LV_15 = 288;
        /// <summary>Missing or empty attribute.</summary>
        public const int ERROR_LV_16 = 290;
        /// <summary>A document property (manager) is missing.</summary>
        public const int ERROR_LV_17 = 393;
        /// <summary>The edit view manager is missing.</summary>
        public const int ERROR_LV_18 = 393;
        /// <summary>A logic of the wrong kind.</summary>
        public const int ERROR_LV_9 = 800;
        /// <summary>A logic is not set.</summary>
        public const int ERROR_LV_37 = 800;
        /// <summary>A message code is already swapped.</summary>
        public const int ERROR_LV_23 = 801;
        /// <summary>A key is already registered.</summary>
        public const int ERROR_LV_51 = 302;
        /// <summary>A control named in the definition is not on the screen.</summary>
        public const int ERROR_LV_90 = 5677;
    }
}
