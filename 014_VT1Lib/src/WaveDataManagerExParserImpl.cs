/*
 * Parses a wavedata or dataman element into an ExWaveDataManagerImpl, registers it in the document
 * under keyname, and lets the base parser handle child elements through the moderesource and
 * wavecommand handlers. Mode resources are loaded from separate files and fed back into the base
 * parser, while wave commands become WaveExCommandData entries in the document's ProtocolManager.
 * Failures return false with lastError set from this parser's codes or copied from the object that
 * refused the data.
 */
using System;
using System.Xml;
using MEXE02CommonLib;
using VTCommonLib;

namespace VT1Lib
{
  public class WaveDataManagerExParserImpl : WaveDataManagerParserBaseImpl
  {
    public WaveDataManagerExParserImpl()
      : base()
    {
      //解析エレメントテーブル初期化
      parseElementTable.Add("moderesource", new ParseElement(ParseModeResource));
      parseElementTable.Add("wavecommand", new ParseElement(ParseWaveCommand));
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

      // synthesisObject and util are set before base.Parse so the handlers can use them.
      synthesisObject = new ExWaveDataManagerImpl(gm);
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
    /// A missing mode gives LOSTDATA, an unparsable mode or nested exception gives CONVERT, and a
    /// resource file that fails to load gives LOADPARTSXML.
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
        // Without a resolver, external DTDs and entities in the resource file are not fetched.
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
    /// Builds a WaveExCommandData sized by cmdsize and ressize from hex attributes, sets defdata as
    /// its initial payload and the optional decimal defresdata as its response, and registers it
    /// under commandky; any exception gives LOSTDATA.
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
        WaveExCommandData comData =
          new WaveExCommandData(new WaveExCommandProtocolFormatterImpl(cmdSize, resSize),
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
    #endregion

    #region ILastErrorのメソッド


    /// <summary>
    /// Adds the library and Ex-parser offsets to the local code so the number identifies this
    /// parser.
    /// </summary>
    private int GetLastError(int errorCode)
    {
      return errorCode + (int)LAST_ERROR.VT1LIB + (int)LAST_ERROR.WAVEDATAEXPARSER;
    }

    private void SetLastError(int errorCode)
    {
      lastError = GetLastError(errorCode);
    }

    #endregion
  }
}
