/*
 * Refreshes cells by gid through the grid view data manager. Each gid is resolved to a CellInfo
 * and its Update is run; a missing cell or a failed update is reported as false, with the reason
 * in LastError. The array overload applies the single-gid overload in order and stops at the first
 * failure.
 */
using MEXE02CommonLib;

namespace EditLib
{
    public class RelationControllerImpl : ILastError
    {
        protected int lastError;
        protected GridEditViewDataManager vDataMan;

        public RelationControllerImpl(GridEditViewDataManager vDataMan)
        {
            this.vDataMan = vDataMan;
        }

        public bool UpdateRelateCell(int gid)
        {
            bool ret = true;
            CellInfo cellInfo = vDataMan.GetCellObject(gid) as CellInfo;
            // A gid that resolves to nothing, or to an object that is not a CellInfo, fails with
            // 4112 + 134217728 + 3997696 = 138219536.
            if (cellInfo == null)
            {
                //Cellを取得できない時はエラーとする。
                SetLastError(4112);
                ret = false;
            }
            else
            {
                ret = cellInfo.Update();
                if (!ret)
                {
                    lastError = cellInfo.LastError;
                }
            }

            return ret;
        }

        public bool UpdateRelateCell(int[] gids)
        {
            bool ret = true;
            // Gids after the first failure are not updated, and an empty array returns true.
            // lastError is never cleared here, so read it only after a false return.
            foreach (int gid in gids)
            {
                if (!UpdateRelateCell(gid))
                {
                    //一つでも取得できない時はエラーとする。
                    ret = false;
                    break;
                }
            }

            return ret;
        }

        public int LastError
        {
            get { return lastError; }
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
        private int GetLastError(int errorCode)
        {
            return errorCode + 134217728 + 3997696;
        }
    }
}
