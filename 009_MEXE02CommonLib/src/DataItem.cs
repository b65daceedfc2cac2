namespace MEXE02CommonLib
{
    /// <summary>
    /// データID（gid）と値の組
    /// </summary>
    public class DataItem
    {
        public int Gid { get; set; }

        public int Val { get; set; }

        /// <summary>
        /// ダウンロード対象として修飾されているか
        /// </summary>
        public bool IsDownloadModify { get; set; }

        /// <summary>
        /// 保存対象として修飾されているか
        /// </summary>
        public bool IsSaveModify { get; set; }
    }
}
