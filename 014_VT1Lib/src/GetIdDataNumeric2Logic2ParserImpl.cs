using System;
using System.Collections;
using System.Xml;
using MEXE02CommonLib;


namespace VT1Lib
{
    public class GetIdDataNumeric2Logic2ParserImpl : GetIdDataNumeric2LogicParserImpl
    {


        public GetIdDataNumeric2Logic2ParserImpl()
            :base() 
        {
        }

        protected override bool ParseSetParam(XmlElement element)
        {
            string topidStr = element.GetAttribute("topid");
            string stepStr = element.GetAttribute("step");
            string amountStr = element.GetAttribute("amount");
            string topnoStr = element.GetAttribute("topno");
            if (topidStr.Equals("") || stepStr.Equals("") || amountStr.Equals("") || topnoStr.Equals(""))
            {
                SetLastError((int)VT1Errno.FILE_EDIT_FILE_ATTRIBUTE);
                return false;
            }
            int topid = util.Int32ParseHex(topidStr);
            int step = util.Int32ParseHex(stepStr);
            int amount = util.Int32ParseHex(amountStr);
            int topno = util.Int32ParseHex(topnoStr);

            // If amount is 0 or less, the table stays empty and is still set.
            Hashtable cvTbl = new Hashtable(); ;
            int id = topid;
            // Keys run from topno for amount entries, as in the base's datatbl list;
            // for example topno 2, amount 3, topid 0x40 and step 4 map 2→0x40, 3→0x44, 4→0x48.
            for (int i = topno; i < topno + amount; i++)
            {
                cvTbl.Add(i, id);
                id += step;
            }
            getIdDataLgc.SetConvertTbl(cvTbl);

            return true;
        }
        private int GetLastError(int errorCode) { return errorCode + 0x18000000 + (int)VTLibCategory.GET_ID_DATA_NUMERIC2_LOGIC_2_PARSER_IMPL; }
        private void SetLastError(int errorCode) { lastError = GetLastError(errorCode); } 
    }
}
