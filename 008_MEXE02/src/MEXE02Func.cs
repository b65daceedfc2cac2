/*
 * Implements menu-driven functions for a frame window and the XML parsers that build and register
 * them: toggling a named control's visibility, applying an MDI layout, and three variants of
 * creating a new document from a series and system picked in a dialog. Each parser checks its
 * element name, creates its function object with the application, registers it through
 * app.AddFunction under the keyname attribute, and then calls base.Parse, with handlers registered
 * by child tag name filling in the function's settings or logic objects. The function objects keep
 * that configuration in fields and act on it later when DoFunction is called. Every class keeps an
 * error code in lastError; most form it by adding a fixed class-specific offset to a small local
 * code, so the same local code such as 289 yields a different value in each class.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Reflection;
using System.Xml;
using System.Resources;

using MEXE02CommonLib;

namespace MEXE02
{
  /// <summary>
  /// Visible Function をコントロールするクラスのための実装
  /// </summary>
  public class FrameWindowControlVisibleFunctionImpl : IFunction, IAddLogic, ILastError
  {
    /// <summary>
    /// Visible を変更するコントロールの名前
    /// </summary>
    string ctrlName = "";
    /// <summary>
    /// 機能を切り替えるメニューアイテムのキー名
    /// </summary>
    string funcKeyName = "";
    IApplication app;
    /// <summary>
    /// Fetched in AddControlName together with menuMan, not in the constructor, so DoFunction needs
    /// AddControlName to have run before it is called.
    /// </summary>
    FrameWindow frameWin;

    public FrameWindowControlVisibleFunctionImpl ( IApplication app )
    {
      this.app = app;
    }

    /// <summary>
    /// Stores the target control and the menu key, then looks up the MenuManager and FrameWindow
    /// from the application. Called from the parser's ParseCtrlData; a second call simply replaces
    /// the earlier control name. Always returns true.
    /// </summary>
    public bool AddControlName(string ctrlName, string keyname)
    {
      this.ctrlName = ctrlName;
      funcKeyName = keyname;

      menuMan = (MenuManager)app.GetProperty("MenuManager");
      frameWin = app.FrameWindow;

      return true;
    }


    #region IAddLogic メンバ

    /// <summary>
    /// This function needs no logic objects, so every key and object is accepted and ignored.
    /// </summary>
    public bool AddLogic(string key, object o)
    {
      return true;
    }

    #endregion

    #region IFunction メンバ

    public bool BreakOperation
    {
      get
      {
        return breakOperation;
      }
      set
      {
        breakOperation = value;
      }
    }

    public bool CheckSetLogic()
    {
      return true;
    }

    /// <summary>
    /// Flips the current visibility of the control named in AddControlName and mirrors the new
    /// state in the checked mark of the menu item keyed by funcKeyName. lastError is reset first so
    /// a value from an earlier call does not survive a successful run.
    /// </summary>
    public bool DoFunction()
    {
      lastError = 0;

      bool v = frameWin.GetControlVisible(ctrlName);

      if (v == false)
        v = true;
      else
        v = false;

      frameWin.SetControlVisible(ctrlName, v);

      // The result reflects only the menu update: the visibility change above is applied whether
      // or not this call succeeds, and on failure the menu manager's own error code is copied into
      // lastError.
      bool ret = menuMan.SetMenuItemChecked(funcKeyName, v);
      if (ret == false)
      {
        lastError = menuMan.LastError;
      }
      return ret;
    }

    #endregion

    #region ILastError メンバ

    public int LastError
    {
      get
      {
        return lastError;
      }
    }

    private int GetLastError(int errorCode)
    {
      return errorCode + 67108864 + 1114112;
    }
    private void SetLastError(int errorCode)
    {
      lastError = GetLastError(errorCode);
    }

    #endregion

    private bool breakOperation = false;
    private int lastError = 0;

    private MenuManager menuMan;
  }


  /// <summary>
  /// Visible Function をコントロールするクラスのパーサ
  /// </summary>
  public class FrameWindowControlVisibleFunctionParserImpl : ParserImpl, IApplicationSetter
  {
    /// <summary>
    /// Maps the child element name ctrldata to ParseCtrlData so the base parser can route those
    /// children here.
    /// </summary>
    public FrameWindowControlVisibleFunctionParserImpl ()
    {
      parseElementTable.Add ( "ctrldata", new ParseElement ( ParseCtrlData ) );
    }
  
    #region IApplicationSetter メンバ

    /// <summary>
    /// Must be called before Parse, which uses app to build and register the function; it also
    /// copies the application's XML root path into the inherited xmlRootPath.
    /// </summary>
    public void SetApplication(IApplication appMan)
    {
      this.app = appMan;
      xmlRootPath = app.XmlRootPath;
    }

    #endregion

    /// <summary>
    /// Accepts only a controlvisiblefunc element with a non-empty keyname. Order matters:
    /// ctrlVisibleFunc is created and registered before base.Parse runs, because ParseCtrlData
    /// writes into it. If AddFunction returns false, 392 is set and no child is parsed.
    /// </summary>
    public override bool Parse(XmlElement element)
    {
      if ( element.Name != "controlvisiblefunc" )
      {
        SetLastError ( 289 );
        return false;
      }
      keyname = element.GetAttribute ( "keyname" );
      if ( keyname.Equals("") )
      {
        SetLastError ( 290 );
        return false;
      }

      ctrlVisibleFunc = new FrameWindowControlVisibleFunctionImpl(app);

      bool ret = app.AddFunction(keyname, ctrlVisibleFunc);
      if ( ret == false )
      {
        SetLastError ( 392 );
        return ret;
      }
      // util is set up before base.Parse so it exists while the child elements are handled.
      util = new ParserUtil ( app );
      ret = base.Parse (element);
      return ret;
    }

    /// <summary>
    /// コントロールの名前を解析する
    /// </summary>
    /// <param name="element">解析する XML 要素</param>
    protected virtual bool ParseCtrlData ( XmlElement element )
    {
      // GetAttribute returns an empty string for a missing attribute, so a ctrldata with no name
      // and one with an empty name both fail with 290.
      string ctrlName = element.GetAttribute("name");
      if ( ctrlName.Equals(""))
      {
        SetLastError ( 290 );
        return false;
      }

      // Passes the keyname from the enclosing element, so the menu item whose check mark is
      // updated is the one the function was registered under.
      ctrlVisibleFunc.AddControlName(ctrlName, keyname);
      return true;
    }

    /// <summary>
    /// サービス固有エラーコードを含んだエラーコードを取得する
    /// </summary>
    /// <param name="errorCode">サービス固有エラーコード</param>
    private int GetLastError ( int errorCode )
    {
      // Adds this parser's fixed offset to the local code. Example: 289 from a wrong element name
      // becomes 289 + 67108864 + 1179648 = 68288801.
      return errorCode + 67108864 + 1179648;
    }
    /// <summary>
    /// エラーコードをエラー変数に保存する
    /// </summary>
    /// <param name="errorCode">サービス固有エラーコード</param>
    private void SetLastError ( int errorCode )
    {
      lastError = GetLastError ( errorCode );
    }
    
 
    protected IApplication app;

    /// <summary>
    /// Created anew on each Parse call; the parser keeps it so that ParseCtrlData can reach it.
    /// </summary>
    protected FrameWindowControlVisibleFunctionImpl ctrlVisibleFunc;
    /// <summary>
    /// Set from the keyname attribute in Parse and reused by ParseCtrlData as the menu key.
    /// </summary>
    protected string keyname;
  }

  /// <summary>
  /// MDI レイアウトメソッドインスタンスを生成するクラス
  /// </summary>
  public class MdiLayoutFunctionImpl : IFunction, IAddLogic, ILastError
  {
    public MdiLayoutFunctionImpl ( IApplication app )
    {
      this.app = app;
    }

    #region IAddLogic メンバ

    public bool AddLogic(string key, object o)
    {
      return true;
    }

    #endregion

    #region IFunction メンバ

    public bool BreakOperation
    {
      get
      {
        return breakOperation;
      }
      set
      {
        breakOperation = value;
      }
    }

    public bool CheckSetLogic()
    {
      return true;
    }

    /// <summary>
    /// Reads the layout name stored by AddMdiLayoutType, converts it to a MdiLayout value and
    /// applies it to the frame window. Enum.Parse is case-sensitive here, so type "Cascade" or
    /// "TileHorizontal" works while "cascade" or an empty string throws; a numeric string such as
    /// "0" is also accepted. Any exception, whether from the conversion or from SetMdiLayout, is
    /// caught and turned into the local code 2562.
    /// </summary>
    public bool DoFunction()
    {
      try
      {
        FrameWindow frameWindow = app.FrameWindow;
        /*レイアウト型への変換*/
        MdiLayout layout = (MdiLayout)Enum.Parse(typeof ( MdiLayout ), layoutType);
        frameWindow.SetMdiLayout( layout );
        return true;
      }
      catch
      {
        SetLastError ( 2562 );
        return false;
      }
    }
    #endregion

    #region ILastError メンバ

    public int LastError
    {
      get
      {
        return lastError;
      }
    }

    #endregion

    /// <summary>
    /// Called by the parser for each layoutdata child, and each call overwrites the previous one,
    /// so only the last type stored is used. The string is not checked here; DoFunction finds out
    /// whether it names a layout.
    /// </summary>
    public void AddMdiLayoutType(string layoutType)
    {
      this.layoutType = layoutType;
    }

    #region local error control member

    private int GetLastError(int errorCode)
    {
      // Example: the local code 2562 becomes 2562 + 67108864 + 1245184 = 68356610.
      return errorCode + 67108864 + 1245184;
    }
    private void SetLastError(int errorCode)
    {
      lastError = GetLastError(errorCode);
    }

    #endregion

    private IApplication app;

    private bool breakOperation = false;
    private int lastError = 0;
    private string layoutType="";
  }

  public class MdiLayoutFunctionParserImpl : ParserImpl, IApplicationSetter
  {
    public MdiLayoutFunctionParserImpl()
    {
      // Routes layoutdata children to ParseLayoutData.
      parseElementTable.Add ( "layoutdata", new ParseElement ( ParseLayoutData ) );
    }

    #region IApplicationSetter メンバ

    /// <summary>
    /// Has to run before Parse, since Parse passes app to the new function and to AddFunction.
    /// </summary>
    public void SetApplication(IApplication appMan)
    {
      app = appMan;
      xmlRootPath = app.XmlRootPath;
    }

    #endregion

    /// <summary>
    /// Checks the element name and keyname, then creates the MdiLayoutFunctionImpl and registers it
    /// before base.Parse, so that ParseLayoutData finds mdiLayoutFunc already in place. Each
    /// failure returns early with 289, 290 or 392, and no child is parsed.
    /// </summary>
    public override bool Parse(XmlElement element)
    {
      /*要素名のチェック*/
      if ( element.Name != "mdilayoutfunc" )
      {
        /*エラーセット*/
        SetLastError ( 289 );
        return false;
      }
      /*キー名取得*/
      string keyName = element.GetAttribute("keyname");
      /*キー名が空かどうかをチェック*/
      if (keyName.Equals(""))
      {
        /*エラーセット*/
        SetLastError ( 290 );
        return false;
      }
      /*機能の生成*/
      mdiLayoutFunc = new MdiLayoutFunctionImpl(app);
      /*キー名をマネージャへ登録する*/
      bool ret = app.AddFunction(keyName, mdiLayoutFunc);
      /*機能の登録に成功したかどうかをチェック*/
      if ( ret == false )
      {
        /*エラーセット*/
        SetLastError ( 392 );
        return ret;
      }
      /*util を生成*/
      util = new ParserUtil ( app );
      /*親クラスのパーサを呼ぶ*/
      ret = base.Parse (element);
      return ret;
    }
   
    /// <summary>
    /// Handles one layoutdata child: an empty or missing type attribute fails with 290; otherwise
    /// the raw string is stored in the function for DoFunction to convert later.
    /// </summary>
    protected virtual bool ParseLayoutData ( XmlElement element )
    {
      /*タイプを取り出す*/
      string layoutType = element.GetAttribute("type");
      /*値が無効かどうかをチェック*/
      if (layoutType.Equals(""))
      {
        /*エラーセット*/
        SetLastError ( 290 );
        return false;
      }

      /*レイアウトのタイプを機能オブジェクトの中に保存しておく*/
      mdiLayoutFunc.AddMdiLayoutType(layoutType);
      return true;
    }


    /// <summary>
    /// サービス固有エラーコードを含んだエラーコードを取得する
    /// </summary>
    /// <param name="errorCode">サービス固有エラーコード</param>
    private int GetLastError ( int errorCode )
    {
      // Example: 289 from a wrong element name becomes 289 + 67108864 + 1310720 = 68419873.
      return errorCode + 67108864 + 1310720;
    }
    /// <summary>
    /// エラーコードをエラー変数に保存する
    /// </summary>
    /// <param name="errorCode">サービス固有エラーコード</param>
    private void SetLastError ( int errorCode )
    {
      lastError = GetLastError ( errorCode );
    }

    protected IApplication app;

    /// <summary>
    /// Points at the function created by the latest Parse call; ParseLayoutData writes into it.
    /// </summary>
    protected MdiLayoutFunctionImpl mdiLayoutFunc;
  }

  /// <summary>
  /// 新規作成機能をインスタンスを生成するクラス
  /// </summary>
  public class NewFileFunction2Impl : IFunction, IAddLogic, ILastError
  {
    /// <summary>
    /// Signature of the setters that store a logic object into a field; LgcTbl maps each accepted
    /// key to one of them.
    /// </summary>
    delegate void SetLogic(object o);

    /// <summary>
    /// Registers the two keys AddLogic understands, CreateDocumentLogic and SelectSystemDialog.
    /// Each maps to a setter that casts the object to its field's type, so the object given under a
    /// key has to be of that type or the cast throws InvalidCastException.
    /// </summary>
    public NewFileFunction2Impl( IApplication app )
    {      
      this.app = app;
      
      LgcTbl.Add("CreateDocumentLogic" , new SetLogic(this.SetCreateDocLgc));
      LgcTbl.Add("SelectSystemDialog", new SetLogic(this.SetSysSeriesDlg));
    }

    #region IAddLogic メンバ

    /// <summary>
    /// Rejects an empty key or a null object with 800; otherwise it looks up the setter for the key
    /// and calls it. The key must be one of the two names registered in the constructor. A later
    /// call with the same key replaces the stored object.
    /// </summary>
    public bool AddLogic(string key, object o)
    {
      if ( key.Equals("") || o == null )
      {
        SetLastError ( 800 );
        return false;
      }
      ((SetLogic)LgcTbl[key])(o);

      return true;
    }

    #endregion

    #region IFunction メンバ

    public bool BreakOperation
    {
      get
      {
        return breakOperation;
      }
      set
      {
        breakOperation = value;
      }
    }

    /// <summary>
    /// Run by the parser after all children are read: both the document logic and the dialog must
    /// have been supplied through AddLogic, or the result is false with 800.
    /// </summary>
    public bool CheckSetLogic()
    {
      if ( createDocLgc == null || selectSystemDialog == null )
      {
        SetLastError ( 800 );
        return false;
      }
      return true;
    }

    

    /// <summary>
    /// Lets the user pick a series and system, creates a document for it and shows its first view.
    /// Closing the dialog with anything but OK ends the call with true and no document. Most
    /// failures after OK return false and also show an error through ErrorMessageManager, passing
    /// this class's 2785 code as the main error and lastError as the detail; a wizard that returns
    /// false ends the call with false and no message from here.
    /// </summary>
    public bool DoFunction()
    {
      lastError = 0;

      /*システム選択ダイアログ用データの用意*/
      Hashtable selectList = new Hashtable();
      ArrayList seriesList = app.GetSeries();
      
      /*リストを追加する*/
      System.Collections.IEnumerator enumerator = seriesList.GetEnumerator();
      ISeries series = null;
      
      // Builds a table from series name to system table for the dialog. Hashtable.Add throws
      // ArgumentException when two series share a name, so series names have to be unique.
      while ( enumerator.MoveNext() )
      {
        series = (ISeries)enumerator.Current ;
        selectList.Add ( series.SeriesName , series.SystemTable );            
      }
      
      /*システム選択ダイアログにリストをセット*/
      selectSystemDialog.SetSelectList( selectList );
      /*システム選択ダイアログの起動*/
      DialogResult ret = selectSystemDialog.ShowDialog(app.FrameWindow);
      /*OK が押されたかどうかをチェック*/
      if ( ret == DialogResult.OK )
      {
        SystemItem system = null;
        string seriesName,systemName;

        /*選択されたシリーズ、システムの取得*/
        seriesName = selectSystemDialog.SeriesName;
        systemName = selectSystemDialog.SystemName;

        /*====================================================*/
        /*ドキュメントの生成処理*/
        enumerator = seriesList.GetEnumerator();
        // Looks up the chosen series again by name; series keeps the matching entry when the loop
        // breaks, and that entry is what CreateDocument receives. If GetSystem finds nothing,
        // system stays null and the else branch reports 2784.
        while ( enumerator.MoveNext() )
        {
          series = (ISeries)enumerator.Current ;
          if ( series.SeriesName == seriesName )
          {
            /*選択されたシステムを取得*/
            system = series.GetSystem(systemName);
            break;
          }
        }

        /*システムの取得に成功したかどうかをチェック*/
        if ( system != null )
        {
          /*ドキュメントクラスを作成*/
          IDocument newDocument = createDocLgc.CreateDocument(series , system , null );
          /*ドキュメントの作成に成功したかどうかをチェック*/
          if ( newDocument == null )
          {
            /*エラーセット*/
            lastError = createDocLgc.LastError;
            // lastError here is the creation logic's own code, not one formed by this class, so
            // the message shows 2785 + 67108864 + 1376256 = 68487905 with the logic's error as the
            // detail.
            errMesManager.SetError(
              GetLastError(2785) ,
              lastError , 
              MessageBoxButtons.OK );
            return false;
          }
          
          /*ウィザードを起動するかどうかをチェック*/
          if ( selectSystemDialog.IsWizard && system.HasWizard )
          {
            // The wizard is a function of the new document, looked up by the name the system
            // supplies; a missing one is reported as 2784.
            IFunction wizardFunc = newDocument.GetFunction ( system.WizardFunction );
            if ( wizardFunc == null )
            {
              SetLastError ( 2784 );
              errMesManager.SetError(
                GetLastError(2785) ,
                lastError , 
                MessageBoxButtons.OK );
              return false;
            }
            /*ウィザードを起動する*/
            bool v = wizardFunc.DoFunction();
            if ( v == false )
              return false;
          }

          // Runs after any wizard has finished: the document receives the mode list for the
          // system's Pid, and its window switches to the system's first view before being shown.
          ArrayList modeList = app.GetModeList(system.Pid);        
          /*モードリストをドキュメントに登録する*/
          newDocument.ModeList = modeList;
          ClientWindowManager clientWin = (ClientWindowManager)newDocument.GetProperty("ClientWindowManager");
          clientWin.ChangeView ( system.FirstViewManagerName );
          clientWin.Show();
        }
        else
        {
          /*エラーセット*/
          SetLastError ( 2784 );
          errMesManager.SetError(
            GetLastError(2785) ,
            lastError , 
            MessageBoxButtons.OK );
          return false;
        }
        /*====================================================*/
      }
      return true;
    }

    #endregion
  
    #region ILastError メンバ

    public int LastError
    {
      get
      {
        return lastError;
      }
    }

    private int GetLastError(int errorCode)
    {
      // Example: 2784 becomes 2784 + 67108864 + 1376256 = 68487904.
      return errorCode + 67108864 + 1376256;
    }
    private void SetLastError(int errorCode)
    {
      lastError = GetLastError(errorCode);
    }

    #endregion
      
    private bool breakOperation = false;
    private int lastError = 0;

    /// <summary>
    /// 自分の IApplication 参照
    /// </summary>
    private IApplication app;
    /// <summary>
    /// デフォルトドキュメントを作成するクラス
    /// </summary>
    private CreateDocumentLogic createDocLgc;
    
    /// <summary>
    /// システムを選択するダイアログ
    /// </summary>
    private SelectSystemDialog2 selectSystemDialog;
      
    /// <summary>
    /// Obtained from ErrorMessageManager.GetErrorMessageManager when the object is created; used to
    /// display the error when a step after the dialog fails.
    /// </summary>
    private ErrorMessageManager errMesManager = ErrorMessageManager.GetErrorMessageManager() ;
    
    
    private Hashtable LgcTbl = new Hashtable();    

    private void SetCreateDocLgc( object o ) { createDocLgc = (CreateDocumentLogic)o; }
    private void SetSysSeriesDlg( object o ) { selectSystemDialog = (SelectSystemDialog2)o; }
  }

  /// <summary>
  /// 新規作成機能をインスタンスを生成した上、IFunctionを登録するクラス
  /// </summary>
  public class NewFileFunction2ParserImpl : ParserImpl , IApplicationSetter
  {
    /// <summary>
    /// Routes loadlogic, resource and resdef children to their handlers. ParseResource runs
    /// base.Parse on another file, so that file's root is handled with this same table.
    /// </summary>
    public NewFileFunction2ParserImpl()
    {
      /*--------------------------------------------------------------*/
      /*新規作成機能用のタグ登録作業*/
      parseElementTable.Add ( "loadlogic", new ParseElement ( ParseLoadLogic ) );
      parseElementTable.Add ( "resource" , new ParseElement ( ParseResource ) );
      parseElementTable.Add ( "resdef" , new ParseElement ( ParseResdef ) );
      /*--------------------------------------------------------------*/
    }


    #region IApplicationSetter メンバ

    public void SetApplication(IApplication app)
    {
      this.app = app;
      xmlRootPath = app.XmlRootPath;
    }

    #endregion


    /// <summary>
    /// Creates the function and registers it under keyname before base.Parse, so ParseLoadLogic can
    /// hand logic objects to newFileFunc. Once the children succeed, CheckSetLogic confirms both
    /// logic objects arrived; if one is missing, the function's own code is copied, which is
    /// 68485920 for the local 800.
    /// </summary>
    public override bool Parse(XmlElement element)
    {
      lastError = 0;
      /*XMLタグ名が正しいかどうかのチェック*/
      if ( element.Name != "newfilefunc" )
      {
        /*エラーセット*/
        SetLastError ( 289 );
        return false;
      }
      
      /*--------------------------------------------------------------*/      
      /*キー名の取得*/
      string keyName = element.GetAttribute("keyname");
     
      /*機能のインスタンス作成し、IApplicationに登録*/
      newFileFunc = new NewFileFunction2Impl(app);
      /*機能のIFunctionをIApplicationに登録する*/
      app.AddFunction(keyName, newFileFunc );

      /*util を生成*/
      util = new ParserUtil ( app );
      /*--------------------------------------------------------------*/
      /*親の機能を呼出し*/
      if ( base.Parse(element) == false )
      {
        return false;
      }
      /*--------------------------------------------------------------*/
      /*----------------------------------------*/
      /*Logicへの登録がすべて完了したかどうかをチェック*/
      bool ret = newFileFunc.CheckSetLogic();
      if ( ret == false )
      {
        /*エラーをセット*/
        lastError = newFileFunc.LastError;
      }
      /*----------------------------------------*/
      return ret;
    }

    /// <summary>
    /// Reads the assembly name, class name and key from a loadlogic element; if any is empty it
    /// fails with 289. The instance comes from AssemblyManager and is passed to AddLogic under
    /// keyname, so keyname has to be CreateDocumentLogic or SelectSystemDialog. If the object is
    /// null, AddLogic refuses it with 800, and that code is copied into lastError.
    /// </summary>
    protected virtual bool ParseLoadLogic( XmlElement element)
    {
      string id = element.GetAttribute("logicassembly");
      string classID = element.GetAttribute("logicclass");

      string keyName = element.GetAttribute("keyname");
      if( id.Equals("")  || classID.Equals("") || keyName.Equals("") )
      {
        SetLastError ( 289 );
        return false;
      }
      
      object logic = AssemblyManager.GetInstance().CreateInstance ( id, classID );
      
      bool ret = newFileFunc.AddLogic(keyName,logic);
      if ( ret == false )
      {
        /*エラーをセット*/
        lastError = newFileFunc.LastError;
      }
      return ret;
    }

    /// <summary>
    /// リソースファイルの情報を読み込むためのメソッド
    /// </summary>
    protected virtual bool ParseResource ( XmlElement element)
    {
      /*アクセス可能かどうかをチェック*/
      string fullPath = xmlRootPath + "\\" + element.GetAttribute("file");
      // The file attribute is joined to xmlRootPath with a backslash: root conf and file res.xml
      // give conf\res.xml.
      XmlDocument xml = new XmlDocument();
      // With XmlResolver set to null, the loader does not fetch external DTDs or entities
      // referenced by the file.
      xml.XmlResolver = null;
      try
      {
        // Any load failure, whether a missing file or malformed XML, becomes 288; on success the
        // loaded root element goes through base.Parse.
        xml.Load(fullPath);
      }
      catch
      {
        /*エラーをセット*/
        SetLastError ( 288 );
        return false;
      }
      return base.Parse(xml.DocumentElement);
    }

    /// <summary>
    /// デフォルトのファイル名を解析するためのメソッド
    /// </summary>
    protected virtual bool ParseResdef ( XmlElement element)
    {
      // Each resdef adds one default file name to the application; an empty or missing name fails
      // with 290.
      string fileName = element.GetAttribute("name");
      if ( fileName.Equals("") )
      {        
        SetLastError ( 290 );
        return false;
      }

      app.AddDefaultFileName ( fileName );
      return true;
    }
    /// <summary>
    /// サービス固有エラーコードを含んだエラーコードを取得する
    /// </summary>
    /// <param name="errorCode">サービス固有エラーコード</param>
    private int GetLastError ( int errorCode )
    {
      // Example: 288 from a failed resource load becomes 288 + 67108864 + 1441792 = 68550944.
      return errorCode + 67108864 + 1441792;
    }
    /// <summary>
    /// エラーコードをエラー変数に保存する
    /// </summary>
    /// <param name="errorCode">サービス固有エラーコード</param>
    private void SetLastError ( int errorCode )
    {
      lastError = GetLastError ( errorCode );
    }
    
    /// <summary>
    /// 新規作成機能のインスタンス
    /// </summary>
    protected NewFileFunction2Impl newFileFunc;

    protected IApplication app;
    
    
  }
  /// <summary>
  /// 新規作成機能をインスタンスを生成するクラス
  /// </summary>
  public class NewFileFunction3Impl : IFunction, IAddLogic, ILastError
  {
    
    delegate void SetLogic(object o);

    /// <summary>
    /// Same key setup as NewFileFunction2Impl, but the object given under SelectSystemDialog must
    /// now be a SelectSystemDialog3.
    /// </summary>
    public NewFileFunction3Impl( IApplication app )
    {      
      this.app = app;
      
      LgcTbl.Add("CreateDocumentLogic" , new SetLogic(this.SetCreateDocLgc));
      LgcTbl.Add("SelectSystemDialog", new SetLogic(this.SetSysSeriesDlg));
    }

    #region IAddLogic メンバ

    public bool AddLogic(string key, object o)
    {
      if ( key.Equals("") || o == null )
      {
        SetLastError ( 800 );
        return false;
      }
      ((SetLogic)LgcTbl[key])(o);

      return true;
    }

    #endregion

    #region IFunction メンバ

    public bool BreakOperation
    {
      get
      {
        return breakOperation;
      }
      set
      {
        breakOperation = value;
      }
    }

    public bool CheckSetLogic()
    {
      if ( createDocLgc == null || selectSystemDialog == null )
      {
        SetLastError ( 800 );
        return false;
      }
      return true;
    }


    /// <summary>
    /// Follows the same dialog-driven creation as the version-2 class, extended for actuators. When
    /// the chosen system is a SystemItem2, the actuator picked in the dialog supplies Sid0, Sid1
    /// and initial data values, and then either a wizard or a direct display setup follows. After
    /// the window is shown, the document must provide an AxisManager, and the selected axis is
    /// applied when more than one axis is connected.
    /// </summary>
    public bool DoFunction()
    {
      lastError = 0;

      /*システム選択ダイアログ用データの用意*/
      Dictionary<string, IEnumerable<SystemItem>> selectList = new Dictionary<string, IEnumerable<SystemItem>>();
      ArrayList seriesList = app.GetSeries();
      
      /*リストを追加する*/
      System.Collections.IEnumerator enumerator = seriesList.GetEnumerator();
      ISeries series = null;


      // The dialog receives each series' SystemItemList keyed by series name; Dictionary.Add
      // throws ArgumentException on a repeated series name.
      foreach (ISeries item in seriesList)
      {
        selectList.Add(item.SeriesName, item.SystemItemList);
      }

      
      /*システム選択ダイアログにリストをセット*/
      selectSystemDialog.SetSelectList( selectList );
      /*システム選択ダイアログの起動*/
      DialogResult ret = selectSystemDialog.ShowDialog(app.FrameWindow);
      /*OK が押されたかどうかをチェック*/
      if ( ret == DialogResult.OK )
      {
        SystemItem system = null;
        string seriesName,systemName,actuatorName;

        /*選択されたシリーズ、システムの取得*/
        seriesName = selectSystemDialog.SeriesName;
        systemName = selectSystemDialog.SystemName;
        // ActuatorName is read for every selection but used only when the system turns out to be a
        // SystemItem2.
        actuatorName = selectSystemDialog.ActuatorName;

        /*====================================================*/
        /*ドキュメントの生成処理*/
        enumerator = seriesList.GetEnumerator();
        while ( enumerator.MoveNext() )
        {
          series = (ISeries)enumerator.Current ;
          if ( series.SeriesName == seriesName )
          {
            /*選択されたシステムを取得*/
            system = series.GetSystem(systemName);
            break;
          }
        }

        /*システムの取得に成功したかどうかをチェック*/
        if ( system != null )
        {
          // The actuator's Sid0, Sid1 and name are written onto the system before CreateDocument,
          // so the document is created from a system already carrying the chosen actuator's
          // values. ActuatorTable is indexed by the name the dialog returned.
          if ( system is SystemItem2 )
          {
            /*選択されたアクチュエータアイテムからsid0,1を得る*/

            ActuatorItem item = (ActuatorItem)((SystemItem2)system).ActuatorTable[actuatorName];
            ((SystemItem2)system).Sid0 = item.Sid0;
            ((SystemItem2)system).Sid1 = item.Sid1;
            ((SystemItem2)system).ActuatorName = actuatorName;
          }

          /*ドキュメントクラスを作成*/
          IDocument newDocument = createDocLgc.CreateDocument(series , system , null );
          /*ドキュメントの作成に成功したかどうかをチェック*/
          if ( newDocument == null )
          {
            /*エラーセット*/
            lastError = createDocLgc.LastError;
            errMesManager.SetError(
              GetLastError(2785) ,
              lastError , 
              MessageBoxButtons.OK );
            return false;
          }

          if (system is SystemItem2)
          {
            // The same actuator entry is fetched again for the steps that follow document
            // creation.
            ActuatorItem item =
              (ActuatorItem)((SystemItem2)system).ActuatorTable[actuatorName];
            /* Set Parameter */
            IDataManagerSetter dataMan = newDocument.GetProperty("DataManager") as IDataManagerSetter;
            // Each pair in InitializeParameter is passed to SetData as Item1 and Item2, in list
            // order; if the document has no DataManager implementing IDataManagerSetter, no values
            // are written.
            if (dataMan != null)
            {
              foreach (var item_id in item.InitializeParameter)
              {
                dataMan.SetData(item_id.Item1, item_id.Item2);

              }
            }
            /*===*/

            /*ウィザードを起動するかどうかをチェック*/
            if (selectSystemDialog.IsWizard && item.HasWizard)
            {
              /*アクチュエータアイテムからウィザードを取得する*/
              IFunction wizardFunc = newDocument.GetFunction(item.WizardFunction);
              // The wizard here comes from the actuator item, not the system. WizardCore reports a
              // missing wizard itself; a wizard that runs and returns false just ends DoFunction
              // with false.
              if (WizardCore(wizardFunc) == false)
                return false;
            }
            else
            {
              /*表示処理*/

              IMechaSpecManager mechaSpecMan = newDocument.GetProperty("MechaSpecManager") as IMechaSpecManager;
              // This is the display setup used when no wizard runs: unit information comes from
              // the actuator's MechaForm and the display resource from its MinMovement, and then
              // all views are refreshed.
              IMechaSpecViewManager mechaSpecViewMan = newDocument.GetProperty("MechaSpecViewManager") as IMechaSpecViewManager;
              var systemitem2 = system as SystemItem2;
              // systemitem2.ActuatorName was set to actuatorName above, so this finds the same
              // entry as item.
              var actuatorItem = systemitem2 != null ? systemitem2.ActuatorTable[systemitem2.ActuatorName] as ActuatorItem : null;

              // If either manager or the actuator entry is missing, the display step is skipped
              // without error.
              if (mechaSpecMan != null &&
                  actuatorItem != null &&
                  mechaSpecViewMan != null)
              {
                mechaSpecMan
                  .SetUnitInformation(true,
                                      (MEC_TYPE?)actuatorItem.MechaForm);

                // Both SetDisplayResource and UpdateAllView run before either result is checked; a
                // false from either sets 2784 and shows 2785, which is 71633633.
                bool resource_result = mechaSpecViewMan
                    .SetDisplayResource(false,
                                        actuatorItem.MinMovement);

                bool view_result = mechaSpecViewMan.UpdateAllView();

                if (!resource_result || !view_result)
                {
                  /*エラーセット*/
                  SetLastError(2784);
                  errMesManager.SetError(
                    GetLastError(2785),
                    lastError,
                    MessageBoxButtons.OK);
                  return false;
                }
              }

              /*表示処理*/
            }

            // Called only after the initial SetData calls and after the wizard or display step.
            dataMan.ClearSaveModify();
            /*===*/
          }
          else if ( selectSystemDialog.IsWizard && system.HasWizard )
          {
            // For other system types the wizard is looked up by the system's WizardFunction, as in
            // the version-2 class.
            IFunction wizardFunc = newDocument.GetFunction ( system.WizardFunction );

            if ( WizardCore(wizardFunc) == false )
              return false;
          }

          ArrayList modeList = app.GetModeList(system.Pid);        
          /*モードリストをドキュメントに登録する*/
          newDocument.ModeList = modeList;
          ClientWindowManager clientWin = (ClientWindowManager)newDocument.GetProperty("ClientWindowManager");
          clientWin.ChangeView ( system.FirstViewManagerName );
          clientWin.Show();

          // Looked up after the window is shown. Without an AxisManager, 393 is set (71631241),
          // IsPreClose is cleared and the window just shown is closed, and the call returns false
          // with no message box.
          AxisManager axisMan = (AxisManager)newDocument.GetProperty("AxisManager");
          if ( axisMan == null )
          {
            //エラー処理　Axis情報がない
            SetLastError ( 393 );
            clientWin.IsPreClose = false;
            clientWin.Close();
            return false;
          }
          // The axis choice applies only when more than one axis can be connected and the dialog
          // asked for detection; with ConnectionAxisMax 1, ChangeAxis is not called.
          if ( axisMan.ConnectionAxisMax > 1 && selectSystemDialog.IsAxisDetection )
          {
            // Change Axis
            int axis = selectSystemDialog.Axis;
            axisMan.ChangeAxis ( axis );
          }

        }
        else
        {
          /*エラーセット*/
          SetLastError ( 2784 );
          errMesManager.SetError(
            GetLastError(2785) ,
            lastError , 
            MessageBoxButtons.OK );
          return false;
        }
        /*====================================================*/
      }
      // Also reached when the dialog is closed without OK.
      return true;
    }
    /// <summary>
    /// ウィザードを起動する
    /// </summary>
    ///<param name="wizFunc">wizard function</param>
    ///<returns>ウィザードが正常に終了したかどうか</returns>
    private bool WizardCore(IFunction wizFunc)
    {
      // IsWizard is cleared first on the dialog object, which this class keeps in a field and
      // reuses on every DoFunction call, so the next run does not inherit the wizard choice unless
      // it is set again.
      selectSystemDialog.IsWizard = false;

      // A null wizard function sets 2784 and shows the 2785 message; otherwise the result is
      // whatever the wizard's DoFunction returns.
      if ( wizFunc == null )
      {
        SetLastError ( 2784 );
        errMesManager.SetError(
          GetLastError(2785) ,
          lastError , 
          MessageBoxButtons.OK );
        return false;
      }
      /*ウィザードを起動する*/
      if ( wizFunc.DoFunction() == false )
        return false;
      return true;
    }
    #endregion
  
    #region ILastError メンバ

    public int LastError
    {
      get
      {
        return lastError;
      }
    }

    private int GetLastError(int errorCode)
    {
      // Example: 800 from AddLogic or CheckSetLogic becomes 800 + 67108864 + 4521984 = 71631648.
      return errorCode + 67108864 + 4521984;
    }
    private void SetLastError(int errorCode)
    {
      lastError = GetLastError(errorCode);
    }

    #endregion
      
    private bool breakOperation = false;
    private int lastError = 0;

    /// <summary>
    /// 自分の IApplication 参照
    /// </summary>
    private IApplication app;
    /// <summary>
    /// デフォルトドキュメントを作成するクラス
    /// </summary>
    private CreateDocumentLogic createDocLgc;
    
    /// <summary>
    /// システムを選択するダイアログ
    /// </summary>
    private SelectSystemDialog3 selectSystemDialog;
      
    private ErrorMessageManager errMesManager = ErrorMessageManager.GetErrorMessageManager() ;
    
    
    private Hashtable LgcTbl = new Hashtable();    

    private void SetCreateDocLgc( object o ) { createDocLgc = (CreateDocumentLogic)o; }
    private void SetSysSeriesDlg( object o ) { selectSystemDialog = (SelectSystemDialog3)o; }
  }

  /// <summary>
  /// 新規作成機能をインスタンスを生成した上、IFunctionを登録するクラス
  /// </summary>
  public class NewFileFunction3ParserImpl : ParserImpl , IApplicationSetter
  {
    /// <summary>
    /// Same handler routing as NewFileFunction2ParserImpl; only the type of function created in
    /// Parse differs.
    /// </summary>
    public NewFileFunction3ParserImpl()
    {
      /*--------------------------------------------------------------*/
      /*新規作成機能用のタグ登録作業*/
      parseElementTable.Add ( "loadlogic", new ParseElement ( ParseLoadLogic ) );
      parseElementTable.Add ( "resource" , new ParseElement ( ParseResource ) );
      parseElementTable.Add ( "resdef" , new ParseElement ( ParseResdef ) );
      /*--------------------------------------------------------------*/
    }


    #region IApplicationSetter メンバ

    public void SetApplication(IApplication app)
    {
      this.app = app;
      xmlRootPath = app.XmlRootPath;
    }

    #endregion


    /// <summary>
    /// Creates a NewFileFunction3Impl, so the SelectSystemDialog object loaded through loadlogic
    /// has to be a SelectSystemDialog3.
    /// </summary>
    public override bool Parse(XmlElement element)
    {
      lastError = 0;
      /*XMLタグ名が正しいかどうかのチェック*/
      if ( element.Name != "newfilefunc" )
      {
        /*エラーセット*/
        SetLastError ( 289 );
        return false;
      }

      /*--------------------------------------------------------------*/      
      /*キー名の取得*/
      string keyName = element.GetAttribute("keyname");
     
      /*機能のインスタンス作成し、IApplicationに登録*/
      newFileFunc = new NewFileFunction3Impl(app);
      /*機能のIFunctionをIApplicationに登録する*/
      app.AddFunction(keyName, newFileFunc );

      /*util を生成*/
      util = new ParserUtil ( app );
      /*--------------------------------------------------------------*/
      /*親の機能を呼出し*/
      if ( base.Parse(element) == false )
      {
        return false;
      }
      /*--------------------------------------------------------------*/
      /*----------------------------------------*/
      /*Logicへの登録がすべて完了したかどうかをチェック*/
      bool ret = newFileFunc.CheckSetLogic();
      if ( ret == false )
      {
        /*エラーをセット*/
        lastError = newFileFunc.LastError;
      }
      /*----------------------------------------*/
      return ret;
    }

    protected virtual bool ParseLoadLogic( XmlElement element)
    {
      string id = element.GetAttribute("logicassembly");
      string classID = element.GetAttribute("logicclass");

      string keyName = element.GetAttribute("keyname");
      if( id.Equals("")  || classID.Equals("") || keyName.Equals("") )
      {
        SetLastError ( 289 );
        return false;
      }
      
      // The object comes from AssemblyManager by assembly and class name; its type is checked only
      // by the cast inside the function's setter.
      object logic = AssemblyManager.GetInstance().CreateInstance ( id, classID );
      
      bool ret = newFileFunc.AddLogic(keyName,logic);
      if ( ret == false )
      {
        /*エラーをセット*/
        lastError = newFileFunc.LastError;
      }
      return ret;
    }

    /// <summary>
    /// リソースファイルの情報を読み込むためのメソッド
    /// </summary>
    protected virtual bool ParseResource ( XmlElement element)
    {
      /*アクセス可能かどうかをチェック*/
      string fullPath = xmlRootPath + "\\" + element.GetAttribute("file");
      XmlDocument xml = new XmlDocument();
      // Same loading rules as in the version-2 parser: external resources are not resolved, and
      // any load failure becomes 288.
      xml.XmlResolver = null;
      try
      {
        xml.Load(fullPath);
      }
      catch
      {
        /*エラーをセット*/
        SetLastError ( 288 );
        return false;
      }
      return base.Parse(xml.DocumentElement);
    }

    /// <summary>
    /// デフォルトのファイル名を解析するためのメソッド
    /// </summary>
    protected virtual bool ParseResdef ( XmlElement element)
    {
      string fileName = element.GetAttribute("name");
      if ( fileName.Equals("") )
      {        
        SetLastError ( 290 );
        return false;
      }

      app.AddDefaultFileName ( fileName );
      return true;
    }
    /// <summary>
    /// サービス固有エラーコードを含んだエラーコードを取得する
    /// </summary>
    /// <param name="errorCode">サービス固有エラーコード</param>
    private int GetLastError ( int errorCode )
    {
      // Example: 289 from a wrong element name becomes 289 + 67108864 + 4587520 = 71696673.
      return errorCode + 67108864 + 4587520;
    }
    /// <summary>
    /// エラーコードをエラー変数に保存する
    /// </summary>
    /// <param name="errorCode">サービス固有エラーコード</param>
    private void SetLastError ( int errorCode )
    {
      lastError = GetLastError ( errorCode );
    }
    
    /// <summary>
    /// 新規作成機能のインスタンス
    /// </summary>
    protected NewFileFunction3Impl newFileFunc;

    protected IApplication app;
    
    
  }


  /// <summary>
  /// 新規作成機能をインスタンスを生成するクラス
  /// </summary>
  public class NewFileFunction4Impl : IFunction, IAddLogic, ILastError
  {

    delegate void SetLogic(object o);

    /// <summary>
    /// Same key table as the other new-file functions, with SelectSystemDialog4 as the dialog type.
    /// </summary>
    public NewFileFunction4Impl(IApplication app)
    {
      this.app = app;

      LgcTbl.Add("CreateDocumentLogic", new SetLogic(this.SetCreateDocLgc));
      LgcTbl.Add("SelectSystemDialog", new SetLogic(this.SetSysSeriesDlg));
    }

    #region IAddLogic メンバ

    public bool AddLogic(string key, object o)
    {
      if (key.Equals("") || o == null)
      {
        SetLastError(800);
        return false;
      }
      ((SetLogic)LgcTbl[key])(o);

      return true;
    }

    #endregion

    #region IFunction メンバ

    public bool BreakOperation
    {
      get
      {
        return breakOperation;
      }
      set
      {
        breakOperation = value;
      }
    }

    public bool CheckSetLogic()
    {
      if (createDocLgc == null || selectSystemDialog == null)
      {
        SetLastError(800);
        return false;
      }
      return true;
    }

    /// <summary>
    /// Follows NewFileFunction3Impl but runs no wizard: for a SystemItem2 the actuator values are
    /// copied, initial data is written and the display setup always runs, while for other systems
    /// the document is shown directly after creation.
    /// </summary>
    public bool DoFunction()
    {
      lastError = 0;

      /*システム選択ダイアログ用データの用意*/
      Dictionary<string, IEnumerable<SystemItem>> selectList = new Dictionary<string, IEnumerable<SystemItem>>();
      ArrayList seriesList = app.GetSeries();

      /*リストを追加する*/
      System.Collections.IEnumerator enumerator = seriesList.GetEnumerator();
      ISeries series = null;


      foreach (ISeries item in seriesList)
      {
        selectList.Add(item.SeriesName, item.SystemItemList);
      }

      /*システム選択ダイアログにリストをセット*/
      selectSystemDialog.SetSelectList(selectList);
      /*システム選択ダイアログの起動*/
      DialogResult ret = selectSystemDialog.ShowDialog(app.FrameWindow);
      /*OK が押されたかどうかをチェック*/
      if (ret == DialogResult.OK)
      {
        SystemItem system = null;
        string seriesName, systemName, actuatorName;

        /*選択されたシリーズ、システムの取得*/
        seriesName = selectSystemDialog.SeriesName;
        systemName = selectSystemDialog.SystemName;
        actuatorName = selectSystemDialog.ActuatorName;

        /*====================================================*/
        /*ドキュメントの生成処理*/
        enumerator = seriesList.GetEnumerator();
        while (enumerator.MoveNext())
        {
          series = (ISeries)enumerator.Current;
          if (series.SeriesName == seriesName)
          {
            /*選択されたシステムを取得*/
            system = series.GetSystem(systemName);
            break;
          }
        }

        /*システムの取得に成功したかどうかをチェック*/
        if (system != null)
        {
          // Same actuator transfer as in the version-3 class, done before CreateDocument.
          if (system is SystemItem2)
          {
            /*選択されたアクチュエータアイテムからsid0,1を得る*/

            ActuatorItem item = (ActuatorItem)((SystemItem2)system).ActuatorTable[actuatorName];
            ((SystemItem2)system).Sid0 = item.Sid0;
            ((SystemItem2)system).Sid1 = item.Sid1;
            ((SystemItem2)system).ActuatorName = actuatorName;
          }

          /*ドキュメントクラスを作成*/
          IDocument newDocument = createDocLgc.CreateDocument(series, system, null);
          /*ドキュメントの作成に成功したかどうかをチェック*/
          if (newDocument == null)
          {
            /*エラーセット*/
            lastError = createDocLgc.LastError;
            errMesManager.SetError(
              GetLastError(2785),
              lastError,
              MessageBoxButtons.OK);
            return false;
          }

          if (system is SystemItem2)
          {
            ActuatorItem item =
              (ActuatorItem)((SystemItem2)system).ActuatorTable[actuatorName];
            /* Set Parameter */
            IDataManagerSetter dataMan = newDocument.GetProperty("DataManager") as IDataManagerSetter;
            if (dataMan != null)
            {
              foreach (var item_id in item.InitializeParameter)
              {
                dataMan.SetData(item_id.Item1, item_id.Item2);

              }
            }
            /*===*/

            /*表示処理*/
            IMechaSpecManager mechaSpecMan = newDocument.GetProperty("MechaSpecManager") as IMechaSpecManager;
            IMechaSpecViewManager mechaSpecViewMan = newDocument.GetProperty("MechaSpecViewManager") as IMechaSpecViewManager;
            var systemitem2 = system as SystemItem2;
            var actuatorItem = systemitem2 != null ? systemitem2.ActuatorTable[systemitem2.ActuatorName] as ActuatorItem : null;

            // If either manager or the actuator entry is missing, the display step is skipped; a
            // false from SetDisplayResource or UpdateAllView sets 2784 (72944352) and shows
            // 72944353.
            if (mechaSpecMan != null &&
                actuatorItem != null &&
                mechaSpecViewMan != null)
            {
              mechaSpecMan
                .SetUnitInformation(true,
                                    (MEC_TYPE?)actuatorItem.MechaForm);

              bool resource_result = mechaSpecViewMan
                                       .SetDisplayResource(false,
                                                           actuatorItem.MinMovement);

              bool view_result = mechaSpecViewMan.UpdateAllView();

              if (!resource_result || !view_result)
              {
                /*エラーセット*/
                SetLastError(2784);
                errMesManager.SetError(
                  GetLastError(2785),
                  lastError,
                  MessageBoxButtons.OK);
                return false;
              }
            }

            /*表示処理*/

            dataMan.ClearSaveModify();
            /*===*/
          }

          ArrayList modeList = app.GetModeList(system.Pid);
          /*モードリストをドキュメントに登録する*/
          newDocument.ModeList = modeList;
          ClientWindowManager clientWin = (ClientWindowManager)newDocument.GetProperty("ClientWindowManager");
          clientWin.ChangeView(system.FirstViewManagerName);
          clientWin.Show();

          // The AxisManager check and the optional axis change work as in the version-3 class; a
          // missing manager gives 393, which is 72941961.
          AxisManager axisMan = (AxisManager)newDocument.GetProperty("AxisManager");
          if (axisMan == null)
          {
            //エラー処理　Axis情報がない
            SetLastError(393);
            clientWin.IsPreClose = false;
            clientWin.Close();
            return false;
          }
          if (axisMan.ConnectionAxisMax > 1 && selectSystemDialog.IsAxisDetection)
          {
            // Change Axis
            int axis = selectSystemDialog.Axis;
            axisMan.ChangeAxis(axis);
          }
        }
        else
        {
          /*エラーセット*/
          SetLastError(2784);
          errMesManager.SetError(
            GetLastError(2785),
            lastError,
            MessageBoxButtons.OK);
          return false;
        }
        /*====================================================*/
      }
      return true;
    }
    #endregion

    #region ILastError メンバ

    public int LastError
    {
      get
      {
        return lastError;
      }
    }

    private int GetLastError(int errorCode)
    {
      // Example: 800 becomes 800 + 67108864 + 5832704 = 72942368.
      return errorCode + 67108864 + 5832704;
    }
    private void SetLastError(int errorCode)
    {
      lastError = GetLastError(errorCode);
    }

    #endregion

    private bool breakOperation = false;
    private int lastError = 0;

    /// <summary>
    /// 自分の IApplication 参照
    /// </summary>
    private IApplication app;
    /// <summary>
    /// デフォルトドキュメントを作成するクラス
    /// </summary>
    private CreateDocumentLogic createDocLgc;

    /// <summary>
    /// システムを選択するダイアログ
    /// </summary>
    private SelectSystemDialog4 selectSystemDialog;

    private ErrorMessageManager errMesManager = ErrorMessageManager.GetErrorMessageManager();


    private Hashtable LgcTbl = new Hashtable();

    private void SetCreateDocLgc(object o) { createDocLgc = (CreateDocumentLogic)o; }
    private void SetSysSeriesDlg(object o) { selectSystemDialog = (SelectSystemDialog4)o; }
  }
}
