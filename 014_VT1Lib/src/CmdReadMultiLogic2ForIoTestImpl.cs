/*
 * Extends the multi-axis read with a copy step between address items. SetCopyCommand fills
 * copyCommandTable, keyed by destination command, with a required first source and an optional
 * second source. ReadData first runs base.ReadData. Only when that succeeds and protocolVersion
 * equals "V2" does it apply every table entry through the ProtocolManager2Impl address items. A
 * failed base read is returned as it is, and nothing is copied.
 */
using System.Collections;

namespace VT1Lib
{
    /// <summary>
    /// IOテスト用のCmdReadMultiLogic2Clsです
    /// </summary>
    public class CmdReadMultiLogic2ForIoTestImpl : CmdReadMultiLogic2Impl
    {
        /// <summary>
        /// コピーコマンドのテーブル
        /// </summary>
        protected Hashtable copyCommandTable = new Hashtable();

        /// <summary>
        /// コピー元コマンド
        /// </summary>
        protected string[] fromCommand = new string[2];

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="protMan"></param>
        /// <param name="axisInfoMan"></param>
        public CmdReadMultiLogic2ForIoTestImpl(MEXE02CommonLib.IProtocolManager protMan, AxisBankInfoManagerImpl axisInfoMan)
            : base(protMan, axisInfoMan)
        {
            // 空の実装
        }


        /// <summary>
        /// コピーコマンドを登録する
        /// </summary>
        /// <param name="toCommand"></param>
        /// <param name="fromCommand1"></param>
        /// <param name="fromCommand2"></param>
        /// <returns></returns>
        public virtual bool SetCopyCommand(string toCommand, string fromCommand1, string fromCommand2)
        {
            // The destination and the first source are required. An empty second source makes
            // ReadData copy from the first one only.
            if ((fromCommand1.Equals("")) || (toCommand.Equals("")))
            {
                SetLastError(290);
                return false;
            }

            // A destination can be registered only once. A second entry for the same toCommand is
            // rejected with 290 + 402653184 + 64094208 = 466747682 rather than replacing the
            // first.
            if (copyCommandTable.Contains(toCommand))
            {
                SetLastError(290);
                return false;
            }

            // This local array hides the fromCommand field, and each table entry gets its own
            // two-element array.
            string[] fromCommand = { fromCommand1, fromCommand2 };
            copyCommandTable.Add(toCommand, fromCommand);
            return true;
        }

        /// <summary>
        /// 各コマンドのデータを一括で取得する
        /// </summary>
        /// <returns></returns>
        public override bool ReadData()
        {
            // 通常処理
            bool result = base.ReadData();
            // Returns straight away with no copies, keeping the lastError the base read left.
            if (result == false)
            {
                return (result);
            }

            // プロトコルバージョンがV2の場合
            if (protocolVersion == "V2")
            {
                // コマンドコピーの実施
                foreach (string toCommand in copyCommandTable.Keys)
                {
                    // Entries hold {fromCommand1, fromCommand2} in the order SetCopyCommand stored
                    // them.
                    string[] copyCommand = (string[])(copyCommandTable[toCommand]);
                    string fromCommand1 = copyCommand[0];
                    string fromCommand2 = copyCommand[1];

                    // protMan must be a ProtocolManager2Impl; any other type throws
                    // InvalidCastException, which ReadData does not catch.
                    VTCommonLib.AddressItem fromItem = ((VTCommonLib.ProtocolManager2Impl)protMan).GetAddressItem(fromCommand1);
                    VTCommonLib.AddressItem toItem = ((VTCommonLib.ProtocolManager2Impl)protMan).GetAddressItem(toCommand);

                    // The destination first takes the first source's Data as a whole.
                    toItem.Data = fromItem.Data;

                    // 応答先がPMのI/O切替で使われているので、2だけでよい。
                    if (!fromCommand2.Equals(""))
                    {
                        VTCommonLib.AddressItem fromItem2 = ((VTCommonLib.ProtocolManager2Impl)protMan).GetAddressItem(fromCommand2);
                        // Then only Data23 of the destination is overwritten, from Data01 of the
                        // second source, on top of what the first source gave.
                        toItem.Data23 = fromItem2.Data01;
                    }
                }
            }

            // The copy step sets no error of its own, so this path returns true once the base read
            // has succeeded.
            return (true);
        }

        /// <summary>
        /// エラーコードをセットする
        /// </summary>
        /// <param name="errorCode"></param>
        /// <returns></returns>
        private int GetLastError(int errorCode)
        {
            // Worked value: 290 + 402653184 + 64094208 = 466747682.
            return (errorCode + 402653184 + 64094208);
        }

        /// <summary>
        /// エラーコードをセットする
        /// </summary>
        /// <param name="errorCode"></param>
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }

    }
}
