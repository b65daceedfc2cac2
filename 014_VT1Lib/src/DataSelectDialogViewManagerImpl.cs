/*
 * Wraps the data selection dialog view. The first ShowDialog call builds the view from the view
 * data manager, loads the resource table into it and initializes it. Every call then refreshes the
 * view with UpdateView before showing it modally. The view is kept in dialogView and reused, so
 * Range, IsOptionChecked and GetSelectedInfo read the choices from the last showing. Failures are
 * not thrown: the view's error code is copied into lastError, and the caller gets
 * DialogResult.None or false.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using MEXE02CommonLib;

namespace VT1Lib
{
    public class DataSelectDialogViewManagerImpl : ILastError
    {
        /// <summary>
        /// Holds the error code of the last failed call, read through LastError; a successful call
        /// does not clear it.
        /// </summary>
        int lastError = 0;
        protected DataSelectDialogViewImpl dialogView = null;
        protected CmdDataManagerImpl dataMan = null;
        protected ResourceManager resourceMan = null;
        protected DataSelectDialogViewDataManagerImpl vdataMan = null;

        public DataSelectDialogViewManagerImpl(CmdDataManagerImpl dataMan, ResourceManager resourceMan,
            DataSelectDialogViewDataManagerImpl vdataMan)
        {
            this.dataMan = dataMan;
            this.resourceMan = resourceMan;
            this.vdataMan = vdataMan;
        }

        /// <summary>
        /// Reads from the view, so it must not be used before ShowDialog has created dialogView;
        /// until then it throws NullReferenceException.
        /// </summary>
        public virtual int Range
        {
            get
            {
                return dialogView.Range;
            }
        }

        public virtual List<bool> IsOptionChecked
        {
            get
            {
                return dialogView.IsOptionChecked;
            }
        }

        /// <summary>
        /// Returns the view's selection list and carries the same precondition as Range: ShowDialog
        /// must have run first.
        /// </summary>
        public virtual List<bool> GetSelectedInfo()
        {
            return dialogView.SelectedInfo;
        }

        /// <summary>
        /// Show dialog
        /// </summary>
        /// <returns>DialogResult</returns>
        public DialogResult ShowDialog()
        {
            // The view is built only once, so later calls skip resource loading and InitializeView
            // and go straight to UpdateView.
            if(dialogView == null)
            {
                System.Diagnostics.Debug.Assert(dialogView == null);
                dialogView = new DataSelectDialogViewImpl(vdataMan);
                System.Diagnostics.Debug.Assert(dialogView != null);

                System.Collections.Hashtable resTbl = resourceMan.ResourceTable;
                System.Diagnostics.Debug.Assert(resTbl != null);

                dialogView.InitializeResource(resTbl);
                if(!dialogView.InitializeView())
                {
                    lastError = dialogView.LastError;
                    return DialogResult.None;
                }

            }
            // UpdateView runs on every showing, including the first one right after
            // initialization.
            if(!dialogView.UpdateView())
            {
                lastError = dialogView.LastError;
                return DialogResult.None;
            }
            return dialogView.ShowDialog();
        }

        /// <summary>
        /// Needs a view already created by ShowDialog; on failure the view's error code is copied
        /// before false is returned.
        /// </summary>
        public virtual bool UpdateView()
        {
            System.Diagnostics.Debug.Assert(dialogView != null);

            bool bRet = dialogView.UpdateView();
            if(!bRet)
            {
                lastError = dialogView.LastError;
            }
            return bRet;
        }


        public int LastError
        {
            get
            {
                return lastError;
            }
        }

        /// <summary>
        /// Builds a full error code as the sum of the raw code, the library unit value and this
        /// class's value.
        /// </summary>
        private int GetLastError(int errorCode)
        {
            return errorCode + (int)StructUnit.Unit.VT1LIB
                + (int)StructUnit.Class.CTL_DATASELDIALOG_MAN;

        }

        private void SetLastError(int errorCode)
        {
            this.lastError = GetLastError(errorCode);
        }

    }
}
