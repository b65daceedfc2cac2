/*
 * Builds an NvConfigLogic from XML. Parse creates the target and a VT1ParserUtil, lets the base
 * parser walk the children, and finally asks the target through CheckSetLogic whether it is
 * complete. A "rangeinfo" element sets the type field and then parses its own children, so each
 * nested "range" adds its number and command key list under that type. "versioncontrol" attaches
 * the target to a named VersionControl and copies its protocol version.
 */
using System;
using System.Xml;
using VTCommonLib;
using VT1Lib;
using MEXE02CommonLib;

namespace VT1Lib
{
  /// <summary>
  /// リモコン設定情報のパースインプリクラス
  /// </summary>
  /// <remarks>リモコン設定情報のパースを行うインプリクラスです。</remarks>
  public class NvConfigLogicParserImpl : VT1ParserImpl
  {
    #region private プロパティ
    /// <summary>
    /// Shared by ParseRangeInfo and ParseRangeInfoParts. Parse does not reset it, so a "range"
    /// outside any "rangeinfo" uses the type set last, or null.
    /// </summary>
    protected string type;
    #endregion

    #region コンストラクタ
    /// <summary>
    /// リモコン情報のパースインプリクラスのコンストラクタ
    /// </summary>
    public NvConfigLogicParserImpl() 
    {
      parseElementTable.Add("range", new ParseElement( ParseRangeInfoParts ));
      parseElementTable.Add("rangeinfo", new ParseElement( ParseRangeInfo ));
      parseElementTable.Add("versioncontrol", new ParseElement( ParseVersionControl ));
    }
    #endregion

    #region IParser メンバ
    /// <summary>
    /// リモコン情報のパース関数
    /// </summary>
    /// <param name="element">パースキー情報のXml要素</param>
    /// <returns>処理結果</returns>
    /// <remarks>リモコン設定情報のパースを行います。</remarks>
    public override bool Parse( XmlElement element )
    {
      lastError = 0;
      IProtocolManager protocolMan = (IProtocolManager)gm.GetProperty("ProtocolManager");
      synthesisObject = new NvConfigLogic(protocolMan);
      util = new VT1ParserUtil( gm );
      bool ret = base.Parse( element );
      if (ret) {
        // The completeness check runs only after a successful parse, and its failure code is taken
        // from the target.
        ret = ((IAddLogic)synthesisObject).CheckSetLogic();
        if (!ret) lastError = ((MEXE02CommonLib.ILastError)(IAddLogic)synthesisObject).LastError;
        return ret;
      }
      return ret;
    }


    /// <summary>
    /// Xml情報からリモコンを生成する関数
    /// </summary>
    /// <returns>リモコン生成クラス</returns>
    /// <remarks>Xml情報からリモコンを生成し返却を行います。</remarks>
    public override object GetParseSynsesisObject()
    {
      return synthesisObject ;
    }
    #endregion

    #region タグパース関数群
    /// <summary>
    /// 領域情報のパース
    /// </summary>
    /// <param name="element">領域情報のXml要素</param>
    /// <returns>処理結果</returns>
    /// <remarks>領域情報の情報パースを行います。</remarks>
    protected virtual bool ParseRangeInfo( XmlElement element )
    {
      type = element.GetAttribute("type");
      if (type.Equals("")) {
        SetLastError((int)ParseErrorCode.ERROR_12806_ELEMENT_NOTFOUND);
        return false;
      }
      // Child "range" elements are parsed while type holds this element's value.
      return base.Parse( element );
    }

    /// <summary>
    /// 領域情報のパース
    /// </summary>
    /// <param name="element">領域情報のXml要素</param>
    /// <returns>処理結果</returns>
    /// <remarks>領域情報の情報パースを行います。</remarks>
    protected virtual bool ParseRangeInfoParts( XmlElement element )
    {
      string partss = element.GetAttribute("no");
      if (partss.Equals("")) {
        SetLastError((int)ParseErrorCode.ERROR_12806_ELEMENT_NOTFOUND);
        return false;
      }
      // util splits "cmdkeys" into an array; success is judged by util.LastError, not by the
      // array.
      string[] cmdkeyList = util.MakeSeparatorArryAsString( element, "cmdkeys" );
      if (util.LastError != 0) {
        lastError = util.LastError;
        return false;
      }
      try {
        // Convert.ToInt32 turns "no" into the range number: "3" gives 3, while "x" throws and is
        // reported as ERROR_59290. Exceptions from AddRangeCmdkey are reported the same way.
        bool ret = ((NvLogic)synthesisObject).AddRangeCmdkey( type, Convert.ToInt32(partss), cmdkeyList );
        if (!ret) lastError = ((NvLogic)synthesisObject).LastError;
        return ret;
      }
      catch {
        SetLastError((int)NvLogicError.ERROR_59290_NVLOGIC_INVALID_NO);
        return false;
      }
    }

    /// <summary>
    /// バージョンコントロール情報のパース関数
    /// </summary>
    /// <param name="element">バージョンコントロール情報のXml要素</param>
    /// <returns>処理結果</returns>
    /// <remarks>バージョンコントロール情報のパースを行います。</remarks>
    protected virtual bool ParseVersionControl( XmlElement element )
    {
      try {
        string name = element.GetAttribute("name");
        if (name.Equals("")) {
          SetLastError((int)ParseErrorCode.ERROR_12806_ELEMENT_NOTFOUND);
          return false;
        }
        VersionControl vc = (VersionControl)gm.GetProperty( name );
        // A failure takes the target's LastError, but the version copy on the next line still
        // runs.
        bool ret = vc.AddProtocolVersionControl((IProtocolVersion)synthesisObject);
        if (!ret) lastError = ((MEXE02CommonLib.IProtocolVersion)synthesisObject).LastError;
        ((IProtocolVersion)synthesisObject).ProtocolVersion = vc.ProtocolVersion;
        return ret;
      }
      catch {
        SetLastError((int)ParseErrorCode.ERROR_12806_ELEMENT_NOTFOUND);
        return false;
      }
    }
    #endregion

    #region private メソッド
    private int GetLastError( int errorCode )
    {
      // Offsets raw codes by TYPES.MECHASYSTEM and ClassCategory.PARSER_NVCONFIG.
      return ( errorCode + (int)TYPES.MECHASYSTEM + (int)ClassCategory.PARSER_NVCONFIG );
    }
    private void SetLastError( int errorCode )
    {
      lastError = GetLastError(errorCode);
    }

    #endregion

  }

}
