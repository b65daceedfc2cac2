/*
 * Runs a configured DoLogicBase before the usual monitor start function, and parses that function
 * from XML. AddLogic keeps a DoLogicBase in exeLogic and passes any other object to the base
 * class, and CheckSetLogic requires that one was supplied. DoFunction continues to the base
 * function only when the logic succeeds. The parser needs SetDocument before Parse. It builds the
 * function with the data manager named by "dataman", parses the children into it, then calls
 * CheckSetLogic.
 */
using System;
using System.Xml;
using VT1Lib;
using MEXE02CommonLib;

namespace VT1Lib
{
  /// <summary>
  /// モニタ表示ファンクションクラス[ロジックあり]
  /// </summary>
  /// <remarks>モニタ表示ファンクションのなかでロジックを実行するクラスです。</remarks>
  public class MonitorStartFunctionWithDoLogicImpl : MonitorStartFunctionImpl
  {
    /// <summary>
    /// Set only through AddLogic; DoFunction dereferences it, so CheckSetLogic must pass before
    /// DoFunction is called.
    /// </summary>
    protected DoLogicBase exeLogic;

    /// <summary>
    /// モニタ表示ファンクションクラス[ロジックあり]のコンストラクタ
    /// </summary>
    /// <param name="dataMan">データマネージャ</param>
    public MonitorStartFunctionWithDoLogicImpl( BasicDataManager dataMan )
      :base(dataMan)
    {
    }

    #region IAddLogic メンバ
    /// <summary>
    /// ロジックオブジェクトの追加
    /// </summary>
    /// <param name="key">ロジック名</param>
    /// <param name="o">ロジックオブジェクト</param>
    /// <returns>処理結果</returns>
    /// <remarks>ロジックオブジェクトの追加を行います。</remarks>
    public override bool AddLogic(string key, object o)
    {
      bool ret = true;
      // A later DoLogicBase replaces an earlier one, so only the last one given is run.
      if (o is DoLogicBase) {
        exeLogic = (DoLogicBase)o;
        ret = true;
      }
      else {
        ret = base.AddLogic(key, o);
      }
      return ret;
    }
    #endregion

    #region IAddLogic メンバ
    /// <summary>
    /// ロジックオブジェクトのセットチェック
    /// </summary>
    /// <returns>処理結果</returns>
    /// <remarks>ロジックオブジェクトのセットチェックを行います。</remarks>
    public override bool CheckSetLogic()
    {
      bool ret = true;
      if (exeLogic == null) {
        SetLastError((int)ConfigErrorCode.ERROR_56321_DOLOGIC_NOTFOUND);
        ret = false;
      }
      else
        ret = base.CheckSetLogic();
      return ret;
    }
    #endregion


    #region IFunction メンバ
    /// <summary>
    /// このクラスが必要とする機能
    /// </summary>
    /// <returns>処理結果</returns>
    /// <remarks>このクラスが必要とする機能を提供します。</remarks>
    public override bool DoFunction()
    {
      lastError = 0;
      if (!exeLogic.DoLogic()) {
        lastError = exeLogic.LastError;
        // Only the low 16 bits select a replacement. For example, code 0x00A10123 looks up key
        // 0x0123; a hit swaps in the mapped code with this class's offsets, and a miss keeps the
        // logic's code.
        if (swapMessageCodeTbl.ContainsKey(lastError & 0xFFFF)) {
          lastError = GetLastError((int)swapMessageCodeTbl[(lastError & 0xFFFF)]);
        }
        return false;
      }

      // Reached only after the logic succeeded, so the base display step never follows a failed
      // logic.
      return base.DoFunction();
    }
    #endregion

    #region private メソッド
    private int GetLastError( int errorCode )
    {
      return ( errorCode + (int)TYPES.MECHASYSTEM + (int)ClassCategory.FUNCTION_MONITOR_LOGIC );
    }
    private void SetLastError( int errorCode )
    {
      lastError = GetLastError(errorCode);
    }
    #endregion
  }

  public class MonitorStartFunctionWithDoLogicParserImpl : VT1ParserImpl, IDocumentSetter
  {
    protected IDocument doc;
    public MonitorStartFunctionWithDoLogicParserImpl()
    {
    }
    #region IDocumentSetter メンバ

    public void SetDocument(IDocument doc)
    {
      this.doc = doc;
      // Parse reads doc, so this must be called first or Parse fails on a null doc.
      xmlRootPath = doc.XmlRootPath;
    }
    #endregion

    /// <summary>
    /// モニタ表示情報のパース関数
    /// </summary>
    /// <param name="element">モニタ表示情報のXml要素</param>
    /// <returns>処理結果</returns>
    /// <remarks>モニタ表示情報のパースを行います。</remarks>
    public override bool Parse( XmlElement element )
    {
      lastError = 0;
      string dataman = element.GetAttribute( "dataman" );
      if (dataman.Equals("")) {
        SetLastError((int)ParseErrorCode.ERROR_12806_ELEMENT_NOTFOUND);
        return false;
      }
      // The named property is cast without a check, so a wrong type throws here.
      BasicDataManager dataMan = (BasicDataManager)doc.GetProperty(dataman);
      synthesisObject = new MonitorStartFunctionWithDoLogicImpl(dataMan);
      util = new ParserUtil( doc );
      bool ret = base.Parse( element );
      if (ret) {
        // Runs only after a successful base parse, and fails when no child element supplied a
        // DoLogicBase.
        ret = ((IFunction)synthesisObject).CheckSetLogic();
        if (!ret) lastError = ((MEXE02CommonLib.ILastError)(IFunction)synthesisObject).LastError; 
      }
      return ret;
    }

    /// <summary>
    /// Xml情報からモニタ表示ファンクションを生成する関数
    /// </summary>
    /// <returns>パースオブジェクト</returns>
    /// <remarks>Xml情報からモニタ表示ファンクションを生成し返却を行います。</remarks>
    public override object GetParseSynsesisObject()
    {
      return synthesisObject;
    }

    #region private メソッド
    private int GetLastError( int errorCode )
    {
      // Uses ClassCategory.FUNCTIONIMP, a different category from the one the function class above
      // adds to its codes.
      return ( errorCode + (int)TYPES.MECHASYSTEM + (int)ClassCategory.FUNCTIONIMP );
    }
    private void SetLastError( int errorCode )
    {
      lastError = GetLastError(errorCode);
    }
    #endregion
  }

}
