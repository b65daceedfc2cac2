namespace VT1Lib {
    /// <summary>
    /// The row limit is a filter on row parity, where NONE applies no limit.
    /// </summary>
    internal enum ROWLIMIT {
        /// <summary> 制限なし </summary>
        NONE = 0,

        /// <summary> 奇数行のみ </summary>
        ODD = 1,

        /// <summary> 偶数行のみ </summary>
        EVEN = 2,
    }
}
