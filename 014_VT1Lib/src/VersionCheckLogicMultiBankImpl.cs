/*
 * Reads a version value for each target axis from the device and turns configured version ranges
 * into a list of address IDs to exclude from later writes. AddVersionAddressKey maps an axis to
 * the address-map key holding its version, and AddExcludeIdList registers min–max ranges with
 * their exclusion IDs per axis. ConfirmTheVersion sends the cmdkeyTable commands of the target
 * axes as one WriteMulti and blocks on sentWaitEvent until OnWriteMultiResponse has counted
 * sendCount responses or seen an error. It then gives the IDs of the first matching range per axis
 * to SetTheExcludeIdLists. resCount, sendCount and lastError are shared between ConfirmTheVersion
 * and the response callback.
 */
namespace VT1Lib
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using MEXE02CommonLib;
    using VTCommonLib;

    /// <summary>
    /// バージョンチェックロジック (MultiBank対応版)。
    /// </summary>
    public class VersionCheckLogicMultiBankImpl : CmdWriteMultiLogicImpl
    {
        /// <summary>
        /// The protocol manager goes to the base as protocolMan and is cast back to its multi-bank
        /// type in ConfirmTheVersion.
        /// </summary>
        public VersionCheckLogicMultiBankImpl(ProtocolManager2MultiBankSupportImpl protocolManager, AxisBankInfoManagerImpl axisBankInfoManager)
            : base(protocolManager)
        {
            this.axisBankInfoManager = axisBankInfoManager;
        }

        /// <param name="fullAddressList">アドレスのディテール情報なしのリストを与えて下さい（他のロジックで使用したMultiLogicの結果からもらった）</param>
        public bool AddExcludeIdList(int axisIndex, int min, int max, int revision, IEnumerable<int> fullAddressList)
        {
            if (!list2.ContainsKey(axisIndex))
            {
                list2.Add(axisIndex, new List<Tuple<int, int, int, List<int>>>());
            }

            var list = list2[axisIndex];
            // Ranges are matched by exact (min, max) pair. A repeated pair appends its IDs and
            // keeps the first revision; for example, (0, 5, r1, [10]) then (0, 5, r2, [11]) leaves
            // (0, 5, r1, [10, 11]).
            var foundItem = list.FirstOrDefault(t => t.Item1 == min && t.Item2 == max);
            if (foundItem == null)
            {
                // ToList copies the sequence, so later changes to the caller's collection do not
                // reach this table.
                list.Add(new Tuple<int, int, int, List<int>>(min, max, revision, fullAddressList.ToList()));
            }
            else
            {
                var lst = foundItem.Item4;
                lst.AddRange(fullAddressList);
            }

            return true;
        }

        /// <summary>
        /// バージョンのアドレスキーを追加する
        /// </summary>
        public bool AddVersionAddressKey(int axisIndex, string addressMapKey)
        {
            // The first key registered for an axis is kept, and a second one is refused with
            // false.
            if (this.versionAddressMapKeys.ContainsKey(axisIndex)) return false;

            this.versionAddressMapKeys.Add(axisIndex, addressMapKey);
            return true;
        }

        /// <summary>
        /// リビジョンを取得して、対象外なアドレスの一覧を作成する。
        /// </summary>
        public bool ConfirmTheVersion()
        {
            this.lastError = 0;

            // resCount is reset and sendCount set before WriteMulti, so every response of this
            // call is counted against this call's total.
            resCount = 0;
            var ProtMan = (ProtocolManager2MultiBankSupportImpl)this.protocolMan;
            var targetAxis = axisBankInfoManager.GetTargetAxis();
            
            var cmds = new List<string>();
            for (int i = 0; i < targetAxis.Count; i++)
            {
                bool axisIsIncluded = targetAxis.ElementAt(i);
                // The position in targetAxis is the axis index, and only axes flagged true that
                // also have a command entry are sent.
                if (cmdkeyTable.ContainsKey(i) && axisIsIncluded)
                {
                    cmds.Add(cmdkeyTable[i]);
                }
            }
            sendCount = cmds.Count;
            this.sendDataIdItem = ProtMan.WriteMulti(cmds.ToArray(), new CommandRequestResponseHandler(this.OnWriteMultiResponse));
            
            if (this.sendDataIdItem == null)
            {
                this.lastError = this.protocolMan.LastError;
                return false;
            }

            // Blocks until the callback signals; as an AutoResetEvent it returns to unsignaled
            // after releasing this wait.
            sentWaitEvent.WaitOne();

            // Send data is deleted before the error check, so it is removed on failure too.
            ProtMan.DeleteSendData(this.sendDataIdItem);

            if (this.lastError != 0)
            {
                return false;
            }
            // ここでは、集計するだけで、ヒットしていた場合の（変更しなくてよいアドレスの）対象外のIDリストを作成する。
            var filtered = targetAxis.Select((bool isTarget, int index) => new { IsTarget = isTarget, AxisIndex = index })
                .Where(item => item.IsTarget && list2.ContainsKey(item.AxisIndex) && this.versionAddressMapKeys.ContainsKey(item.AxisIndex))
                .Select(item => { return new { VerKey = this.versionAddressMapKeys[item.AxisIndex], RangeTable = this.list2[item.AxisIndex]}; })
                .ToList();
            var excludeIdList = new ArrayList();
            foreach (var item in filtered)
            {
                var addrItem = ProtMan.GetAddressItem(item.VerKey);
                // The version is read from the address item after all responses have arrived.
                int version = addrItem.Data;
                // Both bounds are inclusive, and the earliest registered range wins; for example,
                // version 5 with ranges (0, 5) and (5, 9) picks (0, 5).
                var matchedRange = item.RangeTable.FirstOrDefault(t => {
                    int min = t.Item1;
                    int max = t.Item2;
                    int rev = t.Item3;
                    return min <= version && version <= max;
                });

                if (matchedRange != null)
                { 
                    // ヒットするのならば、一致する範囲の対象外リストに登録のあるアドレスを書き込まないようにする。
                    excludeIdList.AddRange(matchedRange.Item4);
                }
            }
            // IDs from all matching axes are combined without removing duplicates, and an empty
            // list is passed when nothing matched.
            ProtMan.SetTheExcludeIdLists(excludeIdList);
            return true;
        }

        /// <summary>
        /// サーバーからのレスポンスした時に呼ばれます
        /// 全部の軸からのレスポンスが集計されるのは sendCount の数
        /// </summary>
        public override void OnWriteMultiResponse(int result)
        {
            // A non-zero result wakes the waiting caller at once without counting toward
            // sendCount.
            if (result != 0)
            {
                this.lastError = result;
                sentWaitEvent.Set();
                return;
            }
            // resultは0しか入っていない
            resCount++;
            // For example, with sendCount 3 the third zero result sets the event.
            if (resCount >= sendCount)
                sentWaitEvent.Set();
        }

        private void SetLastError(int errorCode)
        {
            this.lastError = this.GetLastError(errorCode);
        }

        private int GetLastError(int errorCode)
        {
            // Example: 100 becomes 0x18000000 + 0x03F80000 + 0x64 = 0x1BF80064.
            return errorCode + 0x18000000 + 0x03F80000;
        }

        private AxisBankInfoManagerImpl axisBankInfoManager;

        /// <summary>
        /// Zero results counted so far in the current ConfirmTheVersion call.
        /// </summary>
        private int resCount;

        /// <summary>
        /// Number of commands sent in the current call, the count of responses awaited.
        /// </summary>
        private int sendCount;
    
        /// <summary>
        /// 軸のIndex→（最小、最大、対象外アドレスIDのリスト）
        /// </summary>
        private Dictionary<int, List<Tuple<int, int, int, List<int>>>> list2 = new Dictionary<int, List<Tuple<int, int, int, List<int>>>>();

        /// <summary>
        /// 軸のIndex→バージョンが格納されているアドレスのアドレスマップ登録時につけた名前
        /// </summary>
        private Dictionary<int, string> versionAddressMapKeys = new Dictionary<int, string>();

        /// <summary>
        /// Starts unsignaled, so ConfirmTheVersion waits until the callback sets it.
        /// </summary>
        private AutoResetEvent sentWaitEvent = new AutoResetEvent(false);
    }
}
