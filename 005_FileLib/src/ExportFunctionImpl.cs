/*
 * Runs an interactive export. It shows a save dialog that lists the filter of every registered
 * file logic and picks the logic whose extension matches the chosen file. It then opens that file
 * for writing and lets the logic's SaveFile fill it. The parsers add logics through AddLogic and
 * set error-code replacements and the dialog title before DoFunction runs. The dialog's FileOk
 * handler rejects an existing file that is read-only or cannot be opened for writing, before the
 * dialog closes. On a failure after the dialog, ErrorProcess closes the stream, deletes a newly
 * created file and reports FILE_EXPORTFAIL or its configured replacement.
 */
using System;
using MEXE02CommonLib;
using System.Windows.Forms;
using System.IO;
using System.ComponentModel;
using System.Collections;


namespace FileLib {
	/// <summary>
	/// ファイルの出力機能
	/// </summary>
	public class ExportFunctionImpl : IFunction,IAddLogic,ILastError,IMemoryRelease {
		protected bool breakOperation = false;
		protected IDocument doc;
		/// <summary>
		/// Maps each key to a logic object. DoFunction casts every value to FileLogicImpl and also
		/// to IFileLogic, so each registered object must be both.
		/// </summary>
		protected Hashtable fileLgcTable = new Hashtable();
		protected int lastError = 0;
		protected SaveFileDialog saveFileDlg = new SaveFileDialog();
		protected ErrorMessageManager errMesManager = ErrorMessageManager.GetErrorMessageManager();
		/// <summary>
		/// Maps a FILE_ERROR member name to the member name that replaces it when an export error
		/// is shown.
		/// </summary>
		protected Hashtable repErrorCodeTable = new Hashtable();

		public ExportFunctionImpl(IDocument doc) {
			this.doc = doc;
			// The handler is attached once here, so every ShowDialog call checks the chosen path
			// before it returns OK.
			saveFileDlg.FileOk += new CancelEventHandler(OnSaveFileDialogFileOk);
		}

		/// <summary>
		/// 出力ロジックを登録する
		/// </summary>
		/// <param name="key"></param>
		/// <returns></returns>
		public virtual bool AddLogic(string key,object o) {
			// A duplicate key is refused with 800 plus this class's offset.
			if(fileLgcTable.ContainsKey(key)) {
				SetLastError(800);
				return false;
			}
			fileLgcTable.Add(key,o);
			return true;
		}

		/// <summary>
		/// 中断許可フラグをセット・取得する
		/// </summary>
		public virtual bool BreakOperation {
			get { return breakOperation; }
			set { breakOperation = value; }
		}

		/// <summary>
		/// ロジックの登録状態を確認する
		/// </summary>
		/// <returns></returns>
		public virtual bool CheckSetLogic() {
			return false;
		}

		/// <summary>
		/// ファイルの出力を実行する
		/// </summary>
		/// <returns></returns>
		public virtual bool DoFunction() {
			string filter = "";
			lastError = 0;
			IDictionaryEnumerator fileLgcEnumerator = fileLgcTable.GetEnumerator();
			ArrayList extList = new ArrayList();

			while(fileLgcEnumerator.MoveNext()) {
				FileLogicImpl logic = (FileLogicImpl)fileLgcEnumerator.Value;
				// Filters are joined with '|'; for example, A|*.csv and B|*.txt give
				// A|*.csv|B|*.txt. The order follows Hashtable enumeration, not registration
				// order.
				if(filter != "") {
					filter += "|";
				}
				filter += logic.Filter;
				extList.Add(logic.Extension);
			}
			saveFileDlg.Filter = filter;
			// The dialog suggests the document's current name without its extension.
			saveFileDlg.FileName = Path.GetFileNameWithoutExtension(doc.FileName);

			if( saveFileDlg.ShowDialog() == DialogResult.OK ) {

				FileStream fs = null;
				string filePathName = saveFileDlg.FileName;
				bool isNewFile = false;
				// The extension is lower-cased and keeps its leading dot; for example, Report.CSV
				// gives .csv. It is then compared by exact string equality with each logic's
				// Extension.
				string ext = Path.GetExtension(filePathName).ToLower();

				//	ファイルの出力時に指定した拡張子と一致するものが存在しているかチェック
				if(!extList.Contains(ext)) {
					// Here fs is still null and isNewFile is false, so ErrorProcess only reports
					// and deletes nothing.
					SetLastError(6821);
					ErrorProcess(fs,filePathName,isNewFile);
					return false;
				}
				if(!FileUtil.CheckFilePathName(filePathName)) {
					lastError = FileUtil.LastError;
					ErrorProcess(fs,filePathName,isNewFile);
					return false;
				}
				IFileLogic fileLgc = null;
				IDictionaryEnumerator fileLgcEnumerator2 = fileLgcTable.GetEnumerator();
				// The first logic whose extension matches is used. fileLgc is reset after each
				// miss, so if no logic matches, it is left null.
				while(fileLgcEnumerator2.MoveNext()) {
					fileLgc = (IFileLogic)fileLgcEnumerator2.Value;
					if(fileLgc.Extension == ext) {
						break;
					}
					fileLgc = null;
				}
				if(fileLgc == null) {
					SetLastError(6829);
					ErrorProcess(fs,filePathName,isNewFile);
					return false;
				}
				// This is checked before the stream creates the file, so a failed export deletes
				// only a file that did not exist beforehand.
				if(!File.Exists(filePathName)) {
					isNewFile = true;
				}
				// FileMode.Create truncates an existing file; the FileOk handler has already
				// checked that such a file can be opened for writing.
				fs = FileUtil.CreateFileStream(filePathName,FileMode.Create,FileAccess.Write);
				if(fs == null) {
					lastError = FileUtil.LastError;
					ErrorProcess(fs,filePathName,isNewFile);
					return false;
				}
				if(!fileLgc.SaveFile(fs)) {
					lastError = ((ILastError)fileLgc).LastError;
					ErrorProcess(fs,filePathName,isNewFile);
					return false;
				}
				EndProcess(fs);
			}
			// This line is reached after a successful save and also when the user cancels the
			// dialog, so a cancel is not treated as an error.
			return true;
		}

		/// <summary>
		/// 直近のエラーコードを返します。
		/// </summary>
		/// <returns>エラーコード</returns>
		public virtual int LastError {
			get {
				return lastError;
			}
		}

		/// <summary>
		/// ファイルのダイアログタイトルを登録する
		/// </summary>
		/// <returns></returns>
		public virtual bool SetDialogTitle(string text) {
			saveFileDlg.Title = text;
			return true;
		}

		/// <summary>
		/// 共通のエラーコードの置換えを登録する
		/// </summary>
		/// <param name="errorCode"></param>
		/// <returns></returns>
		public virtual bool AddReplaceErrorCode(string errorCode,string repErrorCode) {
			// Only the first replacement for each code is kept; a repeated code fails with 801.
			if(repErrorCodeTable.ContainsKey(errorCode)) {
				SetLastError(801);
				return false;
			}
			repErrorCodeTable.Add(errorCode,repErrorCode);
			return true;
		}

		/// <summary>
		/// ファイル出力エラー時に処理を行う
		/// </summary>
		/// <param name="fs"></param>
		protected virtual void ErrorProcess(FileStream fs,string filePathName,bool isDelete) {

			EndProcess(fs);
			// isDelete comes from isNewFile in DoFunction, so this is true only when the file did
			// not exist before the export started.
			if(isDelete) {
				FileUtil.DeleteFile(filePathName);
				isDelete = false;
			}			
			// The headline code defaults to FILE_EXPORTFAIL. A table entry keyed by that name
			// swaps in another member; for example, deferror FILE_EXPORTFAIL with reperror X makes
			// X the code shown.
			FILE_ERROR defErrorCode = FILE_ERROR.FILE_EXPORTFAIL; 
			if(repErrorCodeTable.ContainsKey(defErrorCode.ToString())) {
				string repErrorCode = (string)repErrorCodeTable[defErrorCode.ToString()];
				defErrorCode = (FILE_ERROR)Enum.Parse(typeof(FILE_ERROR),repErrorCode);
			}
			// The headline code gets this class's offset through GetLastError. lastError is passed
			// as the detail code, already carrying the offset of whichever component set it.
			errMesManager.SetError(GetLastError((int)defErrorCode),lastError,MessageBoxButtons.OK);
		}

		/// <summary>
		/// ファイル出力処理を終了する
		/// </summary>
		/// <param name="fs"></param>
		protected virtual void EndProcess(FileStream fs) {
			if(fs != null) {
				fs.Close();
				fs = null;
			}
		}

		/// <summary>
		/// [OK]ボタンをクリックすると、ファイルを開けるかどうかチェックする
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected virtual void OnSaveFileDialogFileOk(object sender, CancelEventArgs e) {
			string pathName = "";

			try{
				// Reading FileName can throw, for example on an over-long path. Both catch blocks
				// show the message and set Cancel, which keeps the dialog open.
				pathName = saveFileDlg.FileName;
			}catch(System.IO.PathTooLongException exc){
				SetLastError(6816);
				errMesManager.SetError(lastError,exc.Message,MessageBoxButtons.OK);
				e.Cancel = true;
				return;
			}catch(Exception exc){
				SetLastError(6816);
				errMesManager.SetError(lastError,exc.Message,MessageBoxButtons.OK);
				e.Cancel = true;
				return;
			}
			// A path that does not exist yet needs no further checks and the dialog is allowed to
			// close.
			if(!File.Exists(pathName)) {
				return;
			}


			// A read-only file is refused with 6772, and the dialog stays open so the user can
			// choose another name.
			if((File.GetAttributes(pathName) & FileAttributes.ReadOnly)
				== FileAttributes.ReadOnly){
				SetLastError(6772);
				errMesManager.SetError(lastError,MessageBoxButtons.OK,pathName);
				e.Cancel = true;
				return;
			}
			FileStream fs = null;
			// If another holder's sharing mode or missing rights prevents a read-write open, the
			// failure cancels the OK with 6773.
			try{
				// FileMode.Open checks write access without changing the existing file's contents.
				fs = new FileStream(pathName,FileMode.Open,FileAccess.ReadWrite,FileShare.Read );
			}catch(IOException){
				SetLastError(6773);
				errMesManager.SetError(lastError,MessageBoxButtons.OK,pathName);
				e.Cancel = true;
				return;
			}catch{
				SetLastError(6773);
				errMesManager.SetError(lastError,MessageBoxButtons.OK,pathName);
				e.Cancel = true;
				return;
			}finally {
				// The test stream is closed on every path so that the later FileMode.Create in
				// DoFunction can open the file.
				if(fs != null) {
					fs.Close();
					fs = null;
				}
			}
			return;

		}

		/// <summary>
		/// エラーコードを登録する
		/// </summary>
		/// <param name="errorCode"></param>
		private int GetLastError(int errorCode) {
			// Worked example: code 6821 becomes 6821 + 671088640 + 786432 = 671881893.
			return errorCode  + 671088640 + 786432;
		}

		/// <summary>
		/// エラーコードを登録する
		/// </summary>
		/// <param name="errorCode"></param>
		private void SetLastError(int errorCode) {
			lastError = GetLastError(errorCode);
		}

		public virtual void MemoryRelease() {
			new MemoryRelease().MemRelease(this);
		}
	}
}
