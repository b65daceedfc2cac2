/*
 * Keeps the mapping between axis positions and bank numbers. Each AddAxisBankInfo call appends one
 * bank list, so the order of calls fixes the axis index, and also files that list under a name.
 * AddAxisNumToBanksInfo maps an axis type to a list of those names, and NotifyCurrentAxisType
 * picks which type the parameterless GetTargetBank and GetTargetAxis use. The overloads convert
 * between per-axis flags and a merged bank list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace VT1Lib
{
    public class AxisBankInfoManagerImpl : MEXE02CommonLib.ILastError
    {
        protected int lastError;
        /// <summary>
        /// Each entry is one axis's bank numbers, and its position is the axis index used by the
        /// flag lists.
        /// </summary>
        protected List<List<int>> bankList = new List<List<int>>();
        protected Dictionary<String, List<int>> keynameToBanksTable = new Dictionary<string, List<int>>();
        protected Dictionary<int, List<String>> numAxisToKeynameTable = new Dictionary<int, List<String>>();

        /// <summary>
        /// Stays -1 until NotifyCurrentAxisType accepts a registered type; the parameterless
        /// lookups fail with 2816 until then unless -1 itself was registered.
        /// </summary>
        protected int currentAxisType = -1;

        public AxisBankInfoManagerImpl()
        {

        }

        public virtual int LastError
        {
            get
            {
                return lastError;
            }
        }

        public virtual bool AddAxisBankInfo(String key, List<int> bankNoList)
        {
            bool ret = true;
            this.lastError = 0;
            this.bankList.Add(bankNoList);
            try
            {
                this.keynameToBanksTable.Add(key, bankNoList);
            }
            catch
            {
                SetLastError(865);
                ret = false;
            }
            return ret;
        }

        public virtual bool AddAxisNumToBanksInfo(int axisType, List<String> keys)
        {
            bool ret = true;
            this.lastError = 0;

            try
            {
                this.numAxisToKeynameTable.Add(axisType, keys);
            }
            catch
            {
                SetLastError(865);
                ret = false;
            }
            return ret;
        }

        public virtual List<int> GetTargetBank(List<bool> axisInfo)
        {
            // Needs exactly one flag per registered axis; any other count fails with 2816.
            if (axisInfo.Count != this.bankList.Count)
            {
                SetLastError(2816);
                return null;
            }

            // Pairs each flag with the axis at the same index, e.g. flags [true, false, true] with
            // banks [[0,1],[2],[1,3]] select [0,1] and [1,3].
            var pairs = axisInfo.Zip(bankList, (IsSend, Banks) => new { IsSend, Banks });
            List<int> banks = new List<int>();

            try
            {
                foreach (var pair in pairs.Where(pair => pair.IsSend))
                {
                    // Each selected axis's banks go in front of those gathered so far with
                    // duplicates dropped: the example builds [0,1], then [1,3,0].
                    banks = pair.Banks.Union(banks).ToList();
                }
            }
            catch
            {
                SetLastError(2816);
                return null;
            }
            return banks;
        }

        public virtual List<int> GetTargetBank()
        {
            List<String> targetOrderKeyList = null;
            if (!this.numAxisToKeynameTable.TryGetValue(this.currentAxisType, out targetOrderKeyList))
            {
                SetLastError(2816);
                return null;
            }

            try
            {
                //バンク情報テーブルに該当情報が一つでも含まれていない場合はエラー
                if (!targetOrderKeyList.All(key => this.keynameToBanksTable.ContainsKey(key)))
                {
                    SetLastError(2816);
                    return null;
                }
                // This local hides the bankList field; banks follow the key order with duplicates
                // dropped, e.g. keys holding [0,1] and [1,2] give [0,1,2].
                List<int> bankList = new List<int>();
                foreach (String key in targetOrderKeyList)
                {
                    List<int> targetBanks = this.keynameToBanksTable[key];
                    bankList = bankList.Union(targetBanks).ToList();
                }
                return bankList;
            }
            catch
            {
                SetLastError(2816);
                return null;
            }
        }

        public virtual List<bool> GetTargetAxis(List<int> targetBankList)
        {
            // One flag per axis, all false at first.
            var axisInfo = new bool[this.bankList.Count].ToList();

            try
            {
                foreach (int bank in targetBankList)
                {
                    // A bank held by no axis makes FindIndex return -1, and the write then throws
                    // into the catch, giving 2816; a bank listed under several axes marks only the
                    // first.
                    int index = this.bankList.FindIndex((List<int> innerList) =>
                    {
                        return innerList.Contains(bank);
                    });
                    axisInfo[index] = true;
                }
            }
            catch
            {
                SetLastError(2816);
                return null;
            }
            return axisInfo;
        }

        public virtual List<bool> GetTargetAxis()
        {
            List<string> targetOrderKeys;
            if (!this.numAxisToKeynameTable.TryGetValue(currentAxisType, out targetOrderKeys))
            {
                SetLastError(2816);
                return null;
            }

            List<int> targetBankList = new List<int>();
            try
            {
                // A key missing from the bank table throws and becomes 2816; repeated banks only
                // set the same flag again.
                foreach (string key in targetOrderKeys)
                {
                    List<int> bankNums = this.keynameToBanksTable[key];
                    targetBankList.AddRange(bankNums);
                }
            }
            catch
            {
                SetLastError(2816);
                return null;
            }

            return GetTargetAxis(targetBankList);
        }

        public virtual bool NotifyCurrentAxisType(int axisType)
        {
            bool ret = false;
            this.lastError = 0;

            // An unregistered type is rejected and leaves the current type unchanged.
            if (this.numAxisToKeynameTable.ContainsKey(axisType))
            {
                currentAxisType = axisType;
                ret = true;
            }
            else
            {
                SetLastError(2816);
            }
            return ret;
        }

        public virtual int GetCurrentAxisType()
        {
            return currentAxisType;
        }

        private int GetLastError(int errorCode)
        {
            // e.g. 2816 becomes 0x18000000 + 0x035D0000 + 2816.
            return errorCode + 0x18000000 + 0x035D0000;
        }

        private void SetLastError(int errorCode)
        {
            this.lastError = GetLastError(errorCode);
        }
    }
}
