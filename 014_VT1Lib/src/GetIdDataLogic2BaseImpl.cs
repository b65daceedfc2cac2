/*
 * Treats the input control's number as an address, maps it through a table to an id, and writes
 * that id's edit value, converted for display, into the output control. SetConvertTbl must supply
 * the table before any update with non-empty input. The controls and edit managers are looked up
 * only while unset and are then reused.
 */
using System.Collections;
using System.Windows.Forms;
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>デバッガ画面用</summary>
    public class GetIdDataLogic2BaseImpl : GetIdDataLogicBaseImpl
    {
        /// <summary>
        /// Keys are addresses and values are ids, both stored as boxed ints.
        /// </summary>
        protected Hashtable drvNoToGidTable;

        public GetIdDataLogic2BaseImpl(IViewManager viewMan) : base(viewMan)  { }

        /// <summary>ドライアドレスとＩＤのコンバート情報を設定する</summary>
        /// <param name="table">ドライアドレスがキーのＩＤ情報が格納されているハッシュテーブル</param>
        public void SetConvertTbl(Hashtable table)
        {
            drvNoToGidTable = table;
        }

        /// <summary>ドライアドレスを更新する</summary>
        protected override bool UpdateControl(Control ctrl)
        {
            ControlOperationUtil util = new ControlOperationUtil();
            // Controls are searched from ctrl only while either one is unknown. Once both are
            // found they are reused, even when a later call passes a different ctrl.
            if (inctl == null || outctl == null)
            {
                inctl = util.SearchControlParent(ctrl, inControlName);
                outctl = util.SearchControlParent(ctrl, outControlName);

                if (inctl == null || outctl == null)
                {
                    // A missing control and an unmapped address both use 5677 (0x192B162D), so the
                    // code alone does not tell the two apart.
                    SetLastError(5677);
                    return false;
                }
            }
            // Empty input is not an error; the output text is left as it is.
            if (inctl.Text.Equals("")) { return true; }

            int viewAddress = GetDataFromCtl(inctl);

            // An address with no entry fails. For example, with topno 16 and three ids, only
            // addresses 16 to 18 succeed.
            if (drvNoToGidTable.ContainsKey(viewAddress) == false)
            {
                SetLastError(5677);
                return false;
            }

            int gid = (int)drvNoToGidTable[viewAddress];

            if (editDataMan == null || editViewMan == null)
            {
                editDataMan = viewMan.GetEditDataManager();
                editViewMan = viewMan.GetEditViewManager();
            }

            int setData = editDataMan.GetValue(gid);

            // The cell info for this id converts the stored value into display text.
            string viewData = editViewMan.GetCellInfo(gid).ConvertToViewData(setData);

            outctl.Text = viewData;

            return true;
        }

        private int GetLastError(int errorCode)
        {
            return errorCode + 0x18000000 + 0x12B0000;
        }

        private void SetLastError(int errorCode)
        {
            this.fv = GetLastError(errorCode);
        }
    }
}
