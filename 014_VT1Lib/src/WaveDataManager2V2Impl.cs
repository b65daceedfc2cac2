/*
 * Extends the wave data manager so the same channel, sample-count and trigger calls can target
 * either protocol: when ProtocolVersion is "V1" each overridden call goes to the command-based
 * base class, otherwise values are written into address items of a ProtocolManager2Impl.
 * protocolVersion starts empty, so until it is set the address path is used, and protMan must then
 * be a ProtocolManager2Impl or the casts throw. The version is set from outside through
 * IProtocolVersion, and SetChSignal still stores each channel's item in chTable for SetTriggerData
 * to read.
 */
using System;
using System.Collections;

using MEXE02CommonLib;
using VT1Lib;
using VTCommonLib;

namespace VT1Lib
{
  public class WaveDataManager2V2Impl : WaveDataManager2Impl, IProtocolVersion, ILastError
  {
    // プロトコルフォーマットKey
    protected const string WAVESOURCEIO0 = "waveIo[0]";
    protected const string WAVESOURCEIO1 = "waveIo[1]";
    protected const string WAVESOURCEIO2 = "waveIo[2]";
    protected const string WAVESOURCEIO3 = "waveIo[3]";
    protected const string WAVESOURCEIO4 = "waveIo[4]";
    protected const string WAVESOURCEIO5 = "waveIo[5]";
    protected const string WAVESOURCEIO6 = "waveIo[6]";
    protected const string WAVESOURCEIO7 = "waveIo[7]";
    protected const string WAVESOURCEWAVE0 = "waveVar[0]";
    protected const string WAVESOURCEWAVE1 = "waveVar[1]";
    protected const string WAVESOURCEWAVE2 = "waveVar[2]";
    protected const string WAVESOURCEWAVE3 = "waveVar[3]";
    protected const string WAVESOURCEN = "waveSampleTm";
    protected const string WAVESOURCETRG = "waveTrgLvl";
    protected const string WAVESOURCESTART = "waveTrgStart";
    protected const string WAVETRIGGERTIME = "WaveTriggerTime";

    /// <summary>
    /// Compared exactly with "V1"; any other value, including this empty default, selects the
    /// address-item path.
    /// </summary>
    protected string protocolVersion = "";

    public WaveDataManager2V2Impl(IDocument doc)
      : base(doc)
    {
    }
    #region IProtocolVersionインターフェース
    public string ProtocolVersion
    {
      get
      {
        return protocolVersion;
      }
      set
      {
        protocolVersion = value;
      }
    }
    #endregion
    #region IWaveDataManager2のメソッド
    /// <summary>
    /// Outside V1, CH1–CH4 write the Param item Id into waveVar[0]–[3] and CH5–CH12 write the
    /// IoParam item's IntId into waveIo[0]–[7]; the table each channel uses is the same as in the
    /// base version.
    /// </summary>
    public override void SetChSignal(string[] chNames, int[] signalIds)
    {
      if (protocolVersion == "V1")
      {
        base.SetChSignal(chNames, signalIds);
        return;
      }

      int set_id, set_intId;
      WaveSignalItem item = null;
      for (int i = 0; i < chNames.Length; i++)
      {
        if (chNames[i] == "CH1")
        {
          // CH1：Param
          AddressItem adrItem = ((ProtocolManager2Impl)protMan).GetAddressItem(WAVESOURCEWAVE0);
          item = (WaveSignalItem)((Hashtable)signalTypeTable["Param"])[signalIds[i]];
          set_id = item.Id;
          // Only the low 8 bits of the Id are kept before widening back to int, so Id 260 is
          // stored as 4.
          adrItem.Data = (int)(byte)set_id;
        }
        else if (chNames[i] == "CH2")
        {
          // CH2：Param
          AddressItem adrItem = ((ProtocolManager2Impl)protMan).GetAddressItem(WAVESOURCEWAVE1);
          item = (WaveSignalItem)((Hashtable)signalTypeTable["Param"])[signalIds[i]];
          set_id = item.Id;
          adrItem.Data = (int)(byte)set_id;
        }
        else if (chNames[i] == "CH3")
        {
          // CH3：Param
          AddressItem adrItem = ((ProtocolManager2Impl)protMan).GetAddressItem(WAVESOURCEWAVE2);
          item = (WaveSignalItem)((Hashtable)signalTypeTable["Param"])[signalIds[i]];
          set_id = item.Id;
          adrItem.Data = (int)(byte)set_id;
        }
        else if (chNames[i] == "CH4")
        {
          // CH4：Param
          AddressItem adrItem = ((ProtocolManager2Impl)protMan).GetAddressItem(WAVESOURCEWAVE3);
          item = (WaveSignalItem)((Hashtable)signalTypeTable["Param"])[signalIds[i]];
          set_id = item.Id;
          adrItem.Data = (int)(byte)set_id;
        }
        else if (chNames[i] == "CH5")
        {
          // CH5：IoParam
          AddressItem adrItem = ((ProtocolManager2Impl)protMan).GetAddressItem(WAVESOURCEIO0);
          item = (WaveSignalItem)((Hashtable)signalTypeTable["IoParam"])[signalIds[i]];
          // IoParam channels store the full integer IntId rather than a byte, and the cast
          // requires the table entry to be a WaveSignalItemV2; any other type throws
          // InvalidCastException.
          set_intId = ((WaveSignalItemV2)item).IntId;
          adrItem.Data = set_intId;
        }
        else if (chNames[i] == "CH6")
        {
          // CH6：IoParam
          AddressItem adrItem = ((ProtocolManager2Impl)protMan).GetAddressItem(WAVESOURCEIO1);
          item = (WaveSignalItem)((Hashtable)signalTypeTable["IoParam"])[signalIds[i]];
          set_intId = ((WaveSignalItemV2)item).IntId;
          adrItem.Data = set_intId;
        }
        else if (chNames[i] == "CH7")
        {
          // CH7：IoParam
          AddressItem adrItem = ((ProtocolManager2Impl)protMan).GetAddressItem(WAVESOURCEIO2);
          item = (WaveSignalItem)((Hashtable)signalTypeTable["IoParam"])[signalIds[i]];
          set_intId = ((WaveSignalItemV2)item).IntId;
          adrItem.Data = set_intId;
        }
        else if (chNames[i] == "CH8")
        {
          // CH8：IoParam
          AddressItem adrItem = ((ProtocolManager2Impl)protMan).GetAddressItem(WAVESOURCEIO3);
          item = (WaveSignalItem)((Hashtable)signalTypeTable["IoParam"])[signalIds[i]];
          set_intId = ((WaveSignalItemV2)item).IntId;
          adrItem.Data = set_intId;
        }
        else if (chNames[i] == "CH9")
        {
          // CH9：IoParam
          AddressItem adrItem = ((ProtocolManager2Impl)protMan).GetAddressItem(WAVESOURCEIO4);
          item = (WaveSignalItem)((Hashtable)signalTypeTable["IoParam"])[signalIds[i]];
          set_intId = ((WaveSignalItemV2)item).IntId;
          adrItem.Data = set_intId;
        }
        else if (chNames[i] == "CH10")
        {
          // CH10：IoParam
          AddressItem adrItem = ((ProtocolManager2Impl)protMan).GetAddressItem(WAVESOURCEIO5);
          item = (WaveSignalItem)((Hashtable)signalTypeTable["IoParam"])[signalIds[i]];
          set_intId = ((WaveSignalItemV2)item).IntId;
          adrItem.Data = set_intId;
        }
        else if (chNames[i] == "CH11")
        {
          // CH11：IoParam
          AddressItem adrItem = ((ProtocolManager2Impl)protMan).GetAddressItem(WAVESOURCEIO6);
          item = (WaveSignalItem)((Hashtable)signalTypeTable["IoParam"])[signalIds[i]];
          set_intId = ((WaveSignalItemV2)item).IntId;
          adrItem.Data = set_intId;
        }
        else if (chNames[i] == "CH12")
        {
          // CH12：IoParam
          AddressItem adrItem = ((ProtocolManager2Impl)protMan).GetAddressItem(WAVESOURCEIO7);
          item = (WaveSignalItem)((Hashtable)signalTypeTable["IoParam"])[signalIds[i]];
          set_intId = ((WaveSignalItemV2)item).IntId;
          adrItem.Data = set_intId;
        }

        // 信号種別保持
        ((WaveChItem)chTable[chNames[i]]).Item = item;
      }
    }
    /// <summary>
    /// With V1 it uses the base command; otherwise it writes the sample-time address.
    /// </summary>
    public override void SetN(int n)
    {
      if (protocolVersion == "V1")
      {
        base.SetN(n);
        return;
      }

      AddressItem adrItem = ((ProtocolManager2Impl)protMan).GetAddressItem(WAVESOURCEN);
      if (adrItem != null)
      {
        // Here n is stored whole, whereas the V1 path truncates it to a byte.
        adrItem.Data = n;
      }
    }

    public override void SetTriggerData(int modeNo, string trgChName, int edgeNo, short pos, int level)
    {
      // With V1 the base command is used; otherwise the trigger is written to the address items.
      if (protocolVersion == "V1")
      {
        base.SetTriggerData(modeNo, trgChName, edgeNo, pos, level);
        return;
      }

      int trgCh = (int)chName2KeyTbl[trgChName];


      // 単発＆繰り返しのデータ補正
      singleMode = false;
      // Edges are stored one higher, and mode 0 forces 0 regardless of edge.
      int edgeData = edgeNo + 1;
      if (modeNo == 0)
      {
        edgeData = modeNo;
      }
      // Modes 2 and 4 set the top bit of the edge byte: mode 2 with edgeNo 0 gives 1 | 0x80 =
      // 0x81. Unlike V1, mode 2 does not set singleMode here.
      if (modeNo == 2 || modeNo == 4)
      {
        // 単発
        edgeData |= 0x80;
      }
      // Modes 3 and 4 set singleMode, so mode 4 both sets it and adds 0x80; mode 4 with edgeNo 1
      // gives edge byte 0x82.
      if (modeNo == 3 || modeNo == 4)
      {
        singleMode = true;
      }

      // 正規化
      WaveChItem chItem = (WaveChItem)chTable[trgChName];
      if (chItem.Item is WaveVariableSignalItem)
      {
        WaveVariableSignalItem item = (WaveVariableSignalItem)chItem.Item;

        if (level != 0)
        {
          // Computed as level × Range / Units with a 64-bit product; level 50, Range 1000, Units
          // 100 gives 500. Channels without a variable signal item send 0.
          level = (int)((long)level * (long)item.Range / item.Units);
        }
      }
      else
      {
        level = 0;
      }

      // Each address item is written only if it exists, so a missing waveTrgLvl or waveTrgStart
      // leaves that part unchanged without error.
      AddressItem adrItem = ((ProtocolManager2Impl)protMan).GetAddressItem(WAVESOURCETRG);
      if (adrItem != null)
      {
        adrItem.Data = level;
      }

      adrItem = ((ProtocolManager2Impl)protMan).GetAddressItem(WAVESOURCESTART);
      if (adrItem != null)
      {
        // The channel number comes from chName2KeyTbl, so CH5 is written as 16.
        adrItem.Data0 = (byte)trgCh; // CH
        adrItem.Data1 = (byte)edgeData; // TRG                    
        adrItem.Data23 = unchecked((short)pos); // PRE     
      }
    }
    /// <summary>
    /// Outside V1 the trigger time is the Data of the first address mapped by the WaveTriggerTime
    /// command; 0 is returned when either the command or that address item is not found.
    /// </summary>
    public override int GetTriggerTime()
    {
      if (protocolVersion == "V1")
      {
        return base.GetTriggerTime();
      }

      CommandData2 rt = ((ProtocolManager2Impl)protMan).GetCommandData2(WAVETRIGGERTIME);
      if (rt == null)
      {
        return 0;
      }

      ArrayList ar = rt.GetMapAddressKeyArray();

      AddressItem adrItem = ((ProtocolManager2Impl)protMan).GetAddressItem((string)ar[0]);
      if (adrItem == null)
      {
        return 0;
      }
      return adrItem.Data;
    }
    #endregion

    #region ILastError
    /// <summary>
    /// Offsets the local code by the library and wave-data-2 bases so the number identifies this
    /// module.
    /// </summary>
    private int GetLastError(int errorCode)
    {
      return errorCode + (int)LAST_ERROR.VT1LIB + (int)LAST_ERROR.WAVEDATA2;
    }

    private void SetLastError(int errorCode)
    {
      lastError = GetLastError(errorCode);
    }
    #endregion
  }
}
