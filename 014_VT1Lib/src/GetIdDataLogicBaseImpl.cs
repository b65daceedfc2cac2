using System.Windows.Forms;
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// Shows in an output control the edit-data value of the parameter whose number the user put
    /// in an input control (inctl / outctl, looked up by name from the control the function was
    /// started from). The number picks the ID out of the ID table (datatbl); the value is shown as
    /// the parameter's edit cell shows it. Subclasses read the number from their kind of control.
    /// </summary>
    public class GetIdDataLogicBaseImpl : ILastError
    {
        /// <summary>
        /// Last error.
        /// </summary>
        protected int fv = 0;

        protected IBaseViewManager viewMan;
        protected IEditViewManager editViewMan;
        protected IEditDataManager editDataMan;
        protected Control inctl;
        protected Control outctl;
        protected string inControlName = "";
        protected string outControlName = "";
        protected int[] idTbl = new int[0];
        private IDocument doc;
        private string viewManName;

        public GetIdDataLogicBaseImpl(IViewManager viewMan)
        {
            this.viewMan = viewMan as IBaseViewManager;
        }

        /// <summary>
        /// The view manager by its name in the document, taken when the logic first runs (the
        /// view is built after the data manager whose functions hold this logic).
        /// </summary>
        public void SetViewManagerName(IDocument doc, string viewManName)
        {
            this.doc = doc;
            this.viewManName = viewManName;
        }

        protected IBaseViewManager GetViewManager()
        {
            if (viewMan == null && doc != null)
            {
                viewMan = doc.GetProperty(viewManName) as IBaseViewManager;
            }
            return viewMan;
        }

        public void SetInOutControlName(string inControlName, string outControlName)
        {
            this.inControlName = inControlName;
            this.outControlName = outControlName;
        }

        public void SetIdTbl(int[] idTbl)
        {
            this.idTbl = idTbl;
        }

        public virtual bool Update(Control ctrl)
        {
            fv = 0;
            return UpdateControl(ctrl);
        }

        /// <summary>
        /// The number in the input control (a NumericUpDown's value, or the text as an integer).
        /// </summary>
        public virtual int GetDataFromCtl(Control inctl)
        {
            if (inctl is NumericUpDown)
            {
                return (int)((NumericUpDown)inctl).Value;
            }
            return int.Parse(inctl.Text);
        }

        protected virtual bool UpdateControl(Control ctrl)
        {
            if (inctl == null || outctl == null)
            {
                ControlOperationUtil util = new ControlOperationUtil();
                inctl = util.SearchControlParent(ctrl, inControlName);
                outctl = util.SearchControlParent(ctrl, outControlName);
                if (inctl == null || outctl == null)
                {
                    SetLastError(5677);
                    return false;
                }
            }
            if (inctl.Text.Equals(""))
            {
                return true;
            }
            int no = GetDataFromCtl(inctl);
            if (no < 0 || no >= idTbl.Length)
            {
                SetLastError(5677);
                return false;
            }
            int gid = idTbl[no];
            if (editDataMan == null || editViewMan == null)
            {
                editDataMan = GetViewManager().GetEditDataManager();
                editViewMan = GetViewManager().GetEditViewManager();
            }
            outctl.Text = editViewMan.GetCellInfo(gid).ConvertToViewData(editDataMan.GetValue(gid));
            return true;
        }

        public int LastError
        {
            get { return fv; }
        }

        private int GetLastError(int errorCode)
        {
            return errorCode + 0x18000000 + (115 << 16);
        }
        private void SetLastError(int errorCode)
        {
            fv = GetLastError(errorCode);
        }
    }
}
