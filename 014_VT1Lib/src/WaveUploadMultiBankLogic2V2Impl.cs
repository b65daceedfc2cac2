/*
 * Decodes wave upload replies for one named axis, on top of WaveUploadLogic2V2Impl, whose Upload,
 * completion tracking and V1 delegation it keeps. The decoding matches the parent's except that
 * every sample item name is prefixed with axisName, and the masked address walk accepts any
 * existing address. SetAxisName, which the parser's "axisname" handler calls, must run before
 * replies arrive for the prefix to take effect. The parser here mirrors the parent's parser,
 * creating this subclass and adding that one handler.
 */
using System;
using System.Collections;
using MEXE02CommonLib;
using VTCommonLib;

namespace VT1Lib
{
    public class WaveUploadMultiBankLogic2V2Impl : WaveUploadLogic2V2Impl
    {
        /// <summary>
        /// Prefix for sample item names; with this empty default the names equal the parent's, such
        /// as "wave[0]-io".
        /// </summary>
        protected string axisName = "";

        public WaveUploadMultiBankLogic2V2Impl(int samplingCycle, int timer, IProtocolManager protMan) : base(samplingCycle, timer, protMan)
        {
        }

        /// <summary>
        /// For V1 the parent's handler is called, and it passes V1 on to its own base.
        /// </summary>
        public override void OnSaveDataResponseEx(int result, string commandKey, byte[] response)
        {
            if (protocolVersion == "V1")
            {
                base.OnSaveDataResponseEx(result, commandKey, response);
                return;
            }
                   
            if (result == 0)
            {
                // protMan must be a ProtocolManager2Impl, or this cast throws.
                CommandData2 commandData = ((ProtocolManager2Impl)protMan).GetCommandData2(commandKey);
                PacketFormatterBaseImpl pi = commandData.PacketFormatter;
                ArrayList aiList = new ArrayList();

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

                    // With Count 4 and start address 100, addresses 101 to 163 are tried until
                    // three items have been added.
                    if (addressKeyArray.Count == 1 && pi is Mask16bitAddressReadPacketFormatterImpl)
                    {
                        AddressItem startItem = ((ProtocolManager2Impl)protMan).GetAddressItem((string)addressKeyArray[0]);
                        int addr = startItem.FullAddress;
                        Mask16bitAddressReadPacketFormatterImpl pi16 = (Mask16bitAddressReadPacketFormatterImpl)pi;

                        int added = 0;
                        // Unlike the single-axis version, items are not filtered by
                        // CheckEnableAddress; any existing address counts. The walk ends Count * 16
                        // addresses past the start, beyond the Count registers of the reply.
                        while (added < pi16.Count - 1 && addr < startItem.FullAddress + pi16.Count * 16 - 1)
                        {
                            AddressItem item = ((ProtocolManager2Impl)protMan).GetAddressItem(++addr);
                            if (item == null)
                            {
                                continue;
                            }
                            aiList.Add(item);
                            ++added;
                        }
                    }
                        
                }

                // ExtractData fills the items, and the loop below reads them back by prefixed
                // name, not through aiList.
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

                // One sample is read per started group of five items, and waveCount keeps counting
                // across all replies of one upload.
                for (int i = 0; i < aiList.Count; i += 5)
                {
                    string str = waveCount.ToString();
                    // With axisName "X", the io item of sample 5 is looked up as "Xwave[5]-io".
                    item1 = ((ProtocolManager2Impl)protMan).GetAddressItem(axisName + WAVEHEADER + str + WAVEIO);
                    // Bits 0 to 7 go to IOA through IOH, lowest bit first; for example, 0x81 sets
                    // only IOA and IOH.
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

                    item1 = ((ProtocolManager2Impl)protMan).GetAddressItem(axisName + WAVEHEADER + str + WAVEVAR0);
                    VariableA[waveCount] = item1.Data;

                    item1 = ((ProtocolManager2Impl)protMan).GetAddressItem(axisName + WAVEHEADER + str + WAVEVAR1);
                    VariableB[waveCount] = item1.Data;

                    item1 = ((ProtocolManager2Impl)protMan).GetAddressItem(axisName + WAVEHEADER + str + WAVEVAR2);
                    VariableC[waveCount] = item1.Data;

                    item1 = ((ProtocolManager2Impl)protMan).GetAddressItem(axisName + WAVEHEADER + str + WAVEVAR3);
                    VariableD[waveCount] = item1.Data;

                    ++waveCount;
                }


                // A reply counts toward completion only when its result is 0, and completion comes
                // when the count reaches the number of keys.
                waveUploadStatus.IncrementCount(commandKey);
                if (waveUploadStatus.GetCount(commandKey) >= waveUploadKeys.Length)
                {
                    waveUploadStatus.SetFlag(commandKey);
                }
            }
        }

        /// <summary>
        /// Names are built at decode time, so the prefix applies to replies decoded after this
        /// call.
        /// </summary>
        public virtual void SetAxisName(string name)
        {
            axisName = name;
        }
        
        private int GetLastError(int errorCode)
        {
            return errorCode + VT1LibOffset.VT1_ERROR_OFFSET + 64815104;
        }
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }

    /// <summary>
    /// Builds a WaveUploadMultiBankLogic2V2Impl from XML, with an extra axisname element beside the
    /// handlers of the single-axis parser.
    /// </summary>
    public class WaveUploadMultiBankLogic2V2ParserImpl : VT1ParserImpl
    {
        public WaveUploadMultiBankLogic2V2ParserImpl()
        {
            parseElementTable.Add("logicdata", new ParseElement(ParseLogicData));
            parseElementTable.Add("waveuploaddata", new ParseElement(ParseWaveUploadData));
            parseElementTable.Add("versioncontrol", new ParseElement(ParseVersionControl));
            // Handlers cast synthesisObject and therefore rely on Parse having created it
            // beforehand.
            parseElementTable.Add("axisname", new ParseElement(ParseAxisName));
        }

        public override bool Parse(System.Xml.XmlElement element)
        {
            try
            {
                string keyname = element.GetAttribute("keyname");
                string samplingcycle = element.GetAttribute("samplecycle");
                string waittimer = element.GetAttribute("waittimer");
                // keyname, samplecycle and waittimer must all be non-empty; keyname is only
                // checked, not used further here.
                if (keyname.Equals("") || samplingcycle.Equals("") || waittimer.Equals(""))
                {
                    SetLastError((int)VT1ParserImplOffset.NODATA_ERROR_OFFSET);
                    return false;
                }

                lastError = 0;
                int sc = Convert.ToInt32(samplingcycle);
                int time = Convert.ToInt32(waittimer);
                IProtocolManager protMan = (IProtocolManager)gm.GetProperty("ProtocolManager");                
                // Each call creates a new object, replacing the earlier one.
                synthesisObject = new WaveUploadMultiBankLogic2V2Impl(sc, time, protMan);
                util = new VT1ParserUtil(gm);
                return base.Parse(element);

            }
            catch
            {
                // Conversion failures, failed casts and exceptions from base.Parse all end here as
                // a convert error.
                SetLastError((int)VT1ParserImplOffset.CONVERT_ERROR_OFFSET);
                return false;
            }
        }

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

                // The cast to the parent type works because this subclass derives from it.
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
                string keys = element.GetAttribute("keys");
                // An absent keys attribute reads as empty and is rejected.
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

                // Looks up the VersionControl stored under name in gm and registers this object
                // with it.
                VersionControl verCtrl = (VersionControl)gm.GetProperty(name);                
                bool ret = verCtrl.AddProtocolVersionControl((IProtocolVersion)synthesisObject);
                if (ret == false)
                {
                    // The object's own LastError is taken over, but the version is still copied
                    // and false is returned.
                    lastError = ((ILastError)(IProtocolVersion)synthesisObject).LastError;
                }

                ((IProtocolVersion)synthesisObject).ProtocolVersion = verCtrl.ProtocolVersion;

                return ret;            
            }
            catch
            {
                // Any exception here is reported as a no-data error, not a convert error.
                SetLastError((int)VT1ParserImplOffset.NODATA_ERROR_OFFSET);
                return false;
            }
        }
        
        /// <summary>
        /// Accepts any non-empty name, which then becomes the prefix of every sample item name.
        /// </summary>
        protected virtual bool ParseAxisName(System.Xml.XmlElement element)
        {
            try
            {
                string name = element.GetAttribute("name");
                if (name.Equals(""))
                {
                    SetLastError((int)VT1ParserImplOffset.NODATA_ERROR_OFFSET);
                    return false;
                }

                ((WaveUploadMultiBankLogic2V2Impl)synthesisObject).SetAxisName(name);
            }
            catch
            {
                SetLastError((int)VT1ParserImplOffset.CONVERT_ERROR_OFFSET);
                return false;
            }

            return true;
        }

        private int GetLastError(int errorCode)
        {
            // Adds the given code to the library offset and to this parser's constant.
            return errorCode + VT1LibOffset.VT1_ERROR_OFFSET + 64880640;
        }
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
