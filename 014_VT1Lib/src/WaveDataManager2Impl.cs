/*
 * Turns channel, sample-count and trigger settings into data bytes of named protocol commands held
 * by the inherited protocol manager, and reads a trigger time back from a command's response. The
 * constructor rebuilds the channel-name table so CH1–CH4 map to 0–3 and CH5–CH12 map to 16–23, and
 * SetTriggerData sends that number as the trigger channel. SetChSignal stores each channel's
 * chosen signal item in chTable, and SetTriggerData later reads that item to scale the trigger
 * level, so channel signals should be set before the trigger.
 */
using System;
using System.Collections;

using MEXE02CommonLib;
using VT1Lib;
using VTCommonLib;

namespace VT1Lib
{
  public class WaveDataManager2Impl : ExWaveDataManagerImpl, IWaveDataManager2
  {
    // プロトコルフォーマットKey
    protected const string WAVESOURCE1ST = "WaveSource1st";
    protected const string WAVESOURCE2ND = "WaveSource2nd";
    protected const string WAVESOURCE3RD = "WaveSource3rd";
    protected const string WAVESOURCE4TH = "WaveSource4th";
    protected const string WAVETRIGGERPRE = "WaveTriggerPre";
    protected const string WAVETRIGGERGO = "WaveTriggerGo";
    protected const string WAVECONTCONTINUE = "WaveContContinue";
    private int triggerTime;

    public WaveDataManager2Impl(IDocument doc)
      : base(doc)
    {
      // Chキー変換テーブル再設定
      chName2KeyTbl.Clear();
      chName2KeyTbl.Add("CH1", 0);
      chName2KeyTbl.Add("CH2", 1);
      chName2KeyTbl.Add("CH3", 2);
      chName2KeyTbl.Add("CH4", 3);
      chName2KeyTbl.Add("CH5", 16);
      chName2KeyTbl.Add("CH6", 17);
      chName2KeyTbl.Add("CH7", 18);
      chName2KeyTbl.Add("CH8", 19);
      chName2KeyTbl.Add("CH9", 20);
      chName2KeyTbl.Add("CH10", 21);
      chName2KeyTbl.Add("CH11", 22);
      chName2KeyTbl.Add("CH12", 23);
    }

    #region IWaveDataManager2のメソッド
    /// <summary>
    /// Each channel name picks both a signal table and a byte slot: CH1–CH4 look up Param and fill
    /// CmdData0–3 of WaveSource2nd, CH5–CH8 look up IoParam and fill WaveSource3rd, and CH9–CH12
    /// look up IoParam and fill WaveSource4th. chNames and signalIds are paired by index, so
    /// signalIds must be at least as long as chNames.
    /// </summary>
    public override void SetChSignal(string[] chNames, int[] signalIds)
    {
      ICommandData reg2nd = (ICommandData)protMan.GetCommandData(WAVESOURCE2ND);
      ICommandData reg3rd = (ICommandData)protMan.GetCommandData(WAVESOURCE3RD);
      ICommandData reg4th = (ICommandData)protMan.GetCommandData(WAVESOURCE4TH);

      int i, set_id;
      WaveSignalItem item = null;
      for (i = 0; i < chNames.Length; i++)
      {
        if (chNames[i] == "CH1")
        {
          // CH1：Param
          item = (WaveSignalItem)((Hashtable)signalTypeTable["Param"])[signalIds[i]];
          set_id = item.Id;
          // Only the low 8 bits of the item Id reach the command, so an Id of 260 would be sent as
          // 4.
          reg2nd.CmdData0 = (byte)set_id;
        }
        else if (chNames[i] == "CH2")
        {
          // CH2：Param
          item = (WaveSignalItem)((Hashtable)signalTypeTable["Param"])[signalIds[i]];
          set_id = item.Id;
          reg2nd.CmdData1 = (byte)set_id;
        }
        else if (chNames[i] == "CH3")
        {
          // CH3：Param
          item = (WaveSignalItem)((Hashtable)signalTypeTable["Param"])[signalIds[i]];
          set_id = item.Id;
          reg2nd.CmdData2 = (byte)set_id;
        }
        else if (chNames[i] == "CH4")
        {
          // CH4：Param
          item = (WaveSignalItem)((Hashtable)signalTypeTable["Param"])[signalIds[i]];
          set_id = item.Id;
          reg2nd.CmdData3 = (byte)set_id;
        }
        else if (chNames[i] == "CH5")
        {
          // CH5：IoParam
          item = (WaveSignalItem)((Hashtable)signalTypeTable["IoParam"])[signalIds[i]];
          set_id = item.Id;
          reg3rd.CmdData0 = (byte)set_id;
        }
        else if (chNames[i] == "CH6")
        {
          // CH6：IoParam
          item = (WaveSignalItem)((Hashtable)signalTypeTable["IoParam"])[signalIds[i]];
          set_id = item.Id;
          reg3rd.CmdData1 = (byte)set_id;
        }
        else if (chNames[i] == "CH7")
        {
          // CH7：IoParam
          item = (WaveSignalItem)((Hashtable)signalTypeTable["IoParam"])[signalIds[i]];
          set_id = item.Id;
          reg3rd.CmdData2 = (byte)set_id;
        }
        else if (chNames[i] == "CH8")
        {
          // CH8：IoParam
          item = (WaveSignalItem)((Hashtable)signalTypeTable["IoParam"])[signalIds[i]];
          set_id = item.Id;
          reg3rd.CmdData3 = (byte)set_id;
        }
        else if (chNames[i] == "CH9")
        {
          // CH9：IoParam
          item = (WaveSignalItem)((Hashtable)signalTypeTable["IoParam"])[signalIds[i]];
          set_id = item.Id;
          reg4th.CmdData0 = (byte)set_id;
        }
        else if (chNames[i] == "CH10")
        {
          // CH10：IoParam
          item = (WaveSignalItem)((Hashtable)signalTypeTable["IoParam"])[signalIds[i]];
          set_id = item.Id;
          reg4th.CmdData1 = (byte)set_id;
        }
        else if (chNames[i] == "CH11")
        {
          // CH11：IoParam
          item = (WaveSignalItem)((Hashtable)signalTypeTable["IoParam"])[signalIds[i]];
          set_id = item.Id;
          reg4th.CmdData2 = (byte)set_id;
        }
        else if (chNames[i] == "CH12")
        {
          // CH12：IoParam
          item = (WaveSignalItem)((Hashtable)signalTypeTable["IoParam"])[signalIds[i]];
          set_id = item.Id;
          reg4th.CmdData3 = (byte)set_id;
        }

        // 信号種別保持
        ((WaveChItem)chTable[chNames[i]]).Item = item;
      }
    }
    /// <summary>
    /// The byte cast keeps the low 8 bits of n, so 300 is written as 44; if WaveSource1st is not
    /// registered the call does nothing.
    /// </summary>
    public override void SetN(int n)
    {
      ICommandData reg1st = (ICommandData)protMan.GetCommandData(WAVESOURCE1ST);
      if (reg1st != null)
      {
        reg1st.CmdData0 = (byte)n;
      }
    }
    /// <summary>
    /// Maps the trigger channel through chName2KeyTbl, derives the edge byte from mode and edge,
    /// scales the level, then writes the level to WaveTriggerPre and the channel, edge and position
    /// to WaveTriggerGo. singleMode is reset on every call and only mode 2 sets it.
    /// </summary>
    public override void SetTriggerData(int modeNo, string trgChName, int edgeNo, short pos, int level)
    {
      int trgCh = (int)chName2KeyTbl[trgChName];


      // 単発＆繰り返しのデータ補正
      singleMode = false;
      // Edges are sent one higher so 0 can stand for mode 0: mode 1 with edgeNo 0 sends 1, while
      // mode 0 sends 0 whatever the edge.
      int edgeData = edgeNo + 1;
      if (modeNo == 0)
      {
        edgeData = modeNo;
      }
      else if (modeNo == 2)
      {
        // 単発
        singleMode = true;
      }

      ICommandData rt1st = (ICommandData)protMan.GetCommandData(WAVETRIGGERPRE);
      ICommandData rt2nd = (ICommandData)protMan.GetCommandData(WAVETRIGGERGO);

      // 正規化
      WaveChItem chItem = (WaveChItem)chTable[trgChName];
      if (chItem.Item is WaveVariableSignalItem)
      {
        WaveVariableSignalItem item = (WaveVariableSignalItem)chItem.Item;

        if (level != 0)
        {
          // Scales by Range/Units with a 64-bit product before casting back to int; level 50,
          // Range 1000, Units 100 gives 500.
          level = (int)(((long)level * (long)item.Range / item.Units));
        }
      }
      else
      {
        // A channel whose item is not a variable signal, including one with no item yet, always
        // sends a level of 0.
        level = 0;
      }
      rt1st.CmdData = level;
      rt2nd.CmdData0 = (byte)trgCh; // CH
      rt2nd.CmdData1 = (byte)edgeData; // TRG                    
      rt2nd.CmdData23 = unchecked((short)pos); // PRE     
    }
    #region 独自
    /// <summary>
    /// Returns the stored response data of WaveContContinue without sending anything, or 0 when
    /// that command is not registered.
    /// </summary>
    public virtual int GetTriggerTime()
    {
      ICommandData rt = (ICommandData)protMan.GetCommandData(WAVECONTCONTINUE);
      if (rt == null)
      {
        return 0;
      }

      return rt.ResData;
    }
    #endregion
    #endregion

    #region ILastErrorのメソッド


    /// <summary>
    /// Adds the library and wave-data offsets to the local code so the number identifies this
    /// module.
    /// </summary>
    private int GetLastError(int errorCode)
    {
      return errorCode + (int)LAST_ERROR.VT1LIB + (int)LAST_ERROR.WAVEDATA;
    }

    private void SetLastError(int errorCode)
    {
      lastError = GetLastError(errorCode);
    }

    #endregion
  }
}
