/*
 * Builds the online data store from a dataman XML element. It creates an OnlineDataManager holding
 * one Data per parameter GID, wrapped in an EditDataManagerImpl that other parsers find under the
 * element's keyname. Parse creates both objects and stores them in the document before the base
 * parser dispatches the child elements. A commandformat child sets the header, command, option and
 * size fields that every later paramdata child copies into each new Data, so a paramdata parsed
 * before any commandformat gets zero values. A datacommand child registers a command with the
 * protocol manager and sets the write key, and a loadfunc child adds functions to the edit
 * manager.
 */
using System;
using System.Xml;
using MEXE02CommonLib;
using VTCommonLib;

namespace VT1Lib
{
    public class OnlineEditDataManagerParserImpl : ParserImpl, IDocumentSetter
    {
        protected IDocument doc;
        protected OnlineDataManager onlineDataMan;
        protected EditDataManagerImpl editDataMan;
        /// <summary>
        /// Hold the values from the last commandformat element and carry over to every later
        /// paramdata element until the next commandformat.
        /// </summary>
        protected Byte cmdheader;
        protected Byte cmd;
        protected Byte opt;
        protected Byte resheader;
        protected int cmdsize;
        protected int ressize;

        public OnlineEditDataManagerParserImpl()
        {
            parseElementTable.Add("datacommand", new ParseElement(ParseDataCommand));
            parseElementTable.Add("commandformat", new ParseElement(ParseCommandFormat));
            parseElementTable.Add("paramdata", new ParseElement(ParseParamData));
            parseElementTable.Add("loadfunc", new ParseElement(ParseLoadFunc));
        }

        /// <summary>
        /// 解析オブジェクトの全てを管理している、ドキュメントをセットする
        /// </summary>
        /// <param name="doc"></param>
        public void SetDocument(IDocument doc)
        {
            this.doc = doc;
            this.xmlRootPath = doc.XmlRootPath;
        }

        /// <summary>
        /// XMLの<dataman>要素を解析し、DataManagerインスタンスを作成し、戻します
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public override bool Parse(XmlElement element)
        {
            this.lastError = 0;

            // element name check ("dataman")
            if (element.Name != "dataman")
            {
                SetLastError(ErrorMessageManager.ERR_DOCORG);
                return false;
            }

            // key name check
            string keyname = element.GetAttribute("keyname");
            if (keyname.Equals(""))
            {
                SetLastError(ErrorMessageManager.ERR_NOTNAME);
                return false;
            }

            // instance
            onlineDataMan = new OnlineDataManager(doc);
            // The data manager is stored under the fixed name OnlineDataManager, while the edit
            // manager goes under the element's own keyname. Either failed store returns the
            // document's error.
            if (!doc.SetProperty("OnlineDataManager", onlineDataMan))
            {
                this.lastError = doc.LastError;
                return false;		// no parse
            }
            editDataMan = new EditDataManagerImpl(doc, onlineDataMan);
            if (!doc.SetProperty(keyname, editDataMan))
            {
                this.lastError = doc.LastError;
                return false;		// no parse
            }
            
            // view manager連携用
            string viewManName = element.GetAttribute("viewman");
            // A missing viewman attribute gives an empty name.
            editDataMan.SetViewManagerName(viewManName);
            
            //VT1用ユーティリティクラス
            util = new ParserUtil(doc);

            return base.Parse(element);
        }

        /// <summary>
        /// DataManagerインスタンスを戻します
        /// </summary>
        /// <returns></returns>
        public override object GetParseSynsesisObject()
        {
            return onlineDataMan;
        }

        protected virtual bool ParseDataCommand(XmlElement element)
        {
            VT1ParserUtil vt1Util = new VT1ParserUtil(doc);
            IProtocolManager protMan = (IProtocolManager)doc.GetProperty("ProtocolManager");
            // Parsing is delegated to VT1ParserUtil with the protocol manager from the document,
            // and its error code is passed on unchanged.
            if (!vt1Util.ParseDataCommand(element, protMan))
            {
                this.lastError = vt1Util.LastError;
                return false;
            }
            // DataWriteCommandKeyをセットする。
            string commandDataKey = element.GetAttribute("commandky");
            // From now on, every write command this manager builds carries this key.
            this.onlineDataMan.CommandDataKey = commandDataKey;
            return true;
        }

        protected virtual bool ParseCommandFormat(XmlElement element)
        {
            VT1ParserUtil vt1Util = new VT1ParserUtil(doc);
            // The utility's LastError is checked once, after all six reads, so any failed read
            // makes the whole element fail.
            vt1Util.ClearLastError();

            cmdheader = vt1Util.GetAttrAsByte(element, "cmdheader");
            cmd = vt1Util.GetAttrAsByte(element, "cmd");
            opt = vt1Util.GetAttrAsByte(element, "opt");
            resheader = vt1Util.GetAttrAsByte(element, "resheader");
            cmdsize = vt1Util.GetAttrAsInt(element, "cmdsize");
            ressize = vt1Util.GetAttrAsInt(element, "ressize");

            if(vt1Util.LastError != 0)
            {
                this.lastError = vt1Util.LastError;
                return false;
            }
            return true;
        }        

        protected virtual bool ParseParamData(XmlElement element)
        {
            int[] ids = null;
            try
            {
                // A single id attribute takes precedence, and only without it is the ids list
                // read.
                if (element.GetAttribute("id") == "")
                {
                    ids = util.MakeArray(element, "ids");
                }
                else
                {
                    ids = new int[1];
                    try
                    {
                        ids[0] = Convert.ToInt32(element.GetAttribute("id"));
                    }
                    catch
                    {
                        SetLastError(ErrorMessageManager.ERR_FORMAT);
                        return false;
                    }
                }

                // The three values are read through Int32ParseHex, and any failure shows up in
                // util.LastError, which is checked after all three.
                int dflt = util.Int32ParseHex(element.GetAttribute("default"));
                int min = util.Int32ParseHex(element.GetAttribute("min"));
                int max = util.Int32ParseHex(element.GetAttribute("max"));

                if (util.LastError != 0)
                {
                    this.lastError = util.LastError;
                    return false;
                }
                foreach (int idval in ids)
                {
                    // Each GID gets its own formatter together with the header bytes last read
                    // from commandformat.
                    Data data = new Data(new DataCommandProtocolFormatterImpl(cmdsize, ressize), cmdheader, cmd, opt, resheader);
                    ((CommandDataBase)data).Gid = (short)idval;   //2012-06-21 CommandDataBase.GidをCommandDataBase.GidInt→Gidに変更
                    data.Min = min;
                    data.Max = max;
                    data.Default = dflt;
                    // The current value starts out equal to the default.
                    data.CmdData = dflt;
                    editDataMan.SetGid(idval);
                    bool valid = onlineDataMan.AddData(data);
                    // AddData fails for a GID already stored, and the element stops there. The
                    // GIDs added before it stay in place.
                    if (!valid)
                    {
                        SetLastError(ErrorMessageManager.ERR_NODATA);
                        return valid;	// data already exist
                    }
                };
                return true;
            }
            catch
            {
                // Any exception while building the list or the data is reported as ERR_NOTNAME.
                SetLastError(ErrorMessageManager.ERR_NOTNAME);
                return false;
            }
        }

        protected virtual bool ParseLoadFunc(XmlElement element)
        {
            // A null function means loading failed, and the utility's error is passed on.
            IFunction function = (IFunction)util.LoadFunc(element);

            if (function == null)
            {
                this.lastError = util.LastError;
                return false;
            }

            string key = element.GetAttribute("keyname");
            // The function is kept by the edit manager under the element's keyname.
            if (!editDataMan.AddFunction(key, function))
            {
                this.lastError = editDataMan.LastError;
                return false;
            }
            return true;
        }

        //***************************
        //共通メソッド
        private int GetLastError(int errorCode)
        {
            return errorCode + (int)ModuleNumber.BROWSER + (int)LogicType.EDM_PARSER;
        }

        private void SetLastError(int errorCode)
        {
            this.lastError = GetLastError(errorCode);
        }
        //***************************
    }
}
