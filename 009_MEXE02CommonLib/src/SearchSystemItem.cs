/*
 * Holds the search fields of one servo system: series and system names, product and sub IDs, and
 * an extra string. All of them have a public getter and setter with no validation. The strings
 * start empty and the IDs start at 0, so a getter returns null only after null has been assigned.
 */
namespace MEXE02CommonLib
{
    /// <summary>
    /// サーボ検索システム項目クラス。
    /// </summary>
    public class SearchSystemItem
    {
        /// <summary>
        /// The IDs are unsigned, so their range is 0 to 4294967295 and a negative value cannot be
        /// stored.
        /// </summary>
        private uint pid;
        private uint sid;
        private string seriesName = "";
        private string systemName = "";
        /// <summary>
        /// Backs AdditionalStrings and starts empty like the other string fields.
        /// </summary>
        private string addStr = "";

        /// <summary>
        /// シリーズ名へのアクセッサです。
        /// </summary>
        public string SeriesName
        {
            get
            {
                return seriesName;
            }
            set
            {
                seriesName = value;
            }
        }

        /// <summary>
        /// システム名へのアクセッサです。
        /// </summary>
        public string SystemName
        {
            get
            {
                return systemName;
            }
            set
            {
                systemName = value;
            }
        }

        /// <summary>
        /// プロダクトID(ファイルと通信時使用)へのアクセッサです。
        /// </summary>
        public uint Pid
        {
            get
            {
                return pid;
            }
            set
            {
                pid = value;
            }
        }

        /// <summary>
        /// サブID(ファイルと通信時使用)へのアクセッサです。
        /// </summary>
        public uint Sid
        {
            get
            {
                return sid;
            }
            set
            {
                sid = value;
            }
        }

        /// <summary>
        /// 追加文字列へのアクセッサです。
        /// </summary>
        public string AdditionalStrings
        {
            get
            {
                return addStr;
            }
            set
            {
                addStr = value;
            }
        }
    }
}
