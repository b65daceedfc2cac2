/*
 * Parses an editdata or loadlogic element into an EditDataManagerImpl that is tied to the
 * DataManager taken from gm and to a view manager name, registers it under keyname, then hands the
 * element to the base parser. A commandformat child stores protocol bytes and sizes in fields, and
 * each paramdata child turns its ids into Data entries built from those fields. For that reason
 * commandformat has to be parsed before paramdata. Each id goes both to the edit manager's gid
 * list and to the data manager. Codes are offset, so 0x122 becomes 0x18470122.
 */
using System;
using System.Xml;
using MEXE02CommonLib;
using VTCommonLib;

namespace VT1Lib
{
    public class EditDataManagerParserImpl : VT1ParserImpl
    {
        /// <summary>
        /// The DataManager is fetched from gm in Parse, and every Data built by ParseParamData is
        /// added to it.
        /// </summary>
        protected DataManager dataMan;
        /// <summary>
        /// These four bytes and the two sizes below are written only by ParseCommandFormat and
        /// copied into each new Data. Until commandformat is parsed they hold 0.
        /// </summary>
        protected byte cmdheader;
        protected byte cmd;
        protected byte opt;
        protected byte resheader;
        protected int cmdsize;
        protected int ressize;

        public EditDataManagerParserImpl()
        {
            parseElementTable.Add("commandformat", new ParseElement(ParseCommandFormat));
            parseElementTable.Add("paramdata", new ParseElement(ParseParamData));
        }

        public override bool Parse(XmlElement element)
        {
            lastError = 0;

            #region searchword属性の管理
            // A wrong element name gives 0x18470121. A missing keyname or viewman gives
            // 0x18470122.
            if (element.Name != "editdata" && element.Name != "loadlogic")
            {
                SetLastError(0x121);
                return false;
            }

            string keyname = element.GetAttribute("keyname");
            string viewman = element.GetAttribute("viewman");

            if (keyname.Equals("") || viewman.Equals(""))
            {
                SetLastError(0x122);
                return false;
            }

            #endregion

            // 要素名が2種類になりました 7/3
            if (element.Name != "editdata" && element.Name != "loadlogic")
            {
                SetLastError(0x121);
                return false;
            }

            //              DataManager               //
            this.dataMan = (DataManager)gm.GetProperty("DataManager");

            // 生成
            this.synthesisObject = new EditDataManagerImpl(gm, dataMan);
            // view manage name がセットされる
            ((DataManagerBaseImpl)this.synthesisObject).SetViewManagerName(viewman);

            // 登録
            bool ret = gm.SetProperty(keyname, this.synthesisObject);
            // A failed registration returns gm's own error code, read through ILastError.
            if (!ret)
            {
                lastError = ((ILastError)gm).LastError;
                return ret;
            }

            // ParseUtil初期化
            this.util = new VT1ParserUtil(gm);

            // 子の処理を追加
            ret = base.Parse(element);

            return ret;
        }

        public override object GetParseSynsesisObject()
        {
            return this.synthesisObject;
        }


        protected virtual bool ParseCommandFormat(XmlElement element)
        {
            this.cmdheader = this.util.GetAttrAsByte(element, "cmdheader");
            this.cmd = this.util.GetAttrAsByte(element, "cmd");
            this.opt = this.util.GetAttrAsByte(element, "opt");
            this.resheader = this.util.GetAttrAsByte(element, "resheader");
            this.cmdsize = this.util.GetAttrAsInt(element, "cmdsize");
            this.ressize = this.util.GetAttrAsInt(element, "ressize");
            // util.LastError is tested once, after all six attributes have been read.
            if (this.util.LastError != 0)
            {
                lastError = this.util.LastError;
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// An id attribute takes precedence over ids. When id is present, only that one value is
        /// used, read with Convert.ToInt32, and a non-numeric value such as id="x" gives
        /// 0x18470360. Otherwise the list comes from util.MakeArray over ids.
        /// </summary>
        protected virtual bool ParseParamData(XmlElement element)
        {
            int[] gid = null;	// gidを作成
            try
            {
                if (element.GetAttribute("id") == "")
                {
                    // gidを作成 ids
                    gid = this.util.MakeArray(element, "ids");
                }
                else
                {
                    // gidを作成 id
                    gid = new int[1];
                    try
                    {
                        gid[0] = Convert.ToInt32(element.GetAttribute("id"));
                    }
                    catch
                    {
                        SetLastError(0x360);
                        return false;
                    }
                }

                // 共通設定
                int defaultdata = this.util.Int32ParseHex(element.GetAttribute("default"));
                int min = this.util.Int32ParseHex(element.GetAttribute("min"));
                int max = this.util.Int32ParseHex(element.GetAttribute("max"));

                // As in ParseCommandFormat, the three reads are checked together.
                if (util.LastError != 0)
                {
                    lastError = util.LastError;
                    return false;
                }
                foreach (int id in gid)
                {
                    // Each id gets its own formatter and Data. Default and CmdData both start from
                    // the default attribute, and min and max are copied as read.
                    Data data = new Data(new DataCommandProtocolFormatterImpl(this.cmdsize, this.ressize),
                        this.cmdheader, this.cmd, this.opt, this.resheader);

                    data.Gid = (short)id;
                    data.Min = min;
                    data.Max = max;
                    // Defaultをデータに格納
                    data.Default = defaultdata;
                    // CmdDataに
                    data.CmdData = defaultdata;

                    // 編集管理へのIDを一括登録
                    ((EditDataManagerImpl)this.synthesisObject).SetGid(id);

                    // データ管理へ登録、
                    // 重複チェックも行います
                    bool ret = this.dataMan.AddData(data);
                    // Stopping at the first failed AddData leaves the earlier ids registered, and
                    // the failing id has already been passed to SetGid.
                    if (!ret)
                    {
                        lastError = dataMan.LastError; // parseエラー用に設定する。
                        return ret;
                    }
                }

                return true;
            }
            catch
            {
                // Any other exception here, for instance a null array from MakeArray reaching
                // foreach, ends as 0x18470122.
                SetLastError(0x122);
                return false;
            }
        }



        private int GetLastError(int errorCode)
        {
            return errorCode + (int)0x18000000 + 0x470000;
        }


        #region エラー管理
        private void SetLastError(int errorCode)
        {
            this.lastError = GetLastError(errorCode);
        }

        #endregion
    }
}
