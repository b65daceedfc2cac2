/*
 * Reads unit information from a connected unit and saves it to a file the user picks. Logics
 * arrive through AddLogic: known keys are routed by the LgcTbl setter delegates into fields,
 * command-write logics go into sendCmdLgcTable and file logics into fileSaveLgcTbl, and
 * CheckSetLogic reports whether the required ones are present. DoFunction then runs confirmation,
 * port open, login, system check, the command writes, logout and port close, and finally the save
 * dialog, with later steps guarded by a success flag. Errors travel through the shared lastError
 * field, filled with a fixed offset added by SetLastError, and are shown at the end, optionally
 * swapped for another code.
 */
using System;

using System.Collections;

using System.IO;

using MEXE02CommonLib;

using System.Windows.Forms;



namespace VT1Lib {



  public class UnitInformationExportFunctionImpl : IFunction, IAddLogic ,ILastError,ICancelLogic,ISwapMessageCode,IErrorMessageCode,IConfirmingMessageCode,ICompleteMessageCode,IMemoryRelease{



    #region "[Member]"

    protected ErrorMessageManager errMesManager = ErrorMessageManager.GetErrorMessageManager();

    protected StatusBarManager statusBarMan = StatusBarManager.GetStatusBarManager();



    /// <summary>
    /// Setter signature kept in LgcTbl; AddLogic looks a key up there and calls the setter to store
    /// the object in its typed field.
    /// </summary>
    protected delegate void SetLogic(object o);

    protected Hashtable LgcTbl = new Hashtable();



    protected IDocument doc;

    protected String dataManName;

    protected CmdDataManager2Impl dataMan;

    protected Hashtable resourceTable = new Hashtable();



    protected int lastError;



    // 各ロジック

    protected IProtocolManager protocolMan;



    protected bool breakOperation;



    protected PortLogic portLgc;

    protected LoginLogoutLogic loginoutLgc;

    protected CheckSystemLogic chkSysLgc;

    protected CommuCommonLogic commuCommonLgc;

    protected DriveManageLogic driveManLgc;

    protected SerialLogic seriLgc;

    protected NvLogic shDnNvLgc;



    /// <summary>
    /// Passed to shDnNvLgc.InitializeNv when a cancel shuts the function down.
    /// </summary>
    protected int getRange = 0;

    /// <summary>
    /// Zero means DoFunction asks no confirmation question.
    /// </summary>
    protected int chkMessageCode = 0;

    /// <summary>
    /// Kept with the function error offset already added, by the ErrorMessageCode setter.
    /// </summary>
    protected int errorTitleCode = 0;

    /// <summary>
    /// Zero means no completion message is shown.
    /// </summary>
    protected int completeMessageCode = 0;

    

    protected CmdWriteLogicV2 cmdWriteLgc;

    protected Hashtable chkMessageCodeTbl = new Hashtable();

    /// <summary>
    /// Maps a raw code, compared with the low 16 bits of lastError, to a replacement code that is
    /// shown instead.
    /// </summary>
    protected Hashtable swapMessageCodeTbl = new Hashtable();



    protected CmdWriteLogicV2 upDateLgc;

    protected SaveFileDialog saveFileDlg = new SaveFileDialog();

    /// <summary>
    /// Command-write logics keyed by their AddLogic key; DoFunction runs them in the order
    /// GetSendCmdKeys returns.
    /// </summary>
    protected Hashtable sendCmdLgcTable = new Hashtable();

    /// <summary>
    /// Key of the file logic whose filter is preselected in the save dialog; when no key matches,
    /// the first filter is used.
    /// </summary>
    protected String filterIndexName = "";

    /// <summary>
    /// File logics keyed by AddLogic key; each supplies a dialog filter, an extension and the
    /// SaveFile used for writing.
    /// </summary>
    protected Hashtable fileSaveLgcTbl = new Hashtable();



    #endregion"[Member]"



    #region "[Constructor]"

    public UnitInformationExportFunctionImpl(IDocument doc, String dataManName) {



      // 引数

      this.doc = doc;

      this.dataManName = dataManName;



      //-----------------------

      // Logicテーブル作成

      //-----------------------

      // ログインログアウトロジック

      LgcTbl.Add("LoginLogoutLogic", new SetLogic(this.SetLoginoutLgc));



      // シリアル番号チェックロジック

      LgcTbl.Add("SerialLogic", new SetLogic(this.SetSeriLgc));



      // システムチェックロジック

      LgcTbl.Add("CheckSystemLogic", new SetLogic(this.SetChkSysLgc));



      // シャットダウンNvロジック

      LgcTbl.Add("ShutDownNvLogic", new SetLogic(this.SetShutDownNvLgc));



      // 書込みコマンドロジック

      LgcTbl.Add("CmdWriteLogic", new SetLogic(this.SetCmdWriteLogic));



      //-----------------------

      // 初期化

      //-----------------------

      this.protocolMan = (IProtocolManager)doc.GetProperty("ProtocolManager");



      // Only the port and communication logics are built here; login, system check, command and
      // file logics must come later through AddLogic.
      this.portLgc = new PortLogic(this.doc);



      this.commuCommonLgc = new CommuCommonLogic(this.protocolMan);

    }

    #endregion"[Constructor]"



    #region "[method]"

    #region"ICancelLogic メンバ"



    /// <summary>

    /// 機能を終了する

    /// </summary>

    public virtual void ShutDownCancelProcess() {



      // Cancels communication and drops pending send data, then, when a shutdown Nv logic was
      // added, re-initializes it with getRange; a failure there is kept in lastError.
      commuCommonLgc.Cancel();



      protocolMan.ClearSendData();



      if (shDnNvLgc != null) {

        // 初期設定

        if (!shDnNvLgc.InitializeNv(getRange)) {

          lastError = shDnNvLgc.LastError;

          return;

        }

      }

    }



    /// <summary>

    /// クリア送信

    /// </summary>

    public virtual void ShutDownClearSendData() {



    }



    public virtual void CancelProcess() {



    }

    #endregion



    #region "ISwapMessageCode メンバ"

    /// <summary>

    /// スワップメッセージコードを追加する

    /// </summary>

    public virtual bool AddSwapMessageCode(int orgCode, int newCode) {

      // A code can be swapped only once; a second registration for the same orgCode fails with
      // error 801 and keeps the first mapping.
      if (swapMessageCodeTbl.ContainsKey(orgCode)) {

        SetLastError(801);

        return false;

      }

      swapMessageCodeTbl.Add(orgCode, newCode);

      return true;

    }

    #endregion



    #region "IAddLogic メンバ"



    public virtual bool AddLogic(String key, Object o) {

      // 引数チェック

      if (key.Equals("") || o == null) {

        // An empty key or a null object fails with error 800 before anything is stored.
        SetLastError(800);

        return false;

      }





      // Keys not in LgcTbl have no setter and are only filed by type below; a known key with an
      // object of another type makes the setter's cast throw.
      SetLogic logic = (SetLogic)this.LgcTbl[key];

      if (logic != null) {

        // セット

        logic(o);

      }



      // An object can land both in a field and in a table, e.g. a CmdWriteLogicV2 under key
      // "CmdWriteLogic" sets cmdWriteLgc and is also queued for DoFunction; when a duplicate table
      // key fails with 800, the setter has already run.
      if (o is CmdWriteLogicV2) {

        if (this.sendCmdLgcTable.ContainsKey(key)) {

          SetLastError(800);

          return false;

        }

        this.sendCmdLgcTable.Add(key, o);

      }



      if (o is FileLogicImpl) {

        if (this.fileSaveLgcTbl.ContainsKey(key)) {

          SetLastError(800);

          return false;

        }

        this.fileSaveLgcTbl.Add(key, o);

      }



      return true;

    }



    public virtual bool CheckSetLogic() {

      // Shutdown Nv, serial and cmdWriteLgc are optional; port, login, system check and at least
      // one command and one file logic are required.
      if (this.portLgc == null || this.loginoutLgc == null

        || this.chkSysLgc == null

        || this.sendCmdLgcTable.Count == 0 || this.fileSaveLgcTbl.Count == 0) {



        SetLastError(800);

        return false;

      }

      return true;

    }

    #endregion



    #region "[IFunction]

    /// <summary>

    /// 中断操作を行ったかどうか(Off:Norml(初期設定) On:中断操作)

    /// </summary>

    public virtual bool BreakOperation {

      get {

        return this.breakOperation;

      }

      set {

        this.breakOperation = value;

      }

    }



    /// <summary>

    /// 機能を実行する

    /// </summary>

    /// <returns></returns>

    public virtual bool DoFunction() {



      // Cleared at the start, so a zero at the end means no step of this run recorded an error.
      this.lastError = 0;

      bool ret = true;

      // 確認メッセージの表示

      if (this.chkMessageCode != 0) {

        // Any answer other than Yes ends the function at once, with no error shown.
        if (this.errMesManager.SetError(this.chkMessageCode,

                     MessageBoxButtons.YesNo) != DialogResult.Yes) {

          return true;

        }

      }



      // Port open

      if (!this.portLgc.Open()) {

        // On a failed open the port is closed and the status bar set offline; no logout is
        // attempted because login never ran, and the later steps are skipped through ret.
        this.lastError = this.portLgc.LastError;

        this.portLgc.Close();



        this.statusBarMan.SetOffline();

        ret = false;

      }



      //VD通信のログイン

      CommandRequestResponseHandler responseHandler =

       new CommandRequestResponseHandler(this.OnErrorResponse);



      //ログイン

      if (ret && !loginoutLgc.Login(responseHandler)) {

        // OnErrorResponse may have stored a response code during Login; the login logic's own
        // LastError replaces it here, and logout and port close follow.
        this.CommErrorProcess(loginoutLgc.LastError);

        ret = false;

      }



      //-----------------------

      // システムチェック

      // チェック結果確認(↓)

      // 正常なら次の処理に進む

      // それ以外はエラー画面表示

      //-----------------------

      if (ret) {

        bool result = false;

        bool workingAdjust;

        bool E2PRomCheckOriginal;

        bool moominResult;

        // Only CheckSystemLogic2V2Impl reports the third check; for any other system check logic
        // that result counts as passed.
        if (this.chkSysLgc is CheckSystemLogic2V2Impl) {

          result = ((CheckSystemLogic2V2Impl)chkSysLgc).CheckSystem(out workingAdjust, out E2PRomCheckOriginal, out moominResult);



        } else {

          result = this.chkSysLgc.CheckSystem(out workingAdjust, out E2PRomCheckOriginal);

          moominResult = true;

        }

        // Failures are tested in a fixed order and only the first is reported: the check call
        // itself, then the three flags with codes 5648, 5649 and 5657.
        if (!result) {

          this.lastError = this.chkSysLgc.LastError;



          this.CommErrorProcess(lastError);

          ret = false;

        } else if (!workingAdjust) {

          this.SetLastError(5648);

          this.CommErrorProcess();

          ret = false;

        } else if (!E2PRomCheckOriginal) {

          this.SetLastError(5649);

          this.CommErrorProcess();

          ret = false;

        } else if (!moominResult) {

          this.SetLastError(5657);

          this.CommErrorProcess();

          ret = false;

        }

      }



      //-----------------------

      // ユニット情報(↓)

      //-----------------------

      if (ret) {

        // Runs each queued command logic in turn and stops at the first whose WriteCmd fails,
        // taking its LastError.
        foreach (String sendCmdKey in this.GetSendCmdKeys()) {

          CmdWriteLogicV2 logic = ((CmdWriteLogicV2)sendCmdLgcTable[sendCmdKey]);



          ret = logic.WriteCmd();



          if (!ret) {

            this.lastError = logic.LastError;

            break;

          }

        }



        // Logout and port close run here whether the writes succeeded or not, so the unit is
        // already disconnected when the save dialog opens.
        this.CommErrorProcess();



        // The save dialog only follows a read that succeeded. A cancelled dialog makes the
        // function fail.
        if (ret) {
          ret = this.ViewFileDialog();
        }

      }



      // On success the completion message is shown only when its code is nonzero; that code is
      // passed as set, without the offset used for error codes.
      if (ret) {

        if (completeMessageCode != 0) {

          //ダイアログ表示

          errMesManager.SetError(completeMessageCode, MessageBoxButtons.OK);

        }

        return true;

      }



      // ret is false here, so this branch runs only when some step recorded an error; a cancelled
      // save dialog leaves lastError at 0, so nothing is shown. Every path of DoFunction returns
      // true.
      if (ret || this.lastError != 0) {

        int lasterr = this.lastError;

        // Swap keys are compared with the low 16 bits: SetLastError(5840) stores 448534224, whose
        // low 16 bits are 5840 again, so a swap registered for 5840 replaces it with the new code
        // plus the same offset.
        if (this.swapMessageCodeTbl.ContainsKey(lastError & 0xFFFF)) {

          lasterr =GetLastError((int)swapMessageCodeTbl[lastError & 0xFFFF]);

        }
        this.errMesManager.SetError(this.errorTitleCode, lasterr,MessageBoxButtons.OK);

        return true;

      }



      return true;

    }

    #endregion"[IFunction]



    #region "[protected]

    /// <summary>

    /// ログアウトとProtの切断

    /// </summary>

    /// <param name="lasterror">エラーコード</param>

    /// <summary>
    /// Keys of the command logics DoFunction runs, in the order it runs them.
    /// </summary>
    protected virtual System.Collections.ICollection GetSendCmdKeys() {
      // A Hashtable's key order is set by the table, not by the order of AddLogic calls; a
      // subclass can override this to impose an order.
      return this.sendCmdLgcTable.Keys;
    }

    protected virtual void CommErrorProcess(int lasterror) {



      this.lastError = lasterror;

      this.CommErrorProcess();

    }



    /// <summary>

    /// ログアウトとProtの切断

    /// </summary>

    protected virtual void CommErrorProcess() {

      // Passes the current lastError to the logout, then closes the port and marks the status bar
      // offline; the error paths and the normal end of the command step both come through here.
      this.loginoutLgc.Logout(this.lastError);

      this.portLgc.Close();



      this.statusBarMan.SetOffline();

    }



    /// <summary>

    /// Protから応答を受け取る。

    /// </summary>

    /// <param name="result">結果</param>

    public virtual void OnErrorResponse(int result) {



      // Handed to Login as its response callback; it only records the code, which later steps may
      // overwrite.
      this.lastError = result;



      return;

    }

    #endregion



    #region "[【LgcTableセット】]"

    /// <summary>

    /// ログインロジックの登録

    /// </summary>

    /// <param name="o"></param>

    private void SetLoginoutLgc(Object o) {

      this.loginoutLgc = (LoginLogoutLogic)o;

    }



    /// <summary>

    /// システムチェック結果確認

    /// </summary>

    /// <param name="o"></param>

    private void SetChkSysLgc(Object o) {

      this.chkSysLgc = (CheckSystemLogic)o;

    }



    protected virtual void SetSeriLgc(Object o) {

      this.seriLgc = (SerialLogic)o;

    }



    protected virtual void SetCmdWriteLogic(Object o) {

      this.cmdWriteLgc = (CmdWriteLogicV2)o;

    }



    /// <summary>

    /// シャットダウンパラメータ取得

    /// </summary>

    /// <param name="o"></param>

    protected virtual void SetShutDownNvLgc(Object o) {

      this.shDnNvLgc = (NvLogic)o;

    }

    #endregion



    #region [ファイル保存]

    protected virtual bool ViewFileDialog() {

      bool result = true;

      this.lastError = 0;



      //保存先の指定

      String filter = "";

      // FilterIndex is 1-based: with file logics enumerated as A, B, C and filterIndexName "B",
      // cnt is 2 when B is met and becomes the index.
      int filter_index = 1;

      IDictionaryEnumerator ie = this.fileSaveLgcTbl.GetEnumerator();



      ArrayList exlist = new ArrayList();



      int cnt = 1;

      while (ie.MoveNext()) {

        if ((String)ie.Key == this.filterIndexName) {

          filter_index = cnt;

        }

        FileLogicImpl logic = (FileLogicImpl)ie.Value;

        // Filters are joined with "|", so each logic's Filter must itself be a complete
        // description|pattern pair for SaveFileDialog.
        if (filter != "") {

          filter += "|";

        }

        filter += logic.Filter;

        exlist.Add(logic.Extension);

        cnt++;

      }



      this.saveFileDlg.Filter = filter;

      this.saveFileDlg.FilterIndex = filter_index;



      DialogResult dialog_result = this.saveFileDlg.ShowDialog();

      if (dialog_result == DialogResult.OK) {

        FileStream fs = null;

        String file_path_name = saveFileDlg.FileName;

        bool isDelvalid = false;

        // Path.GetExtension keeps the dot and the result is lowercased, so an extension is
        // accepted only if a logic's Extension is stored lowercase with its dot, e.g. ".txt".
        String ex = Path.GetExtension(file_path_name).ToLower();



        if (!exlist.Contains(ex)) {

          SetLastError(5840);

          ErrorProcess(fs, file_path_name, isDelvalid);

          return false;

        }



        if (!FileUtil.CheckFilePathName(file_path_name)) {

          lastError = FileUtil.LastError;

          ErrorProcess(fs, file_path_name, isDelvalid);

          return false;

        }



        IFileLogic fileLogic = null;

        IDictionaryEnumerator ie2 = this.fileSaveLgcTbl.GetEnumerator();

        // Picks the first file logic whose Extension equals the chosen one; error 5841 if none
        // does.
        while (ie2.MoveNext()) {

          fileLogic = (IFileLogic)ie2.Value;

          if (fileLogic.Extension == ex) {

            break;

          }

          fileLogic = null;

        }



        if (fileLogic == null) {

          SetLastError(5841);

          ErrorProcess(fs, file_path_name, isDelvalid);

          return false;

        }



        // 新規作成するファイルはエラーの際に削除する

        if (!File.Exists(file_path_name)) {

          isDelvalid = true;

        }



        // FileMode.Create replaces an existing file's contents, and a file that already existed is
        // not deleted on failure; only a newly created one is.
        fs = FileUtil.CreateFileStream(file_path_name, FileMode.Create,

         FileAccess.Write);

        if (fs == null) {

          lastError = FileUtil.LastError;

          ErrorProcess(fs, file_path_name, isDelvalid);

          return false;

        }

        // The file logic writes into the open stream; on failure its error code is read by casting
        // it to ILastError.
        if (!fileLogic.SaveFile(fs)) {

          lastError = ((ILastError)fileLogic).LastError;

          ErrorProcess(fs, file_path_name, isDelvalid);

          return false;

        }



        EndProcess(fs);



      } else if (dialog_result == DialogResult.Cancel) {

        // Cancel returns false with lastError still 0; any dialog result other than OK or Cancel
        // counts as success.
        result = false;

      }

      return result;

    }



    /// <summary>
    /// Closes the stream if one was opened and deletes the file only when this attempt created it.
    /// </summary>
    protected virtual void ErrorProcess(FileStream fs, string filePathName, bool isDelete) {

      EndProcess(fs);

      // 新規作成したファイルはエラーの際に削除する

      if (isDelete) {

        FileUtil.DeleteFile(filePathName);

        isDelete = false;

      }

    }



    protected virtual void EndProcess(FileStream fs) {

      // ファイル終了

      if (null != fs) {

        fs.Close();

        fs = null;

      }

    }

    #endregion



    #region "IConfirmingMessageCode メンバ"



    public virtual int ConfirmingMessageCode {

      set {

        this.chkMessageCode = value;

      }

    }



    #endregion



    #region "IErrorMessageCode メンバ"



    public virtual int ErrorMessageCode {

      set {

        // Stored with the same offset SetLastError adds, ready to pass to SetError as the title
        // code.
        this.errorTitleCode = this.GetLastError(value);

      }

    }



    #endregion



    #region"ICompleteMessageCode メンバー"



    public int CompleteMessageCode {

      set { this.completeMessageCode = value; }

    }



    #endregion



    #region "ILastError メンバ"



    public virtual int LastError {

      get {

        return this.lastError;

      }

    }



    /// <summary>

    /// エラーコードとファンクション用エラーを加算する

    /// </summary>

    /// <param name="errorCode">エラーコード</param>

    /// <returns>戻り値</returns>

    private int GetLastError(int errorCode) {

      // Adds two fixed constants, e.g. 800 becomes 448529184.
      return errorCode + 402653184 + 45875200;

    }



    /// <summary>

    /// エラーコードとファンクション用エラーを加算し、LastErrorに設定する

    /// </summary>

    /// <param name="errorCode">エラーコード</param>

    private void SetLastError(int errorCode) {

      this.lastError = this.GetLastError(errorCode);

    }

    #endregion"ILastError メンバ"



    #region"IMemoryRelease メンバー"



    public virtual void MemoryRelease() {

      // Hands this instance to a new MemoryRelease helper's MemRelease.
      MemoryRelease release = new MemoryRelease();

      release.MemRelease(this);

    }



    #endregion



    #endregion



  }

}
