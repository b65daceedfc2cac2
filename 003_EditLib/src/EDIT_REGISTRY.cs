namespace EditLib
{
    /// <summary>
    /// Names used for registry settings.
    /// </summary>
    public class EDIT_REGISTRY
    {
        /// <summary>
        /// ドライブコンポーネントで使用するグループ名
        /// </summary>
        public const string GROUP_DRIVE = "Drive";

        /// <summary>
        /// 列幅のキー名
        /// </summary>
        public const string KEY_COLUMNWIDTH = "ColumnWidth";
    }
}
