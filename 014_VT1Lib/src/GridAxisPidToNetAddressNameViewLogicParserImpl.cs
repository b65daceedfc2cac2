/*
 * Parses a GridAxisPidToNetAddressNameViewLogic element into a
 * GridAxisPidToNetAddressNameViewLogicImpl and registers it with a view data manager as both
 * initialize logic and update logic for one grid cell. Parse checks the attributes, resolves the
 * data and view managers by name through the document, builds the logic object with three command
 * keys and registers it under the keyname and a "row-col" key. It then passes the element to the
 * base parser. The swapcommandkey, sysdef and addresman handlers each add data to that object: a
 * swap key entry, a series name, or a network address manager with its target. SetDocument must
 * run before Parse.
 */
using System;
using System.Xml;
using System.Windows.Forms;
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// GridAxisPidToNetAddressNameViewLogicタグのパーサ
    /// </summary>
    public class GridAxisPidToNetAddressNameViewLogicParserImpl : Parser2Impl, IDocumentSetter
    {
        protected IDocument doc;
        protected CmdDataManagerImpl dataMan = null;
        protected CmdViewDataManager vdataMan = null;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public GridAxisPidToNetAddressNameViewLogicParserImpl() :
            base()
        {
            // The three handlers are stored in the inherited table under these child tag names;
            // the address tag is spelled "addresman".
            this.parseElementTable.Add("swapcommandkey", new ParseElement(ParseSwapCmdKey));
            this.parseElementTable.Add("sysdef", new ParseElement(ParseSysdef));
            this.parseElementTable.Add("addresman", new ParseElement(ParseAddressMan));
        }

        #region IDocumentSetter メンバ

        /// <summary>
        /// ドキュメントを設定する。
        /// </summary>
        /// <param name="doc">ドキュメント</param>
        public void SetDocument(IDocument doc)
        {
            this.doc = doc;
            xmlRootPath = doc.XmlRootPath;
        }

        #endregion

        #region 解析処理

        /// <summary>
        /// XmlElement要素を解析して、合成オブジェクトを作る
        /// </summary>
        /// <param name="element">解析するXmlElement要素</param>
        /// <returns>成功すれば true 失敗すれば false</returns>
        public override bool Parse(XmlElement element)
        {
            lastError = 0;

            string keyName = element.GetAttribute("keyname");
            string cmdKey = element.GetAttribute("commandkey");
            string cmdKey2 = element.GetAttribute("commandkey2");
            // Here commandkey3 is the key that the emptiness check pairs with the swap attributes.
            // commandkey2 is passed on without any check and may be empty.
            string cmdKey3 = element.GetAttribute("commandkey3");			//　パラメータ取得用コマンド追加
            string row = element.GetAttribute("row");
            string col = element.GetAttribute("col");
            string unit = element.GetAttribute("unit");
            string format = element.GetAttribute("format");
            string vdataManName = element.GetAttribute("vdataman");
            string dataManName = element.GetAttribute("dataman");
            string swapValueString = element.GetAttribute("swapvalue");
            string swapResult = element.GetAttribute("swapres");

            // The XOR fails when commandkey3 and the swap pair disagree. commandkey3 set with
            // swapres and swapvalue both set passes. commandkey3 set with swapres empty gives
            // false ^ true, which is an error. All three empty gives true ^ true, which passes.
            if (keyName.Equals("") ||
                cmdKey.Equals("") ||
                row.Equals("") ||
                col.Equals("") ||
                (cmdKey3.Equals("") ^ (swapResult.Equals("") || swapValueString.Equals(""))) // 片方が空でもう片方が空でないときはエラー
                )
            {
                SetLastError((int)LocalErrorManager.ViewGridLibError.AT_REQUIRED_VALUE);
                return false;
            }

            // This lookup is held in a local that hides the vdataMan field; only dataMan is kept
            // on the instance.
            CmdViewDataManager vdataMan = (CmdViewDataManager)doc.GetProperty(vdataManName);
            dataMan = (CmdDataManagerImpl)doc.GetProperty(dataManName);
            if (vdataMan == null ||
                dataMan == null
                )
            {
                SetLastError((int)LocalErrorManager.ViewGridLibError.AT_REQUIRED_VALUE);
                return false;
            }

            // Non-numeric row or col text makes Convert.ToInt32 throw instead of returning false.
            int row_ = Convert.ToInt32(row);
            int col_ = Convert.ToInt32(col);
            int cmdSwapValue = 0;
            // A missing or non-numeric swapvalue leaves 0.
            int.TryParse(swapValueString, out cmdSwapValue);


            // All three command keys are passed, even when commandkey2 or commandkey3 is empty.
            synthesisObject = new GridAxisPidToNetAddressNameViewLogicImpl(cmdKey, cmdKey2, cmdKey3, dataMan, row_, col_, unit, format, swapResult, cmdSwapValue);
            ((GridAxisPidToNetAddressNameViewLogicImpl)synthesisObject).SetDocument(doc);
            // Cell key text; for example, row 4 and col 1 give "4-1".
            string key = row_ + "-" + col_;

            // One object is registered both as initialize logic and as update logic. Either
            // failure copies the manager's LastError.
            if (!((IViewDataManagerForIPartsView2)vdataMan).AddInitializeLogic(keyName, key, (IInitializeLogic)synthesisObject))
            {
                lastError = vdataMan.LastError;
                return false;
            }

            if (!((IViewDataManagerForIPartsView2)vdataMan).AddUpdateLogic(keyName, key, (IUpdateLogic)synthesisObject))
            {
                lastError = vdataMan.LastError;
                return false;
            }

            // Created before base.Parse because ParseSysdef uses it.
            util = new ParserUtil(doc);

            return base.Parse(element);
        }

        /// <summary>
        /// 合成したオブジェクトを取得する
        /// </summary>
        /// <returns>合成したオブジェクト</returns>
        public override object GetParseSynsesisObject()
        {
            return synthesisObject;
        }

        //--- sysdefタグ追加によるデータ設定 ---
        /// <summary>
        /// <sysdef>メタデータ解析
        /// productid,sliderid属性値をキーにしてシリーズ名を登録する
        /// </summary>
        /// <param name="element">sysdef要素</param>
        /// <returns>true:処理成功 false:処理失敗</returns>
        protected virtual bool ParseSysdef(XmlElement element)
        {

            string productId = element.GetAttribute("productid");
            string sliderId = element.GetAttribute("sliderid");
            string seriesName = element.GetAttribute("seriesname");

            //属性値が1つでも空だったらエラー
            if (productId.Equals("") ||
                sliderId.Equals("") ||
                seriesName.Equals(""))
            {
                SetLastError((int)MetadataErrorManager.MetadataError.INVALID_ATTRIUBTE);
                return false;
            }

            // Each id is read as hex and formatted as four upper-case hex digits. For example,
            // "10" and "2" give "00100002".
            int productId1 = util.Int32ParseHex(productId);
            int sliderId1 = util.Int32ParseHex(sliderId);
            string key = productId1.ToString("X4") + sliderId1.ToString("X4");

            // Checked once, after both parses; the key built above is not used if either parse set
            // an error.
            if (util.LastError != 0)
            {
                lastError = util.LastError;
                return false;
            }

            // The sysdef element is handed to the base parser only after the series name was
            // added.
            bool result = ((GridAxisPidToNetAddressNameViewLogicImpl)synthesisObject).AddSeriesNameTable(key, seriesName);

            if (result)
            {
                result = base.Parse(element);
            }

            return result;
        }

        public virtual bool ParseSwapCmdKey(XmlElement element)
        {

            string value = element.GetAttribute("value");
            string CommandKey = element.GetAttribute("commandkey");

            if (value.Equals("") || CommandKey.Equals(""))
            {
                SetLastError((int)LocalErrorManager.ViewGridLibError.AT_REQUIRED_VALUE);
                return false;
            }

            // int.Parse throws on a non-numeric value rather than setting lastError. Unlike
            // ParseSysdef, this handler does not pass its element on to the base parser.
            int cmdSwapValue = int.Parse(value);

            ((GridAxisPidToNetAddressNameViewLogicImpl)synthesisObject).AddSwapCmdKeyTable(cmdSwapValue, CommandKey);
            return true;
        }

        /// <summary>
        /// Looks up a NetworkAddressManager in the document by the addmanname attribute and gives
        /// it, together with target, to the logic object. Both attributes are required, and a
        /// missing manager is reported with the same required-value code.
        /// </summary>
        public virtual bool ParseAddressMan(XmlElement element)
        {
            string addManName = element.GetAttribute("addmanname");
            string target = element.GetAttribute("target");

            if (addManName.Equals("") || target.Equals(""))
            {
                SetLastError((int)LocalErrorManager.ViewGridLibError.AT_REQUIRED_VALUE);
                return false;
            }

            NetworkAddressManager addManager = (NetworkAddressManager)doc.GetProperty(addManName);
            if (addManager == null)
            {
                SetLastError((int)LocalErrorManager.ViewGridLibError.AT_REQUIRED_VALUE);
                return false;
            }

            ((GridAxisPidToNetAddressNameViewLogicImpl)synthesisObject).SetAddressManager(addManager, target);

            // This element is not passed to the base parser.
            return true;
        }

        #endregion

        #region エラー処理

        /// <summary>
        /// Same code composition as the other parsers, using this logic's source constant.
        /// </summary>
        private int GetLastError(int errorCode)
        {
            return errorCode +
                (int)LocalErrorManager.Source.GRID_AXIS_PID_TO_NET_ADDRESS_NAME_VIEW_LOGIC +
                (int)ModuleErrorManager.ModuleId.MODULE_ID_VT1 +
                (int)HulftErrorManager.Kind.ERROR;
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }

        #endregion
    }
}
