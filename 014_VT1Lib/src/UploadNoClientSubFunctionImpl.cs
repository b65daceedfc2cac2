/*
 * Handles an upload when the connected drive is not yet known. It runs the system search over all
 * axes, picks the axis to upload from, and looks up the found series and system names in the
 * application. When both sides support them, it copies the sub IDs and the actuator name across,
 * then delegates to the parent upload sub-function. Set-up runs AddLogic and AddSubFunc, then
 * CheckSetLogic and CheckSetSubFunc, which ensure the search logic and the parent sub-function
 * that DoSubFunction uses are present. The parent's error code, message and continuation flag
 * become this object's results.
 */
using System.Collections;
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// Sub-function run when the connected drive is not the document's system: searches what
    /// is connected (SystemSearchLogic), lets the user pick the axis when several were found
    /// (SelectAxisDialog, optional) and uploads that drive into a new document through its
    /// "ParentUploadSubFunction".
    /// </summary>
    public class UploadNoClientSubFunctionImpl : ISubFunction, IFunction, IAddLogic, IAddSubFunc, ILastError, IMemoryRelease
    {
        protected readonly string PARENTUPLOADSUBFUNC = "ParentUploadSubFunction";

        protected IDocument doc;
        protected SystemSearchAllLogicDocImpl systemSearchLgc;
        protected SelectAxisDialogDoc selectAxisDlg;
        protected ParentUploadSubFunctionImpl parentUploadSubFunc;
        protected int lastError;
        protected int messageSubject;
        protected bool isAllowedToDoNextStep = true;

        public UploadNoClientSubFunctionImpl(IDocument doc)
        {
            this.doc = doc;
        }

        public virtual bool DoSubFunction()
        {
            lastError = 0;
            messageSubject = 0;
            // Starts false, so every early failure also blocks the next step; only the parent's
            // result can allow it.
            isAllowedToDoNextStep = false;

            if (!systemSearchLgc.SearchSystem())
            {
                lastError = systemSearchLgc.LastError;
                return false;
            }
            // Result maps an axis number to a SearchSystemItem, with null where no drive answered.
            Hashtable result = systemSearchLgc.Result;
            int axis = -1;
            int found = 0;
            // Keys are sorted so the default is the lowest axis that answered. Example: {0: null,
            // 1: item, 3: item} gives found = 2 and axis = 1.
            ArrayList axes = new ArrayList(result.Keys);
            axes.Sort();
            foreach (int a in axes)
            {
                if (result[a] != null)
                {
                    found++;
                    if (axis < 0)
                    {
                        axis = a;
                    }
                }
            }
            if (found == 0)
            {
                // 接続された機種が見つからない
                SetLastError(2691);
                return false;
            }
            // The dialog appears only when more than one drive answered and a dialog was supplied.
            // Otherwise the lowest answering axis is used without asking.
            if (found > 1 && selectAxisDlg != null)
            {
                selectAxisDlg.SetAxisTable(result);
                // Declining the axis choice is treated as a failure with code 2049, not as a
                // silent stop.
                if (selectAxisDlg.ShowDialog(doc.Series.Application.FrameWindow) != System.Windows.Forms.DialogResult.OK)
                {
                    SetLastError(2049);
                    return false;
                }
                axis = selectAxisDlg.GetAxis();
            }

            SearchSystemItem item = (SearchSystemItem)result[axis];
            // A series or system name the application does not know ends the run with 2661.
            ISeries series = doc.Series.Application.GetSeries(item.SeriesName);
            SystemItem system = series == null ? null : series.GetSystem(item.SystemName);
            if (system == null)
            {
                SetLastError(2661);
                return false;
            }
            // Sub IDs and the actuator name are copied only when both the application's system and
            // the search item are the extended types; otherwise the system is used as it is.
            if (system is SystemItem2 && item is SearchSystemItem2)
            {
                ((SystemItem2)system).Sid0 = ((SearchSystemItem2)item).Sid0;
                ((SystemItem2)system).Sid1 = ((SearchSystemItem2)item).Sid1;
                ((SystemItem2)system).ActuatorName = ((SearchSystemItem2)item).ActuatorName;
            }

            // The chosen axis is passed on so the parent uploads from that drive.
            bool ret = parentUploadSubFunc.DoSubFunction(series, system, axis);
            lastError = parentUploadSubFunc.LastError;
            messageSubject = parentUploadSubFunc.MessageSubject;
            isAllowedToDoNextStep = parentUploadSubFunc.IsAllowedToDoNextStep;
            return ret;
        }

        public virtual bool DoFunction()
        {
            return DoSubFunction();
        }

        public virtual int MessageSubject
        {
            get { return messageSubject; }
        }

        public virtual bool IsAllowedToDoNextStep
        {
            get { return isAllowedToDoNextStep; }
        }

        public virtual bool BreakOperation { get; set; }

        public virtual bool AddLogic(string key, object o)
        {
            lastError = 0;
            if (key == "SystemSearchLogic" && o is SystemSearchAllLogicDocImpl)
            {
                systemSearchLgc = (SystemSearchAllLogicDocImpl)o;
                return true;
            }
            if (key == "SelectAxisDialog" && o is SelectAxisDialogDoc)
            {
                selectAxisDlg = (SelectAxisDialogDoc)o;
                return true;
            }
            SetLastError(800);
            return false;
        }

        public virtual bool CheckSetLogic()
        {
            lastError = 0;
            if (systemSearchLgc == null)
            {
                SetLastError(805);
                return false;
            }
            return true;
        }

        public virtual bool AddSubFunc(string key, ISubFunction subFunc)
        {
            lastError = 0;
            // Accepts only a ParentUploadSubFunctionImpl registered under exactly this key.
            if (key != PARENTUPLOADSUBFUNC || !(subFunc is ParentUploadSubFunctionImpl))
            {
                SetLastError(806);
                return false;
            }
            parentUploadSubFunc = (ParentUploadSubFunctionImpl)subFunc;
            return true;
        }

        public virtual bool CheckSetSubFunc()
        {
            lastError = 0;
            if (parentUploadSubFunc == null)
            {
                SetLastError(808);
                return false;
            }
            return true;
        }

        public virtual int LastError
        {
            get { return lastError; }
        }

        public virtual void MemoryRelease()
        {
            new MEXE02CommonLib.MemoryRelease().MemRelease(this);
        }

        private void SetLastError(int errorCode)
        {
            // The local code is shifted by fixed offsets, so 2691 or 808 never appear as raw
            // numbers.
            lastError = errorCode + 402653184 + 59637760;
        }
    }
}
