/*
 * Implements plain save on top of save-as. It overwrites the document's file through the
 * FileManager's open stream when it can, and otherwise falls back to the inherited save dialog.
 * Failures are shown once through ErrorMessageManager with 6828 and the detail code.
 */
using System;
using MEXE02CommonLib;
using System.Windows.Forms;
using System.IO;

namespace FileLib
{
    public class FileSaveFunctionImpl : FileSaveAsFunctionImpl
    {
        public FileSaveFunctionImpl(IDocument doc) : base(doc) { }
        #region IFunction Member

        public override bool DoFunction()
        {
            bool ret = false;
            bool isSaveAs = false;
            lastError = 0;

            //doc.FilePath チェック - フルパスか
            string extendion = Path.GetExtension(doc.FilePath).ToLower();
            // The dialog is used straight away when no registered logic handles the path's
            // extension (an empty FilePath gives ""), or when the document is flagged as not
            // savable.
            if (!IsVailedExtension(extendion) || !doc.IsCanFileSave)
            {
                isSaveAs = true;
            }
            else
            {
                //ディレクトリ、ファイル属性チェック
                ret = fileMan.CanWrite();
                // A write-protected file is named in a warning before the dialog opens.
                if (!ret)
                {
                    string work = Path.GetFileNameWithoutExtension(doc.FilePath);
                    errMesManager.SetError(GetLastError(6771), MessageBoxButtons.OK, work);
                    isSaveAs = true;
                }
            }

            if (isSaveAs)
            {
                ret = ShowSaveFileDialog();
            }
            else
            {
                ret = SaveOverWrite();
            }

            if (!ret)
            {
                errMesManager.SetError(GetLastError(6828), lastError, MessageBoxButtons.OK);
            }
            return ret;
        }
        #endregion

        protected bool SaveOverWrite()
        {
            // Writes through the stream the FileManager already holds. SheekOffset must succeed
            // first, and IsCanFileSave mirrors each outcome.
            FileStream fs = fileMan.GetFileStream();

            bool ret = fileMan.SheekOffset();
            if (!ret)
            {
                lastError = fileMan.LastError;
                doc.IsCanFileSave = false;
                return false;
            }

            ret = SaveFileStream(doc.FilePath, fs);
            if (ret)
            {
                doc.IsCanFileSave = true;
                return ret;
            }

            doc.IsCanFileSave = false;
            return ret;
        }

        private int GetLastError(int errorCode)
        {
            int rootFacility = 10;

            // Private, so only calls made in this class use facility 10 (for example, 6828 gives
            // 0x280A1AAC); inherited methods keep facility 8.
            return (errorCode + 0x28000000 + (rootFacility << 16));
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
