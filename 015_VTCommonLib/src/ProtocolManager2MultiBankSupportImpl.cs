/*
 * Builds and queues read and write command packets for data spread over several banks.
 * WriteMultiBanks passes a table of bank data arrays to MakeCommandItemListForMultiBanks. That
 * method sorts each bank's addresses, groups them with the inherited ContinuityIdCheck and hands
 * the groups to MakeV2CommandItemListForMultiBanks. Each "NonAddress" range and each "FullAddress"
 * list becomes one CommandItem with its own packet formatter, and a CommandData2 is recorded under
 * the same key in dataRWCommandBuffer. The list is queued at level 4 through SetCommandMulti,
 * after which the buffer is kept against the returned item.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using MEXE02CommonLib;

namespace VTCommonLib
{
    public class ProtocolManager2MultiBankSupportImpl : ProtocolManager2Impl
    {
        public ProtocolManager2MultiBankSupportImpl(IPortManager portMan, ICommandQueueManager cmdQueueMan)
            : base(portMan, cmdQueueMan)
        {
        }

        /// <summary>
        /// Returns null, with the error already set, when a bank holds an entry that is not Data2
        /// or when building a bank's commands fails. Otherwise it returns the commands of all
        /// banks, in the dictionary's enumeration order. contLen and discontLen go unchanged to
        /// ContinuityIdCheck.
        /// </summary>
        protected virtual ArrayList MakeCommandItemListForMultiBanks(Dictionary<int, Data[]> datas, int contLen, int discontLen, RequestState reqStat)
        {
            ArrayList rcil = new ArrayList();
            // One new command buffer serves all banks, so a command key that repeats across banks
            // makes Hashtable.Add throw; earlier queued batches keep their own buffers.
            dataRWCommandBuffer = new Hashtable();
            foreach (var element in datas)
            {
                // All returns true for an empty array, so a bank with no data passes and adds no
                // commands.
                if (!element.Value.All(val => (val is Data2)))
                {
                    this.SetLastError(258);
                    return null;
                }
                IEnumerable<Data2> data = element.Value.Cast<Data2>();
                Dictionary<int, Data2> dataArrays;
                // Addresses listed in the inherited excludeIdLists are dropped before grouping.
                if (excludeIdLists != null)
                {
                    // ToDictionary throws ArgumentException if two entries in one bank share a
                    // FullAddress.
                    dataArrays = data.Where(data1 => !excludeIdLists.Contains(data1.FullAddress)).ToDictionary(data2 => data2.FullAddress, data3 => data3);
                }
                else
                {
                    dataArrays = data.ToDictionary(data2 => data2.FullAddress, data3 => data3);
                }
                int[] keys = dataArrays.Keys.ToArray();
                // Sorting hands ContinuityIdCheck the addresses in ascending order.
                Array.Sort(keys);
                Hashtable idDatas = ContinuityIdCheck(keys, contLen, discontLen);
                ArrayList cil = MakeV2CommandItemListForMultiBanks(idDatas, dataArrays, reqStat);
                if (cil == null)
                {
                    return null;
                }
                rcil.AddRange(cil);
            }
            return rcil;
        }

        /// <summary>
        /// Reads from idDatas, under "NonAddress", strings of the form "start-end" and, under
        /// "FullAddress", ArrayLists of int addresses; each string or list becomes one CommandItem.
        /// Any reqStat other than ReadData or WriteData returns an empty list.
        /// </summary>
        protected virtual ArrayList MakeV2CommandItemListForMultiBanks(Hashtable idDatas, Dictionary<int, Data2> dataArrays, RequestState reqStat)
        {
            ArrayList rcil = new ArrayList();
            ArrayList nonAddressDatas = (ArrayList)idDatas["NonAddress"];
            ArrayList fullAddressDatas = (ArrayList)idDatas["FullAddress"];
            IEnumerable<string> nonAddressData;
            IEnumerable<List<int>> fullAddressData;
            try
            {
                nonAddressData = nonAddressDatas.Cast<string>();
                fullAddressData = fullAddressDatas.Cast<ArrayList>().Select(item => item.Cast<int>().ToList());
            }
            catch
            {
                SetLastError(258);
                return null;
            }
            if (reqStat == RequestState.ReadData)
            {
                // dataRWCommandKeyTable is inherited and maps each operation name to the command
                // byte given to the formatter.
                byte readCmd1CommandKey = (byte)dataRWCommandKeyTable["NonAddressRead"];
                // One counter serves both loops of this branch, so the packets get options 0, 1, 2
                // and so on in order; being a byte, it wraps to 0 after 255.
                byte cmd1Opt = 0x00;
                
                foreach (string data1 in nonAddressData)
                {
                    // "10-13" gives ids 10 to 13 and keys "Data-10" to "Data-13"; a string with no
                    // '-' gives the same start and end, and so a single id.
                    string[] idMargin = data1.Split('-');
                    NonAddressReadPacketFormatterImpl nonAddressReadPacketFormatter1 = new NonAddressReadPacketFormatterImpl(readCmd1CommandKey);
                    CommandData2 commandData = new CommandData2(nonAddressReadPacketFormatter1);
                    int startValue = Convert.ToInt32(idMargin.First());
                    int endValue = Convert.ToInt32(idMargin.Last());
                    ArrayList additemList = new ArrayList();
                    for (int id = startValue; id <= endValue; id++)
                    {
                        string emData = "Data" + "-" + id.ToString();
                        commandData.AddAddressMapKey(emData);
                        // A missing address item returns null at once; the commands built so far
                        // are dropped, but entries already added to dataRWCommandBuffer stay.
                        AddressItem emAi = GetAddressItem(emData);
                        if (emAi == null)
                        {
                            return null;
                        }
                        additemList.Add(emAi);
                    }
                    // The range start, in decimal, is the key of both the buffer entry and the
                    // CommandItem.
                    string cmdKey = startValue.ToString();
                    dataRWCommandBuffer.Add(cmdKey, commandData);
                    byte[] packet = nonAddressReadPacketFormatter1.GetSendPacket(cmd1Opt++, additemList);
                    int response1size = nonAddressReadPacketFormatter1.ResponseSize;
                    CommandItem ci = new CommandItem(cmdKey, packet, response1size);
                    rcil.Add(ci);
                }

                byte readCmd2CommandKey = (byte)dataRWCommandKeyTable["FullAddressRead"];

                foreach (List<int> fullAddressDataLists in fullAddressData)
                {
                    FullAddressReadPacketFormatterImpl fullAddressReadPacketFormatter = new FullAddressReadPacketFormatterImpl(readCmd2CommandKey);
                    CommandData2 commandData = new CommandData2(fullAddressReadPacketFormatter);
                    ArrayList additemList = new ArrayList();
                    for(int fullAddressDataIndex = 0; fullAddressDataIndex < fullAddressDataLists.Count; fullAddressDataIndex++)
                    {
                        string data1 = "Data" + "-" + fullAddressDataLists[fullAddressDataIndex].ToString();

                        commandData.AddAddressMapKey(data1);
                        AddressItem ai1 = GetAddressItem(data1);
                        if (ai1 == null)
                        {
                            return null;
                        }
                        // In reads, full-address items also get the CmdData of their Data2 before
                        // the packet is built, whereas non-address read items carry only their
                        // addresses.
                        Data2 dataItem = dataArrays[fullAddressDataLists[fullAddressDataIndex]];
                        ai1.Data = dataItem.CmdData;
                        additemList.Add(ai1);
                    }
                    // A full-address command is keyed by the first address of its group.
                    string cmdKey = fullAddressDataLists.First().ToString();
                    dataRWCommandBuffer.Add(cmdKey, commandData);
                    byte[] packet = fullAddressReadPacketFormatter.GetSendPacket(cmd1Opt++, additemList);
                    int response1size = fullAddressReadPacketFormatter.ResponseSize;
                    CommandItem ci = new CommandItem(cmdKey, packet, response1size);
                    rcil.Add(ci);
                }
            }
            else if (reqStat == RequestState.WriteData)
            {
                byte writeCmd1CommandKey = (byte)dataRWCommandKeyTable["NonAddressWrite"];
                byte cmd1Opt = 0x00;

                foreach (string data1 in nonAddressData)
                {
                    string[] idMargin = data1.Split('-');
                    NonAddressWritePacketFormatterImpl nonAddressWritePacketFormatter1 = new NonAddressWritePacketFormatterImpl(writeCmd1CommandKey);
                    CommandData2 commandData = new CommandData2(nonAddressWritePacketFormatter1);
                    int startValue = Convert.ToInt32(idMargin.First());
                    int endValue = Convert.ToInt32(idMargin.Last());
                    ArrayList additemList = new ArrayList();
                    for (int id = startValue; id <= endValue; id++)
                    {
                        string emData = "Data" + "-" + id.ToString();
                        commandData.AddAddressMapKey(emData);
                        AddressItem emAi = GetAddressItem(emData);
                        if (emAi == null)
                        {
                            return null;
                        }
                        // Each id in the range is looked up in dataArrays, which throws
                        // KeyNotFoundException for an id that has no entry.
                        Data data = dataArrays[id];
                        emAi.Data = data.CmdData;
                        additemList.Add(emAi);

                    }
                    string cmdKey = startValue.ToString();
                    dataRWCommandBuffer.Add(cmdKey, commandData);
                    byte[] packet = nonAddressWritePacketFormatter1.GetSendPacket(cmd1Opt++, additemList);
                    int response1size = nonAddressWritePacketFormatter1.ResponseSize;
                    CommandItem ci = new CommandItem(cmdKey, packet, response1size);
                    rcil.Add(ci);
                }

                byte writeCmd2CommandKey = (byte)dataRWCommandKeyTable["FullAddressWrite"];

                foreach (List<int> fullAddressDataLists in fullAddressData)
                {
                    FullAddressWritePacketFormatterImpl fullAddressWritePacketFormatter = new FullAddressWritePacketFormatterImpl(writeCmd2CommandKey);
                    CommandData2 commandData = new CommandData2(fullAddressWritePacketFormatter);
                    ArrayList additemList = new ArrayList();
                    for (int fullAddressDataIndex = 0; fullAddressDataIndex < fullAddressDataLists.Count; fullAddressDataIndex++)
                    {
                        string data1 = "Data" + "-" + fullAddressDataLists[fullAddressDataIndex].ToString();

                        commandData.AddAddressMapKey(data1);
                        AddressItem ai1 = GetAddressItem(data1);
                        if (ai1 == null)
                        {
                            return null;
                        }
                        Data2 dataItem = dataArrays[fullAddressDataLists[fullAddressDataIndex]];
                        ai1.Data = dataItem.CmdData;
                        additemList.Add(ai1);
                    }
                    string cmdKey = fullAddressDataLists.First().ToString();

                    dataRWCommandBuffer.Add(cmdKey, commandData);
                    byte[] packet = fullAddressWritePacketFormatter.GetSendPacket(cmd1Opt++, additemList);
                    int response1size = fullAddressWritePacketFormatter.ResponseSize;
                    CommandItem ci = new CommandItem(cmdKey, packet, response1size);
                    rcil.Add(ci);
                }
            }
            return rcil;
        }

        /// <summary>
        /// Clears the error and sendDataCount, builds write commands with the lengths 62 and 41,
        /// and returns null if building fails or, with local error 5121, if no command results.
        /// sendDataCount becomes the number of commands queued.
        /// </summary>
        public virtual SendDataIdItem WriteMultiBanks(Dictionary<int, Data[]> dataTable, CommandRequestResponseHandler responseHandler)
        {
            ClearLastError();

            sendDataCount = 0;

            ArrayList cil = MakeCommandItemListForMultiBanks(dataTable, 62, 41, RequestState.WriteData);
            if (cil == null)
            {
                return null;
            }
            if (cil.Count == 0)
            {
                SetLastError(5121);
                return null;
            }
            sendDataCount = cil.Count;
            dataCmdKey = dataRWCommandKey;
            int queLevel = 4;
            SendDataIdItem item = SetCommandMulti(queLevel, cil, responseHandler, null, writeDataResponseHandler);
            // Must follow the build step, because the build filled the dataRWCommandBuffer that is
            // kept here against item.
            KeepRWCommandBuffer(item);
            SetEscapeResposeHandler(queLevel, item.Id, responseHandler);
            return item;
        }

        /// <summary>
        /// This overload builds with RequestState.ReadData and 13 as discontLen, and passes
        /// saveHandler and readDataResponseHandler to SetCommandMulti.
        /// </summary>
        public virtual SendDataIdItem WriteMultiBanks(Dictionary<int, Data[]> dataTable, CommandRequestResponseHandler responseHandler, SaveRequestResponseHandler saveHandler)
        {
            ClearLastError();

            sendDataCount = 0;

            ArrayList cil = MakeCommandItemListForMultiBanks(dataTable, 62, 13, RequestState.ReadData);
            if (cil == null)
            {
                return null;
            }
            if (cil.Count == 0)
            {
                SetLastError(5121);
                return null;
            }
            sendDataCount = cil.Count;
            dataCmdKey = dataRWCommandKey;
            int queLevel = 4;
            SendDataIdItem item = SetCommandMulti(queLevel, cil, responseHandler, saveHandler, readDataResponseHandler);
            KeepRWCommandBuffer(item);
            SetEscapeResposeHandler(queLevel, item.Id, responseHandler);
            return item;
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
        private int GetLastError(int errorCode)
        {
            return errorCode + 335544320 + 3866624;
        }
    }
}
