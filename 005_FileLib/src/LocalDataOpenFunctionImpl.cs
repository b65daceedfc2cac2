/*
 * Lets the user pick a local file and loads it into the document through the file logic registered
 * for its extension. AddLogic collects the logics into a key table, and DoFunction builds the open
 * dialog's filter list and default filter index from that table in a single enumeration. After the
 * dialog closes, the chosen file's extension must belong to a registered logic; the method then
 * reads the access rules of the path to choose between read-write and read-only access, opens a
 * stream, and runs the matching logic's GetHeaderItem and then OpenFile. On any failure the stream
 * is closed and an error message is shown through the shared error message manager.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.IO;
using System.ComponentModel;

using MEXE02CommonLib;

namespace FileLib
{

    /// <summary>
    /// ローカルデータ開く機能のデフォルト実装
    /// </summary>
    public class LocalDataOpenFunctionImpl : IFunction, IAddLogic, ILastError, IMemoryRelease
    {
        #region メンバ変数
        /// <summary>処理中断フラグ</summary>
        protected bool breakOperation = false;

        /// <summary>エラーコード</summary>
        protected int lastError;

        /// <summary>ドキュメントインタフェース</summary>
        protected IDocument doc = null;

        /// <summary>ローカルデータファイルロジックを格納するテーブル</summary>
        protected Hashtable fileLgcTable = new Hashtable();

        /// <summary>ファイルオープンダイアログ</summary>
        protected OpenFileDialog openFileDlg = new OpenFileDialog();

        /// <summary>フィルタインデックス名</summary>
        protected string filterIndexName = null;

        /// <summary>エラーメッセージ管理</summary>
        protected ErrorMessageManager errMesManager = ErrorMessageManager.GetErrorMessageManager();
        #endregion

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="doc">ドキュメントインタフェース</param>
        public LocalDataOpenFunctionImpl(IDocument doc)
        {
            this.doc = doc;
            // FileOk fires while the dialog is still open, so the handler can refuse an invalid
            // path before ShowDialog returns.
            openFileDlg.FileOk += new CancelEventHandler(OnOpenFileDialogFileOk);
        }
        #endregion

        #region <<<<<<<<<<< IAddLogic実装メソッド >>>>>>>>>>>
        /// <summary>
        /// ロジックを追加する
        /// </summary>
        /// <param name="key">キー名</param>
        /// <param name="o">追加するオブジェクト</param>
        /// <returns>正常に追加できた場合true、そうでなければfalse</returns>
        public virtual bool AddLogic(string key, object o)
        {
            // Objects that are not IFileLogic are ignored and still reported as success; only a
            // key repeated among file logics fails.
            if (o is IFileLogic)
            {
                if (fileLgcTable.ContainsKey(key))
                {
                    SetLastError((int)CommonLibErrorCode.PF_FILELOGIC_DUPLICATED);
                    return false;
                }

                fileLgcTable.Add(key, o);
            }

            return true;
        }
        #endregion

        #region <<<<<<<<<<< IFunction実装メソッド >>>>>>>>>>>
        /// <summary>
        /// 処理中断のプロパティ
        /// </summary>
        public virtual bool BreakOperation
        {

            set { breakOperation = value; }
            get { return breakOperation; }

        }

        /// <summary>
        /// ロジック設定確認を行う
        /// </summary>
        /// <returns>確認結果</returns>
        public virtual bool CheckSetLogic()
        {
            bool ret = true;

            // An empty table would leave the dialog without filters; that case is reported under
            // the PF_FILELOGIC_DUPLICATED code.
            if (fileLgcTable.Count == 0)
            {
                SetLastError((int)CommonLibErrorCode.PF_FILELOGIC_DUPLICATED);
                ret = false;
            }

            return ret;
        }

        /// <summary>
        /// ローカルデータを開く処理の実装
        /// </summary>
        /// <returns>実行に成功した場合true、失敗した場合false</returns>
        public virtual bool DoFunction()
        {
            lastError = (int)CommonLibErrorCode.NOT_ERROR;

            // Dialog filter indices are 1-based; the value stays 1 when no key equals
            // filterIndexName, including when it is still null.
            int defaultFilterIndex = 1;
            string filter = "";

            IDictionaryEnumerator enu = fileLgcTable.GetEnumerator();
            ArrayList extList = new ArrayList();

            int newFilterIndex = 1;

            // The counter advances once per logic in the same enumeration that builds the filter
            // string, so the chosen index matches that filter's position. Example: if the table
            // yields keys x then y and filterIndexName is y, the default index is 2. Windows Forms
            // counts filters as description|pattern pairs, so this holds when each logic's Filter
            // is exactly one pair.
            while (enu.MoveNext())
            {
                if ((string)enu.Key == filterIndexName)
                {
                    defaultFilterIndex = newFilterIndex;
                }

                // The cast expects each entry to be a FileLogicImpl, the type that exposes Filter
                // and Extension here.
                MEXE02CommonLib.FileLogicImpl fileLogic = (MEXE02CommonLib.FileLogicImpl)enu.Value;

                // The separator goes only between filters, never in front of the first one.
                if (filter != "")
                {
                    filter += "|";
                }

                filter += fileLogic.Filter;
                extList.Add(fileLogic.Extension);

                newFilterIndex++;
            }

            openFileDlg.Filter = filter;
            openFileDlg.FilterIndex = defaultFilterIndex;

            string localFileName = "";
            // If the user cancels, nothing is opened and DoFunction still returns true.
            if (openFileDlg.ShowDialog() == DialogResult.OK) // ファイル参照
            {

                FileStream fileStream = null;

                localFileName = openFileDlg.FileName;

                // Path.GetExtension keeps the dot and the result is lowercased, so a registered
                // Extension matches only in a form such as ".csv".
                string ext = Path.GetExtension(localFileName).ToLower();
                if (!extList.Contains(ext))  // 拡張子チェック
                {
                    SetLastError((int)H2012Filelib02ErrorCode.FL_UNKNOWN_FILETYPE);
                    // The stream is still null here.
                    ErrorProcess(fileStream, doc);
                    return false;
                }


                //ファイルストリームの取得
                // ファイルの取得側で書き込み権限を持っていない場合でも。
                // 取得したストリームからの読み込みができるようにReadOnly指定
                // ※読み込み権限がなければファイルが開けないのでディレクトリ指定
                bool isDenyUser = false;
                // Mono has no Windows ACLs (GetAccessControl throws): there the ReadOnly attribute and
                // the read-write open below decide.
                try {
                // The chosen path's rules are read twice, first through DirectoryInfo and then
                // through FileInfo, and both rule sets feed the same flags.
                DirectoryInfo dInfo = new DirectoryInfo(localFileName);
                System.Security.AccessControl.DirectorySecurity dAcl = dInfo.GetAccessControl();


                System.Security.AccessControl.AuthorizationRuleCollection dAuthorizationSecurityIds =
                dAcl.GetAccessRules(true, true, typeof(System.Security.Principal.SecurityIdentifier));

                System.Security.AccessControl.AuthorizationRuleCollection dAuthorizationNames =
                dAcl.GetAccessRules(true, true, typeof(System.Security.Principal.NTAccount));

                // Rules are fetched as SecurityIdentifier, so they compare directly with the
                // current user's SID and group SIDs; IdentityReference overloads == to compare
                // values.
                System.Security.Principal.WindowsIdentity identity = System.Security.Principal.WindowsIdentity.GetCurrent();

                bool findIndentity = false;
                // allowWithoutWrite and allowWithWrite are not reset between the two rule walks,
                // so Allow rules from both reads are weighed together at the end.
                bool allowWithoutWrite = false, allowWithWrite = false;
                // Every rule that matches the user or one of the user's groups is weighed. A Deny
                // rule that includes WriteData, or Allow rules of which none includes it, mark the
                // user as read-only.
                for (int i = 0; i < (int)dAuthorizationSecurityIds.Count; i++)
                {
                    System.Security.AccessControl.FileSystemAccessRule currentRule = (System.Security.AccessControl.FileSystemAccessRule)dAuthorizationSecurityIds[i];

                    //ユーザ権限
                    if (currentRule.IdentityReference == identity.User)
                    {
                        findIndentity = true;
                    }

                    //グループ権限
                    for (int j = 0; j < (int)identity.Groups.Count; j++)
                    {
                        System.Security.Principal.IdentityReference grpIdentityReference = identity.Groups[j];
                        if (currentRule.IdentityReference == grpIdentityReference)
                        {
                            findIndentity = true;
                            break;
                        }
                    }

                    // A rule for the user is weighed, and the walk goes on to the next rule.
                    if (findIndentity == true)
                    {
                        bool tmpBool;
                        // WriteData is tested as a bit flag; broader rights such as Modify or
                        // FullControl include it.
                        if ((currentRule.FileSystemRights & System.Security.AccessControl.FileSystemRights.WriteData) == System.Security.AccessControl.FileSystemRights.WriteData)
                        {
                            tmpBool = true;
                        }
                        else
                        {
                            tmpBool = false;
                        }

                        //拒否設定が一つでもあれば拒否状態にする
                        if (currentRule.AccessControlType == System.Security.AccessControl.AccessControlType.Deny)
                        {
                            isDenyUser |= tmpBool;
                        }
                        else
                        {
                            allowWithoutWrite |= !tmpBool;
                            allowWithWrite |= tmpBool;
                        }

                        // The flag is reset so that the next rule starts without a match.
                        findIndentity = false;

                    }
                }


                // フォルダの読み込み権限の次はファイルの読み込み権限
                //ファイル情報取得
                FileInfo fInfo = new FileInfo(localFileName);
                System.Security.AccessControl.FileSecurity fAcl = fInfo.GetAccessControl();

                System.Security.AccessControl.AuthorizationRuleCollection fAuthorizationSecurityIds =
                fAcl.GetAccessRules(true, true, typeof(System.Security.Principal.SecurityIdentifier));

                // Same rule weighing as above, now on the file's own rules. The result is ORed
                // into isDenyUser.
                for (int i = 0; i < (int)fAuthorizationSecurityIds.Count; i++)
                {
                    System.Security.AccessControl.FileSystemAccessRule currentRule = (System.Security.AccessControl.FileSystemAccessRule)fAuthorizationSecurityIds[i];

                    //ユーザ権限
                    if (currentRule.IdentityReference == identity.User)
                    {
                        findIndentity = true;
                    }

                    //グループ権限
                    for (int j = 0; j < (int)identity.Groups.Count; j++)
                    {
                        System.Security.Principal.IdentityReference grpIdentityReference = identity.Groups[j];
                        if (currentRule.IdentityReference == grpIdentityReference)
                        {
                            findIndentity = true;
                            break;
                        }
                    }

                    // A rule for the user is weighed, and the walk goes on to the next rule.
                    if (findIndentity == true)
                    {
                        bool tmpBool;
                        if ((currentRule.FileSystemRights & System.Security.AccessControl.FileSystemRights.WriteData) == System.Security.AccessControl.FileSystemRights.WriteData)
                        {
                            tmpBool = true;
                        }
                        else
                        {
                            tmpBool = false;
                        }

                        //拒否設定が一つでもあれば拒否状態にする
                        if (currentRule.AccessControlType == System.Security.AccessControl.AccessControlType.Deny)
                        {
                            isDenyUser |= tmpBool;
                        }
                        else
                        {
                            allowWithoutWrite |= !tmpBool;
                            allowWithWrite |= tmpBool;
                        }

                        findIndentity = false;

                    }
                }

                // Example: if the only matching rules are Allow rules granting ReadAndExecute,
                // allowWithoutWrite is true and allowWithWrite false, so the user counts as
                // read-only; one more matching Allow rule granting Modify keeps write access,
                // unless some matching Deny rule includes WriteData.
                isDenyUser |= allowWithoutWrite && !allowWithWrite;
                } catch (Exception e) when (e is PlatformNotSupportedException || e is NotImplementedException) { }
                // ファイルの属性が読み取り専用の場合アクセスできないのでチェック
                System.IO.FileAttributes fAttributes = System.IO.File.GetAttributes(localFileName);
                // This check sits outside the try, so it still decides the mode where the access
                // rules cannot be read.
                if ((fAttributes & System.IO.FileAttributes.ReadOnly) == System.IO.FileAttributes.ReadOnly)
                {
                    isDenyUser |= true;
                }

                //権限処理
                System.IO.FileAccess fileMode = System.IO.FileAccess.Read;
                // Read-write is requested only when neither a rule nor the file attribute marked
                // the user as read-only.
                if (isDenyUser)
                {
                    fileMode = System.IO.FileAccess.Read;
                }
                else
                {
                    fileMode = System.IO.FileAccess.ReadWrite;
                }

                // CreateFileStream signals failure with null; a refused read-write open is retried
                // as read-only, so the file still opens for reading when the rule check guessed
                // wrong.
                fileStream = MEXE02CommonLib.FileUtil.CreateFileStream(localFileName, System.IO.FileMode.Open, fileMode);
                if (fileStream == null)
                {
                    //Readオンリーで取得する
                    fileStream = MEXE02CommonLib.FileUtil.CreateFileStream(localFileName, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                }

                if (fileStream == null)
                {
                    // FileUtil's own error code is taken as it stands, not packed by this class.
                    lastError = MEXE02CommonLib.FileUtil.LastError;
                    ErrorProcess(fileStream, doc);
                    return false;
                }

                IFileLogic cLgc = null;

                IDictionaryEnumerator fileLogicEnu = fileLgcTable.GetEnumerator();
                while (fileLogicEnu.MoveNext())
                {
                    // cLgc is cleared on every miss so that it ends null when no logic matches; on
                    // a match the first logic in enumeration order is used.
                    cLgc = (IFileLogic)fileLogicEnu.Value;
                    if (cLgc.Extension == ext)
                    {
                        break;
                    }
                    else
                    {
                        cLgc = null;
                    }
                }

                if (cLgc == null)
                {
                    SetLastError((int)H2012Filelib02ErrorCode.FL_FILELOGIC_NOT_EXITSTS);
                    ErrorProcess(fileStream, doc);
                    return false;
                }

                // The header is read before OpenFile on the same stream; a null header stops the
                // load with the logic's own error code.
                if (cLgc.GetHeaderItem(fileStream) == null)
                {
                    lastError = ((ILastError)cLgc).LastError;
                    ErrorProcess(fileStream, doc);
                    return false;
                }

                // OpenFile receives the document and the stream; a failure here also reports the
                // logic's own error code.
                if (!cLgc.OpenFile(doc, fileStream))
                {
                    lastError = ((ILastError)cLgc).LastError;
                    ErrorProcess(fileStream, doc);
                    return false;
                }

                // On success the stream is closed; the document stays open with the loaded values.
                EndProcess(fileStream, doc);

            }

            return true;
        }

        /// <summary>
        /// 直前のエラーコード
        /// </summary>
        public virtual int LastError
        {
            get { return lastError; }
        }

        /// <summary>
        /// ダイアログのタイトルをセットする
        /// </summary>
        /// <param name="text">セットするテキスト</param>
        /// <returns>処理に成功した場合は<code>true</code>、エラーが発生した場合は<code>false</code></returns>
        public virtual bool SetDialogTitle(string text)
        {
            openFileDlg.Title = text;
            return true;
        }

        /// <summary>
        /// 終了処理
        /// </summary>
        /// <param name="fs">閉じるファイルストリーム</param>
        /// <param name="doc">ドキュメント</param>
        protected virtual void EndProcess(FileStream fs, IDocument doc)
        {
            // Setting fs to null only clears the parameter, not the caller's variable.
            if (fs != null)
            {
                fs.Close();
                fs = null;
            }
        }

        /// <summary>
        /// エラー終了処理
        /// </summary>
        /// <param name="fs">閉じるファイルストリーム</param>
        /// <param name="doc">ドキュメント</param>
        protected virtual void ErrorProcess(FileStream fs, IDocument doc)
        {
            //終了処理
            EndProcess(fs, doc);

            //エラーメッセージ
            errMesManager.SetError(GetLastError((int)H2012Filelib02ErrorCode.FL_OPEN_ERROR1), lastError, MessageBoxButtons.OK);
        }

        /// <summary>
        /// ファイルを開く時のイベント用メソッド
        /// </summary>
        /// <param name="sender">イベント送信元</param>
        /// <param name="e">イベントデータ</param>
        protected virtual void OnOpenFileDialogFileOk(object sender, CancelEventArgs e)
        {
            try
            {
                // GetFullPath is called only to validate the chosen name; it throws for names that
                // are too long or malformed, and its result is discarded.
                Path.GetFullPath(openFileDlg.FileName);
            }
            catch (PathTooLongException ex)
            {
                SetLastError((int)MF_LIB_02_MESSAGE_CODE.MSG_OREPATH_ERROR);
                errMesManager.SetError(lastError, ex.Message, MessageBoxButtons.OK);
                // Cancelling the FileOk event keeps the dialog open so the user can pick another
                // name.
                e.Cancel = true;
            }
            catch (Exception ex)
            {
                SetLastError((int)MF_LIB_02_MESSAGE_CODE.MSG_OREPATH_ERROR);
                errMesManager.SetError(lastError, ex.Message, MessageBoxButtons.OK);
                e.Cancel = true;
            }
        }

        /// <summary>
        /// フィルタインデックスセッタ 
        /// </summary>
        /// <param name="indexName">フィルタインデックス名</param>
        /// <returns>成否</returns>
        public virtual bool SetFilterIndex(string indexName)
        {
            // Only the key is stored; DoFunction compares it with the table keys each time it
            // runs, so an unknown name falls back to filter 1.
            filterIndexName = indexName;
            return true;
        }

        /// <summary>
        /// エラーコードを取得
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        /// <returns>取得したエラーコード</returns>
        private int GetLastError(int errorCode)
        {
            // Packs the code with the product id shifted 20 bits and LOD_FUN_IMPL shifted 12 bits;
            // ErrorProcess uses the same packing for its FL_OPEN_ERROR1 code.
            return errorCode + ((int)MEXE02Product.PRODUCT_FILELIB << 20) + ((int)H2012Filelib02ComponentCode.LOD_FUN_IMPL << 12);
        }

        /// <summary>
        /// エラーコードの登録
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }

        /// <summary>
        /// メモリに残るオブジェクトを明示的に解放する。
        /// </summary>
        public virtual void MemoryRelease()
        {
            new MemoryRelease().MemRelease(this);
        }
        #endregion

    }
}
