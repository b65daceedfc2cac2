/*
 * Describes one servo system entry: names, XML file, product and sub IDs, the first view manager,
 * the registry class name, an optional wizard function and a list of protected-area ID pairs. The
 * constructor stores the values, derives HasWizard from whether the wizard function is non-empty,
 * and parses groupId into the pairs that CheckGroupId searches. The XML root path starts as the
 * executable path from AssemblyManager and can be replaced through XmlRootPath.
 */
namespace MEXE02CommonLib
{
    using System;
    using System.Collections;
    using System.Globalization;

    /// <summary>
    /// サーボ検索システム項目クラス。
    /// </summary>
    public class SystemItem
    {

        protected string systemName = null;
        protected string systemXmlFile = null;
        protected uint pid;
        protected uint sid;
        protected string firstViewManName = null;
        protected string regTypeName = "";
        /// <summary>
        /// Set for each new instance before the constructor body runs.
        /// </summary>
        protected string xmlRootPath = AssemblyManager.GetInstance().GetExePath();
        /// <summary>
        /// Holds boxed PidSid values filled in by the constructor; CheckGroupId unboxes them when
        /// it searches.
        /// </summary>
        protected ArrayList groupIdList = new ArrayList();

        protected struct PidSid
        {
            public uint pid;
            public uint sid;

            public PidSid(uint pid, uint sid)
            {
                this.pid = pid;
                this.sid = sid;
            }
        }

        /// <summary>
        /// SystemItemのコンストラクタです。
        /// </summary>
        /// <param name="systemName">システム名</param>
        /// <param name="systemXmlFile">システムXmlファイル名</param>
        /// <param name="pid">プロダクトID</param>
        /// <param name="sid">サブID</param>
        /// <param name="firstViewManName">起動後最初に起動するView名</param>
        /// <param name="regTypeName">レジストリアクセスを行うクラスの名称</param>
        /// <param name="groupId">保護領域管理アプリケーションへ送信する指令のひとつ目に使用するグループの情報</param>
        public SystemItem(string systemName, string systemXmlFile, uint pid, uint sid,
            string firstViewManName, string regTypeName, string groupId, string wizardfunc)
        {
            this.systemName = systemName;
            this.systemXmlFile = systemXmlFile;
            this.pid = pid;
            this.sid = sid;
            this.firstViewManName = firstViewManName;
            this.regTypeName = regTypeName;
            this.WizardFunction = wizardfunc;
            // HasWizard is fixed here. A subclass that later changes WizardFunction through its
            // protected setter does not update HasWizard.
            this.HasWizard = !string.IsNullOrEmpty(this.WizardFunction);

            // groupId has the form "pid,sid|pid,sid", and each number is either decimal or
            // 0x-prefixed hex; for example, "0x10,2|17,3" yields (16,2) and (17,3). A null groupId
            // throws, and an empty one yields no pairs.
            string[] pidSidinfo_list = groupId.Split('|');
            foreach (string pidSidinfo in pidSidinfo_list)
            {
                string[] pidSid = pidSidinfo.Split(',');
                // A segment without exactly one comma ends the parsing. Pairs already read are
                // kept and later segments are dropped, so "1,2|3|4,5" keeps only (1,2).
                if (pidSid.Length != 2)
                {
                    return;
                }
                // UInt32ParseHex is virtual, so a subclass override runs here, before the subclass
                // constructor body. Any parse exception propagates out of the constructor.
                PidSid ids = new PidSid(UInt32ParseHex(pidSid[0]), UInt32ParseHex(pidSid[1]));
                this.groupIdList.Add(ids);
            }
        }

        /// <summary>
        /// 16進表記を含む文字列の変換処理
        /// </summary>
        /// <returns>数値変換された値</returns>
        /// <param name="num">変換対象の文字列</param>
        public virtual uint UInt32ParseHex(string num)
        {
            // Only a lowercase "0x" prefix followed by at least one character is read as hex, e.g.
            // "0x1A" gives 26. Anything else goes to uint.Parse as decimal, which throws
            // FormatException for "0X1A" or "1A" and OverflowException above 4294967295.
            if (num.Length > 2)
            {
                if (num.Substring(0, 2).Equals("0x"))
                {
                    return uint.Parse(num.Substring(2), NumberStyles.AllowHexSpecifier);
                }
            }
            return uint.Parse(num);
        }

        /// <summary>
        /// ターゲットのペア値が保護領域の一覧に含まれているか
        /// </summary>
        /// <param name="pid">対象機のpid</param>
        /// <param name="sid">対象機のsid</param>
        /// <returns>true .. 含まれている,false .. 含まれていない</returns>
        public bool CheckGroupId(uint pid, uint sid)
        {
            // A linear search that returns at the first pair matching both values.
            foreach (PidSid ids in this.groupIdList)
            {
                if (ids.pid == pid && ids.sid == sid)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Xmlファイルのルートパスへのアクセッサです。
        /// </summary>
        public virtual string XmlRootPath
        {
            get
            {
                return xmlRootPath;
            }
            set
            {
                this.xmlRootPath = value;
            }
        }

        /// <summary>
        /// システム名へのアクセッサです。
        /// </summary>
        public virtual string SystemName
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
        /// XMLの名称へのアクセッサです。
        /// </summary>
        public virtual string SystemXmlFile
        {
            get
            {
                return systemXmlFile;
            }
            set
            {
                systemXmlFile = value;
            }
        }

        /// <summary>
        /// プロダクトID（ファイルと通信時使用）へのアクセッサです。
        /// </summary>
        public virtual uint Pid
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
        /// サブID（ファイルと通信時使用）へのアクセッサです。
        /// </summary>
        public virtual uint Sid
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
        /// 最初に立ち上がるViewManagerと定義されたクラスの指定です。
        /// 1章で記述したフォーマット "C#_Application2"　と指定する。
        /// </summary>
        public virtual string FirstViewManagerName
        {
            get
            {
                return firstViewManName;
            }
            set
            {
                firstViewManName = value;
            }
        }

        /// <summary>
        /// レジストリアクセスを行うクラスの名称へのアクセッサです。
        /// </summary>
        public virtual string RegTypeName
        {
            get
            {
                return regTypeName;
            }
            set
            {
                regTypeName = value;
            }
        }

        /// <summary>
        /// ウィザードを持っているか
        /// </summary>
        public virtual bool HasWizard
        {
            get;
            protected set;
        }

        /// <summary>
        /// ウィザードを起動する関数の名前
        /// </summary>
        public virtual string WizardFunction
        {
            get;
            protected set;
        }
    }
}
