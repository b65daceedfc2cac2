/*
 * Waits until a device reports its busy state first turning on and then off again, by
 * multi-polling one status command. WaitNvBusy starts the polling and blocks on manualEvent.
 * OnNvPolingMultiResponse reads the status on each response and sets the event when the wait is
 * over. SetCommandKey must supply the status command before WaitNvBusy runs. The state is shared
 * between the two methods through checkStatus, checkCount and nvBusyFlg.
 */
using VTCommonLib;
using MEXE02CommonLib;

namespace VT1Lib
{
    public class WaitNvBusyLogicImpl : WaitNvBusyLogicV2Impl
    {
        protected string statusCmd;

        public WaitNvBusyLogicImpl(IProtocolManager protMan)
            : base(protMan)
        {
        }


        public override bool WaitNvBusy()
        {
            lastError = 0;

            manualEvent.Reset();

            checkCount = 0;
            // The first phase waits for status 1. After that, checkStatus switches to 0 to wait
            // for the end.
            checkStatus = 1; // NVバージーONで監視するため
            nvBusyFlg = false;

            CommandRequestResponseHandler o = new CommandRequestResponseHandler(OnNvPolingMultiResponse);
            string[] cmds = new string[] { statusCmd };
            // The poll covers just the status command. A null result means polling could not
            // start, and the protocol manager's error code is kept.
            sendDataIdItem = protMan.NvPollingMulti(cmds, o);
            if (sendDataIdItem == null)
            {
                lastError = ((ILastError)protMan).LastError;
                return false;
            }

            // EventWaitの解除待ち
            manualEvent.WaitOne();

            // The WaitOne above has no timeout, so control reaches here only after the callback
            // sets the event. The poll is then removed from the send queue.
            if (sendDataIdItem != null)
            {
                protMan.DeleteSendData(sendDataIdItem);
            }

            // lastError is nonzero only if a response reported an error.
            if (lastError != (int)ProtocolManagerErrorNo.NoError)
            {
                return false;
            }

            return true;
        }
        
        protected override void OnNvPolingMultiResponse(int result)
        {
            // A failed response stores its code and releases the waiting caller.
            if (result != (int)ProtocolManagerErrorNo.NoError)
            {
                lastError = result;
                manualEvent.Set();
            }

            bool check = false;
            // status stays 0 when protocolVersion is neither "V1" nor "V2".
            int status = 0;
            // V1系と以降で条件分岐
            if (protocolVersion == "V1")
            {
                // 戻り値の状態を取得
                status = protMan.GetCommandData(statusCmd).ResData;
            }
            // V2系と以降で条件分岐
            else if (protocolVersion == "V2")
            {
                // 戻り値の状態を取得
                System.Collections.ArrayList mapKeys = ((ProtocolManager2Impl)protMan).GetCommandData2(statusCmd).GetMapAddressKeyArray();
                // Under "V2" the status is the data of the address item for the command's first
                // map key.
                status = ((ProtocolManager2Impl)protMan).GetAddressItem((string)mapKeys[0]).Data;
            }

            // NVビジー開始待ち
            if (status == checkStatus)
            {
                // NVビジーOFF時それ以前にビジー送出していれば処理OKなので監視終了。
                if (status == 0) check = true;

                // Responses 1, 1, 0 work like this: the first sets nvBusyFlg and switches to
                // waiting for 0, the second matches nothing and polling continues, and the third
                // matches 0 and ends the wait.
                if (nvBusyFlg == false)
                {     // NVビジー有効
                    nvBusyFlg = true;
                    // NVビジー無効読み込みへ切替え
                    checkStatus = 0;
                }
            }
            // NVビジー終了待ち
            else if (nvBusyFlg == false)
            {			// 初回のステータスチェックが条件に合致しない

                // This counts responses before busy was ever seen. Responses 0, 0, 0 reach 3 and
                // end the wait with lastError still 0, so WaitNvBusy returns true.
                checkCount++;
                if (checkCount >= 3)
                {
                    // タイムアウト処理
                    check = true;
                }
            }

            // ポーリング終了
            if (check == true)
            {
                manualEvent.Set();
            }

        }

        public virtual void SetCommandKey(string cmd)
        {
            // This must be set before WaitNvBusy. It is the command polled and read for the
            // status.
            statusCmd = cmd;
        }

        private int GetLastError(int errorCode)
        {
            // Local code 1 becomes 0x1BD80001.
            int fixErrorCode = errorCode + (6 << 26)
											+ (984 << 16);
            return fixErrorCode;
        }

        // ローカルエラーコード取得メソッド
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
