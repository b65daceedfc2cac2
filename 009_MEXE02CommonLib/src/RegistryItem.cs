/*
 * Pairs a settings group with a key. When a mode manager is given, its current mode key is
 * appended each time Key is read, so one item addresses a separate stored value per mode.
 */
namespace MEXE02CommonLib
{
    /// <summary>
    /// レジストリ（設定値）のグループとキーの組
    /// </summary>
    public class RegistryItem
    {
        private string group;
        private string key;
        private ModeManager modeMan;

        public RegistryItem(string group, string key)
        {
            this.group = group;
            this.key = key;
        }

        /// <summary>
        /// 機能名を付けたキー。モード管理があるときは現在のモードごとに別のキーになります。
        /// </summary>
        public RegistryItem(string group, ModeManager modeMan, string funcName, string key)
            : this(group, funcName + key)
        {
            this.modeMan = modeMan;
        }

        public string Group
        {
            get { return group; }
        }

        public string Key
        {
            get
            {
                if (modeMan == null)
                {
                    return key;
                }
                // For funcName "F", key "K" and mode key "M" the result is "FKM".
                return key + modeMan.ModeKey;
            }
        }
    }
}
