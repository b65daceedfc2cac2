/*
 * Sends an HMI cancel request that carries a numeric access key as a single NV command. HMICancel
 * checks the key and parses it to an int. It writes the value into the command entry that the
 * protocol version selects, prepares the progress dialog and then calls TransferNv from the base
 * class. A failure shows up both as a false return and as a nonzero lastError.
 */
using System;
using System.Collections;
using MEXE02CommonLib;
using VTCommonLib;
using System.Windows.Forms;

namespace VT1Lib
{
    public class HMICancelLogic : NvLogicV2Impl
    {
        protected const string HMICANCELKEY = "HMICancelKey";

        public HMICancelLogic(IProtocolManager protocolMan)
            : base(protocolMan) { }

        public virtual bool HMICancel(string accessKey)
        {
            // Cleared first, so the check after TransferNv sees only errors raised by this call.
            lastError = 0;

            // 処理結果初期化
            ((Form)progressDlg).DialogResult = DialogResult.None;

            // データ送信要求設定　：　データ要求(Ref)
            isCmdWrite = false;
            // コマンド数・リストセット
            cmdListCnt = 0;
            // There is only one command key, so the progress bar maximum set below is 1.
            cmdKeyList = new string[1];
            cmdKeyList[0] = HMICANCELKEY;

            // 値が空の場合
            if (accessKey.Equals(""))
            {      
                // An empty key is sent as the value 0.
                accessKey = "0";    // Default値 : 0 をセットする                      
            }
            else // オペーレータが指定した値をチェック
            {

                // Only the ASCII digits 0 to 9 pass. A sign, a space or "1.5" fails here with 5655
                // before any parsing.
                foreach (char ch in accessKey)
                {
                    if (ch < '0' || '9' < ch)
                    {
                        // Messageコード(5655)はパスワードの符号チェック
                        SetLastError(5655);
                        return false;

                    }
                }
            }
            
            // 数値データ値一時保存用
            int setData = 0;

            // 文字列から数値型に変換する場合
            if (!Int32.TryParse(accessKey, out setData))
            {
                // Messageコード(5656)はパスワードの形式エラー
                SetLastError(5656);
                // Reached by a key made only of digits that is still too large for an int, such as
                // "3000000000".
                return false;
            }

            // V1の場合
            if (protocolVersion == "V1")
            {
                // V1 stores the value on the command itself. V2, below, writes it into the address
                // item named by the command's first map key.
                protocolMan.GetCommandData(cmdKeyList[0]).CmdData = setData;
            }
            else if (protocolVersion == "V2")
            {
                CommandData2 returnData2 = ((ProtocolManager2Impl)protocolMan).GetCommandData2(cmdKeyList[0]);
                if(returnData2 == null)
                {
                    return false;
                }
                
                System.Collections.ArrayList addressMapList = returnData2.GetMapAddressKeyArray();
                ((ProtocolManager2Impl)protocolMan).GetAddressItem((string)addressMapList[0]).Data = setData;
            }        
            // プログレスバーデータ設定
            progressDlg.SetMaxCount(cmdKeyList.Length);

            // プログレスバー、ダイアログタイトル設定
            progressDlg.SetResource((Hashtable)resourceTable["HMICancel"]);

            // TransferNv works from cmdKeyList, isCmdWrite and the progress dialog set above, and
            // reports a failure through lastError.
            TransferNv();

            if (lastError != 0)
            {
                return false;
            }

            return true;
        }


        private int GetLastError(int errorCode)
        {
            // Adds fixed offsets to the message code. For example, 5655 becomes 5655 + 402653184 +
            // 28180480 = 430839319.
            return errorCode + 402653184 + 28180480;
        }
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }

}
