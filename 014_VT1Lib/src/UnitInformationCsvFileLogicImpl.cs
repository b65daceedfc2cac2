using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using MEXE02CommonLib;
using VTCommonLib;

namespace VT1Lib
{
    /// <summary>
    /// ユニット情報ファイルロジック。
    /// Saves the unit information the export read from the driver: one "name,value" line per item, the
    /// value of its address key as the command data manager holds it after the read; an item on a bank of
    /// an axis that is not a target of the current axis type was not read and is left out.
    /// </summary>
    public class UnitInformationCsvFileLogicImpl : FileLogicImpl
    {
        protected IDocument doc;
        protected string dataManName;
        // name, address key and format of each line, in file order
        protected ArrayList itemList = new ArrayList();

        public UnitInformationCsvFileLogicImpl(IDocument doc, string dataManName)
        {
            this.doc = doc;
            this.dataManName = dataManName;
        }

        public virtual void AddItem(string name, string addrMapKey, string format)
        {
            itemList.Add(new string[] { name, addrMapKey, format });
        }

        public override bool OpenFile(IDocument doc, FileStream fs)
        {
            return false;
        }

        public override bool SaveFile(FileStream fs)
        {
            lastError = 0;
            CmdDataManager2Impl dataMan = (CmdDataManager2Impl)doc.GetProperty(dataManName);
            AxisBankInfoManagerImpl axisBankMan = doc.GetProperty("AxisBankInfoManager") as AxisBankInfoManagerImpl;
            List<int> banks = axisBankMan == null ? null : axisBankMan.GetTargetBank();
            MemoryStream ms = new MemoryStream();
            try
            {
                StreamWriter sw = new StreamWriter(ms, new UTF8Encoding(false));
                foreach (string[] item in itemList)
                {
                    int val = dataMan.GetValue(item[1]);
                    if (dataMan.LastError != 0)
                    {
                        lastError = dataMan.LastError;
                        return false;
                    }
                    if (banks != null && !banks.Contains(((ProtocolManager2Impl)doc.GetProperty("ProtocolManager")).GetAddressItem(item[1]).Bank))
                    {
                        continue;
                    }
                    sw.WriteLine(item[0] + "," + val.ToString(item[2]));
                }
                sw.Flush();
                return WriteData(ms, fs);
            }
            catch
            {
                SetLastError(2753);
                return false;
            }
            finally
            {
                ms.Close();
            }
        }

        private void SetLastError(int errorCode)
        {
            lastError = errorCode + 0x18000000 + 0x04600000;
        }
    }
}
