/*
 * Extends the search item with the sub IDs of the two groups, the sub IDs used when started from
 * MEXE02, the encoder connection mode, the CPU type, the version and the actuator name. Each
 * member is a plain field with a public getter and setter. Nothing here checks ranges or ties the
 * new IDs to the inherited Sid.
 */
namespace MEXE02CommonLib
{
    /// <summary>
    /// 2グループ用サーボ検索システム項目クラス。
    /// 1グループ用に追加した項目は親クラスで定義しているので、
    /// 1,2グループ共用の場合は1グループ用クラスのほうを参照してください。
    /// </summary>
    public class SearchSystemItem2 : SearchSystemItem
    {
        /// <summary>
        /// Sid0 and Sid1 are separate from the inherited Sid, so setting one leaves the others
        /// unchanged.
        /// </summary>
        private uint sid0;
        private uint sid1;
        private uint mexeSid0;	// MEXE02起動の場合のサブID 0側
        private uint mexeSid1;	// MEXE02起動の場合のサブID 1側
        /// <summary>
        /// Left unassigned, this field is 0, which is the directly specified case and not -1. A
        /// caller that wants the value read over communication must set -1 explicitly.
        /// </summary>
        private int encoderConnection;	// Encoder結線状態(-1:通信で取得, 0~4:Setupソフト側で直接指定)
        private uint cpu;
        private uint ver;

        /// <summary>
        /// Starts empty rather than null, like the string fields of the base class.
        /// </summary>
        private string actuatorName = "";

        /// <summary>
        /// 駆動系ユニットへのアクセッサです。
        /// </summary>
        public string ActuatorName
        {
            get
            {
                return actuatorName;
            }
            set
            {
                actuatorName = value;
            }
        }

        /// <summary>
        /// 0側サブID(D0_SID用)へのアクセッサです。
        /// </summary>
        public uint Sid0
        {
            get
            {
                return sid0;
            }
            set
            {
                sid0 = value;
            }
        }

        /// <summary>
        /// 1側サブID(D0_SID用)へのアクセッサです。
        /// </summary>
        public uint Sid1
        {
            get
            {
                return sid1;
            }
            set
            {
                sid1 = value;
            }
        }

        /// <summary>
        /// MEXE02起動時のGroup0側サブID(D0_SID用)へのアクセッサです。
        /// </summary>
        public uint MexeSid0
        {
            get
            {
                return mexeSid0;
            }
            set
            {
                mexeSid0 = value;
            }
        }

        /// <summary>
        /// MEXE02起動時のGroup1側サブID(D0_SID用)へのアクセッサです。
        /// </summary>
        public uint MexeSid1
        {
            get
            {
                return mexeSid1;
            }
            set
            {
                mexeSid1 = value;
            }
        }

        /// <summary>
        /// エンコーダ結線（モータ非通電、エンコーダ結線MODE=0(14逓倍)の場合のみ有効）を所得する際に使用。
        /// -1:通信で所得
        ///  0:MA=LLLL, SD=LLLL
        ///  1:MA=LLLL, SD=LLLH
        ///  2:MA=LLLL, SD=LLHH
        ///  3:MA=LLLL, SD=LHHH
        ///  4:MA=LLLL, SD=HHHH
        /// </summary>
        public int EncoderConection
        {
            get
            {
                return encoderConnection;
            }
            // The setter stores any int as given, including values outside -1 to 4.
            set
            {
                encoderConnection = value;
            }
        }

        /// <summary>
        /// バージョンへのアクセッサです。
        /// </summary>
        public uint Ver
        {
            get
            {
                return ver;
            }
            set
            {
                ver = value;
            }
        }

        /// <summary>
        /// CPUタイプへのアクセッサです。
        /// </summary>
        public uint Cpu
        {
            get
            {
                return cpu;
            }
            set
            {
                cpu = value;
            }
        }
    }
}
