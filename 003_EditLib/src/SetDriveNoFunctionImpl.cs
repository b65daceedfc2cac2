/*
 * Grid function that copies a number, chosen by the grid's current row, into another control's
 * Text. The parser supplies the number table through SetDataTbl and the target control's name
 * through SetOutCtlName. DoFunction(Control) then looks up the target among the grid's parents
 * once and writes the entry for the selected row. The parameterless IFunction members and the
 * IAddLogic member only return true.
 */
using MEXE02CommonLib;
using AxMSFlexGridLib;
using System.Windows.Forms;

namespace EditLib
{
    public class SetDriveNoFunctionImpl :
        IFunctionPrm, IFunction, IAddLogic, ILastError
    {
        protected int lastError;
        protected bool breakOperation;
        protected int[] datatbl;
        /// <summary>
        /// Set on the first successful lookup and reused afterwards, so a later SetOutCtlName has
        /// no effect once this is set.
        /// </summary>
        protected Control outCtl;
        protected string outCtlName = "";

        public SetDriveNoFunctionImpl() : base()
        {
        }

        #region IAddLogic メンバ

        public virtual bool AddLogic(string key, object o)
        {
            return true;
        }

        #endregion

        #region IFunction メンバ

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
            return true;
        }

        public virtual bool DoFunction()
        {
            return true;
        }

        #endregion

        #region ILastError メンバ

        public virtual int LastError
        {
            get
            {
                return lastError;
            }
        }

        #endregion

        #region IFunctionPrm メンバ

        public virtual bool DoFunction(Control ctl)
        {
            lastError = 0;
            ControlOperationUtil op = new ControlOperationUtil();
            
            // A missing grid or table returns false with LastError still 0.
            if ((ctl == null) || (datatbl == null))
            {
                return false;
            }

            if (outCtl == null)
            {
                outCtl = op.SearchControlParent(ctl, outCtlName);

                // When no control has that name, nothing is written but the call still succeeds.
                if (outCtl == null)
                {
                    return true;
                }
            }

            // Converts the grid row to a table index: with FixedRows 1 and Row 3 the value shown
            // is datatbl[2]. The control must be an AxMSFlexGrid, and the index must fall inside
            // datatbl.
            int rowIdx = ((AxMSFlexGrid)ctl).Row - ((AxMSFlexGrid)ctl).FixedRows;
            outCtl.Text = datatbl[rowIdx].ToString();

            return true;
        } 

        #endregion

        public virtual void SetDataTbl(int[] dataTbl)
        {
            datatbl = dataTbl;
        }

        public virtual void SetOutCtlName(string outCtlName)
        {
            this.outCtlName = outCtlName;
        }

        
        private int GetLastError(int errorCode)
        {
            return errorCode + 134217728 + 1572864;
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
