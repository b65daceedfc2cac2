/*
 * Lets the user choose a local file name and writes the document's data into that file through the
 * file logic whose extension matches. File logics are kept in an ordered list of key and logic
 * pairs, so the save dialog's filters appear in registration order and the default filter is found
 * by its list position. DoFunction checks the chosen extension and path, creates the file, and
 * calls the logic's SaveFile. On failure the stream is closed, a file this call created is
 * deleted, and an error message is shown, possibly under a replacement code from
 * repErrorCodeTable. The suggested file name is remembered between calls in localFileName.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;

using MEXE02CommonLib;

namespace FileLib
{

    /// <summary>
    /// ローカルデータ保存機能のデフォルト実装
    /// </summary>
    public class LocalDataSaveFunctionImpl : 
        IFunction, IAddLogic, ILastError, ISwapMessageCode, IErrorMessageCode, IConfirmingMessageCode, IMemoryRelease
    {
        #region メンバ変数
        /// <summary>直前のエラーコード</summary>
        protected int lastError;

        /// <summary>確認メッセージ</summary>
        protected int chkMessageCode;

        /// <summary>エラーメッセージ</summary>
        protected int errorTitleCode;

        /// <summary>単票データ管理インスタンス</summary>
        protected IEditDataManager dataMan = null;

        /// <summary>処理中断フラグ</summary>
        protected bool breakOperation = false;

        /// <summary>ドキュメントインタフェース</summary>
        protected IDocument doc = null;

        /// <summary>置換メッセージコード群を管理するテーブル</summary>
        protected Hashtable swapMessageCodeTbl = new Hashtable();

        /// <summary>ファイルセーブダイアログ</summary>
        protected SaveFileDialog saveFileDlg = new SaveFileDialog();

        /// <summary>ローカルデータファイルロジックを格納するテーブル</summary>
        protected List<Tuple<string, MEXE02CommonLib.FileLogicImpl>> fileLgcTable = new List<Tuple<string, MEXE02CommonLib.FileLogicImpl>>();
        
        /// <summary>エラーメッセージ管理</summary>
        protected ErrorMessageManager errMesManager = ErrorMessageManager.GetErrorMessageManager();

        /// <summary>エラーコード置換テーブル</summary>
        protected Hashtable repErrorCodeTable = new Hashtable();

        /// <summary>フィルタインデックス名</summary>
        protected string filterIndexName = "";

        /// <summary>ローカルファイル名</summary>
        protected string localFileName = "";

        /// <summary>コンポーネントコード</summary>
        private const int LOCAL_DATA_SAVE_FUNCTION_COMPONENT = 304;
        #endregion

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="doc">ドキュメントインタフェース</param>
        /// <param name="dataMan">単票データ管理マネージャ</param>
        public LocalDataSaveFunctionImpl(IDocument doc, IEditDataManager dataMan)
        {
            this.doc = doc;
            this.dataMan = dataMan;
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
            // キー名が重複する場合はエラー
            if (fileLgcTable.Exists(tpl=> tpl.Item1.Equals(key)) || !(o is MEXE02CommonLib.FileLogicImpl))
            {
                // A repeated key and an object that is not a FileLogicImpl are both refused with
                // this one code.
                SetLastError((int)CommonLibErrorCode.PF_FILELOGIC_DUPLICATED);
                return false;
            }

            // List order is insertion order, and it fixes each logic's filter position in the
            // dialog.
            fileLgcTable.Add(new Tuple<string, MEXE02CommonLib.FileLogicImpl>(key, (MEXE02CommonLib.FileLogicImpl)o));

            return true;

        }
        #endregion

        #region <<<<<<<<<<< IFunction実装メソッド >>>>>>>>>>>
        /// <summary>
        /// ロジック設定確認を行う
        /// 単票保存は編集CSVのほか、履歴CSV等のロジックが存在するので保存処理前には確認を行わない
        /// -> カスタマイズ時は保存ロジックが存在するとは限らないため
        /// </summary>
        /// <returns>確認結果</returns>
        public virtual bool CheckSetLogic()
        {
            return true;
        }

        /// <summary>
        /// 処理中断のプロパティ
        /// </summary>
        public virtual bool BreakOperation
        {

            set { breakOperation = value; }
            get { return breakOperation; }

        }

        /// <summary>
        /// ローカルデータファイル保存処理の実装
        /// </summary>
        /// <returns>実行に成功した場合true、失敗した場合false</returns>
        public virtual bool DoFunction()
        {
            bool ret = true;
            lastError = 0;

            string sFilter = "";
            int filterIndex = 1;
            // Extensions are collected in list order; further down they are compared against the
            // lowercased extension of the chosen file, for example ".csv".
            ArrayList extList = new ArrayList(fileLgcTable.Select(tpl=> tpl.Item2.Extension).ToArray());

            filterIndex = fileLgcTable.FindIndex(tpl=>tpl.Item1.Equals(filterIndexName));

            // FindIndex is 0-based while the dialog's FilterIndex is 1-based. Example: with keys
            // csv and hist and filterIndexName "hist", FindIndex gives 1 and the dialog preselects
            // filter 2; an unknown or empty name gives -1 and falls back to 1.
            filterIndex = (filterIndex == -1) ? 1 : filterIndex + 1;

            // Windows Forms reads the joined string as description|pattern pairs, so list position
            // and filter number agree when each logic's Filter is exactly one pair.
            sFilter = string.Join("|", fileLgcTable.Select(tpl=>tpl.Item2.Filter));

            saveFileDlg.Filter = sFilter;
            saveFileDlg.FilterIndex = filterIndex;

            // On the first call the dialog's FileName is empty, so the document's file name
            // without its extension is suggested; later calls suggest localFileName, which a
            // confirmed choice below overwrites.
            if (saveFileDlg.FileName == "")
            {
                localFileName = Path.GetFileNameWithoutExtension(doc.FileName);
                saveFileDlg.FileName = localFileName;
            }
            else
            {
                saveFileDlg.FileName = localFileName;
            }

            if (saveFileDlg.ShowDialog() == DialogResult.OK)
            {

                FileStream fileStream = null;

                // This local shadows the field; the field receives only the bare name below.
                string localFileName = saveFileDlg.FileName;


                try
                {
                    // Keeps only the last path part and cuts it at its first dot. Example:
                    // "C:\\work\\rec.v2.csv" gives "rec". If anything throws, the full path is
                    // kept instead.
                    string[] names = localFileName.Split(new char[] { '\\' });
                    this.localFileName = names[names.Length-1].Split(new char[] { '.' })[0];
                }
                catch
                {
                    this.localFileName = localFileName;
                }

                // Stays false until the existence check below, so an error raised before that
                // point never deletes anything.
                bool isDeleteFile = false;

                //ファイルストリームの取得

                // ファイル名からファイル種別を取得
                string ext = Path.GetExtension(localFileName).ToLower();

                //拡張子チェック
                if (!extList.Contains(ext))
                {
                    //「対話形式CSV」等、ローカルに保存できないファイルの選択
                    SetLastError((int)H2012Filelib02ErrorCode.FL_INVALID_FILE); 
                    ErrorProcess(fileStream, localFileName, isDeleteFile);
                    return false;
                }

                // ファイル名チェック
                if (!FileUtil.CheckFilePathName(localFileName))
                {
                    // FileUtil's own error code is reported as it stands.
                    lastError = FileUtil.LastError;
                    ErrorProcess(fileStream, localFileName, isDeleteFile);
                    return false;
                }


                IFileLogic cLgc=null;

                // The first logic in list order whose Extension equals ext is chosen, so when two
                // logics share an extension the earlier one saves.
                Tuple<string, MEXE02CommonLib.FileLogicImpl> tpl = fileLgcTable.FirstOrDefault(tuple=>tuple.Item2.Extension.Equals(ext));
                cLgc = tpl.Equals(null) ? null : tpl.Item2;

                if (cLgc == null)
                {
                    SetLastError((int)H2012Filelib02ErrorCode.FL_FILELOGIC_NOT_EXITSTS);
                    ErrorProcess(fileStream, localFileName, isDeleteFile);
                    return false;
                }

                // Only a file that did not exist before this save is marked for deletion on
                // failure; ErrorProcess never removes a file that was already there.
                if (!File.Exists(localFileName))
                {
                   isDeleteFile = true;
                }

                // CreateFileStream signals failure with null; FileMode.Create replaces any content
                // the file already had.
                fileStream = FileUtil.CreateFileStream(localFileName, FileMode.Create, FileAccess.Write);

                if (fileStream == null)
                {
                    lastError = FileUtil.LastError;
                    ErrorProcess(fileStream, localFileName, isDeleteFile);
                    return false;
                }


                //単票データの作成
                if (!cLgc.SaveFile(fileStream))
                {
                    // The logic's own error code is reported, and ErrorProcess removes the file if
                    // this save created it.
                    lastError = ((ILastError)cLgc).LastError;
                    ErrorProcess(fileStream, localFileName, isDeleteFile);

                    return false;
                }

                //オープンしている場合は、クローズ処理が必要
                if (fileStream != null)
                {
                    fileStream.Close();
                    fileStream = null;
                }

                EndProcess(fileStream);
            }

            return ret;
        }

        /// <summary>
        /// エラー終了処理
        /// </summary>
        protected virtual void ErrorProcess(FileStream fs, string filePathName, bool isDelete)
        {
            //終了処理
            EndProcess(fs);

            //書き込みファイルが新規の場合、削除する。
            if (isDelete)
            {
                FileUtil.DeleteFile(filePathName);
                // isDelete is a value parameter, so resetting it affects only this call.
                isDelete = false;
            }

            FILE_ERROR err = FILE_ERROR.FILE_EXPORTFAIL;

            // A replacement is looked up under the name of FILE_EXPORTFAIL; the stored string must
            // be a FILE_ERROR member name, since Enum.Parse throws otherwise.
            if (repErrorCodeTable.ContainsKey(err.ToString()))
            {
                string repCodeStr = (string)repErrorCodeTable[err.ToString()];
                err = (FILE_ERROR)Enum.Parse(typeof(FILE_ERROR), repCodeStr);
            }

            errMesManager.SetError((int)err, lastError, MessageBoxButtons.OK);
        }

        /// <summary>
        /// 終了処理
        /// </summary>
        /// <param name="fs">閉じるファイルストリーム</param>
        protected virtual void EndProcess(FileStream fs)
        {
            if (fs != null)
            {
                fs.Close();
                fs = null;
            }
        }

        #region セッタ
        /// <summary>
        /// フィルタインデックスセッタ 
        /// </summary>
        /// <param name="indexName">フィルタインデックス名</param>
        /// <returns>成否</returns>
        public virtual bool SetFilterIndex(string indexName)
        {
            filterIndexName = indexName;
            return true;
        }

        /// <summary>
        /// メッセージ置換対象のメッセージコードを登録する
        /// </summary>
        /// <param name="orgCode">置換元のメッセージコード</param>
        /// <param name="newCode">置換先のメッセージコード</param>
        /// <returns>登録に成功した場合はtrue、失敗した場合はfalseを返す</returns>
        public virtual bool AddSwapMessageCode(int orgCode, int newCode)
        {
            // The first mapping registered for a code wins; a second mapping for the same orgCode
            // is refused.
            if (swapMessageCodeTbl.ContainsKey(orgCode))
            {
                SetLastError((int)CommonLibErrorCode.PF_MSG_CODE_DUPLICATED);
                return false;
            }

            swapMessageCodeTbl.Add(orgCode, newCode);
            return true;
        }

        /// <summary>
        /// 確認メッセージのメッセージコードのセッタ
        /// </summary>
        public virtual int ConfirmingMessageCode
        {
            set { chkMessageCode = value; }
        }

        /// <summary>
        /// エラーメッセージのメッセージコードのセッタ
        /// </summary>
        public virtual int ErrorMessageCode
        {
            // The incoming value is packed like an error code before it is stored, so the field
            // already holds the full product and component code.
            set { errorTitleCode = GetLastError(value); }
        }

        /// <summary>
        /// 直前のエラーコード
        /// </summary>
        public virtual int LastError
        {
            get { return lastError; }
        }
        #endregion

        #endregion

        #region メンバ変数・メソッド
        /// <summary>
        /// エラーコードを取得
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        /// <returns>取得したエラーコード</returns>
        private int GetLastError(int errorCode)
        {
            // LOCAL_DATA_SAVE_FUNCTION_COMPONENT is 304, so the component part is 304 << 12 =
            // 1245184. Example: local code 5 becomes 5 + (product id << 20) + 1245184.
            return errorCode + ((int)MEXE02Product.PRODUCT_FILELIB << 20) + (LOCAL_DATA_SAVE_FUNCTION_COMPONENT << 12);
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
