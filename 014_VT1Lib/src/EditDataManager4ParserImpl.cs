/*
 * Extends the editdata parser with range forms for parameter ids. The paramdata handler is
 * replaced so that ids come from topid, step and amount rather than id or ids. A new paramdata2
 * handler adds runs of consecutive ids that repeat at a stride. Both handlers build Data entries
 * from the commandformat fields stored by the base class, in the same way as the base paramdata
 * handler.
 */
using System.Xml;
using VTCommonLib;
using MEXE02CommonLib;

namespace VT1Lib
{
    public class EditDataManager4ParserImpl : EditDataManager3ParserImpl
    {
        public EditDataManager4ParserImpl() : base()
        {
            parseElementTable.Add("paramdata2", new ParseElement(ParseParamData2));
        }
        protected override bool ParseParamData(XmlElement element)
        {
            int[] ids = null;
            try
            {
                int topid = util.Int32ParseHex(element.GetAttribute("topid"));
                int step = util.Int32ParseHex(element.GetAttribute("step"));
                int amount = util.Int32ParseHex(element.GetAttribute("amount"));
                // ids holds amount values that start at topid and grow by step each time. For
                // example, topid 16, step 2 and amount 3 give 16, 18 and 20. An amount of 0 adds
                // nothing and returns true. A negative amount makes the array allocation throw,
                // and the catch reports it as FILE_EDIT_FILE_ATTRIBUTE.
                ids = new int[amount];
                int j = topid;
                for (int i = 0; i < amount; i++)
                {
                    ids[i] = j;
                    j = j + step;
                }
                int defVal = util.Int32ParseHex(element.GetAttribute("default"));
                int minVal = util.Int32ParseHex(element.GetAttribute("min"));
                int maxVal = util.Int32ParseHex(element.GetAttribute("max"));
                // Each id gets a fresh formatter and Data. A failing AddData stops the loop, and
                // the entries already added remain.
                foreach (int d in ids)
                {
                    ICommandProtocolFormatter fmt = new DataCommandProtocolFormatter2Impl(cmdsize, ressize);
                    Data data = new Data(fmt, cmdheader, cmd, opt, resheader);
                    data.Gid = (short)d;
                    data.Min = minVal;
                    data.Max = maxVal;
                    data.Default = defVal;
                    data.CmdData = defVal;
                    ((EditDataManagerImpl)synthesisObject).SetGid(d);
                    bool ret = dataMan.AddData(data);
                    if (!ret)
                    {
                        lastError = dataMan.LastError;
                        return ret;
                    }
                }
                return true;
            }
            catch
            {
                SetLastError((int)VT1Errno.FILE_EDIT_FILE_ATTRIBUTE);
                return false;
            }
        }
        protected virtual bool ParseParamData2(XmlElement element)
        {
            int[] ids = null;
            try
            {
                int topid = util.Int32ParseHex(element.GetAttribute("topid"));
                int len = util.Int32ParseHex(element.GetAttribute("len"));
                int step = util.Int32ParseHex(element.GetAttribute("step"));
                int amount = util.Int32ParseHex(element.GetAttribute("amount"));
                // The ids form amount groups of len consecutive values, and group i starts at
                // topid + i * step. For example, topid 16, len 2, step 8 and amount 3 give 16, 17,
                // 24, 25, 32 and 33. A step smaller than len makes groups overlap and repeat ids.
                ids = new int[amount * len];
                int index = 0;
                for (int i = 0; i < amount; i++)
                {
                    int j = topid + i * step;
                    for (int k = 0; k < len; k++)
                    {
                        ids[index++] = j++;

                    }
                }
                int defVal = util.Int32ParseHex(element.GetAttribute("default"));
                int minVal = util.Int32ParseHex(element.GetAttribute("min"));
                int maxVal = util.Int32ParseHex(element.GetAttribute("max"));
                // Every generated id becomes a Data with the same range, default and command
                // format. Gid keeps the id only as a short.
                foreach (int d in ids)
                {
                    ICommandProtocolFormatter fmt = new DataCommandProtocolFormatter2Impl(cmdsize, ressize);
                    Data data = new Data(fmt, cmdheader, cmd, opt, resheader);
                    data.Gid = (short)d;
                    data.Min = minVal;
                    data.Max = maxVal;
                    data.Default = defVal;
                    data.CmdData = defVal;
                    ((EditDataManagerImpl)synthesisObject).SetGid(d);
                    bool ret = dataMan.AddData(data);
                    if (!ret)
                    {
                        lastError = dataMan.LastError;
                        return ret;
                    }
                }
                return true;
            }
            catch
            {
                SetLastError((int)VT1Errno.FILE_EDIT_FILE_ATTRIBUTE);
                return false;
            }
        }
        /// <summary>
        /// The stored code adds a fixed base and this class's category value to the given error
        /// number.
        /// </summary>
        private int GetLastError(int errorCode) { return errorCode + 0x18000000 + (int)VTLibCategory.EDIT_DATA_MAN_4_PARSER_IMPL; }
        private void SetLastError(int errorCode) { lastError = GetLastError(errorCode); } 
    }
}
