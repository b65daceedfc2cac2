/*
 * Exports the checked favorite items to a file the user picks. AddLogic collects one dialog
 * manager and any number of export logics keyed by name. DoFunction first shows the manager's
 * dialog, then a save dialog whose filter is built from every export logic; it then picks the
 * logic whose extension matches the chosen file and lets it write the checked items. Failures are
 * kept in lastError and shown to the user through ErrorProcess as a single generic message.
 * CheckSetLogic must pass, meaning a dialog manager has been added, before DoFunction is called.
 */
using System;
using System.Collections;
using System.Windows.Forms;

using MEXE02CommonLib;

namespace WaveLib
{
    /// <summary>
    /// 共通ファイルエクスポートダイアログ機能
    /// </summary>
    public class ExportDialogFunctionImpl : IFunctionEx
    {
        protected bool breakOperation = false;
        protected int lastError = 0;
        protected ErrorMessageManager errMan = ErrorMessageManager.GetErrorMessageManager();

        /// <summary>
        /// One save dialog is reused for every call, so its title and last chosen file name persist
        /// between runs.
        /// </summary>
        protected SaveFileDialog favoriteExportDialog = new SaveFileDialog();

        protected WaveFavoriteImportExportDialogManagerImpl dlgMan;

        protected ExportFileLogicImpl exportFileLogic;

        /// <summary>
        /// Export logics keyed by their AddLogic key; a Hashtable has no defined enumeration order,
        /// so the filter order in the save dialog need not follow the order in which logics were
        /// added.
        /// </summary>
        protected Hashtable fileLgcTable = new Hashtable();

        private Form formDlg;

        public ExportDialogFunctionImpl()
        {
        }

        #region IFunction メンバ
        /// <summary>
        /// 機能をキャンセルします
        /// </summary>
        public virtual void Cancel()
        {
            // The dialog is only created by DoFunction, so before the first run there is nothing
            // to hide.
            if (formDlg != null)
            {
                formDlg.Hide();
            }
        }

        /// <summary>
        /// 処理を強制的に終了させます
        /// </summary>
        /// <param name="code">エラーコード</param>
        public virtual void ErrorStop(int code)
        {
            formDlg.Hide();
        }

        /// <summary>
        /// 汎用ダイアログのタイトル文字列を設定します
        /// </summary>
        /// <param name="text">文字列</param>
        public virtual bool SetDialogTitle(string text)
        {
            favoriteExportDialog.Title = text;
            return true;
        }

        /// <summary>
        /// このオブジェクトに機能を追加します
        /// 設定を行った機能は順次１つずつ呼び出されます
        /// </summary>
        /// <param name="key">絞り込みのキー</param>
        /// <param name="o">設定する機能メソッドなど</param>
        public virtual bool AddLogic(string key,Object o)
        {
            // An empty key or a null object fails with 800.
            if (key == "" || o == null)
            {
                SetLastError(800);
                return false;
            }
            // Only two kinds are accepted: a dialog manager replaces any earlier one, and an
            // export logic is kept per key; a second logic under an existing key is left out of
            // the table but the call still returns true.
            if (o is WaveFavoriteImportExportDialogManagerImpl)
            {
                dlgMan = (WaveFavoriteImportExportDialogManagerImpl)o;
            }
            else if (o is ExportFileLogicImpl)
            {
                exportFileLogic = (ExportFileLogicImpl)o;
                if (!fileLgcTable.ContainsKey(key))
                {
                    fileLgcTable.Add(key, o);
                }
            }
            else
            {
                SetLastError(800);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 連続実行の中断フラグ
        /// </summary>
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
        #endregion

        #region IAddLogic メンバ
        /// <summary>
        /// 必要なメソッドを設定されているかチェックを行います
        /// </summary>
        /// <returns>true：OK、false：NG</returns>
        public virtual bool CheckSetLogic()
        {
            // Only the dialog manager is required; with no export logic added, extList stays empty
            // and every chosen file later fails the extension check with 4850.
            if (dlgMan == null)
            {
                SetLastError(800);
                return false;
            }
            return true;
        }
        #endregion

        #region IFunction メンバ
        /// <summary>
        /// お気に入りのエクスポートを行います
        /// </summary>
        /// <returns>true:成功　false:失敗、LastError参照</returns>
        public virtual bool DoFunction()
        {
            lastError = 0;
            // The previous view is deleted while IsCurrentView is false and the dialog is then
            // rebuilt, so each run starts from a fresh dialog.
            dlgMan.IsCurrentView = false;
            formDlg = null;
            dlgMan.DeleteView();
            dlgMan.IsCurrentView = true;
            if (formDlg == null)
            {
                formDlg = dlgMan.CreateDialog();
            }

            // A dialog that was not confirmed and has no error recorded counts as the user backing
            // out and returns true; with an error recorded, that code is copied and reported.
            bool shown = ((IDialog)dlgMan).ShowMyDialog();
            if (!shown && ((ILastError)dlgMan).LastError == 0)
            {
                return true;
            }
            if (!shown)
            {
                lastError = ((ILastError)dlgMan).LastError;
                ErrorProcess();
                return false;
            }

            // Joins each logic's Filter with '|'; for example "CSV|*.csv" and "XML|*.xml" give
            // "CSV|*.csv|XML|*.xml" and the extension list {".csv", ".xml"}.
            string filter = "";
            IDictionaryEnumerator ie2 = fileLgcTable.GetEnumerator();
            ArrayList extList = new ArrayList();
            while (ie2.MoveNext())
            {
                ExportFileLogicImpl efLogic = (ExportFileLogicImpl)ie2.Value;
                if (filter != "")
                {
                    filter += "|";
                }
                filter += efLogic.Filter;
                extList.Add(efLogic.Extension);
            }
            favoriteExportDialog.Filter = filter;
            DialogResult dr = favoriteExportDialog.ShowDialog();

            if (dr == DialogResult.OK)
            {
                string favFilePath = favoriteExportDialog.FileName;
                // The chosen extension is lowercased before matching, so a file named "a.XML"
                // gives ".xml" and matches only a logic whose filter ends in the lowercase form.
                string ext = System.IO.Path.GetExtension(favFilePath).ToLower();

                if (!extList.Contains(ext))
                {
                    SetLastError(4850);
                    // Clearing FileName keeps the rejected name from being offered again on the
                    // next run.
                    favoriteExportDialog.FileName = "";
                    ErrorProcess();
                    return false;
                }

                if (!FileUtil.CheckFilePathName(favFilePath))
                {
                    lastError = FileUtil.LastError;
                    ErrorProcess();
                    return false;
                }

                ExportFileLogicImpl efLogic = null;
                // Takes the first logic in table order whose extension equals ext; efLogic is
                // reset after each miss, so it is null if the loop ends without a match.
                IDictionaryEnumerator ie3 = fileLgcTable.GetEnumerator();
                while (ie3.MoveNext())
                {
                    efLogic = (ExportFileLogicImpl)ie3.Value;
                    if (efLogic.Extension == ext)
                    {
                        break;
                    }
                    efLogic = null;
                }
                if (efLogic == null)
                {
                    SetLastError(4851);
                    ErrorProcess();
                    return false;
                }

                if (!System.IO.File.Exists(favFilePath))
                {
                    System.IO.File.Delete(favFilePath);
                }

                // The logic writes only the items currently checked in the dialog manager.
                if (!efLogic.ExportSaveFile(favFilePath,dlgMan.GetCheckedItemList()))
                {
                    lastError = efLogic.LastError;
                    ErrorProcess();
                    return false;
                }
            }
            else if(dr == DialogResult.Cancel)
            {   // キャンセル
                return true;
            }

            // Reached after a successful export and for any dialog result other than OK or Cancel;
            // it shows the message for code 4673 through the error manager and still returns true.
            errMan.SetError(GetLastError(4673), MessageBoxButtons.OK);
            return true;
        }

        /// <summary>
        /// エラー処理を実行します
        /// </summary>
        protected virtual bool ErrorProcess()
        {
            // The message always uses code 4849 rather than lastError itself; the specific code
            // stays readable through LastError.
            if (lastError != 0)
            {
                errMan.SetError(GetLastError(4849), MessageBoxButtons.OK);
                return false;
            }
            return true;
        }
        #endregion

        #region ILastError メンバ

        /// <summary>
        /// エラーコードを取得します
        /// </summary>
        public int LastError
        {
            get { return lastError; }
        }

        /// <summary>
        /// エラーコードを取得します
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        /// <returns>エラーコード</returns>
        private int GetLastError(int errorCode)
        {
            // For example 4850 becomes 4850 + 268435456 + 14483456 = 282923762.
            return errorCode + 268435456 + 14483456;
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }

        #endregion
    }
}
