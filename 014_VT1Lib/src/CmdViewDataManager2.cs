/*
 * Keeps one set of logic tables per protocol version and swaps the inherited current tables
 * between them. The constructor files the tables the base class already holds under the version
 * V1. AddCommandVersionTable either creates four empty tables for a new version or reloads a
 * stored set, and the ProtocolVersion setter reloads the set for a chosen version. Each stored set
 * holds the same Hashtable objects as the current fields, so anything added through the current
 * fields stays with the version that was selected at the time.
 */
using MEXE02CommonLib;
using System.Collections;
using System.Windows.Forms;

namespace VT1Lib
{
    public class CmdViewDataManager2 : CmdViewDataManager, IProtocolVersion, ILastError
    {
        protected const string INITIALIZE_LOGIC_TABLE = "InitializeLogicTable";
        protected const string SET_LOGIC_TABLE = "SetLogicTable";
        protected const string UPDATE_LOGIC_TABLE = "UpdateLogicTable";
        protected const string EVENTNAME_TO_FUNCTIONNAME_TABLE = "EventNameToFunctionNameTable";
        /// <summary>
        /// Name of the version whose tables are current; it starts as V1, the same key the
        /// constructor files the first set under.
        /// </summary>
        protected string protocolVersion = "V1";
        /// <summary>
        /// Maps a version string to an inner Hashtable keyed by the four table-name constants, each
        /// value being one logic table.
        /// </summary>
        protected Hashtable versionTable = new Hashtable();

        public CmdViewDataManager2( CmdDataManagerImpl dataMan ) : base( dataMan )
        {
            // Captures the tables the base constructor left in the inherited fields, so V1 keeps
            // whatever they already held.
            Hashtable table = new Hashtable();
            table.Add( INITIALIZE_LOGIC_TABLE, initializeLgcTable );
            table.Add( SET_LOGIC_TABLE, setLgcTable );
            table.Add( UPDATE_LOGIC_TABLE, updateLgcTable );
            table.Add( EVENTNAME_TO_FUNCTIONNAME_TABLE, eventNameToFuncNameTable );
            versionTable.Add( protocolVersion, table );
        }

        #region IProtocolVersion メンバ

        /// <summary>
        /// プロトコルテーブルを追加する。
        /// テーブル未設定の状態にして返す。
        /// </summary>
        /// <param name="versionNo">追加するプロトコルバージョン</param>
        /// <returns>処理結果　常にtrue</returns>
        public virtual bool AddCommandVersionTable( string versionNo )
        {
            // A version seen before is not reset: its stored tables, with any logic already in
            // them, become current again and the method still returns true.
            if ( !versionTable.ContainsKey( versionNo ) )
            {
                Hashtable initializeLgcTable = new Hashtable();
                Hashtable setLgcTable = new Hashtable();
                Hashtable updateLgcTable = new Hashtable();
                Hashtable eventNameToFuncNameTable = new Hashtable();
                Hashtable table = new Hashtable();
                table.Add( INITIALIZE_LOGIC_TABLE, initializeLgcTable );
                table.Add( SET_LOGIC_TABLE, setLgcTable );
                table.Add( UPDATE_LOGIC_TABLE, updateLgcTable );
                table.Add( EVENTNAME_TO_FUNCTIONNAME_TABLE, eventNameToFuncNameTable );
                versionTable.Add( versionNo, table );

                // The new empty tables become current, so logic added afterwards through these
                // fields is registered for versionNo only.
                this.initializeLgcTable = initializeLgcTable;
                this.setLgcTable = setLgcTable;
                this.updateLgcTable = updateLgcTable;
                this.eventNameToFuncNameTable = eventNameToFuncNameTable;
            }
            else
            {
                Hashtable table = (Hashtable)versionTable[versionNo];
                this.initializeLgcTable = (Hashtable)table[INITIALIZE_LOGIC_TABLE];
                this.setLgcTable = (Hashtable)table[SET_LOGIC_TABLE];
                this.updateLgcTable = (Hashtable)table[UPDATE_LOGIC_TABLE];
                this.eventNameToFuncNameTable = (Hashtable)table[EVENTNAME_TO_FUNCTIONNAME_TABLE];
            }
            return true;
        }

        /// <summary>
        /// プロトコルバージョン
        /// </summary>
        public string ProtocolVersion
        {
            set
            {
                // The version must already be in versionTable, put there by the constructor or by
                // AddCommandVersionTable, before it can be selected here.
                protocolVersion = value;
                Hashtable table = (Hashtable)versionTable[protocolVersion];
                initializeLgcTable = (Hashtable)table[INITIALIZE_LOGIC_TABLE];
                setLgcTable = (Hashtable)table[SET_LOGIC_TABLE];
                updateLgcTable = (Hashtable)table[UPDATE_LOGIC_TABLE];
                eventNameToFuncNameTable = (Hashtable)table[EVENTNAME_TO_FUNCTIONNAME_TABLE];
            }
            get
            {
                return protocolVersion;
            }
        }
        #endregion //IProtocolVersion メンバ

        private int GetLastError( int errorCode )
        {
            // Example: errorCode 3 gives 0x18000000 + 0x00CE0000 + 3 = 0x18CE0003.
            return errorCode + 0x18000000 + 0x00CE0000;
        }
        private void SetLastError( int errorCode )
        {
            lastError = GetLastError( errorCode );
        }
    }
}
