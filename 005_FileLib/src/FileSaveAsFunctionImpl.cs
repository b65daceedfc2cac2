/*
 * Implements save-as for one document. A SaveFileDialog lists the filters of the registered file
 * logics, and its FileOk handler rejects unusable targets while the dialog is still open. The
 * chosen file is then written by the logic whose extension matches. A path equal to the document's
 * current one reuses the FileManager's stream. Any other path gets a new stream, which replaces
 * the old one in the FileManager only after the save succeeds. IsCanFileSave records the outcome,
 * and the plain save in FileSaveFunctionImpl reads it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using MEXE02CommonLib;
using System.Windows.Forms;
using System.IO;
using System.ComponentModel;

namespace FileLib
{
    public class FileSaveAsFunctionImpl : IFunction, IAddLogic, ILastError, IMemoryRelease
    {
        protected ErrorMessageManager errMesManager = ErrorMessageManager.GetErrorMessageManager();
        /// <summary>
        /// Keyed by the loadlogic keyname. Values are matched by Extension when saving and turned
        /// into dialog filters in enumeration order.
        /// </summary>
        protected Dictionary<string,IFileLogic> fileLgcTable = new Dictionary<string,IFileLogic>();
        protected SaveFileDialog saveFileDlg = new SaveFileDialog();

        protected bool breakOperation;
        protected int lastError;
        protected IDocument doc;
        protected IFileManager fileMan;
        /// <summary>
        /// Key of the logic whose filter is preselected. If it is unset or matches no key, the
        /// first filter stays selected.
        /// </summary>
        protected string filterIndexName;

        public FileSaveAsFunctionImpl(IDocument doc)
        {
            this.doc = doc;
            // The document must already carry its FileManager property, because it is read only
            // once, here, and then kept.
            this.fileMan = (IFileManager)doc.GetProperty("FileManager");

            // Subscribed once per instance. The handler runs each time the user confirms a name,
            // before the dialog closes.
            this.saveFileDlg.FileOk += new CancelEventHandler(OnSaveFileDialogFileOk);
        }

        #region IAddLogic Member

        public virtual bool AddLogic(string key, object o)
        {
            // Both a reused key and an object that is not an IFileLogic fail with 800, and the
            // table is left unchanged.
            if (fileLgcTable.ContainsKey(key) || !(o is IFileLogic))
            {
                SetLastError(800);    //Instantiation or add of ILogic is failed.
                return false;
            }

            fileLgcTable.Add(key, (IFileLogic)o);

            return true;
        }

        #endregion

        #region IFunction Member

        public virtual bool BreakOperation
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

        public virtual bool CheckSetLogic()
        {
            return false;
        }

        public virtual bool DoFunction()
        {
            lastError = 0;

            //すべて異常フレームワークへ
            bool isShow = ShowSaveFileDialog();
            // A cancelled dialog counts as success, so only real failures show 6827, together with
            // the detail code in lastError.
            if (!isShow)
            {
                errMesManager.SetError(GetLastError(6827), lastError, MessageBoxButtons.OK);
            }

            return isShow;
        }
        #endregion

        #region ILastError
        public virtual int LastError
        {
            get
            {
                return lastError;
            }
        }
        #endregion

        #region ISaveFileDialog Member
        public virtual bool SetDialogTitle(string text)
        {
            saveFileDlg.Title = text;
            return true;
        }
        #endregion

        #region Protected Function.

        protected virtual void ErrorProcess(FileStream fs, string filePathName, bool isDelete)
        {
            if (fs != null)
            {
                fs.Close();
                fs = null;
            }

            if (isDelete)
            {
                FileUtil.DeleteFile(filePathName);
                isDelete = false;
            }
        }

        /// <summary>
        /// Setting e.Cancel keeps the dialog open so the user can pick another name. The checks run
        /// in order: a readable name, a name not already open in the application, and then
        /// writability, for existing files only.
        /// </summary>
        protected virtual void OnSaveFileDialogFileOk(object sender, CancelEventArgs e)
        {
            //各MOファイルのSaveAsの格好で。
            string filePath = "";

            try
            {
                filePath = saveFileDlg.FileName;
            }
            catch (PathTooLongException ple)
            {
                errMesManager.SetError(GetLastError(6816), ple.Message, MessageBoxButtons.OK);
                e.Cancel = true;
                return;
            }
            catch (Exception ex)
            {
                errMesManager.SetError(GetLastError(6816), ex.Message, MessageBoxButtons.OK);
                e.Cancel = true;
                return;
            }

            string fileName = Path.GetFileName(filePath);
            if (FileUtil.IsOpenFileName(doc.Series.Application, doc, fileName))
            {
                errMesManager.SetError(GetLastError(6770), MessageBoxButtons.OK, filePath);
                e.Cancel = true;
                return;
            }

            // A new file needs no further checks; the dialog closes and ShowSaveFileDialog creates
            // the file.
            if (!File.Exists(filePath))
            {
                return;
            }

            //読み取り専用チェック
            bool isRO = false;
            bool isHaveFS = false;
            // For the document's own file, the FileManager decides writability and no second
            // handle is opened. Other files are first judged by their ReadOnly attribute.
            if (doc.FilePath == filePath)
            {
                if (!fileMan.CanWrite())
                {
                    isRO = true;
                }
                isHaveFS = true;
            }
            else
            {
                isRO = ((File.GetAttributes(filePath) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly);
            }

            if (isRO)
            {
                errMesManager.SetError(GetLastError(6772), MessageBoxButtons.OK, filePath);
                e.Cancel = true;
                return;
            }

            if (isHaveFS)
            {
                return;
            }

            //Write権限チェック
			FileStream fs = null;
			// Opening with ReadWrite and FileShare.Read fails on a file that is locked or lacks
			// write permission. Both exception paths give the same 6773 message, and the probe
			// stream is closed in finally either way.
			try
			{
				// FileMode.Open checks write access without changing the existing file's contents.
				fs = new FileStream(filePath, FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
			}
			catch (IOException)
			{
                errMesManager.SetError(GetLastError(6773), MessageBoxButtons.OK, filePath);
                e.Cancel = true;
                return;
			}
			catch
			{
                errMesManager.SetError(GetLastError(6773), MessageBoxButtons.OK, filePath);
                e.Cancel = true;
                return;
			}
			finally
			{
				if (fs != null)
				{
					fs.Close();
					fs = null;
				}
			}

            return;
        }

        protected virtual bool ShowSaveFileDialog()
        {
            bool ret = true;

            string filter = "";
            int filterIndex = 1;
            ArrayList extensions = new ArrayList();

            // Positions are 1-based, as SaveFileDialog.FilterIndex expects. With keys A, B, C
            // enumerated in that order and filterIndexName "B", FilterIndex becomes 2.
            int index = 1;
            foreach (KeyValuePair<string, IFileLogic> de in fileLgcTable)
            {
                if (de.Key == filterIndexName)
                {
                    filterIndex = index;
                }
                // Every registered logic must be a FileLogicImpl; any other IFileLogic makes this
                // cast throw.
                FileLogicImpl fileLogic = (FileLogicImpl)de.Value;
                // Filters are joined with "|", so two logic filters f1 and f2 give "f1|f2".
                if (filter != "")
                {
                    filter += "|";
                }
                filter += fileLogic.Filter;

                extensions.Add(fileLogic.Extension);

                index++;
            }

            saveFileDlg.Filter = filter;
            saveFileDlg.FilterIndex = filterIndex;

            // The document's name without its extension prefills the dialog, and the selected
            // filter decides the extension.
            string fileName = Path.GetFileNameWithoutExtension(doc.FileName);
            saveFileDlg.FileName = fileName;
            DialogResult dr = saveFileDlg.ShowDialog();
            // A nonzero lastError after the dialog closes ends with false before the dialog result
            // is looked at.
            if (lastError != 0)
            {
                return false;
            }

            if (dr == DialogResult.OK)
            {
                string filePath = saveFileDlg.FileName;

                string extension = Path.GetExtension(filePath).ToLower();
                // The extension must belong to a registered logic, so a typed unknown extension
                // fails with 6821.
                if (!extensions.Contains(extension))
                {
                    SetLastError(6821);   //Can not get the extension.
                    return false;
                }

                // Choosing .mx2 asks for confirmation only when several formats are offered.
                // Answering No shows 6720 and returns true without writing anything.
                if ((extensions.Count > 1) && (extension == ".mx2"))
                {
                    if (errMesManager.SetError(GetLastError(6774), MessageBoxButtons.YesNo) == DialogResult.No)
                    {
                        errMesManager.SetError(GetLastError(6720), MessageBoxButtons.OK);
                        return true;
                    }
                }

                ret = FileUtil.CheckFilePathName(filePath);
                if (!ret)
                {
                    lastError = FileUtil.LastError;
                    return false;
                }

                FileStream fs = null;
                bool isNewFile = false;
                // Recorded before any stream is created, so a failed save only deletes a file that
                // this call created.
                if (!File.Exists(filePath))
                {
                    isNewFile = true;
                }

                // Saving onto the document's current path reuses its open stream. If SheekOffset
                // fails, the save stops before anything is written.
                if (doc.FilePath == filePath)
                {
                    fs = fileMan.GetFileStream();
                    ret = fileMan.SheekOffset();
                    if (!ret)
                    {
                        lastError = fileMan.LastError;
                        return false;
                    }
                }
                else
                {
                    // The old stream is kept until the save succeeds, so the document still
                    // holds it if creation or the save fails.
                    fs = FileUtil.CreateFileStream(filePath, FileMode.Create, FileAccess.ReadWrite);
                    if (fs == null)
                    {
                        lastError = FileUtil.LastError;
                        ErrorProcess(fs, filePath, isNewFile);
                        return false;
                    }
                }

                ret = SaveFileStream(filePath, fs);
                if (ret)
                {
                    // Only when the path differs is the old stream closed and the new one handed
                    // over. The path, the save flag and the window title then follow the new file.
                    if (doc.FilePath != filePath)
                    {
                        fileMan.CloseFileStream();
                        fileMan.SetFileStream(fs);
                    }
                    doc.FilePath = filePath;
                    doc.IsCanFileSave = true;
                    ((ClientWindowManager)doc.GetProperty("ClientWindowManager")).UpdateTitle();
                }
                else
                {
                    // A failed save to a different path closes the new stream, and deletes the
                    // file if it did not exist before. IsCanFileSave false makes the next plain
                    // save open this dialog.
                    if (doc.FilePath != filePath)
                    {
                        ErrorProcess(fs, filePath, isNewFile);
                    }
                    doc.IsCanFileSave = false;
                }
            }
            
            return ret;
        }

        /// <summary>
        /// filePathNameからファイルを保存する
        /// </summary>
        /// <param name="filePathName">保存するファイルパス</param>
        /// <param name="fs">保存するFileStream</param>
        /// <returns>成否</returns>
        protected virtual bool SaveFileStream(string filePathName, FileStream fs)
        {
            // The extension is lowercased, so a logic is only found if its Extension is lowercase
            // too.
            string extension = Path.GetExtension(filePathName).ToLower();

            IFileLogic fileLgc = GetIFileLogic(extension);
            if (fileLgc == null)
            {
                SetLastError(6829);   //Can not get the logic.
                return false;
            }

            //Logicのメソッドでファイルの保存

            bool ret = fileLgc.SaveFile(fs);
            if (!ret)
            {
                lastError = fileLgc.LastError;
                return false;
            }

            return true;
        }

        protected IFileLogic GetIFileLogic(string extension)
        {
            // Returns the first logic whose Extension equals the argument exactly, or null when
            // none does.
            return fileLgcTable.Values.ToList().Find(n => n.Extension == extension);
        }

        protected bool IsVailedExtension(string extendion)
        {
            if (GetIFileLogic(extendion) == null)
            {
                return false;
            }
            return true;
        }
        #endregion

        private int GetLastError(int errorCode)
        {
            int rootFacility = 8;

            // Facility 8; for example, 6827 gives 0x28081AAB. FileSaveFunctionImpl has its own
            // private copy, so these inherited methods still use facility 8 there.
            return (errorCode + 0x28000000 + (rootFacility << 16));
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }

        public virtual bool SetFilterIndex(string indexName)
        {
            // Only stored here; ShowSaveFileDialog turns it into a position each time the dialog
            // opens.
            filterIndexName = indexName;
            return true;
        }

        public virtual void MemoryRelease()
        {
            MemoryRelease app = new MemoryRelease();
            app.MemRelease(this);
        }
    }
}
