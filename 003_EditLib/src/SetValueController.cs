/*
 * Computes grouped value changes for rows. SetGidList maps a row index to a gid, and SetActiveData
 * sets the value those gids are compared with. EnableDisableControl appends DataItems for gids not
 * yet at that value, and EnableDisableClear lists the gids that already hold it. Both read
 * gidList, so it must be set first.
 */
using System.Collections.Generic;
using MEXE02CommonLib;
using System.Collections;

namespace EditLib
{
    public class SetValueController : ILastError
    {
        int[] gidList;
        int activeData;
        protected int lastError;

        public SetValueController()
        {
        }

        public int LastError
        {
            get { return lastError; }
        }

        public void EnableDisableControl(ArrayList rowTbl, ArrayList dataTbl , IEditDataManager editDataMan)
        {
            IEnumerator indexEnu = rowTbl.GetEnumerator();
            while (indexEnu.MoveNext())
            {
                // Each rowTbl entry must be a boxed int that indexes gidList. Example: with
                // gidList {10, 11}, active value 1 and rowTbl {1}, a gid 11 holding 0 adds Gid 11,
                // Val 1.
                int index = (int)indexEnu.Current;
                int gid = gidList[index];
                if(editDataMan.GetValue(gid) != activeData)
                {
                    //activeと違う場合のみデータ変更内容を生成する。
                    DataItem dataItem = new DataItem();
                    dataItem.Gid = gid;
                    dataItem.Val = activeData;
                    dataTbl.Add(dataItem);
                }
            }
        }

        /// <summary>
        /// Appends plain int gids, not DataItems, to gidTbl.
        /// </summary>
        public void EnableDisableClear(ArrayList rowTbl, ArrayList gidTbl, IEditDataManager editDataMan)
        {
            IEnumerator indexEnu = rowTbl.GetEnumerator();
            while (indexEnu.MoveNext())
            {
                int index = (int)indexEnu.Current;
                int gid = gidList[index];
                if (editDataMan.GetValue(gid) == activeData)
                {
                    //activeと同じ場合にはGIDリストに追加
                    gidTbl.Add(gid);
                }
                //activeと違う場合には無視。データとしては同じように見えていても裏データはFFFF。
            }
        }

        public void SetGidList(int[] gidList)
        {
            this.gidList = gidList;
        }

        public void SetActiveData(int data)
        {
            activeData = data;
        }


        private int GetLastError(int errorCode)
        {
            return errorCode + 134217728 + 2293760;
        }
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
