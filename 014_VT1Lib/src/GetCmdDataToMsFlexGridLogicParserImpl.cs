/*
 * Parses the XML for a GetCmdDataToMsFlexGridLogicImpl. Parse checks the four reference
 * attributes, finds the protocol manager and creates the logic, then base.Parse dispatches child
 * elements to the three handlers here. inoutctl names the input and output controls, commandky
 * lists the command keys in index order, and setcommand adds grid coordinates for a range of gids
 * to one row. The order in which keys and setcommand items are registered decides which key and
 * which item each selected index uses.
 */
using System;
using System.Xml;
using MEXE02CommonLib;
using VTCommonLib;


namespace VT1Lib
{
    public class GetCmdDataToMsFlexGridLogicParserImpl : Parser2Impl, IDocumentSetter
    {
        protected IDocument doc;

        // コンストラクタ
        public GetCmdDataToMsFlexGridLogicParserImpl()
        {
            // Registered in the handler table that base.Parse uses.
            parseElementTable.Add("inoutctl", new ParseElement(ParseInOutCtrl));
            parseElementTable.Add("commandky", new ParseElement(ParseCommandKy));
            parseElementTable.Add("setcommand", new ParseElement(ParseSetCommand));
        }

        public void SetDocument(IDocument doc)
        {
            this.doc = doc;
            this.xmlRootPath = doc.XmlRootPath;
        }

        public override bool Parse(XmlElement element)
        {
            lastError = 0;

            string synthesisObjectKey = element.GetAttribute("keyname");
            string viewmanName = element.GetAttribute("viewman");
            string protocolmanName = element.GetAttribute("protocolman");
            string datamanName = element.GetAttribute("dataman");

            // All four attributes must be present; the view and data managers are passed on by
            // name only.
            if (synthesisObjectKey.Equals("") || viewmanName.Equals("") ||
                protocolmanName.Equals("") || datamanName.Equals("")       //入力値が空文字列
                )
            {
                SetLastError(ErrorLevel.ERROR_LV_16);
                return false;
            }
            //xmlに記載しているIProtocolManager名取得
            IProtocolManager protMan = (IProtocolManager)doc.GetProperty(protocolmanName);
            // The protocol manager is checked here; the view (built after the data manager whose
            // functions hold this logic) and the data manager are looked up when the logic first updates.
            if (protMan == null)
            {
                //エラー
                SetLastError(ErrorLevel.ERROR_LV_17);
                return false;

            }
            
            // The logic is built with a null view manager and receives only the document and the
            // view manager's name.
            synthesisObject = new GetCmdDataToMsFlexGridLogicImpl(doc, protMan, null, datamanName);
            ((GetCmdDataToMsFlexGridLogicImpl)synthesisObject).SetViewManagerName(doc, viewmanName);
            //データ,オブジェクト情報保存(登録)
            util = new ParserUtil(doc);

            return base.Parse(element);
        }

        public override object GetParseSynsesisObject()
        {
            return synthesisObject;
        }

        /// <summary>
        /// 変更コントロールとフィードバックコントロールの解析
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        protected virtual bool ParseInOutCtrl(XmlElement element)
        {
            string inName = element.GetAttribute("inctl");
            string outName = element.GetAttribute("outctl");
            // Both names are required. They are only stored here and are resolved against real
            // controls on the first update.
            if (inName.Equals("") || outName.Equals(""))
            {
                SetLastError(ErrorLevel.ERROR_LV_16);
                return false;
            }

            // コントロール名の登録
            ((GetCmdDataToMsFlexGridLogicImpl)synthesisObject).SetInOutControlName(inName, outName);

            return true;
        }

        /// <summary>
        /// 制御コマンド情報の解析
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public virtual bool ParseSetCommand(XmlElement element)
        {
            //msflexgridRow
            string sRow = element.GetAttribute("row");
            int rowData;
            // Each attribute is read as a decimal integer; a missing or non-numeric one fails with
            // ERROR_LV_16 before anything is added.
            if (!Int32.TryParse(sRow, out rowData))
            {
                SetLastError(ErrorLevel.ERROR_LV_16);
                return false;
            }

            //msflexgridColumns
            string sCol = element.GetAttribute("col");
            int colData;
            if (!Int32.TryParse(sCol, out colData))
            {
                SetLastError(ErrorLevel.ERROR_LV_16);
                return false;
            }

            string sTopid = element.GetAttribute("topid");
            int topid;
            if (!Int32.TryParse(sTopid, out topid))
            {
                SetLastError(ErrorLevel.ERROR_LV_16);
                return false;
            }

            string sAmount = element.GetAttribute("amount");
            int amount;
            if (!Int32.TryParse(sAmount, out amount))
            {
                SetLastError(ErrorLevel.ERROR_LV_16);
                return false;
            }

            string sStep = element.GetAttribute("step");
            int step;
            if (!Int32.TryParse(sStep, out step))
            {
                SetLastError(ErrorLevel.ERROR_LV_16);
                return false;
            }

            string sIndErrflag = element.GetAttribute("addridx");
            int addridx;
            if (!Int32.TryParse(sIndErrflag, out addridx))
            {
                SetLastError(ErrorLevel.ERROR_LV_16);
                return false;
            }

            // Adds amount items to the same row and cell, with gid stepping by step. Example:
            // topid 100, amount 3 and step 5 add gids 100, 105 and 110. An amount of 0 or less
            // adds nothing and still succeeds.
            for (int i = 0; i < amount; i++)
            {
                int gid = topid + i * step;
                ((GetCmdDataToMsFlexGridLogicImpl)synthesisObject).AddCoodinateInfo(addridx, rowData, colData, gid);
            }

            return true;
        }

        /// <summary>
        /// コマンドキー要素の解析
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public virtual bool ParseCommandKy(XmlElement element)
        {
            string name = element.GetAttribute("name");
            // A name without '|' is refused, so a single key cannot be registered through this
            // element.
            if (name.Equals("") || (!name.Contains("|")))
            {
                SetLastError(ErrorLevel.ERROR_LV_16);
                return false;
            }
            // コマンドキーはすべて登録
            string [] keys = util.MakeSeparatorArryAsString(element, "name");
            // Keys are added in array order, after any keys from earlier commandky elements.
            for (int i = 0; i < keys.Length; i++)
            {
                ((GetCmdDataToMsFlexGridLogicImpl)synthesisObject).AddCommandKey(keys[i]);
            }

            return true;
        }


        #region "Error管理"
        private int GetLastError(int errorCode)
        {
            // e.g. code 1 gives 0x18000000 + 0x3290000 + 1 = 0x1B290001.
            int level = 0x18000000;
            int constWord = 0x3290000;

            return (errorCode + level + constWord);
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
        #endregion
    }
}
