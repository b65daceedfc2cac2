/*
 * Builds a MonitorLogic2Impl from an XML element tree. Parse creates a new target object and a
 * VT1ParserUtil, then passes the element to the base parser, which reaches the handlers below.
 * Each command handler first parses its element, either through the base class or through util
 * together with the shared ProtocolManager. It then registers the element's "commandky" attribute
 * on the target with SetCmdKey. ParseProtocol and ParseVersionControl add protocol version data
 * both to objects fetched from gm and to the target. On failure a handler returns false and leaves
 * a code in lastError, copied from the failing helper or offset by SetLastError.
 */
using System;
using System.Xml;
using VTCommonLib;
using VT1Lib;
using MEXE02CommonLib;

namespace VT1Lib
{
  /// <summary>
  /// モニタロジック情報のパースインプリクラス
  /// </summary>
  /// <remarks>モニタロジック情報のパースを行うインプリクラスです。</remarks>
  public class MonitorLogic2ParserImpl : VT1ParserImpl
  {
    /// <summary>
    /// モニタロジック情報のパースインプリクラスのコンストラクタ
    /// </summary>
    public MonitorLogic2ParserImpl()
    {
      // Maps the "versioncontrol" element name to ParseVersionControl in parseElementTable; the
      // other handlers in this class are overrides and are not added here.
      parseElementTable.Add("versioncontrol", new ParseElement( ParseVersionControl ));
    }

    #region IParser メンバ
    /// <summary>
    /// モニタロジック情報のパース関数
    /// </summary>
    /// <param name="element">パースキー情報のXml要素</param>
    /// <returns>処理結果</returns>
    /// <remarks>モニタロジック情報のパースを行います。</remarks>
    public override bool Parse( XmlElement element )
    {
      // Cleared first so that a code left by an earlier Parse call is not reported for this one.
      lastError = 0;
      // A new target is made on every call, so handlers write into the object of the current
      // parse; the ProtocolManager taken from gm here is the same one the command handlers fetch
      // again.
      synthesisObject = new MonitorLogic2Impl((IProtocolManager)gm.GetProperty("ProtocolManager"));
      // Must be a VT1ParserUtil, because the protocol command handlers cast util to that type and
      // fail on anything else.
      util = new VT1ParserUtil( gm );
      // The base result is returned as is; unlike the Nv parsers, no completeness check is run on
      // the target afterwards.
      bool ret = base.Parse( element );
      return ret;
    }

    /// <summary>
    /// Xml情報からモニタロジックを生成する関数
    /// </summary>
    /// <returns>モニタロジック生成クラス</returns>
    /// <remarks>Xml情報からモニタロジックを生成し返却を行います。</remarks>
    public override object GetParseSynsesisObject()
    {
      // Null until Parse has run; after that it is the MonitorLogic2Impl of the latest Parse call,
      // returned whether or not that parse succeeded.
      return synthesisObject;
    }
    #endregion

    #region IParseCommand メンバ
    /// <summary>
    /// 汎用コマンドのパース
    /// </summary>
    /// <param name="element"></param>
    /// <returns>処理結果</returns>
    /// <remarks>汎用コマンドのパース</remarks>
    protected override bool ParseGeneralCommand(XmlElement element)
    {
      // The base handler parses the command first, and the key is recorded only when that
      // succeeded, so a failed command adds no key.
      bool ret = base.ParseGeneralCommand(element);
      if (ret) {
        // GetAttribute returns an empty string when "commandky" is absent, so SetCmdKey receives
        // "" rather than null.
        string cmdkey = element.GetAttribute("commandky");
        ret = ((MonitorLogic2Impl)synthesisObject).SetCmdKey( cmdkey );
        // On rejection the target's own error code is copied unchanged, without this class's
        // SetLastError offset.
        if (!ret) lastError = ((MonitorLogic2Impl)synthesisObject).LastError;
      }
      return ret;
    }

    /// <summary>
    /// 汎用コマンドのパース
    /// </summary>
    /// <param name="element"></param>
    /// <returns>処理結果</returns>
    /// <remarks>汎用コマンドのパース</remarks>
    protected override bool ParseGeneralCommand2(XmlElement element)
    {
      // Same sequence as ParseGeneralCommand for the second variant; like all three general
      // handlers it has no try block, so exceptions from the base handler or SetCmdKey reach the
      // caller.
      bool ret = base.ParseGeneralCommand2(element);
      if (ret) {
        string cmdkey = element.GetAttribute("commandky");
        ret = ((MonitorLogic2Impl)synthesisObject).SetCmdKey( cmdkey );
        if (!ret) lastError = ((MonitorLogic2Impl)synthesisObject).LastError;
      }
      return ret;
    }

    /// <summary>
    /// 汎用コマンドのパース
    /// </summary>
    /// <param name="element"></param>
    /// <returns>処理結果</returns>
    /// <remarks>汎用コマンドのパース</remarks>
    protected override bool ParseGeneralCommand3(XmlElement element)
    {
      // Third variant of the same pattern; the three differ only in which base handler runs first.
      bool ret = base.ParseGeneralCommand3(element);
      if (ret) {
        string cmdkey = element.GetAttribute("commandky");
        ret = ((MonitorLogic2Impl)synthesisObject).SetCmdKey( cmdkey );
        if (!ret) lastError = ((MonitorLogic2Impl)synthesisObject).LastError;
      }
      return ret;
    }
    #endregion

    #region タグパース関数群
    /// <summary>
    /// プロトコルコマンド情報のパース関数
    /// </summary>
    /// <param name="element">プロトコルコマンド情報のXml要素</param>
    /// <returns>処理結果</returns>
    /// <remarks>プロトコルコマンド情報のパースを行います。</remarks>
    protected override bool ParseProtocol( XmlElement element )
    {
      // Unlike the general handlers, every step is guarded: any exception, such as a failed cast,
      // is reported as ERROR_12806 with this class's offset.
      try {
        IProtocolManager protocolMan = (IProtocolManager)gm.GetProperty("ProtocolManager");
        string protocolver = element.GetAttribute("version");
        // A missing "version" attribute reads as "" and is rejected before anything is registered.
        if (protocolver.Equals("")) {
          SetLastError((int)ParseErrorCode.ERROR_12806_ELEMENT_NOTFOUND);
          return false;
        }
        // The version goes to the shared ProtocolManager first and then to the target; if the
        // second call throws, the first has already taken effect.
        protocolMan.AddCommandVersionTable( protocolver );
        ((MonitorLogic2Impl)synthesisObject).AddCommandVersionTable( protocolver );
        // Calls base.Parse rather than this.Parse, so child elements fill the current target;
        // this.Parse would create a new MonitorLogic2Impl and util and drop what was built so far.
        return base.Parse( element );
      }
      catch {
        SetLastError((int)ParseErrorCode.ERROR_12806_ELEMENT_NOTFOUND);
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
      // Looks up a VersionControl in gm by the element's "name", registers the target with it,
      // then copies its ProtocolVersion onto the target.
      try {
        string name = element.GetAttribute("name");
        if (name.Equals("")) {
          SetLastError((int)ParseErrorCode.ERROR_12806_ELEMENT_NOTFOUND);
          return false;
        }
        // The lookup result is cast directly: a wrong type throws here, a null makes the next line
        // throw, and both end in the catch as ERROR_12806.
        VersionControl vc = (VersionControl)gm.GetProperty( name );
        bool ret = vc.AddProtocolVersionControl((IProtocolVersion)synthesisObject);
        // Runs even when AddProtocolVersionControl returned false, so the target gets the version
        // in both cases while the return value still reports the failure.
        if (!ret) lastError = ((MEXE02CommonLib.IProtocolVersion)synthesisObject).LastError;
        ((IProtocolVersion)synthesisObject).ProtocolVersion = vc.ProtocolVersion;
        return ret;
      }
      catch {
        SetLastError((int)ParseErrorCode.ERROR_12806_ELEMENT_NOTFOUND);
        return false;
      }
    }

    #region プロトコルコード情報
    /// <summary>
    /// プロトコルコード情報から汎用コマンド情報のパース
    /// </summary>
    /// <param name="element">汎用コマンド情報のXml要素</param>
    /// <returns>処理結果</returns>
    /// <remarks>プロトコルコード情報から汎用コマンド情報のパースを行います。</remarks>
    protected override bool  ParseBaseCommand( XmlElement element )
    {
      // The eight protocol code handlers share one shape: VT1ParserUtil parses the element against
      // the ProtocolManager, then SetCmdKey records "commandky". The failing step's code is copied
      // into lastError, and exceptions become ERROR_12806.
      try {
        IProtocolManager protocolMan = (IProtocolManager)gm.GetProperty("ProtocolManager");
        bool ret = ((VT1ParserUtil)util).ParseBaseCommand( element, protocolMan );
        // util.LastError is read only on failure; on success the key step decides the result.
        if (!ret) lastError = util.LastError;
        if (ret) {
          // Reached only when util parsed the command, so a key is never registered for a command
          // that failed to parse.
          string cmdkey = element.GetAttribute("commandky");
          ret = ((MonitorLogic2Impl)synthesisObject).SetCmdKey( cmdkey );
          if (!ret) lastError = ((MonitorLogic2Impl)synthesisObject).LastError;
        }
        return ret;
      }
      catch {
        SetLastError((int)ParseErrorCode.ERROR_12806_ELEMENT_NOTFOUND);
        return false;
      }
    }

    /// <summary>
    /// プロトコルコード情報から任意アドレス・パスワードレスコマンド のパース関数
    /// </summary>
    /// <param name="element">任意アドレス・パスワードレスコマンド のXml要素</param>
    /// <returns>処理結果</returns>
    /// <remarks>プロトコルコード情報から任意アドレス・パスワードレスコマンド のパースを行います。</remarks>
    protected override bool ParseSingleReadCommand( System.Xml.XmlElement element )
    {
      // Same flow as ParseBaseCommand, delegating to util.ParseSingleReadCommand.
      try {
        IProtocolManager protocolMan = (IProtocolManager)gm.GetProperty("ProtocolManager");
        bool ret = ((VT1ParserUtil)util).ParseSingleReadCommand( element, protocolMan );
        if (!ret) lastError = util.LastError;
        if (ret) {
          string cmdkey = element.GetAttribute("commandky");
          ret = ((MonitorLogic2Impl)synthesisObject).SetCmdKey( cmdkey );
          if (!ret) lastError = ((MonitorLogic2Impl)synthesisObject).LastError;
        }
        return ret;
      }
      catch {
        SetLastError((int)ParseErrorCode.ERROR_12806_ELEMENT_NOTFOUND);
        return false;
      }
    }

    /// <summary>
    /// プロトコルコード情報から任意アドレス・パスワード付書き込みコマンド のパース関数
    /// </summary>
    /// <param name="element">任意アドレス・パスワード付書き込みコマンド のXml要素</param>
    /// <returns>処理結果</returns>
    /// <remarks>プロトコルコード情報から任意アドレス・パスワード付書き込みコマンド のパースを行います。</remarks>
    protected override bool ParseSingleWriteCommand( System.Xml.XmlElement element )
    {
      // Same flow, delegating to util.ParseSingleWriteCommand.
      try {
        IProtocolManager protocolMan = (IProtocolManager)gm.GetProperty("ProtocolManager");
        bool ret = ((VT1ParserUtil)util).ParseSingleWriteCommand( element, protocolMan );
        if (!ret) lastError = util.LastError;
        if (ret) {
          string cmdkey = element.GetAttribute("commandky");
          ret = ((MonitorLogic2Impl)synthesisObject).SetCmdKey( cmdkey );
          if (!ret) lastError = ((MonitorLogic2Impl)synthesisObject).LastError;
        }
        return ret;
      }
      catch {
        SetLastError((int)ParseErrorCode.ERROR_12806_ELEMENT_NOTFOUND);
        return false;
      }
    }

    /// <summary>
    /// プロトコルコード情報から任意アドレス・パスワード付フルアドレスの読み込みコマンド のパース関数
    /// </summary>
    /// <param name="element">任意アドレス・パスワード付フルアドレスの読み込みコマンド のXml要素</param>
    /// <returns>処理結果</returns>
    /// <remarks>プロトコルコード情報から任意アドレス・パスワード付フルアドレスの読み込みコマンド のパースを行います。</remarks>
    protected override bool ParseFullAddressReadCommand( XmlElement element )
    {
      // Same flow, delegating to util.ParseFullAddressReadCommand.
      try {
        IProtocolManager protocolMan = (IProtocolManager)gm.GetProperty("ProtocolManager");
        bool ret = ((VT1ParserUtil)util).ParseFullAddressReadCommand( element, protocolMan );
        if (!ret) lastError = util.LastError;
        if (ret) {
          string cmdkey = element.GetAttribute("commandky");
          ret = ((MonitorLogic2Impl)synthesisObject).SetCmdKey( cmdkey );
          if (!ret) lastError = ((MonitorLogic2Impl)synthesisObject).LastError;
        }
        return ret;
      }
      catch {
        SetLastError((int)ParseErrorCode.ERROR_12806_ELEMENT_NOTFOUND);
        return false;
      }
    }

    /// <summary>
    /// プロトコルコード情報から任意アドレス・パスワード付フルアドレスの書き込みコマンド のパース関数
    /// </summary>
    /// <param name="element">任意アドレス・パスワード付フルアドレスの書き込みコマンド のXml要素</param>
    /// <returns>処理結果</returns>
    /// <remarks>プロトコルコード情報から任意アドレス・パスワード付フルアドレスの書き込みコマンド のパースを行います。</remarks>
    protected override bool ParseFullAddressWriteCommand( XmlElement element )
    {
      // Same flow, delegating to util.ParseFullAddressWriteCommand.
      try {
        IProtocolManager protocolMan = (IProtocolManager)gm.GetProperty("ProtocolManager");
        bool ret = ((VT1ParserUtil)util).ParseFullAddressWriteCommand( element, protocolMan );
        if (!ret) lastError = util.LastError;
        if (ret) {
          string cmdkey = element.GetAttribute("commandky");
          ret = ((MonitorLogic2Impl)synthesisObject).SetCmdKey( cmdkey );
          if (!ret) lastError = ((MonitorLogic2Impl)synthesisObject).LastError;
        }
        return ret;
      }
      catch {
        SetLastError((int)ParseErrorCode.ERROR_12806_ELEMENT_NOTFOUND);
        return false;
      }
    }

    /// <summary>
    /// プロトコルコード情報からアドレス単位の読み込みコマンド のパース関数
    /// </summary>
    /// <param name="element">アドレス単位の読み込みコマンド のXml要素</param>
    /// <returns>処理結果</returns>
    /// <remarks>プロトコルコード情報からアドレス単位の読み込みコマンド のパースを行います。</remarks>
    protected override bool ParseMaskAddressReadCommand( XmlElement element )
    {
      // Same flow, delegating to util.ParseMaskAddressReadCommand.
      try {
        IProtocolManager protocolMan = (IProtocolManager)gm.GetProperty("ProtocolManager");
        bool ret = ((VT1ParserUtil)util).ParseMaskAddressReadCommand( element, protocolMan );
        if (!ret) lastError = util.LastError;
        if (ret) {
          string cmdkey = element.GetAttribute("commandky");
          ret = ((MonitorLogic2Impl)synthesisObject).SetCmdKey( cmdkey );
          if (!ret) lastError = ((MonitorLogic2Impl)synthesisObject).LastError;
        }
        return ret;
      }
      catch {
        SetLastError((int)ParseErrorCode.ERROR_12806_ELEMENT_NOTFOUND);
        return false;
      }
    }

    /// <summary>
    /// プロトコルコード情報からアドレス単位の書き込みコマンド のパース関数
    /// </summary>
    /// <param name="element">アドレス単位の書き込みコマンド のXml要素</param>
    /// <returns>処理結果</returns>
    /// <remarks>プロトコルコード情報からアドレス単位の書き込みコマンド のパースを行います。</remarks>
    protected override bool ParseMaskAddressWriteCommand( XmlElement element )
    {
      // Same flow, delegating to util.ParseMaskAddressWriteCommand.
      try {
        IProtocolManager protocolMan = (IProtocolManager)gm.GetProperty("ProtocolManager");
        bool ret = ((VT1ParserUtil)util).ParseMaskAddressWriteCommand( element, protocolMan );
        if (!ret) lastError = util.LastError;
        if (ret) {
          string cmdkey = element.GetAttribute("commandky");
          ret = ((MonitorLogic2Impl)synthesisObject).SetCmdKey( cmdkey );
          if (!ret) lastError = ((MonitorLogic2Impl)synthesisObject).LastError;
        }
        return ret;
      }
      catch {
        SetLastError((int)ParseErrorCode.ERROR_12806_ELEMENT_NOTFOUND);
        return false;
      }
    }

    /// <summary>
    /// プロトコルコード情報からアドレス省略の読み込みコマンド のパース関数
    /// </summary>
    /// <param name="element">アドレス省略の読み込みコマンド のXml要素</param>
    /// <returns>処理結果</returns>
    /// <remarks>プロトコルコード情報からアドレス省略の読み込みコマンド のパースを行います。</remarks>
    protected override bool ParseNonAddressReadCommand( XmlElement element )
    {
      // Same flow, delegating to util.ParseNonAddressReadCommand.
      try {
        IProtocolManager protocolMan = (IProtocolManager)gm.GetProperty("ProtocolManager");
        bool ret = ((VT1ParserUtil)util).ParseNonAddressReadCommand( element, protocolMan );
        if (!ret) lastError = util.LastError;
        if (ret) {
          string cmdkey = element.GetAttribute("commandky");
          ret = ((MonitorLogic2Impl)synthesisObject).SetCmdKey( cmdkey );
          if (!ret) lastError = ((MonitorLogic2Impl)synthesisObject).LastError;
        }
        return ret;
      }
      catch {
        SetLastError((int)ParseErrorCode.ERROR_12806_ELEMENT_NOTFOUND);
        return false;
      }
    }

    /// <summary>
    /// プロトコルコード情報からアドレス省略の書き込みコマンド のパース関数
    /// </summary>
    /// <param name="element">アドレス省略の書き込みコマンド のXml要素</param>
    /// <returns>処理結果</returns>
    /// <remarks>プロトコルコード情報からアドレス省略の書き込みコマンド のパースを行います。</remarks>
    protected override bool ParseNonAddressWriteCommand( XmlElement element )
    {
      // Same flow, delegating to util.ParseNonAddressWriteCommand.
      try {
        IProtocolManager protocolMan = (IProtocolManager)gm.GetProperty("ProtocolManager");
        bool ret = ((VT1ParserUtil)util).ParseNonAddressWriteCommand( element, protocolMan );
        if (!ret) lastError = util.LastError;
        if (ret) {
          string cmdkey = element.GetAttribute("commandky");
          ret = ((MonitorLogic2Impl)synthesisObject).SetCmdKey( cmdkey );
          if (!ret) lastError = ((MonitorLogic2Impl)synthesisObject).LastError;
        }
        return ret;
      }
      catch {
        SetLastError((int)ParseErrorCode.ERROR_12806_ELEMENT_NOTFOUND);
        return false;
      }
    }
    #endregion

    #endregion

    /// <summary>
    /// Adds the TYPES.MECHASYSTEM and ClassCategory.MONITORIMP values to a raw code, so the stored
    /// error carries the system and the class category along with its number.
    /// </summary>
    private int GetLastError( int errorCode )
    {
      return ( errorCode + (int)TYPES.MECHASYSTEM + (int)ClassCategory.MONITORIMP );
    }
    /// <summary>
    /// Used only for errors raised in this class; codes passed up from util or from the target are
    /// stored without this offset.
    /// </summary>
    private void SetLastError( int errorCode )
    {
      lastError = GetLastError(errorCode);
    }
  }
}
