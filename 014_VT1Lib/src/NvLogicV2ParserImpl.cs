/*
 * Builds an NvLogicV2Impl from XML. Parse makes a fresh target and a VT1ParserUtil, runs the base
 * parser over the children, and then requires CheckSetLogic to pass. The handlers registered in
 * the constructor fill the target. "rangeinfo" records a type and parses its nested "range"
 * elements, each of which adds numbered command keys under that type. "versioncontrol" links the
 * target to a VersionControl taken from gm.
 */
using System;
using System.Xml;
using VTCommonLib;
using VT1Lib;
using MEXE02CommonLib;

namespace VT1Lib
{
  /// <summary>
  /// Nv情報のパースインプリクラス(V2)
  /// </summary>
  /// <remarks>Nv情報のパースを行うインプリクラスです。</remarks>
  public class NvLogicV2ParserImpl : VT1ParserImpl
  {
    #region private プロパティ
    /// <summary>
    /// Set by ParseRangeInfo and read by ParseRangeInfoParts. It survives between Parse calls, so
    /// an unnested "range" sees a stale value or null.
    /// </summary>
    protected string type;
    #endregion

    #region コンストラクタ
    /// <summary>
    /// Nv情報のパースインプリクラス(V2)のコンストラクタ
    /// </summary>
    public NvLogicV2ParserImpl() 
    {
      // Element names are mapped to handlers here; all three are virtual, so a subclass can change
      // how each is parsed.
      parseElementTable.Add("range", new ParseElement( ParseRangeInfoParts ));
      parseElementTable.Add("rangeinfo", new ParseElement( ParseRangeInfo ));
      parseElementTable.Add("versioncontrol", new ParseElement( ParseVersionControl ));
    }
    #endregion

    #region IParser メンバ
    /// <summary>
    /// Nv情報のパース関数
    /// </summary>
    /// <param name="element">パースキー情報のXml要素</param>
    /// <returns>処理結果</returns>
    /// <remarks>Nv情報のパースを行います。</remarks>
    public override bool Parse( XmlElement element )
    {
      lastError = 0;
      IProtocolManager protocolMan = (IProtocolManager)gm.GetProperty("ProtocolManager");
      synthesisObject = new NvLogicV2Impl(protocolMan);
      util = new VT1ParserUtil( gm );
      bool ret = base.Parse( element );
      if (ret) {
        // Checked only when the base parse succeeded, so an incomplete target is rejected with the
        // target's own code.
        ret = ((IAddLogic)synthesisObject).CheckSetLogic();
        if (!ret) lastError = ((MEXE02CommonLib.ILastError)(IAddLogic)synthesisObject).LastError;
        return ret;
      }
      return ret;
        
    }

    /// <summary>
    /// Xml情報からNvロジック(V2)を生成する関数
    /// </summary>
    /// <returns>Nvロジック(V2)生成クラス</returns>
    /// <remarks>Xml情報からNvロジック(V2)を生成し返却を行います。</remarks>
    public override object GetParseSynsesisObject()
    {
      return synthesisObject ;
    }
    #endregion

    #region タグパース関数群
    /// <summary>
    /// 範囲情報パース
    /// </summary>
    /// <param name="element">範囲情報のXml要素</param>
    /// <returns>処理結果</returns>
    /// <remarks>範囲情報のパースを行います。</remarks>
    protected virtual bool ParseRangeInfo( XmlElement element )
    {
      type = element.GetAttribute("type");
      if (type.Equals("")) {
        SetLastError((int)ParseErrorCode.ERROR_12806_ELEMENT_NOTFOUND);
        return false;
      }
      // Uses base.Parse so that the nested elements are handled without recreating the target.
      return base.Parse( element );
    }

    /// <summary>
    /// 範囲情報パース
    /// </summary>
    /// <param name="element">範囲情報のXml要素</param>
    /// <returns>処理結果</returns>
    /// <remarks>範囲情報のパースを行います。</remarks>
    protected virtual bool ParseRangeInfoParts( XmlElement element )
    {
      string partss = element.GetAttribute("no");    // ["range"]のno属性
      if (partss.Equals("")) {
        SetLastError((int)ParseErrorCode.ERROR_12806_ELEMENT_NOTFOUND);
        return false;
      }
      // The "cmdkeys" list is parsed by util, whose LastError is passed on unchanged when it is
      // nonzero.
      string[] cmdkeyList = util.MakeSeparatorArryAsString( element, "cmdkeys" );
      if (util.LastError != 0) {
        lastError = util.LastError;
        return false;
      }
      try {
        // "no" is converted with Convert.ToInt32, so "12" gives range 12 and "1a" throws. Any
        // exception here, including one from AddRangeCmdkey, becomes ERROR_59290 with this
        // parser's offset.
        bool ret = ((NvLogicEx)synthesisObject).AddRangeCmdkey( type, Convert.ToInt32(partss), cmdkeyList );
        if (!ret) lastError = ((NvLogicEx)synthesisObject).LastError;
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
        // Registration failure is taken from the target, yet the target still receives
        // vc.ProtocolVersion afterwards. That version decides whether NvLogicV2Impl takes its V1
        // or V2 paths.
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
      // Offsets raw codes by TYPES.MECHASYSTEM and ClassCategory.PARSER_NVLOGIC.
      return ( errorCode + (int)TYPES.MECHASYSTEM + (int)ClassCategory.PARSER_NVLOGIC );
    }
    private void SetLastError( int errorCode )
    {
      lastError = GetLastError(errorCode);
    }
    #endregion
  }
}
