/*
 * Compares source data held per bank against read-back items and records every value that differs.
 * Banks are taken in ascending key order, and each bank's array is sorted by Gid and appended to
 * one flat list. The read items are also sorted by Gid and then matched to source entries whose
 * FullAddress equals their Gid. Each matched pair with unequal values adds a VerifyResultItem to
 * the inherited cmpResultList, which is cleared at the start of every call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using VTCommonLib;
using MEXE02CommonLib;   
namespace VT1Lib
{
	public class ComparesMultiBankLogicImpl : ComparesLogic2Impl 
	{
		public ComparesMultiBankLogicImpl() 
		{
            cmpResultList = new ArrayList();
		}

        #region ICompares メソッド

        // メソッド
        public virtual bool Compares(Dictionary<int, Data[]> srcDataTable, ArrayList getDataList)
        {
            cmpResultList.Clear();
            lastError = 0;

            // MultiBank→Dataリスト
            List<Data> srcDataList = new List<Data>();
            foreach (int bank in from val in srcDataTable.Keys orderby val select val)
            {
                Data[] bankList = srcDataTable[bank];
                // This sorts the array held in the caller's dictionary in place, so the caller
                // sees the reordered bank afterwards.
                Array.Sort(bankList, (data1, data2) => { return data1.Gid - data2.Gid; });
                srcDataList.AddRange(bankList);
            }
            // Cast throws if any element of getDataList is not a DataItem.
            DataItem[] getArray = getDataList.Cast<DataItem>().ToArray();
            Array.Sort(getArray, (item1, item2) => { return item1.Gid - item2.Gid; });
            // 各Dataと値を比較してリストに格納する
            foreach (var dataItem in srcDataList.Join(getArray, 
                                                  src => ((Data2)src).FullAddress, 
                                                  get => get.Gid,
                                                  (d1, d2) => new { Src = d1, Get = d2 }))
            {
                // Pairs come from an inner join, so entries with no partner on either side are
                // never compared, and duplicate keys give one pair per combination.
                int srcData = dataItem.Src.GetValue();
                DataItem getResult = dataItem.Get;
                int getData = getResult.Val;
                if (srcData != getData)
                {
                    VerifyResultItem item = new VerifyResultItem(getResult.Gid, srcData, getData); 
                    cmpResultList.Add((object)item);
                }
            }
      
            // The result is always true, and mismatches are reported only through cmpResultList.
            return true;
        }

        #endregion

        #region プライベート メソッド

        //--------------------------------
        // エラーコード登録
        //--------------------------------
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
        //--------------------------------
        // コマンドエラーコード算出
        //--------------------------------
        private int GetLastError(int errorCode)
        {
            // Local codes sit above a fixed base of 0x1B7B0000, so for example code 1 becomes
            // 0x1B7B0001.
            return errorCode + 0x18000000 + 0x037B0000;
        }

        #endregion
    }
}
