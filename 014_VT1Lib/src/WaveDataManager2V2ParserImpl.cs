/*
 * Parses a wavedata or dataman element into a WaveDataManager2V2Impl registered in the document
 * under keyname, then lets the base parser handle child elements through handlers keyed by element
 * name. Beside mode resources and protocol commands it handles versioncontrol, which ties the new
 * manager to a named VersionControl and copies its protocol version, and it overrides signal
 * parsing so signals without units and range keep a full integer id. Errors are signalled by a
 * false return with lastError set here or copied from the object that refused the data.
 */
using System;
using System.Xml;
using MEXE02CommonLib;
using VTCommonLib;

namespace VT1Lib
{
  public class WaveDataManager2V2ParserImpl : WaveDataManagerParserBaseImpl
  {
    public WaveDataManager2V2ParserImpl()
      : base()
    {
      //解析エレメントテーブル初期化
      parseElementTable.Add("moderesource", new ParseElement(ParseModeResource));
      parseElementTable.Add("wavecommand", new ParseElement(ParseWaveCommand));
      parseElementTable.Add("versioncontrol", new ParseElement(ParseVersionControl));
    }

    #region IPartsParserのメソッド
    public override bool Parse(XmlElement element)
    {
      lastError = 0;
      if ((element.Name != "wavedata") && (element.Name != "dataman"))
      {
        SetLastError((int)CPARSER_ERROR.PARSETAG);
        return false;
      }

      string keyName = element.GetAttribute("keyname");
      if (keyName.Equals(""))
      {
        SetLastError((int)CPARSER_ERROR.LOSTDATA);
        return false;
      }

      // synthesisObject must exist before base.Parse because the versioncontrol, moderesource and
      // signal handlers cast and use it.
      synthesisObject = new WaveDataManager2V2Impl(gm);
      bool ret = gm.SetProperty(keyName, synthesisObject);
      if (!ret)
      {
        lastError = ((ILastError)gm).LastError;
        return ret;
      }

      util = new VT1ParserUtil(gm);
      //親クラスのメソッドコール
      ret = base.Parse(element);
      return ret;
    }
    public override object GetParseSynsesisObject()
    {
      return synthesisObject;
    }
    #endregion

    #region 独自
    /// <summary>
    /// Adds the mode, loads the referenced file with no XML resolver, requires a
    /// wavedataeditdatares root and parses it with the base parser; a bad number or nested
    /// exception gives CONVERT.
    /// </summary>
    protected virtual bool ParseModeResource(XmlElement element)
    {
      bool retc = true;
      string strBuff = element.GetAttribute("mode");
      if (strBuff.Equals(""))
      {
        SetLastError((int)CPARSER_ERROR.LOSTDATA);
        return false;
      }

      try
      {
        int modeNo = Convert.ToInt32(strBuff);
        retc = ((ExWaveDataManagerImpl)synthesisObject).AddMode(modeNo);
        if (!retc)
        {
          lastError = ((DataManagerBaseImpl)(ExWaveDataManagerImpl)synthesisObject).LastError;
          return false;
        }

        // 参照先ファイルそのまま渡し
        string path = xmlRootPath + "\\" + element.GetAttribute("file");
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.XmlResolver = null;
        try
        {
          xmlDoc.Load(path);
        }
        catch
        {
          SetLastError((int)CPARSER_ERROR.LOADPARTSXML);
          return false;
        }
        // パーツエレメント取得
        XmlElement elem = xmlDoc.DocumentElement;
        if (elem.LocalName != "wavedataeditdatares")
        {
          SetLastError((int)CPARSER_ERROR.PARSETAG);
          return false;
        }

        // パーツ構築
        retc = base.Parse(elem);
      }
      catch
      {
        SetLastError((int)CPARSER_ERROR.CONVERT);
        retc = false;
      }
      return retc;
    }
    /// <summary>
    /// Command bytes and sizes are read as hex and defdata as hex 32-bit, while defresdata is
    /// decimal; the built command is registered under commandky and any exception gives LOSTDATA.
    /// </summary>
    protected virtual bool ParseWaveCommand(XmlElement element)
    {
      try
      {
        IProtocolManager protMan = (IProtocolManager)gm.GetProperty("ProtocolManager");
        string commandKey = element.GetAttribute("commandky");
        if (commandKey.Equals(""))
        {
          SetLastError((int)CPARSER_ERROR.PARSETAG);
          return false;
        }

        // コマンドデータ

        byte commandHeader = util.ByteParseHex(element.GetAttribute("cmdheader"));
        byte command = util.ByteParseHex(element.GetAttribute("cmd"));
        byte option = util.ByteParseHex(element.GetAttribute("opt"));
        byte resHeader = util.ByteParseHex(element.GetAttribute("resheader"));
        int cmdSize = Convert.ToInt32(util.ByteParseHex(element.GetAttribute("cmdsize")));
        int resSize = Convert.ToInt32(util.ByteParseHex(element.GetAttribute("ressize")));
        int defData = Convert.ToInt32(util.Int32ParseHex(element.GetAttribute("defdata")));
        WaveEx2CommandDataImpl comData =
          new WaveEx2CommandDataImpl(new WaveEx2CommandProtocolFormatterImpl(cmdSize, resSize),
                                                                                           commandHeader, command, option, resHeader);
        comData.CmdData = defData;

        string strRes = element.GetAttribute("defresdata");
        if (!strRes.Equals(""))
        {
          // 初期応答データ設定
          int resData = Convert.ToInt32(strRes);
          comData.ResData = resData;
        }

        bool ret = protMan.AddCommandData(commandKey, comData);

        if (!ret)
        {
          lastError = ((ILastError)protMan).LastError;
        }
        return ret;
      }
      catch
      {
        SetLastError((int)CPARSER_ERROR.LOSTDATA);
        return false;
      }
    }
    /// <summary>
    /// Registers the manager with the VersionControl named by the name attribute, then copies that
    /// control's current version into it. The version is copied even when registration returns
    /// false, and a missing or wrongly typed property throws and is reported as LOSTDATA.
    /// </summary>
    protected virtual bool ParseVersionControl(XmlElement element)
    {
      try
      {
        string name = element.GetAttribute("name");
        if (name.Equals(""))
        {
          SetLastError((int)CPARSER_ERROR.LOSTDATA);
          return false;
        }

        VersionControl verControl = (VersionControl)gm.GetProperty(name);

        bool ret = verControl.AddProtocolVersionControl((IProtocolVersion)synthesisObject);
        if (!ret)
        {
          lastError = verControl.LastError;
        }

        ((IProtocolVersion)synthesisObject).ProtocolVersion = verControl.ProtocolVersion;
        return ret;
      }
      catch
      {
        SetLastError((int)CPARSER_ERROR.LOSTDATA);
        return false;
      }
    }
    /// <summary>
    /// Signals with both units and range become WaveVariableSignalItem with the id cut to a byte;
    /// all others become WaveSignalItemV2 keeping the whole id, which the V2 manager reads as IntId
    /// for CH5–CH12. For example id 300 is kept as 300 without units, but becomes 44 with units and
    /// range.
    /// </summary>
    protected override bool ParseSignalData(XmlElement element, string signalType)
    {
      WaveSignalItem item = null;
      try
      {
        string strId = element.GetAttribute("id");
        string strUnits = element.GetAttribute("units");
        string strRange = element.GetAttribute("range");
        if (strId.Equals(""))
        {
          SetLastError((int)CPARSER_ERROR.LOSTDATA);
          return false;
        }
        int id = Convert.ToInt32(strId);
        if (!strUnits.Equals("") && !strRange.Equals(""))
        {
          double units = Convert.ToDouble(strUnits);
          int range = Convert.ToInt32(strRange);
          item = new WaveVariableSignalItem((byte)id, units, range);
        }
        else
        {
          item = new WaveSignalItemV2(id);
        }
      }
      catch
      {
        SetLastError((int)CPARSER_ERROR.CONVERT);
        return false;
      }

      // The result of AddSignal is returned directly, without setting lastError here.
      return ((WaveDataManagerImpl)synthesisObject).AddSignal(signalType, item);
    }
    #endregion

    #region ILastErrorのメソッド


    /// <summary>
    /// Adds the library and wave-data-2-parser offsets to the local code.
    /// </summary>
    private int GetLastError(int errorCode)
    {
      return errorCode + (int)LAST_ERROR.VT1LIB + (int)LAST_ERROR.WAVEDATA2PARSER;
    }

    private void SetLastError(int errorCode)
    {
      lastError = GetLastError(errorCode);
    }

    #endregion
  }
}
