/*
 * Parses an editdata or loadlogic element into an EditDataManagerImpl, registers it as a property
 * under its keyname, and fills the shared DataManager with one Data entry per parameter id. The
 * constructor registers commandformat and paramdata handlers in parseElementTable.
 * ParseCommandFormat stores header, command, option and size values in fields, and ParseParamData
 * reads those fields for every Data it builds. A commandformat element must therefore be handled
 * before the paramdata elements that depend on it.
 */
using System;
using System.Xml;
using VTCommonLib;
using MEXE02CommonLib;

namespace VT1Lib
{
    public class EditDataManager3ParserImpl : VT1ParserImpl 
    {
        protected DataManager dataMan;
        /// <summary>
        /// These fields are set by ParseCommandFormat and copied into every Data created
        /// afterwards. They are zero until a commandformat element is handled.
        /// </summary>
        protected byte cmdheader;
        protected byte cmd;
        protected byte opt;
        protected byte resheader;
        protected int cmdsize;
        protected int ressize;
        
        public EditDataManager3ParserImpl()
            : base()
        {
            parseElementTable.Add("commandformat", new ParseElement(ParseCommandFormat));
            parseElementTable.Add("paramdata", new ParseElement(ParseParamData));
        }

        public override bool Parse(XmlElement element)
        {
            lastError = 0;
            //XMLの要素の確認
            if (element.Name != "editdata" && element.Name != "loadlogic")
            {
                SetLastError((int)VT1Errno.FILE_EDIT_FILE_ELEMENT_NAME);
                return false;
            }
            string keyName = element.GetAttribute("keyname");
            string viewMan = element.GetAttribute("viewman");
            // Both attributes are required. If either is empty, parsing stops before anything is
            // created or registered.
            if (keyName.Equals("") || viewMan.Equals(""))
            {
                SetLastError((int)VT1Errno.FILE_EDIT_FILE_ATTRIBUTE);
                return false;
            }
            if (element.Name != "editdata" && element.Name != "loadlogic") 
            {
                SetLastError((int)VT1Errno.FILE_EDIT_FILE_ELEMENT_NAME);
                return false; 
            }
            dataMan = (DataManager)gm.GetProperty("DataManager");
            //synthesis生成
            synthesisObject = new EditDataManagerImpl(gm, dataMan);
            ((DataManagerBaseImpl)synthesisObject).SetViewManagerName(viewMan);
            //synthesisをProperty登録
            bool ret = gm.SetProperty(keyName, synthesisObject);
            if (!ret)
            {
                lastError = ((ILastError)gm).LastError;
                return ret;
            }
            // The synthesis object and util are set before base.Parse because the child handlers
            // cast synthesisObject and call util.
            util = new VT1ParserUtil(gm);

            //親Parserを呼ぶ
            ret = base.Parse(element);
            return ret;
        }

        public override object GetParseSynsesisObject()
        {
            return synthesisObject;
        }
        protected virtual bool ParseCommandFormat(XmlElement element)
        {
            cmdheader = util.GetAttrAsByte(element, "cmdheader");
            cmd = util.GetAttrAsByte(element, "cmd");
            opt = util.GetAttrAsByte(element, "opt");
            resheader = util.GetAttrAsByte(element, "resheader");
            cmdsize = util.GetAttrAsInt(element, "cmdsize");
            ressize = util.GetAttrAsInt(element, "ressize");
            // util.LastError is checked only once, after all six reads, so one bad attribute fails
            // the element. Fields read before the failure still keep their new values.
            if (util.LastError != 0)
            {
                lastError = util.LastError;
                return false;
            }
            return true;
        }
        protected virtual bool ParseParamData(XmlElement element)
        {
            int[] ids = null;
            try
            {
                // A non-empty id attribute gives a single decimal id through Convert.ToInt32, and
                // a malformed id fails with FILE_EDIT_FILE_PATAM_ID. Otherwise the ids attribute
                // is expanded by util.MakeArray.
                if (element.GetAttribute("id") == "")
                {
                    ids = util.MakeArray(element, "ids");
                }
                else
                {
                    ids = new int[1];
                    try
                    {
                        ids[0] = System.Convert.ToInt32(element.GetAttribute("id"));
                    }
                    catch
                    {
                        SetLastError((int)VT1Errno.FILE_EDIT_FILE_PATAM_ID);
                        return false;
                    }
                }
                int defVal = util.Int32ParseHex(element.GetAttribute("default"));
                int minVal = util.Int32ParseHex(element.GetAttribute("min"));
                int maxVal = util.Int32ParseHex(element.GetAttribute("max"));
                if (util.LastError != 0)
                {
                    lastError = util.LastError;
                    return false;
                }
                // Each id gets its own formatter and Data with the same header bytes, range and
                // default, and CmdData starts at the default. Gid is a short, so an id outside its
                // range wraps; for example, 65537 becomes 1. If AddData fails, the entries added
                // for earlier ids stay in dataMan.
                foreach (int id in ids)
                {
                    ICommandProtocolFormatter fmt = new DataCommandProtocolFormatter2Impl(cmdsize, ressize);
                    Data data = new Data(fmt, cmdheader, cmd, opt, resheader);
                    data.Gid = (short)id;
                    data.Min = minVal;
                    data.Max = maxVal;
                    data.Default = defVal;
                    data.CmdData = defVal;
                    ((EditDataManagerImpl)synthesisObject).SetGid(id);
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
        /// The stored code is the given error number plus a fixed base plus this class's category.
        /// Equal VT1Errno values set by different classes therefore stay distinct.
        /// </summary>
        private int GetLastError(int errorCode) { return errorCode + 0x18000000 + (int)VTLibCategory.EDIT_DATA_MAN_3_PARSER_IMPL; }
        private void SetLastError(int errorCode) { lastError = GetLastError(errorCode); } 
    }
}
