/*
 * Adds actuator data to a system entry: a table of ActuatorItem objects keyed by actuator name, a
 * selected ActuatorName and two group sub IDs. AddActuator fills the table, and GetActuator
 * returns the item registered under the selected name, so that name must be set and registered for
 * GetActuator to return anything.
 */
namespace MEXE02CommonLib
{
    using System.Collections;

    /// <summary>
    /// 2グループ用サーボ検索システム項目クラス。
    /// 1グループ用に追加した項目は親クラスで定義しているので、
    /// 1,2グループ共用の場合は1グループ用クラスのほうを参照してください。
    /// </summary>
    public class SystemItem2 : SystemItem
    {
        protected string actuatorName;
        protected uint sid0;
        protected uint sid1;

        /// <summary>
        /// ActuatorTable exposes this table directly, so callers can also change it without going
        /// through the duplicate check in AddActuator.
        /// </summary>
        protected Hashtable actuatorTable = new Hashtable();

        public SystemItem2(string systemName, string systemXmlFile, uint pid, uint sid,
            string firstViewManName, string regTypeName, string groupId, string wizardfunc)
            : base(systemName, systemXmlFile, pid, sid, firstViewManName, regTypeName, groupId, wizardfunc)
        {
        }

        /// <summary>
        /// 駆動系名称にactItemを登録する。
        /// </summary>
        public bool AddActuator(ActuatorItem actItem)
        {
            string name = actItem.ActuatorName;
            // The first item for a name is kept, and a later item with the same name is rejected
            // with false. A null name makes the Hashtable throw ArgumentNullException.
            if (this.actuatorTable.ContainsKey(name))
            {
                return false;
            }
            this.actuatorTable.Add(name, actItem);
            return true;
        }

        /// <summary>
        /// 駆動系ユニットが格納されているテーブルへ
        /// のアクセッサです。
        /// </summary>
        public Hashtable ActuatorTable
        {
            get
            {
                return this.actuatorTable;
            }
        }

        /// <summary>
        /// 駆動系ユニットへのアクセッサです。
        /// </summary>
        public string ActuatorName
        {
            get
            {
                return this.actuatorName;
            }
            set
            {
                this.actuatorName = value;
            }
        }

        /// <summary>
        /// 0側サブID(D0_SID用)へのアクセッサです。
        /// </summary>
        public uint Sid0
        {
            get
            {
                return this.sid0;
            }
            set
            {
                this.sid0 = value;
            }
        }

        /// <summary>
        /// 1側サブID(D0_SID用)へのアクセッサです。
        /// </summary>
        public uint Sid1
        {
            get
            {
                return this.sid1;
            }
            set
            {
                this.sid1 = value;
            }
        }

        /// <summary>
        /// アクチュエータ情報を取得する
        /// </summary>
        /// <returns></returns>
        public ActuatorItem GetActuator()
        {
            ActuatorItem actItem = null;

            try
            {
                // Gives null when no name is selected, when the name is not registered, or when
                // the stored value is not an ActuatorItem. Any exception during the lookup is
                // swallowed and also gives null.
                if (ActuatorTable != null && !string.IsNullOrEmpty(ActuatorName) && ActuatorTable.ContainsKey(ActuatorName))
                {
                    actItem = ActuatorTable[ActuatorName] as ActuatorItem;
                }
            }
            catch
            {
            }
            return actItem;
        }
    }
}
