/*
 * Reads or clears history for the axes selected by an AxisBankInfoManagerImpl by sending a batch
 * of command keys through the protocol manager and blocking until the responses arrive.
 * SetAxisOrder must run first to fill axisOrderTable, which maps each axis position to a key name.
 * CodeClear and ReadHistory build the key list the same way and send it with the same response
 * handler.
 */
namespace VT1Lib
{
    using MEXE02CommonLib;
    using System;
    using System.Collections;
    using System.Collections.Generic;

    public class HistoryLogic3Impl : HistoryLogicExV2Impl
    {
        protected AxisBankInfoManagerImpl axisInfoMan;
        protected string[] axisOrderTable;

        public HistoryLogic3Impl(IProtocolManager protMan, AxisBankInfoManagerImpl axisInfoMan) : base(protMan)
        {
            this.axisInfoMan = axisInfoMan;
            // The inherited key-name table starts empty here, so unless entries are added later
            // the axis keys are sent as they stand.
            commandKeyNameTable.Clear();
        }

        public override bool CodeClear()
        {
            int index;
            lastError = 0;
            List<bool> temp = axisInfoMan.GetTargetAxis();
            ArrayList aList1 = new ArrayList();
            ArrayList aList2 = new ArrayList();
            // Position i of the target-axis list selects axisOrderTable[i], so the list needs at
            // least as many entries as the table, and blank table entries are skipped. For
            // example, table {k1, "", k3} with targets {true, true, false} selects only k1.
            for (index = 0; index < axisOrderTable.Length; index++)
            {
                if (temp[index] && axisOrderTable[index].Length != 0)
                {
                    aList2.Add(axisOrderTable[index]);
                }
            }
            // When the key-name table has entries, each selected axis key must be in it, and its
            // value is split on '|' into several command keys.
            if (commandKeyNameTable.Count == 0)
            {
                aList1 = aList2;
            }
            else
            {
                foreach (string key in aList2)
                {
                    string temp2 = commandKeyNameTable[key] as string;
                    aList1.AddRange(temp2.Split('|'));
                }
            }
            historyUpdateCmdKey = aList1.ToArray(typeof(string)) as string[];
            resCount = 0;
            // The wait handle is reset before sending, so a signal left by an earlier request
            // cannot release the WaitOne below early.
            manualEvent.Reset();
            SendDataIdItem id = protMan.WriteMulti(historyUpdateCmdKey, new CommandRequestResponseHandler(OnHistoryResponse));
            if (id == null)
            {
                lastError = ((ILastError)protMan).LastError;
                return false;
            }
            // Blocks the calling thread with no timeout, and success is judged afterwards by
            // whether lastError is still 0.
            manualEvent.WaitOne();
            protMan.DeleteSendData(id);
            return (lastError == 0);
        }
        /// <summary>
        /// Reading codes needs no command in this class and always succeeds.
        /// </summary>
        public override bool ReadCode()
        {
            return true;
        }

        public override bool ReadHistory()
        {
            int index;
            lastError = 0;
            List<bool> temp = axisInfoMan.GetTargetAxis();
            ArrayList aList1 = new ArrayList();
            ArrayList aList2 = new ArrayList();
            for (index = 0; index < axisOrderTable.Length; index++)
            {
                if (temp[index] && axisOrderTable[index].Length != 0)
                {
                    aList2.Add(axisOrderTable[index]);
                }
            }
            if (commandKeyNameTable.Count == 0)
            {
                aList1 = aList2;
            }
            else
            {
                foreach (string key in aList2)
                {
                    string temp2 = commandKeyNameTable[key] as string;
                    aList1.AddRange(temp2.Split('|'));
                }
            }
            historyUpdateCmdKey = aList1.ToArray(typeof(string)) as string[];
            resCount = 0;
            manualEvent.Reset();
            SendDataIdItem id = protMan.WriteMulti(historyUpdateCmdKey, new CommandRequestResponseHandler(OnHistoryResponse));
            if (id == null)
            {
                lastError = ((ILastError)protMan).LastError;
                return false;
            }
            manualEvent.WaitOne();
            protMan.DeleteSendData(id);
            return (lastError == 0);
        }

        /// <summary>
        /// Splits the '|'-separated key list into axisOrderTable, one entry per axis position.
        /// Empty entries are kept so positions stay aligned. A null argument throws inside the try
        /// and gives false.
        /// </summary>
        public virtual bool SetAxisOrder(string command)
        {
            try
            {
                axisOrderTable = command.Split('|');
                return true;
            }
            catch
            {
            }
            return false;
        }


        private int GetLastError(int errorCode)
        {
            return (errorCode + 402653184 + 63635456);
        }
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }

    }
}
