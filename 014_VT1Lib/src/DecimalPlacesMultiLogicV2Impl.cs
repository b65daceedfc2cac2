/*
 * Reads decimal places for every command key queued in cmdList with one bulk send.
 * ReadDecimalPlaces copies the keys into cmdKey and sends them through the protocol manager's
 * WriteMulti, with OnReadDecimalResponse as the response handler. It then blocks on manualEvent
 * until that event is signaled, and finally removes the sent item.
 */
using System.Collections.Generic;
using MEXE02CommonLib;

namespace VT1Lib
{
    public class DecimalPlacesMultiLogicV2Impl : DecimalPlacesMultiLogic
    {

        public DecimalPlacesMultiLogicV2Impl(IProtocolManager protMan): base(protMan)
        {
        }

        public override bool ReadDecimalPlaces()
        {
            bool bRet = true;

            // コマンドキーを配列にセットして一括送信する
            int tmpCounter = 0;

            // The counter and the error are cleared before sending, so values from a previous read
            // do not carry over.
            resCount = 0;
            lastError = 0;

            cmdKey = new string[cmdList.Count];
            System.Collections.IEnumerator cmdIEnum = cmdList.GetEnumerator();
            while (cmdIEnum.MoveNext())
            {
                string tmpStr = (string)cmdIEnum.Current;
                cmdKey[tmpCounter++] = tmpStr;
            }

            // Reset runs before sending, so a signal left over from an earlier read cannot release
            // WaitOne at once.
            manualEvent.Reset();
            SendDataIdItem item = protMan.WriteMulti(cmdKey, new CommandRequestResponseHandler(OnReadDecimalResponse));
            // A null item means nothing was queued, so the method returns the protocol manager's
            // error without waiting.
            if (item == null)
            {
                lastError = protMan.LastError;
                return false;
            }
            manualEvent.WaitOne();
            // The sent item is removed only after the wait ends, once the responses are no longer
            // needed.
            protMan.DeleteSendData(item);

            // lastError is cleared at the start of the read, so the handler is expected to set it
            // when a response fails.
            if (lastError != 0)
            {
                bRet = false;
            }

            return bRet;
        }

        private int GetLastError(int errorCode)
        {
            return errorCode + (int)StructUnit.Unit.VT1LIB
                + (int)StructUnit.Class.DOLOGIC_DECIMALPLACES_MULTI;
        }

        private void SetLastError(int errorCode)
        {
            this.lastError = GetLastError(errorCode);
        }
    }
}
