/*
 * Represents one online mode: the commands that switch it on and off, the set of view manager
 * names attached to it, and per-command tables that translate protocol error codes into this
 * class's own codes. ModeEnable and ModeDisable write the configured command through the protocol
 * manager and track the state in modeEnableFlg, so repeated calls in the same direction do
 * nothing. Swap tables are filled by calling AddSwapMessageTable for a command and then
 * AddSwapMessageCode for each mapping, because both share the swapMessageCodeTbl field as the
 * current table.
 */
using System;
using System.Collections.Generic;

using System.Collections;

using MEXE02CommonLib;

namespace VT1Lib
{
    public class ModeListItem : ILastError
    {
        protected IProtocolManager protMan;

        protected string modeName = "";
        protected string enableCommandName = "";
        protected string disableCommandName = "";
        protected string modeCheckCommandName = "";
        protected int enableModeNo;
        protected int disableModeNo;
        /// <summary>
        /// Used as a set: only the keys matter, and every value is null.
        /// </summary>
        protected Hashtable onlineViewManList = new Hashtable();
        protected string extensionLogicName = "";
        protected int modePriority;

        protected int lastError;

        /// <summary>
        /// True between a successful ModeEnable and the next ModeDisable.
        /// </summary>
        protected bool modeEnableFlg;
        /// <summary>
        /// When set, ModeEnable returns false and ModeDisable clears the flag and returns false;
        /// neither writes a command.
        /// </summary>
        protected bool errorNotifyFlg;

        /// <summary>
        /// Maps a command name to a Hashtable that maps low 16-bit error codes to replacement
        /// codes.
        /// </summary>
        protected Hashtable swapMessageTable = new Hashtable();
        /// <summary>
        /// Current table for AddSwapMessageCode; ModeEnable and ModeDisable also repoint it when
        /// they translate an error.
        /// </summary>
        protected Hashtable swapMessageCodeTbl;

        public ModeListItem(
            IProtocolManager protMan,
            string modeName,
            string enableCommandName,
            string disableCommandName,
            string modeCheckCommandName,
            int enableModeNo, 
            int disableModeNo,
            string extensionLogicName,
            int modePriority)

        {
            this.protMan = protMan;
            this.modeName = modeName;
            this.enableCommandName = enableCommandName;
            this.disableCommandName = disableCommandName;
            this.modeCheckCommandName = modeCheckCommandName;
            this.enableModeNo = enableModeNo;
            this.disableModeNo = disableModeNo;
            this.extensionLogicName = extensionLogicName;
            this.modePriority = modePriority;
        }


        public virtual string ModeName
        {
            get { return modeName; }
        }
        public virtual string ExtensionLogicName
        {
            get { return extensionLogicName; }
        }
        public virtual int ModePriority
        {
            get { return modePriority; }
        }
        public ICollection OnlineViewManList
        {
            get { return onlineViewManList.Keys; }
        }

        public bool ErrorNotifyFlg
        {
            get { return errorNotifyFlg; }
            set { errorNotifyFlg = value; }
        }

        public virtual bool ModeEnable()
        {
            lastError = 0;

            // Already enabled: no command is written again.
            if( modeEnableFlg == true )
                return true;

            if (errorNotifyFlg == true)
            {
                return false;
            }

            // An empty command name enables the mode without any write.
            if (enableCommandName.Equals("") == false)
            {
                lastError = protMan.Write(enableCommandName);
                if (lastError != 0)
                {
                    if (swapMessageTable.ContainsKey(enableCommandName))
                    {
                        //メッセージの入れ替え
                        swapMessageCodeTbl = (Hashtable)swapMessageTable[enableCommandName];
                        int orgLastError = lastError;
                        if (swapMessageCodeTbl.ContainsKey(orgLastError & 0xffff)) //上位は除かないと比較できない
                        {
                            // Only translated codes get this class's prefix: low bits 100 mapped
                            // to 200 yield 0x19860000 + 200, while an untranslated error keeps
                            // protMan's full value.
                            SetLastError((int)swapMessageCodeTbl[orgLastError & 0xffff]);
                        }
                    }
                    return false;
                }
            }
            modeEnableFlg = true;
            return true;
        }

        public virtual bool ModeDisable()
        {
            lastError = 0;

            if( modeEnableFlg == false )
                return true;

            // The flag is cleared before the write, so the mode counts as disabled even when
            // errorNotifyFlg blocks it or the command fails.
            modeEnableFlg = false;

            if (errorNotifyFlg == true)
            {
                return false;
            }

            if (disableCommandName.Equals("") == false)
            {
                lastError = protMan.Write(disableCommandName);
                if (lastError != 0)
                {
                    if (swapMessageTable.ContainsKey(disableCommandName))
                    {
                        //メッセージの入れ替え
                        swapMessageCodeTbl = (Hashtable)swapMessageTable[disableCommandName];
                        int orgLastError = lastError;
                        if (swapMessageCodeTbl.ContainsKey(orgLastError & 0xffff)) //上位は除かないと比較できない
                        {
                            SetLastError((int)swapMessageCodeTbl[orgLastError & 0xffff]);
                        }
                    }
                    return false;
                }
            }

            return true;
        }


        public bool AddOnlineViewManName(string viewManName)
        {
            lastError = 0;

            // A duplicate name fails with 5798 and leaves the set unchanged.
            if (onlineViewManList.ContainsKey(viewManName) == true)
            {
                SetLastError(5798);
                return false;
            }

            onlineViewManList.Add(viewManName, null);

            return true;
        }
        public bool RemoveOnlineViewManName(string viewManName)
        {
            lastError = 0;

            // Removing an unknown name fails with 5799.
            if (onlineViewManList.ContainsKey(viewManName) == false)
            {
                SetLastError(5799);
                return false;
            }

            onlineViewManList.Remove(viewManName);

            return true;
        }
        public bool ClearOnlineViewManList()
        {
            lastError = 0;

            onlineViewManList.Clear();

            return true;
        }
        public virtual bool AddSwapMessageTable(string commandky)
        {
            // Reuses an existing table for the command, so calling this twice keeps earlier
            // mappings.
            if (swapMessageTable.ContainsKey(commandky) == false)
            {
                swapMessageCodeTbl = new Hashtable();
                swapMessageTable.Add(commandky, swapMessageCodeTbl);
            }
            else
            {
                swapMessageCodeTbl = (Hashtable)swapMessageTable[commandky];
            }
            return true;
        }

        public virtual bool AddSwapMessageCode(int orgCode, int newCode)
        {
            // Needs AddSwapMessageTable first, otherwise the current table is null; an orgCode
            // already mapped fails with 801 and keeps the old mapping.
            if (swapMessageCodeTbl.ContainsKey(orgCode) == true)
            {
                SetLastError(801);
                return false;
            }

            swapMessageCodeTbl.Add(orgCode, newCode);

            return true;
        }

        public virtual int LastError
        {
            get { return lastError; }
        }

        private int GetLastError(int errorCode)
        {
            int LastError = errorCode;

            LastError += (((6) << 26) | ((24) << 20) | (6 << 16));
            return LastError;
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
            return;
        }
    }
}
