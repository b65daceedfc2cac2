/*
 * Checks whether the connected unit and the document agree, and if not, asks the user to pick a
 * synchronization action. Each pass checks the serial and the reboot state. A synchronized
 * document with a matching serial and no reboot returns true. Otherwise the session is closed, the
 * selection dialog is shown with the port closed, and the chosen action runs after the port is
 * reopened and Login is called. The loop exits only through a return or a failed reboot check.
 */
using MEXE02CommonLib;
using VT1Lib;
using VTCommonLib;
using System.Windows.Forms;

namespace VT1Lib
{
    public class SynchroLogic1 : SynchroLogic
    {
        public SynchroLogic1(IDocument doc)
            : base(doc)
        {
        }

        public override bool CheckSynchro(CommandRequestResponseHandler crrh)
        {
            bool b = false;
            loginKeepCrrh = crrh;
            lastError = 0;
            while (true)
            {
                b = seriLgc.CheckSerial();
                if (!b)
                {
                    lastError = seriLgc.LastError;
                    loginoutLgc.Logout(lastError);
                    return false;
                }

                bool reboot = false;
                b = nvLgc.CheckReboot(out reboot);
                if (!b)
                {
                    lastError = nvLgc.LastError;
                    loginoutLgc.Logout(lastError);
                    return false;
                }

                if (doc.IsSynchro == true && seriLgc.IsSynchroSerial == true && reboot == false)
                {
                    b = true;
                    return b;
                }

                if (doc.IsSynchro == false && seriLgc.IsSynchroSerial == true)
                {
                    // The difference-data button is enabled only when the document is not
                    // synchronized but the unit's serial matches.
                    selectDlg.DifferenceDataButtonEnabled = true;
                }
                else
                {
                    selectDlg.DifferenceDataButtonEnabled = false;
                }

                loginoutLgc.Logout(lastError);
                portLgc.Close();
                if (doc.IsSynchro == true && seriLgc.IsSynchroSerial == true && reboot == false)
                {
                    continue;
                }

                // The dialog is shown after logout with the port closed. The port is reopened
                // before the result is checked, so a cancel returns with the port open and without
                // a new Login.
                DialogResult dr = selectDlg.ShowDialog();
                portLgc.Open();
                if (dr == DialogResult.Cancel)
                {
                    b = false;
                    return b;
                }
                string synchroFunc = selectDlg.CheckSelectFunc;
                int range = selectDlg.CheckSelectRange;

                Login();

                // The selected key must be present in syncFuncTbl. A missing key yields a null
                // delegate, and the call throws NullReferenceException.
                b = ((SynchroFunc)syncFuncTbl[synchroFunc])(range);
                if (!b)
                {
                    return b;
                }

                b = seriLgc.UpdateSerial();
                if (!b)
                {
                    lastError = seriLgc.LastError;
                    return b;
                }

                //Synchro BackupMemory[Serch value/JOG speed/Max speed] when download execution
                if (doc.IsSynchro == true)
                {
                    DataManager dataMan = (DataManager)doc.GetProperty("DataManager");
                    dataMan.SetUndoBufferDownloadModify();
                    dataMan.SetRedoBufferDownloadModify();
                }

                reboot = false;
                // A successful check repeats the loop, so the serial and reboot state are checked
                // again from the top. A failed check breaks out, and the method returns false with
                // the reboot logic's error.
                b = nvLgc.CheckReboot(out reboot);
                if (!b)
                {
                    break;
                }
            }

            lastError = nvLgc.LastError;

            return b;
        }

        private int GetLastError(int errorCode)
        {
            return errorCode + 402653184 + 35651584;
        }

        private void SetLastError(int errorCode)
        {
            this.lastError = GetLastError(errorCode);
        }
    }
}
