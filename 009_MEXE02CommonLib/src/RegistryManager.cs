/*
 * Holds settings as group name to a table of key to string value, in two layers. Defaults are read
 * from the file under XmlRootPath, and user values are read from and saved to the file under the
 * user's application data folder. GetRegistryManager hands out one shared instance. Set the folder
 * and file names before Initialize, which fixes the save path; load and save run Initialize
 * themselves if it has not run. Reads fall back from the user layer to the defaults, while writes
 * and saves touch only the user layer. Failures are reported through LastError, not exceptions.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml;

namespace MEXE02CommonLib
{
    /// <summary>
    /// 設定値（レジストリ）管理クラス（シングルトン）
    /// 値はユーザーのアプリケーションデータフォルダの XML ファイルに保存します。
    /// 初期値は XML ルート（実行フォルダ）の同名ファイルから読みます。
    /// 形式：&lt;registry&gt;&lt;group name="G"&gt;&lt;value key="K"&gt;値&lt;/value&gt;…&lt;/group&gt;…&lt;/registry&gt;
    /// </summary>
    public class RegistryManager : ILastError
    {
        /// <summary>
        /// Created on first request by GetRegistryManager; every caller then shares this instance
        /// and its tables.
        /// </summary>
        private static RegistryManager instance = null;

        /// <summary>
        /// Default values, group to Hashtable of key to string; replaced by a new table on each
        /// load rather than cleared.
        /// </summary>
        private Hashtable initTable = new Hashtable();
        /// <summary>
        /// User values in the same shape; they override initTable in GetRegistryValue and are the
        /// only values SaveRegistoryData writes.
        /// </summary>
        private Hashtable valueTable = new Hashtable();
        /// <summary>
        /// Null until Initialize runs; load and save check it so the path is set on demand.
        /// </summary>
        private string userDataFilePath = null;
        private int lastError = 0;

        private RegistryManager()
        {
            // Default folder and file names; changing them only affects the save path if done
            // before Initialize.
            ApplicationFolder = "MEXE02";
            ApplicationCommonFolder = "MEXE02";
            UserCustomizeDataFileName = "UserCustomize.xml";
            UserRegisteredDataFileName = "UserRegistered.xml";
        }

        /// <summary>
        /// インスタンス取得
        /// </summary>
        public static RegistryManager GetRegistryManager()
        {
            if (instance == null)
            {
                instance = new RegistryManager();
            }
            return instance;
        }

        #region 設定

        /// <summary>
        /// 初期値ファイルのあるフォルダ
        /// </summary>
        public string XmlRootPath { get; set; }

        /// <summary>
        /// ユーザーのアプリケーションデータフォルダ内のフォルダ名
        /// </summary>
        public string ApplicationFolder { get; set; }

        /// <summary>
        /// 全ユーザー共通のアプリケーションデータフォルダ内のフォルダ名
        /// </summary>
        public string ApplicationCommonFolder { get; set; }

        /// <summary>
        /// 設定値ファイル名
        /// </summary>
        public string UserCustomizeDataFileName { get; set; }

        /// <summary>
        /// ユーザー登録データファイル名
        /// </summary>
        public string UserRegisteredDataFileName { get; set; }

        /// <summary>
        /// フォルダとファイル名の設定後に呼び、保存先を決めます。
        /// </summary>
        public void Initialize()
        {
            lastError = 0;
            // For ApplicationFolder "A" and file name "U.xml", the save path is the roaming
            // application data folder joined with A\U.xml.
            string folder = Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), ApplicationFolder);
            userDataFilePath = Path.Combine(folder, UserCustomizeDataFileName);
        }

        #endregion

        #region 読み書き

        /// <summary>
        /// 初期値と保存値を読み込みます。保存値が読めないときはエラーを設定し、初期値で続けます。
        /// </summary>
        public bool LoadRegistoryData()
        {
            lastError = 0;
            if (userDataFilePath == null)
            {
                Initialize();
            }
            // A fresh table keeps defaults from an earlier load from lingering. When XmlRootPath
            // is null or its file does not exist, the defaults stay empty.
            initTable = new Hashtable();
            if (XmlRootPath != null)
            {
                string initPath = Path.Combine(XmlRootPath, UserCustomizeDataFileName);
                // A default file that exists but cannot be read fails the whole load before the
                // user values are touched, so valueTable keeps its previous contents.
                if (File.Exists(initPath) && !ReadFile(initPath, initTable))
                {
                    SetLastError(0x101);
                    return false;
                }
            }
            valueTable = new Hashtable();
            // An unreadable user file is not fatal: the partly filled table is discarded, error
            // 0x102 is kept, and the method still returns true. Callers must check LastError to
            // notice it.
            if (File.Exists(userDataFilePath) && !ReadFile(userDataFilePath, valueTable))
            {
                valueTable = new Hashtable();
                SetLastError(0x102);
            }
            return true;
        }

        /// <summary>
        /// 現在の値を保存します。
        /// </summary>
        public bool SaveRegistoryData()
        {
            lastError = 0;
            if (userDataFilePath == null)
            {
                Initialize();
            }
            try
            {
                // Creates the settings folder on first save; an existing folder is left as it is.
                Directory.CreateDirectory(Path.GetDirectoryName(userDataFilePath));
                XmlDocument xmlDoc = new XmlDocument();
                XmlElement root = xmlDoc.CreateElement("registry");
                xmlDoc.AppendChild(root);
                // Groups, and the keys within each group, are sorted so the saved file has a
                // stable order whatever the hash order.
                ArrayList groups = new ArrayList(valueTable.Keys);
                groups.Sort();
                foreach (string group in groups)
                {
                    XmlElement groupElement = xmlDoc.CreateElement("group");
                    groupElement.SetAttribute("name", group);
                    root.AppendChild(groupElement);
                    Hashtable values = (Hashtable)valueTable[group];
                    ArrayList keys = new ArrayList(values.Keys);
                    keys.Sort();
                    foreach (string key in keys)
                    {
                        XmlElement valueElement = xmlDoc.CreateElement("value");
                        valueElement.SetAttribute("key", key);
                        valueElement.InnerText = (string)values[key];
                        groupElement.AppendChild(valueElement);
                    }
                }
                xmlDoc.Save(userDataFilePath);
                return true;
            }
            catch (Exception)
            {
                SetLastError(0x103);
                return false;
            }
        }

        /// <summary>
        /// 最後に保存した（読み込んだ）値に戻します。
        /// </summary>
        public void UndoRegistryData()
        {
            lastError = 0;
            // Drops unsaved changes by reloading the user file. With no file yet, or before
            // Initialize, the user layer becomes empty, so reads fall back to the defaults.
            valueTable = new Hashtable();
            if (userDataFilePath != null && File.Exists(userDataFilePath) && !ReadFile(userDataFilePath, valueTable))
            {
                valueTable = new Hashtable();
                SetLastError(0x102);
            }
        }

        private bool ReadFile(string path, Hashtable table)
        {
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                // With no resolver, external DTDs and entities referenced by the file are not
                // fetched while loading.
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(path);
                // Skips non-element nodes and elements other than group. A repeated group merges
                // into the earlier one, and a repeated key overwrites it. A missing name or key
                // attribute becomes the empty string.
                foreach (XmlNode groupNode in xmlDoc.DocumentElement.ChildNodes)
                {
                    XmlElement groupElement = groupNode as XmlElement;
                    if (groupElement == null || groupElement.Name != "group")
                    {
                        continue;
                    }
                    Hashtable values = GetGroup(table, groupElement.GetAttribute("name"), true);
                    foreach (XmlNode valueNode in groupElement.ChildNodes)
                    {
                        XmlElement valueElement = valueNode as XmlElement;
                        if (valueElement != null && valueElement.Name == "value")
                        {
                            values[valueElement.GetAttribute("key")] = valueElement.InnerText;
                        }
                    }
                }
                return true;
            }
            catch (Exception)
            {
                // Any load or parse error returns false and leaves the groups read so far in the
                // table; both callers discard or reject that table.
                return false;
            }
        }

        #endregion

        #region 値の取得・設定

        /// <summary>
        /// 値を取得します。保存値が無ければ初期値、それも無ければ null。
        /// </summary>
        public string GetRegistryValue(string group, string key)
        {
            // Example: with user value "5" and default "3" for the same key this returns "5".
            // After UndoRegistryData with no saved file, it returns "3".
            Hashtable values = GetGroup(valueTable, group, false);
            if (values != null && values.ContainsKey(key))
            {
                return (string)values[key];
            }
            return GetRegistryInitValue(group, key);
        }

        /// <summary>
        /// 初期値を取得します（無ければ null）。
        /// </summary>
        public string GetRegistryInitValue(string group, string key)
        {
            Hashtable values = GetGroup(initTable, group, false);
            if (values == null)
            {
                return null;
            }
            // A missing key yields null, because the Hashtable indexer returns null instead of
            // throwing.
            return (string)values[key];
        }

        /// <summary>
        /// 値を設定（追加または上書き）します。
        /// </summary>
        public bool AddRegistryValue(string group, string key, string value)
        {
            lastError = 0;
            // Hashtable keys cannot be null, so a null group or key is rejected with 0x122. A null
            // value is accepted and stored.
            if (group == null || key == null)
            {
                SetLastError(0x122);
                return false;
            }
            // Creates the group on first use, then adds or overwrites the key; nothing reaches
            // disk until SaveRegistoryData.
            GetGroup(valueTable, group, true)[key] = value;
            return true;
        }

        /// <summary>
        /// Returns the group's table, or null when it is absent and create is false. With create
        /// true, the new empty table is stored so later writes land in it.
        /// </summary>
        private static Hashtable GetGroup(Hashtable table, string group, bool create)
        {
            Hashtable values = (Hashtable)table[group];
            if (values == null && create)
            {
                values = new Hashtable();
                table[group] = values;
            }
            return values;
        }

        #endregion

        public int LastError
        {
            get { return lastError; }
        }

        /// <summary>
        /// Moves a local code into this class's range, e.g. 0x102 becomes 0x7A0102.
        /// </summary>
        private int GetLastError(int errorCode)
        {
            return errorCode + 0x7A0000;
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
