/*
 * Drives the favorite import. DoFunction builds the open-file filter from the registered
 * ImportFileLogicImpl entries, lets the user pick a file, and has the file logic load it. It then
 * rebuilds and shows the import/export dialog through the dialog manager, asks for confirmation,
 * and merges the data with ImportMargeLogicImpl. Load and dialog errors go through ErrorProcess,
 * which shows a message and returns false; a user cancel at the file dialog or the confirmation
 * returns true.
 */
using System.Collections;
using System.Windows.Forms;
using MEXE02CommonLib;

namespace WaveLib
{
    public class ImportDialogFunctionImpl : IFunctionEx, IFunction, IAddLogic, ILastError
    {


        protected bool breakOperation;

        protected int lastError;

        protected WaveFavoriteImportExportDialogManagerImpl dlgMan;

        protected ErrorMessageManager errMan = ErrorMessageManager.GetErrorMessageManager();

        /// <summary>
        /// A single file dialog is reused for every call, so its title and filter persist between
        /// runs.
        /// </summary>
        protected OpenFileDialog favoriteImportDialog = new OpenFileDialog();

        protected ImportFileLogicImpl importFileLogic;

        /// <summary>
        /// Maps each logic key to its ImportFileLogicImpl. DoFunction reads only the values, using
        /// their Filter to build the dialog filter.
        /// </summary>
        protected Hashtable fileLgcTable = new Hashtable();

        protected Form formDlg;

        protected ImportMargeLogicImpl importMargeLogic;

        public ImportDialogFunctionImpl()
        {
        }

        /// <summary>
        /// Does nothing until DoFunction has created a form.
        /// </summary>
        public virtual void Cancel()
        {
            if (this.formDlg != null)
            {
                this.formDlg.Hide();
            }
        }

        public virtual void ErrorStop(int code)
        {
            this.formDlg.Hide();
        }

        /// <summary>
        /// Always returns true.
        /// </summary>
        public virtual bool SetDialogTitle(string text)
        {
            this.favoriteImportDialog.Title = text;
            return true;
        }

        /// <summary>
        /// Accepts three logic types. All three are required (checked in
        /// CheckSetLogic). The file logics fill the filter table and the last one added handles the
        /// load; a repeated key keeps the first entry in the table.
        /// </summary>
        public virtual bool AddLogic(string key, object o)
        {
            if (key == "" || o == null)
            {
                this.SetLastError(800);
                return false;
            }
            if (o is WaveFavoriteImportExportDialogManagerImpl)
            {
                this.dlgMan = (WaveFavoriteImportExportDialogManagerImpl)o;
            }
            else if (!(o is ImportFileLogicImpl))
            {
                if (!(o is ImportMargeLogicImpl))
                {
                    this.SetLastError(800);
                    return false;
                }
                this.importMargeLogic = (ImportMargeLogicImpl)o;
            }
            else
            {
                this.importFileLogic = (ImportFileLogicImpl)o;
                if (!this.fileLgcTable.ContainsKey((object)key))
                {
                    this.fileLgcTable.Add((object)key, o);
                }
            }
            return true;
        }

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

        /// <summary>
        /// fileLgcTable is not checked separately, because setting importFileLogic always comes
        /// with at least one table entry.
        /// </summary>
        public virtual bool CheckSetLogic()
        {
            if (this.dlgMan == null || this.importFileLogic == null || this.importMargeLogic == null)
            {
                this.SetLastError(800);
                return false;
            }
            return true;
        }

        public virtual bool DoFunction()
        {
            var path = "";
            this.lastError = 0;
            var extensionString = "";
            // Hashtable order is not defined, so the filter entries may come out in any order.
            // They are joined with '|' between each logic's Filter.
            var enumerator = this.fileLgcTable.GetEnumerator();
            var arrayLists = new ArrayList();
            while (enumerator.MoveNext())
            {
                var value = (ImportFileLogicImpl)enumerator.Value;
                if (extensionString != "")
                {
                    extensionString += "|";
                }
                extensionString += value.Filter;
                arrayLists.Add(value.Extension);
            }
            this.favoriteImportDialog.Filter = extensionString;
            // Cancelling the file dialog is not an error, so true is returned and nothing is
            // imported.
            if (this.favoriteImportDialog.ShowDialog() == DialogResult.Cancel)
            {
                return true;
            }
            path = this.favoriteImportDialog.FileName;
            // The logic's own LastError becomes the cause. If that code is 0, ErrorProcess treats
            // it as success and returns true.
            if (!this.importFileLogic.ImportSaveFile(path))
            {
                this.lastError = this.importFileLogic.LastError;
                return this.ErrorProcess();
            }
            // IsCurrentView is turned off around DeleteView and back on afterwards. formDlg is
            // reset, so CreateDialog builds a new form for the freshly loaded data.
            this.dlgMan.IsCurrentView = false;
            this.formDlg = null;
            this.dlgMan.DeleteView();
            this.dlgMan.IsCurrentView = true;
            if (this.formDlg == null)
            {
                this.formDlg = this.dlgMan.CreateDialog();
            }
            // A failure here takes the dialog manager's LastError through the same ErrorProcess
            // path.
            if (!((IDialog)this.dlgMan).ShowMyDialog())
            {
                this.lastError = ((ILastError)this.dlgMan).LastError;
                return this.ErrorProcess();
            }
            // Asks for confirmation with 4726 + 268435456 + 13959168 = 282399350. Cancel skips the
            // merge and still returns true.
            if (this.errMan.SetError(this.GetLastError(4726), MessageBoxButtons.OKCancel) == DialogResult.Cancel)
            {
                return true;
            }
            // The merge's return value is ignored. The completion message, 4672 offset to
            // 282399296, follows straight after.
            this.importMargeLogic.ImportMargeData();
            this.errMan.SetError(this.GetLastError(4672), MessageBoxButtons.OK);
            return true;
        }

        /// <summary>
        /// Returns true when lastError is 0. Otherwise it shows the general import failure, 4848 +
        /// 268435456 + 13959168 = 282399472, and returns false; the detailed cause stays in
        /// LastError.
        /// </summary>
        protected virtual bool ErrorProcess()
        {
            if (this.lastError != 0)
            {
                this.errMan.SetError(this.GetLastError(4848), MessageBoxButtons.OK);
                return false;
            }
            return true;
        }

        public virtual int LastError
        {
            get
            {
                return lastError;
            }
        }

        private int GetLastError(int errorCode)
        {
            return errorCode + 268435456 + 13959168;
        }

        private void SetLastError(int errorCode)
        {
            this.lastError = this.GetLastError(errorCode);
        }
    }
}
