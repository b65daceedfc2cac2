/*
 * Writes a device status into a text control. A command is sent through the protocol manager, and
 * the value it maps to is looked up in a table of display strings. Command keys are kept per
 * protocol version. AddCommandVersionTable selects or creates a version's list, SetCommandKey adds
 * keys to the selected list, and the ProtocolVersion setter switches the list used when reading.
 * Update clears the control first and only reads the device while the online-mode manager reports
 * online, so offline updates leave the text empty.
 */
using MEXE02CommonLib;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using VTCommonLib;

namespace VT1Lib
{
    /// <summary>
    /// ステータス更新ロジック
    /// </summary>
    public class UpdateStatusLogicImpl : IUpdateLogic, ILastError, IResourceData, IProtocolVersion 
    {
        #region メンバー変数

        /// <summary>
        /// プロトコルマネージャー
        /// </summary>
        protected IProtocolManager protMan;

        /// <summary>
        /// 最後に発生したエラーコード
        /// </summary>
        protected int lastError = 0;

        /// <summary>
        /// オンラインモードマネージャー
        /// </summary>
        protected IOnlineModeManager onlineModeMan;

        /// <summary>
        /// プロトコルバージョン情報
        /// </summary>
        protected string protocolVersion = "V2";

        /// <summary>
        /// プロトコルバージョン別指令キーリスト
        /// </summary>
        protected List<string> commandKeyList = new List<string>();

        /// <summary>
        /// プロトコルバージョン別指令キーテーブル
        /// key:   プロトコルバージョン
        /// item:  指令キーリスト
        /// </summary>
        protected Hashtable commandVersionTable = new Hashtable();

        /// <summary>
        /// ステータスタイトル文字列
        /// </summary>
        protected string statusTitle = "";

        /// <summary>
        /// リソーステーブル
        /// key:ステータス値
        /// item::対応文字列
        /// </summary>
        protected Hashtable resourceTable = new Hashtable();

        /// <summary>
        /// セパレータ文字列
        /// </summary>
        protected string separater = "";
        #endregion // メンバー変数

        #region コンストラクタ

        /// <summary>
        /// 指定された環境を使用して、UpdateStatusLogicImplクラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="protMan">プロトコルマネージャー</param>
        /// <param name="onlineModeMan">オンラインモードマネージャー</param>
        public UpdateStatusLogicImpl(IProtocolManager protMan, IOnlineModeManager onlineModeMan):base()
        {
            // Both managers are kept for the lifetime of the logic: protMan is used in GetStatus
            // and onlineModeMan in Update.
            this.protMan = protMan;
            this.onlineModeMan = onlineModeMan;
        }

        #endregion // コンストラクタ

        #region Public メソッド

        /// <summary>
        /// 最後に発生したエラーコードを取得します。
        /// </summary>
        public virtual int LastError
        {
            // Holds the code from the most recent failure, which may be a value shifted by
            // GetLastError or a code copied from the protocol manager.
            get { return lastError; }
        }

        /// <summary>
        /// The getter returns the stored string, which starts as "V2". The setter also switches
        /// commandKeyList to the list registered for the new version.
        /// </summary>
        public string ProtocolVersion
        {
            get
            {
                return protocolVersion;
            }
            set
            {
                protocolVersion = value;
                // The list is taken from commandVersionTable, so it should have been created with
                // AddCommandVersionTable before a version is chosen.
                commandKeyList = (List<string>)commandVersionTable[protocolVersion];
            }
        }

        #endregion Public メソッド
        #region Protected メソッド
        /// <summary>
        /// ステータス情報を取得します。
        /// </summary>
        /// <returns>ステータス文字列</returns> 
        protected virtual string GetStatus()
        {
            // The empty string is returned when the read value has no matching resource.
            string status = "";
            lastError = 0;

            //プロトコルバージョンの設定
            ((ProtocolManager2Impl)protMan).ProtocolVersion = protocolVersion;

            // Only the first key registered for the current version is used to read the status.
            string cmdKey = commandKeyList[0];

            //指令書き込み
            lastError = protMan.Write(cmdKey);
            // A non-zero write result is replaced with the protocol manager's LastError before
            // returning null.
            if (lastError != 0)
            {
                // Null from GetStatus tells Update the read failed, as opposed to an empty status.
                lastError = ((ILastError)protMan).LastError;
                return null;
            }

            // The command must map to exactly one address. A missing command, a null list or any
            // other count fails with code 5745.
            CommandData2 cmdDat = ((ProtocolManager2Impl)protMan).GetCommandData2(cmdKey);
            if (cmdDat == null)
            {
                SetLastError(5745);   // ERR_CMD_NOTFOUND 
                return null;
            }
            // Only a single mapped address is accepted, because one value selects one status
            // string.
            ArrayList addrList = cmdDat.GetMapAddressKeyArray();
            if ((addrList == null) || (addrList.Count != 1))
            {
                SetLastError(5745);  // ERR_CMD_NOTFOUND
                return null;
            }
            AddressItem addrItem = ((ProtocolManager2Impl)protMan).GetAddressItem(addrList[0].ToString());
            if (addrItem == null)
            {
                SetLastError(5745);  // ERR_CMD_NOTFOUND
                return null;
            }

            // The address item's Data is turned into the lookup key. A value with no entry yields
            // null here and an empty status from GetStatus.
            string readData = GetStatusResource(addrItem.Data);
            // The read value is used only when it is non-empty; otherwise the initial empty string
            // is kept.
            status = (string.IsNullOrEmpty(readData)) ? status : readData;
            return status;
        }

        protected string GetStatusResource(int data)
        {
            // Keys are decimal strings. For example, Data 3 matches an entry added with
            // AddResource("3", ...).
            string key = data.ToString();
            if (!resourceTable.ContainsKey(key))
            {
                SetLastError(396);    // リソースが見つからない
                return null;
            }

            return resourceTable[key].ToString();

        }

        /// <summary>
        /// ステータス情報を更新します。
        /// </summary>
        /// <param name="ctrl">更新するコントロール オブジェクト</param>
        /// <returns>true：成功　　false：失敗</returns>
        public bool Update(object ctrl)
        {
            /* ステータステキストの初期化 */
            if (!SetStatus(ctrl, ""))
            {
                return false;
            }

            // When offline, the cleared text stays and the update still counts as successful.
            if (!this.onlineModeMan.IsOnline)
            {
                return true;
            }

            // The device is read only when online, and a null result makes the whole update fail.
            string status = GetStatus();
            if (status == null)
            {
                return false;
            }

            // The title is put before the looked-up text. With an empty status, only the title is
            // shown.
            if (!SetStatus(ctrl, statusTitle + status))
            {
                return false;
            }

            return true;
        }

        protected bool SetStatus(object control, string status)
        {
            // Accepts a Windows Forms Control or a StatusBarPanel. Any other object fails with
            // code 2562 and is left unchanged.
            if (control is Control)
            {
                ((Control)control).Text = status;
            }
            else if (control is StatusBarPanel)
            {
                ((StatusBarPanel)control).Text = status;
            }
            else
            {
                SetLastError(2562);	// ERR_UNABLE_TO_MAP
                return false;
            }

            return true;
        }

        /// <summary>
        /// プロトコルバージョンテーブルにバージョンNo.を追加する
        /// </summary>
        /// <param name="versionNo">バージョンNo</param>
        /// <returns>true：成功　　false：失敗</returns>
        public virtual bool AddCommandVersionTable(string versionNo)
        {
            //未登録のプロトコルバージョンの場合は追加する
            if (!commandVersionTable.ContainsKey(versionNo))
            {
                // A new version gets an empty list, which becomes the current list so that
                // following SetCommandKey calls fill it.
                List<string> cmdKeyList = new List<string>();
                commandVersionTable.Add(versionNo, cmdKeyList);
                // The table and the current field share the same list object, so keys added later
                // appear under this version too.
                commandKeyList = cmdKeyList;
            }
            else
            {
                // An existing version is selected again rather than replaced, so its keys are
                // kept.
                commandKeyList = (List<string>)commandVersionTable[versionNo];
            }
            return true;
        }

        /// <summary>
        /// 指令キーを設定する
        /// </summary>
        /// <param name="commandKey">指令キー</param>
        /// <returns>true：成功　　false：失敗</returns>
        public virtual bool SetCommandKey( string commandKey)
        {
            // An empty key is rejected with code 834.
            if(commandKey.Equals(""))
            {
                SetLastError(834);	// ERR_PARAM_IS_INVALID
                return false;
            }

            //指令キーリストに追加
            if (!commandKeyList.Contains(commandKey))
            {
                // Keys go into the list for the most recently selected version. A key already in
                // that list is skipped, and the call still returns true.
                commandKeyList.Add(commandKey);
            }
            return true;
        }

        /// <summary>
        /// Keys are stored exactly as given, so they must be decimal strings of the status value to
        /// be found by GetStatusResource.
        /// </summary>
        public bool AddResource(string keyName, object text)
        {
            // On a duplicate key, the error code is set and false is returned without calling
            // Add, so true is never returned for a duplicate.
            if (resourceTable.ContainsKey(keyName))
            {
                lastError = GetLastError(302);	// ERR_RESOURCE_VALUE_DUPLCATE
                return false;
            }
            resourceTable.Add(keyName, text);
            return true;

        }

        /// <summary>
        /// XMLパーサー側で参照する、必須定義項目が設定されているかどうかを判定する
        /// </summary>
        /// <returns>true:有,　false:無</returns>
        public bool CheckNecessaryData()
        {
            // Both a status resource and at least one command key for the current version are
            // needed. If either is empty, the result is false.
            if (resourceTable.Count == 0 || commandKeyList.Count == 0)
            {
                return false;
            }
            return true;
        }

        #endregion Protected メソッド
        #region Private メソッド
        private int GetLastError(int errorCode)
        {
            // Shifts the local code by fixed constants. For example, 302 becomes 302 + 402653184 +
            // 66846720 = 469500206.
            return (errorCode + 402653184 + 66846720);
        }
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
        #endregion // Private メソッド
    }
}
