/*
 * Switches a mode on or off by writing per-axis commands through the protocol manager, sending
 * only the commands for axes that the bank info manager marks as targets. The enable and disable
 * command names are '|'-separated lists indexed by axis number. ModeEnable undoes a partial enable
 * by sending the disable commands of the axes already enabled. On a failed write, both methods map
 * the protocol error through swapMessageTable before returning false.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using MEXE02CommonLib;

namespace VT1Lib
{
    public class ModeListItem2 : ModeListItem
    {
        protected AxisBankInfoManagerImpl axisBankInfoMan = null;
        /// <summary>
        /// Scratch list of commands for the current call, cleared before each send.
        /// </summary>
        private ArrayList sendCmdList = new ArrayList();

        public ModeListItem2(IProtocolManager protMan,
                                string modeName,
                                string enableCommandName,
                                string disableCommandName,
                                string modeCheckCommandName,
                                int enableModeNo,
                                int disableModeNo,
                                string extensionLogicName,
                                int modePriority,
                                AxisBankInfoManagerImpl axisBankMan)
            : base(protMan,
                    modeName,
                    enableCommandName,
                    disableCommandName,
                    modeCheckCommandName,
                    enableModeNo,
                    disableModeNo,
                    extensionLogicName,
                    modePriority)
        {
            this.axisBankInfoMan = axisBankMan;
        }

        public override bool ModeEnable()
        {
            lastError = (int)ListError.NO_ERROR;

            //すでにモードが有効になっている場合はそのまま終了
            if (this.modeEnableFlg)
            {
                return true;
            }
            // While an error notification is pending, enabling is refused and nothing is sent.
            if (this.errorNotifyFlg)
            {
                return false;
            }
            // Commands are sent only when both lists are present, since the disable list is needed
            // for rollback; otherwise the mode is just marked enabled.
            sendCmdList.Clear();
            //コマンドの設定
            if (!enableCommandName.Equals("") && !disableCommandName.Equals(""))
            {
                //軸数分のコマンドを作成
                List<bool> axissObj = axisBankInfoMan.GetTargetAxis();
                string[] cmd = enableCommandName.Split('|');
                string[] cmd2 = disableCommandName.Split('|');
                List<int> axisIndexList = new List<int>();
                // Example: enable "A0|A1|A2", disable "D0|D1|D2" and targets [true, false, true]
                // give sendCmdList [A0, A2] and axisIndexList [0, 2].
                for (int i = 0; i < axissObj.Count; i++)
                {
                    if (axissObj[i])
                    {
                        sendCmdList.Add(cmd[i]);
                        axisIndexList.Add(i);
                    }
                }

                //コマンド送信
                List<string> tempCmdList = new List<string>();
                bool errorFlg = false;
                for (int i = 0; i < sendCmdList.Count; i++)
                {
                    string cmdStr = sendCmdList[i].ToString();
                    lastError = protMan.Write(cmdStr);
                    if (lastError != (int)ProtocolManagerErrorCode.NO_ERROR)
                    {
                        //ProtocolManager以外でのエラー値
                        //エラーコードを規定値と対応付ける
                        if (swapMessageTable.ContainsKey(enableCommandName))
                        {
                            swapMessageCodeTbl = (Hashtable)swapMessageTable[enableCommandName];
                            int tmpErrCode = lastError;
                            // Only the low 16 bits of the error select the mapped code, so
                            // 0x00120034 looks up 0x0034; if there is no match, the raw protocol
                            // error stays in lastError.
                            if (swapMessageCodeTbl.ContainsKey(tmpErrCode & 0x0000FFFF))
                            {
                                SetLastError((int)swapMessageCodeTbl[tmpErrCode & 0x0000FFFF]);
                            }
                        }
                        errorFlg = true;
                        break;
                    }
                    // An axis's disable command is queued only after its enable succeeded, so if
                    // A2 fails in the example only D0 is sent back.
                    tempCmdList.Add(cmd2[axisIndexList[i]]);
                }
                if (errorFlg)
                {
                    // Rollback write results are not checked and do not overwrite lastError, so
                    // the caller sees the error of the failed enable.
                    foreach (string s in tempCmdList)
                    {
                        protMan.Write(s);
                    }
                    return false;
                }
            }
            //モード有効フラグを設定する
            this.modeEnableFlg = true;
            // The enabled flag is set only after every write succeeded, or when no commands were
            // configured.
            return true;
        }

        public override bool ModeDisable()
        {
            lastError = (int)ListError.NO_ERROR;

            //すでにモードが無効の場合はそのまま終了
            if (!this.modeEnableFlg)
            {
                return true;
            }
            //モード有効フラグを設定する
            this.modeEnableFlg = false;

            // The enabled flag was cleared before this check and before sending, so even when an
            // error is pending or a write fails the mode counts as disabled, and a repeat call
            // returns true at once.
            if (this.errorNotifyFlg)
            {
                return false;
            }

            sendCmdList.Clear();
            //コマンドの設定
            if (!disableCommandName.Equals(""))
            {
                //軸数分のコマンドを作成
                List<bool> axissObj = axisBankInfoMan.GetTargetAxis();
                string[] cmd = disableCommandName.Split('|');
                // Iterates over the length of the disable list and indexes the target flags with
                // the same axis number.
                for (int i = 0; i < cmd.Length; i++)
                {
                    if (axissObj[i])
                    {
                        sendCmdList.Add(cmd[i]);
                    }
                }

                //コマンド送信
                foreach (string s in sendCmdList)
                {
                    lastError = protMan.Write(s);
                    if (lastError != (int)ProtocolManagerErrorCode.NO_ERROR)
                    {
                        //ProtocolManager以外でのエラー値
                        //エラーコードを規定値と対応付ける
                        if (swapMessageTable.ContainsKey(disableCommandName))
                        {
                            swapMessageCodeTbl = (Hashtable)swapMessageTable[disableCommandName];
                            int tmpErrCode = lastError;
                            if (swapMessageCodeTbl.ContainsKey(tmpErrCode & 0x0000FFFF))
                            {
                                SetLastError((int)swapMessageCodeTbl[tmpErrCode & 0x0000FFFF]);
                            }
                        }
                        // Stops at the first failed write, so commands for later axes are not
                        // sent.
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Adds two fixed offsets to a mapped code before it is stored in lastError.
        /// </summary>
        private int GetLastError(int errorCode)
        {
            return errorCode +
                    402653184 +
                    60948480;
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
