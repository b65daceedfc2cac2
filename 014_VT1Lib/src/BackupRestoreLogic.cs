/*
 * Sends the backup and restore command sequences through the inherited NV transfer. Backup queues
 * AccessKey, WriteKey and Backup, while Restore queues AccessKey and Restore. Each numeric key is
 * checked, converted and written into the protocol manager in the layout of the current protocol
 * version before TransferNv runs the list. The progress dialog must already be set on the logic,
 * and the outcome is read from lastError after the transfer.
 */
using System.Windows.Forms;
using MEXE02CommonLib;
using VTCommonLib;

namespace VT1Lib
{
    public class BackupRestoreLogic : NvLogicV2Impl
    {
        /// <summary>
        /// Command keys looked up in the protocol manager; BACKUP and RESTORE also name the
        /// progress dialog's resource tables.
        /// </summary>
        protected const string ACCESSKEY = "AccessKey";
        protected const string WRITEKEY = "WriteKey";

        protected const string BACKUP = "Backup";
        protected const string RESTORE = "Restore";

        public BackupRestoreLogic(IProtocolManager protocolMan)
            : base(protocolMan) { }
        public virtual bool Backup(string accessKey, string writeKey)
        {
            // Resetting lastError matters because success is decided from it after TransferNv.
            lastError = 0;

            // シーケンス制御フラグ初期化
            ((System.Windows.Forms.Form)progressDlg).DialogResult = System.Windows.Forms.DialogResult.None;

            // フラグ初期化
            isCmdWrite = false;
            // Restarts the command count at zero and clears the write flag before a new list is
            // built.
            cmdListCnt = 0;

            // コマンドキーリスト作成
            cmdKeyList = new string[3];
            // Entries 0 and 1 receive the key values below; the list length sets the progress
            // maximum, 3 here.
            cmdKeyList[0] = ACCESSKEY;
            cmdKeyList[1] = WRITEKEY;
            cmdKeyList[2] = BACKUP;

            // data is reused for both keys; each TryParse overwrites it before it is stored.
            int data;

            // An empty key is sent as 0. Otherwise every character must be a digit, so "12a", "-5"
            // and "+5" all fail with 5655.
            if (accessKey.Equals(""))
            {
                accessKey = "0";
            }
            else
            {
                foreach (char c in accessKey)
                {
                    if (c < '0' || '9' < c)
                    {
                        SetLastError(5655);
                        return false;
                    }
                }
            }

            data = 0;

            // All-digit text can still overflow int, e.g. "3000000000", which fails TryParse and
            // gives 5656.
            if (!int.TryParse(accessKey, out data))
            {
                SetLastError(5656);
                return false;
            }

            // V1 writes the value into the command's own data, while V2 writes it into the address
            // item named by the command's first mapped address key. Any other version stores
            // nothing.
            if (protocolVersion == "V1")
            {
                // プロトコル管理クラスに送信データを登録する
                protocolMan.GetCommandData(cmdKeyList[0]).CmdData = data;
            }
            else if (protocolVersion == "V2")
            {
                // The cast expects a ProtocolManager2Impl for V2 and throws otherwise.
                CommandData2 cmdDat = ((ProtocolManager2Impl)protocolMan).GetCommandData2(cmdKeyList[0]);
                if (cmdDat == null)
                {
                    return false;
                }
                System.Collections.ArrayList keyArr = cmdDat.GetMapAddressKeyArray();
                ((ProtocolManager2Impl)protocolMan).GetAddressItem((string)keyArr[0]).Data = data;
            }

            if (writeKey.Equals(""))
            {
                writeKey = "0";
            }
            else
            {
                foreach (char c in writeKey)
                {
                    if (c < '0' || '9' < c)
                    {
                        SetLastError(5655);
                        return false;
                    }
                }
            }

            // The write key follows the same empty, digit and overflow rules as the access key.
            if (!int.TryParse(writeKey, out data))
            {
                SetLastError(5656);
                return false;
            }

            if (protocolVersion == "V1")
            {
                // プロトコル管理クラスに送信データを登録する
                protocolMan.GetCommandData(cmdKeyList[1]).CmdData = data;
            }
            else if (protocolVersion == "V2")
            {
                CommandData2 cmdDat = ((ProtocolManager2Impl)protocolMan).GetCommandData2(cmdKeyList[1]);
                if (cmdDat == null)
                {
                    return false;
                }
                System.Collections.ArrayList keyArr = cmdDat.GetMapAddressKeyArray();
                ((ProtocolManager2Impl)protocolMan).GetAddressItem((string)keyArr[0]).Data = data;
            }
            // プログレスバー最大値を設定
            progressDlg.SetMaxCount(cmdKeyList.Length);

            // 進捗ダイアログにメッセージを設定
            progressDlg.SetResource((System.Collections.Hashtable)resourceTable[BACKUP]);

            // データ送受信部処理
            TransferNv();
            
            // The transfer result is read from lastError, so any nonzero value returns false.
            if (lastError != 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Same steps as Backup but with only an access key: the list is AccessKey then Restore, so
        /// the progress maximum is 2.
        /// </summary>
        public virtual bool Restore(string accessKey)
        {
            lastError = 0;

            // シーケンス制御フラグ初期化
            ((System.Windows.Forms.Form)progressDlg).DialogResult = System.Windows.Forms.DialogResult.None;

            // フラグ初期化
            isCmdWrite = false;
            cmdListCnt = 0;

            // コマンドキーリスト作成
            cmdKeyList = new string[2];
            cmdKeyList[0] = ACCESSKEY;
            cmdKeyList[1] = RESTORE;

            int data;

            if (accessKey.Equals(""))
            {
                accessKey = "0";
            }
            else
            {
                foreach (char c in accessKey)
                {
                    if (c < '0' || '9' < c)
                    {
                        SetLastError(5655);
                        return false;
                    }
                }
            }
            
            data = 0;

            if (!int.TryParse(accessKey, out data))
            {
                SetLastError(5656);
                return false;
            }

            if (protocolVersion == "V1")
            {
                // プロトコル管理クラスに送信データを登録する
                protocolMan.GetCommandData(cmdKeyList[0]).CmdData = data;
            }
            else if (protocolVersion == "V2")
            {
                CommandData2 cmdDat = ((ProtocolManager2Impl)protocolMan).GetCommandData2(cmdKeyList[0]);
                if (cmdDat == null)
                {
                    return false;
                }
                System.Collections.ArrayList keyArr = cmdDat.GetMapAddressKeyArray();
                ((ProtocolManager2Impl)protocolMan).GetAddressItem((string)keyArr[0]).Data = data;
            }

            // プログレスバー最大値を設定
            progressDlg.SetMaxCount(cmdKeyList.Length);

            // 進捗ダイアログにメッセージを設定
            progressDlg.SetResource((System.Collections.Hashtable)resourceTable[RESTORE]);

            // データ送受信部処理
            TransferNv();

            if (lastError != 0)
            {
                return false;
            }

            return true;
        }

        //*************************************************************************
        //    機　能： ドキュメント固有のエラーコードを返す
        //    引　数： int        errorCode   ：エラーコード
        //    戻り値： エラーコード
        //*************************************************************************
        private int GetLastError(int errorCode)
        {
            // 5655 becomes 5655 + 402653184 + 27852800 = 430511639.
            return errorCode + 402653184 + 27852800;
        }
        //*************************************************************************
        //    機　能： 最終エラーへの設定
        //    引　数： int        errorCode   ：エラーコード
        //    戻り値： 無し
        //*************************************************************************
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
