/*
 * Lets the export read command logics per axis. During set-up, AddCmdWriteLogicKey maps an axis
 * index to the logic keys for that axis, and CheckSetLogic checks every key against the
 * send-command table. GetSendCmdKeys, which the base export asks for its key order, returns the
 * keys of the selected axes in ascending axis order. With no axis entries, the base order is used
 * unchanged.
 */
using System.Collections;
using System.Collections.Generic;
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// Unit information export of a multi-axis drive: reads, for each target axis of the
    /// document's "AxisBankInfoManager" in axis order, the command logics listed for that axis
    /// (cmdlogickeyorder index logickeys) in the listed order.
    /// </summary>
    public class UnitInformationExportMultiAxisFunctionImpl : UnitInformationExportFunctionImpl
    {
        // axis index -> command logic keys
        protected SortedDictionary<int, string[]> cmdLogicKeyOrderTable = new SortedDictionary<int, string[]>();

        public UnitInformationExportMultiAxisFunctionImpl(IDocument doc, string dataManName)
            : base(doc, dataManName)
        {
        }

        public virtual bool AddCmdWriteLogicKey(int index, string[] logicKeys)
        {
            lastError = 0;
            // Each axis index may be registered once; a second entry is rejected rather than
            // merged.
            if (cmdLogicKeyOrderTable.ContainsKey(index))
            {
                SetLastError(801);
                return false;
            }
            cmdLogicKeyOrderTable.Add(index, logicKeys);
            return true;
        }

        public override bool CheckSetLogic()
        {
            if (!base.CheckSetLogic())
            {
                return false;
            }
            // Runs only after the base check passes. A key fails when it names no registered
            // send-command logic, and an empty key array always passes.
            foreach (string[] keys in cmdLogicKeyOrderTable.Values)
            {
                foreach (string key in keys)
                {
                    if (!sendCmdLgcTable.ContainsKey(key))
                    {
                        SetLastError(800);
                        return false;
                    }
                }
            }
            return true;
        }

        protected override ICollection GetSendCmdKeys()
        {
            if (cmdLogicKeyOrderTable.Count == 0)
            {
                return base.GetSendCmdKeys();
            }
            AxisBankInfoManagerImpl axisBankMan = doc.GetProperty("AxisBankInfoManager") as AxisBankInfoManagerImpl;
            // targetAxis[i] is true when axis i is selected. With no manager, or a null list,
            // every axis entry is included.
            List<bool> targetAxis = axisBankMan == null ? null : axisBankMan.GetTargetAxis();
            ArrayList keys = new ArrayList();
            foreach (KeyValuePair<int, string[]> entry in cmdLogicKeyOrderTable)
            {
                // Example: with targetAxis = [true, false] and entries for axes 0, 1 and 2, only
                // axis 0's keys are returned. Axis 1 is unselected and axis 2 lies beyond the
                // list.
                if (targetAxis != null && (entry.Key >= targetAxis.Count || !targetAxis[entry.Key]))
                {
                    continue;
                }
                // Keys keep their listed order within each axis, and a key listed under two axes
                // appears twice.
                keys.AddRange(entry.Value);
            }
            return keys;
        }

        private void SetLastError(int errorCode)
        {
            lastError = errorCode + 402653184 + 63242240;
        }
    }
}
