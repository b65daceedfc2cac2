/*
 * Runs a wave upload over a V2 protocol and hands the "V1" protocol back to the
 * WaveUploadLogic2Impl base; the parser in the same file builds this object from XML. Upload
 * clears its state, sends every key given to AddWaveUploadData in one WriteMulti call, and then
 * blocks on manualEvent. OnSaveDataResponseEx decodes each successful reply into the shared
 * waveDataTable arrays, using waveCount as the running sample index. Once as many replies as keys
 * have arrived, it marks the status complete, and OnUploadResponse releases the wait either then
 * or on an error code. The parser's handlers set the upload keys and the protocol version, and
 * both must be set before Upload.
 */
using System;
using System.Collections;
using MEXE02CommonLib;
using VTCommonLib;

namespace VT1Lib
{
    public class WaveUploadLogic2V2Impl : WaveUploadLogic2Impl, IProtocolVersion, ILastError
    {
        /// <summary>
        /// Placed around a sample index, these constants name the five address items of one sample;
        /// for index 3 these are "wave[3]-io", "wave[3]-varA", "wave[3]-varB", "wave[3]-varC" and
        /// "wave[3]-varD".
        /// </summary>
        protected const string WAVEHEADER = "wave[";
        protected const string WAVEIO = "]-io";
        protected const string WAVEVAR0 = "]-varA";
        protected const string WAVEVAR1 = "]-varB";
        protected const string WAVEVAR2 = "]-varC";
        protected const string WAVEVAR3 = "]-varD";

        /// <summary>
        /// Holds the command keys that Upload sends and is null until AddWaveUploadData runs. The
        /// number of keys is the number of successful replies needed before the status counts as
        /// complete.
        /// </summary>
        protected string[] waveUploadKeys;
        /// <summary>
        /// Index of the next sample slot in the wave arrays; Upload sets it to 0, and each decoded
        /// sample advances it across all replies of the same upload.
        /// </summary>
        protected int waveCount = 0;
        /// <summary>
        /// Only the exact value "V1" selects the base behaviour; any other value, this empty
        /// default included, takes the V2 path.
        /// </summary>
        protected string protocolVersion = "";

        public WaveUploadLogic2V2Impl(int samplingCycle, int timer, IProtocolManager protMan) : base(samplingCycle, timer, protMan)
        {
            // This status counts every reply whatever its command key, and the V2 completion check
            // depends on that.
            waveUploadStatus = new WaveUploadStatusExV2();
            // The handler is bound to a virtual method, so a subclass override such as the
            // multi-bank one receives the replies.
            saveRequestResponseHandlerEx = new SaveRequestResponseHandler(OnSaveDataResponseEx);
        }
        
        public string ProtocolVersion
        {
            get { return protocolVersion; }
            set { protocolVersion = value; }
        }

        public virtual bool AddWaveUploadData(string key)
        {
            // Replaces any earlier list. For example, "a|b|c" gives three keys, so the upload
            // completes after three successful replies.
            waveUploadKeys = key.Split('|');
            return true;
        }

        public override void CreateWaveUploadCommandItemList() 
        {
            // For V2 nothing is built here, because Upload sends waveUploadKeys directly.
            if (protocolVersion == "V1")
            {
                base.CreateWaveUploadCommandItemList();
                return;
            }
                    
        }    

        public override bool Upload()
        {
            if (protocolVersion == "V1")
            {
                return base.Upload();
            }

            // State, error and status are cleared before sending, so the callbacks of this run
            // start from zero.
            processState = OPERATION;
            lastError = 0;
            waveUploadStatus.Clear();

            // The event is reset before WriteMulti; a reset placed after the send could wipe out a
            // Set from a reply that came back early.
            manualEvent.Reset();
            waveCount = 0;
            // Replies to this call come back through commandRequestResponseHandler and through
            // saveRequestResponseHandlerEx, which is bound to OnSaveDataResponseEx.
            SendDataIdItem ret = protMan.WriteMulti(waveUploadKeys, commandRequestResponseHandler, saveRequestResponseHandlerEx);
            
            // The method waits only when SetSendData accepts the result; otherwise it goes
            // straight on to cleanup and the lastError check.
            if (SetSendData(ret) == true)
            {
                processState = WAITRESPONSE;
                // Blocks until the event is set, which OnUploadResponse does on a nonzero result
                // or once the status is complete.
                manualEvent.WaitOne();
            }

            // The state returns to NORUN before cleanup, so a late OnUploadResponse call returns
            // at once.
            processState = NORUN;

            // Each send item still held is removed from the protocol manager, with null entries
            // skipped, and the list is emptied for the next upload.
            if (sendDataList.Count != 0)
            {
                IEnumerator e = sendDataList.GetEnumerator();
                while (e.MoveNext())
                {
                    ret = (SendDataIdItem)e.Current;
                    if (ret != null)
                    {
                        protMan.DeleteSendData(ret);
                    }
                }
                sendDataList.Clear();
            }

            if (lastError != 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Calls made while NORUN are ignored. An error result is stored and releases the waiting
        /// Upload, but the completion check still runs afterwards, so both may set the event.
        /// </summary>
        public override void OnUploadResponse(int result)
        {
            if (protocolVersion == "V1")
            {
                base.OnUploadResponse(result);
                return;
            }
                    
            if (processState == NORUN)
            {
                return;
            }

            if (result != 0)
            {
                lastError = result;
                manualEvent.Set();
            }

            if (waveUploadStatus.IsComplete == true)
            {
                manualEvent.Set();
            }
        }
        
        public override void OnSaveDataResponseEx(int result, string commandKey, byte[] response)
        {
            if (protocolVersion == "V1")
            {
                base.OnSaveDataResponseEx(result, commandKey, response);
                return;
            }
                   
            if (result == 0)
            {
                // The V2 path needs the ProtocolManager2Impl API; if protMan is any other type,
                // this cast throws.
                CommandData2 commandData = ((ProtocolManager2Impl)protMan).GetCommandData2(commandKey);
                PacketFormatterBaseImpl pi = commandData.PacketFormatter;
                ArrayList aiList = new ArrayList();

                // With no map keys aiList stays empty, and the sample loop below reads no
                // samples.
                ArrayList addressKeyArray = commandData.GetMapAddressKeyArray();
                if (addressKeyArray != null)
                {
                    aiList = new ArrayList();
                    
                    for (int i = 0; i < addressKeyArray.Count; ++i)
                    {
                        string addressKey = (string)addressKeyArray[i];
                        AddressItem item = ((ProtocolManager2Impl)protMan).GetAddressItem(addressKey);
                        if (item != null)
                        {
                            aiList.Add(item);
                        }
                    }

                    // With exactly one map key and a masked 16-bit formatter, up to Count - 1 more
                    // items are gathered from the addresses after the start item. Missing
                    // addresses and those rejected by CheckEnableAddress are skipped. For example,
                    // with Count 4 and start address 100, addresses 101 to 163 are tried until
                    // three items have been added.
                    if (addressKeyArray.Count == 1 && pi is Mask16bitAddressReadPacketFormatterImpl)
                    {
                        AddressItem startItem = ((ProtocolManager2Impl)protMan).GetAddressItem((string)addressKeyArray[0]);
                        int addr = startItem.FullAddress;
                        Mask16bitAddressReadPacketFormatterImpl pi16 = (Mask16bitAddressReadPacketFormatterImpl)pi;

                        int added = 0;
                        // The Count registers of the reply lie within Count * 16 addresses of the
                        // start, so the walk ends there when too few addresses follow.
                        while (added < pi16.Count - 1 && addr < startItem.FullAddress + pi16.Count * 16 - 1)
                        {
                            AddressItem item = ((ProtocolManager2Impl)protMan).GetAddressItem(++addr);
                            if (item == null || pi16.CheckEnableAddress(startItem, item) == false)
                            {
                                continue;
                            }
                            aiList.Add(item);
                            ++added;
                        }
                    }
                        
                }

                // ExtractData writes the reply into the items of aiList. The loop below does not
                // read aiList itself; it fetches the sample items by name, such as "wave[0]-io".
                pi.ExtractData(response, aiList);

                int[] IOA = (int[])waveDataTable[WaveUploadLogic.IOA];
                int[] IOB = (int[])waveDataTable[WaveUploadLogic.IOB];
                int[] IOC = (int[])waveDataTable[WaveUploadLogic2Impl.IOC];
                int[] IOD = (int[])waveDataTable[WaveUploadLogic2Impl.IOD];
                int[] IOE = (int[])waveDataTable[WaveUploadLogic2Impl.IOE];
                int[] IOF = (int[])waveDataTable[WaveUploadLogic2Impl.IOF];
                int[] IOG = (int[])waveDataTable[WaveUploadLogic2Impl.IOG];
                int[] IOH = (int[])waveDataTable[WaveUploadLogic2Impl.IOH];
                int[] VariableA = (int[])waveDataTable[WaveUploadLogic.VARIABLEA];
                int[] VariableB = (int[])waveDataTable[WaveUploadLogic.VARIABLEB];
                int[] VariableC = (int[])waveDataTable[WaveUploadLogic2Impl.VARIABLEC];
                int[] VariableD = (int[])waveDataTable[WaveUploadLogic2Impl.VARIABLED];

                AddressItem item1 = null;
                byte data = 0;

                // One sample is read per started group of five items: 10 items give two samples,
                // and 12 give three. If waveCount passes the end of the arrays, the indexing
                // throws.
                for (int i = 0; i < aiList.Count; i += 5)
                {
                    string str = waveCount.ToString();
                    item1 = ((ProtocolManager2Impl)protMan).GetAddressItem(WAVEHEADER + str + WAVEIO);
                    // Bits 0 to 7 of the io byte go to IOA through IOH, lowest bit first; for
                    // example, 0x05 sets IOA and IOC to 1 and the other six to 0.
                    data = item1.Data0;
                    IOA[waveCount] = data & 0x1;
                    data >>= 1;
                    IOB[waveCount] = data & 0x1;
                    data >>= 1;
                    IOC[waveCount] = data & 0x1;
                    data >>= 1;
                    IOD[waveCount] = data & 0x1;
                    data >>= 1;
                    IOE[waveCount] = data & 0x1;
                    data >>= 1;
                    IOF[waveCount] = data & 0x1;
                    data >>= 1;
                    IOG[waveCount] = data & 0x1;
                    data >>= 1;
                    IOH[waveCount] = data & 0x1;
                    data >>= 1;

                    item1 = ((ProtocolManager2Impl)protMan).GetAddressItem(WAVEHEADER + str + WAVEVAR0);
                    VariableA[waveCount] = item1.Data;

                    item1 = ((ProtocolManager2Impl)protMan).GetAddressItem(WAVEHEADER + str + WAVEVAR1);
                    VariableB[waveCount] = item1.Data;

                    item1 = ((ProtocolManager2Impl)protMan).GetAddressItem(WAVEHEADER + str + WAVEVAR2);
                    VariableC[waveCount] = item1.Data;

                    item1 = ((ProtocolManager2Impl)protMan).GetAddressItem(WAVEHEADER + str + WAVEVAR3);
                    VariableD[waveCount] = item1.Data;

                    ++waveCount;
                }


                // Completion counts successful replies against the number of keys, not samples; a
                // reply with a nonzero result skips this whole block and is not counted.
                waveUploadStatus.IncrementCount(commandKey);
                if (waveUploadStatus.GetCount(commandKey) >= waveUploadKeys.Length)
                {
                    waveUploadStatus.SetFlag(commandKey);
                }
            }
        }
        private int GetLastError(int errorCode)
        {
            return errorCode + VT1LibOffset.VT1_ERROR_OFFSET + 35258368;
        }
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
        /// <summary>
        /// Keeps one counter and one flag for the whole upload; every method ignores its key
        /// argument, and Clear resets both.
        /// </summary>
        protected class WaveUploadStatusExV2 : WaveUploadLogic.WaveUploadStatus
        {
            protected bool wave = false;
            protected int waveCount = 0;

            public WaveUploadStatusExV2()
            {
            }

            public override void SetFlag(string io)
            {
                wave = true;
            }

            public override void IncrementCount(string io)
            {
                ++waveCount;
            }

            public override int GetCount(string io)
            {
                return waveCount;
            }

            public override void Clear()
            {
                wave = false;
                waveCount = 0;
            }

            public override bool IsComplete
            {
                get { return wave; }
            }
        }
    }

    /// <summary>
    /// Builds a WaveUploadLogic2V2Impl from a wave upload element and its child elements.
    /// </summary>
    public class WaveUploadLogic2V2ParserImpl : VT1ParserImpl
    {
        public WaveUploadLogic2V2ParserImpl()
        {
            // Maps each child element name to its handler. All handlers cast synthesisObject, so
            // they depend on Parse having created it first.
            parseElementTable.Add("logicdata", new ParseElement(ParseLogicData));
            parseElementTable.Add("waveuploaddata", new ParseElement(ParseWaveUploadData));
            parseElementTable.Add("versioncontrol", new ParseElement(ParseVersionControl));
        }

        /// <summary>
        /// Requires the keyname, samplecycle and waittimer attributes, although keyname is only
        /// checked for presence. A non-numeric value, a failed cast or an exception inside
        /// base.Parse is reported as a convert error.
        /// </summary>
        public override bool Parse(System.Xml.XmlElement element)
        {
            try
            {
                string keyname = element.GetAttribute("keyname");
                string samplingcycle = element.GetAttribute("samplecycle");
                string waittimer = element.GetAttribute("waittimer");
                if (keyname.Equals("") || samplingcycle.Equals("") || waittimer.Equals(""))
                {
                    SetLastError((int)VT1ParserImplOffset.NODATA_ERROR_OFFSET);
                    return false;
                }

                // lastError is cleared only after the attribute check, so a missing attribute
                // leaves the no-data code in place.
                lastError = 0;
                int sc = Convert.ToInt32(samplingcycle);
                int time = Convert.ToInt32(waittimer);
                IProtocolManager protMan = (IProtocolManager)gm.GetProperty("ProtocolManager");                
                // Every call creates a new object and replaces the previous one.
                synthesisObject = new WaveUploadLogic2V2Impl(sc, time, protMan);
                util = new VT1ParserUtil(gm);
                return base.Parse(element);

            }
            catch
            {
                SetLastError((int)VT1ParserImplOffset.CONVERT_ERROR_OFFSET);
                return false;
            }
        }

        /// <summary>
        /// Returns null until Parse has created the object.
        /// </summary>
        public override object GetParseSynsesisObject()
        {
            return synthesisObject;
        }

        protected virtual bool ParseLogicData(System.Xml.XmlElement element)
        {
            try
            {
                string key = element.GetAttribute("key");
                string data = element.GetAttribute("data");
                if (key.Equals("") || data.Equals(""))
                {
                    SetLastError((int)VT1ParserImplOffset.NODATA_ERROR_OFFSET);
                    return false;
                }

                // data must parse as an Int32, such as "32"; text such as "x" throws and ends as a
                // convert error.
                int caseNo = Convert.ToInt32(data);
                ((WaveUploadLogic2V2Impl)synthesisObject).AddCycleCount(key, caseNo);
                return true;
            }
            catch
            {
                SetLastError((int)VT1ParserImplOffset.CONVERT_ERROR_OFFSET);
                return false;
            }
        }

        protected virtual bool ParseWaveUploadData(System.Xml.XmlElement element)
        {
            try
            {
                // Holds the pipe-separated command keys, such as "k1|k2"; an absent attribute also
                // reads as empty and is rejected.
                string keys = element.GetAttribute("keys");
                if (keys.Equals(""))
                {
                    SetLastError((int)VT1ParserImplOffset.NODATA_ERROR_OFFSET);
                    return false;
                }

                ((WaveUploadLogic2V2Impl)synthesisObject).AddWaveUploadData(keys);
                return true;
            }
            catch
            {
                SetLastError((int)VT1ParserImplOffset.CONVERT_ERROR_OFFSET);
                return false;
            }
        }
        
        protected virtual bool ParseVersionControl(System.Xml.XmlElement element)
        {
            try
            {
                string name = element.GetAttribute("name");
                if (name.Equals(""))
                {
                    SetLastError((int)VT1ParserImplOffset.NODATA_ERROR_OFFSET);
                    return false;
                }

                // name selects a VersionControl that is stored as a property of gm, and the new
                // object registers itself with it.
                VersionControl verCtrl = (VersionControl)gm.GetProperty(name);                
                bool ret = verCtrl.AddProtocolVersionControl((IProtocolVersion)synthesisObject);
                // On failure the object's own LastError is taken over, yet the version is still
                // copied and ret is returned.
                if (ret == false)
                {
                    lastError = ((ILastError)(IProtocolVersion)synthesisObject).LastError;
                }

                ((IProtocolVersion)synthesisObject).ProtocolVersion = verCtrl.ProtocolVersion;

                return ret;            
            }
            catch
            {
                // Any exception here, such as a failed cast of the property, is reported as a
                // no-data error rather than a convert error.
                SetLastError((int)VT1ParserImplOffset.NODATA_ERROR_OFFSET);
                return false;
            }
        }
        
        /// <summary>
        /// Adds the given code to the library offset and to this class's constant; for example,
        /// NODATA_ERROR_OFFSET + VT1_ERROR_OFFSET + 35323904.
        /// </summary>
        private int GetLastError(int errorCode)
        {
            return errorCode + VT1LibOffset.VT1_ERROR_OFFSET + 35323904;
        }
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
