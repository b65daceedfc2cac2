/*
 * Parses a GridAxisPidToModelViewLogic element into a GridAxisPidToModelViewLogicImpl and
 * registers it with a view data manager as both initialize logic and update logic for one grid
 * cell. Parse reads and checks the attributes, looks up the data and view managers by name in the
 * document, builds the logic object and registers it under the keyname and a "row-col" key. Only
 * then does it hand the element to the base parser. The swapcommandkey and sysdef handlers add
 * entries to that same object, so they depend on Parse having created it, and sysdef also depends
 * on util being set. SetDocument must run before Parse.
 */
using System;
using System.Xml;
using System.Windows.Forms;
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// GridAxisPidToModelViewLogicタグのパーサ
    /// </summary>
    public class GridAxisPidToModelViewLogicParserImpl : Parser2Impl, IDocumentSetter
    {
        protected IDocument doc;
        protected CmdDataManagerImpl dataMan = null;
        protected CmdViewDataManager vdataMan = null;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public GridAxisPidToModelViewLogicParserImpl() :
            base()
        {
            // The handlers are stored in the inherited table under the child tag names.
            this.parseElementTable.Add("swapcommandkey", new ParseElement(ParseSwapCmdKey));
            this.parseElementTable.Add("sysdef", new ParseElement(ParseSysdef));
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
            string row = element.GetAttribute("row");
            string col = element.GetAttribute("col");
            string unit = element.GetAttribute("unit");
            string format = element.GetAttribute("format");
            string vdataManName = element.GetAttribute("vdataman");
            string dataManName = element.GetAttribute("dataman");
            string swapValueString = element.GetAttribute("swapvalue");
            string swapResult = element.GetAttribute("swapres");

            // The XOR rejects the element when commandkey2 and the swap pair disagree. With
            // commandkey2 empty, swapres set and swapvalue empty, true ^ true passes. With
            // commandkey2 set and swapvalue empty, false ^ true is an error. Unit and format may
            // be empty.
            if (keyName.Equals("") ||
                cmdKey.Equals("") ||
                row.Equals("") ||
                col.Equals("") ||
                (cmdKey2.Equals("") ^ (swapResult.Equals("") || swapValueString.Equals(""))) // 片方が空でもう片方が空でないときはエラー
                )
            {
                SetLastError((int)LocalErrorManager.ViewGridLibError.AT_REQUIRED_VALUE);
                return false;
            }

            // This lookup is held in a local that hides the vdataMan field, so only dataMan is
            // kept on the instance.
            CmdViewDataManager vdataMan = (CmdViewDataManager)doc.GetProperty(vdataManName);
            dataMan = (CmdDataManagerImpl)doc.GetProperty(dataManName);
            if (vdataMan == null ||
                dataMan == null
                )
            {
                SetLastError((int)LocalErrorManager.ViewGridLibError.AT_REQUIRED_VALUE);
                return false;
            }

            // On non-numeric row or col text, Convert.ToInt32 throws FormatException instead of
            // setting lastError.
            int row_ = Convert.ToInt32(row);
            int col_ = Convert.ToInt32(col);
            int cmdSwapValue = 0;
            // A missing or non-numeric swapvalue leaves cmdSwapValue at 0.
            int.TryParse(swapValueString, out cmdSwapValue);

            synthesisObject = new GridAxisPidToModelViewLogicImpl(cmdKey, cmdKey2, dataMan, row_, col_, unit, format, swapResult, cmdSwapValue);
            ((GridAxisPidToModelViewLogicImpl)synthesisObject).SetDocument(doc);
            // Cell key text; for example, row 2 and col 3 give "2-3".
            string key = row_ + "-" + col_;

            // The same object is registered first as initialize logic and then as update logic. A
            // failure in either step copies the manager's LastError.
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

            // Created before base.Parse so that ParseSysdef has a util to use.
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

        /// <summary>
        /// <sysdef>メタデータ解析
        /// productid,sliderid属性値をキーにしてモデル名を登録する
        /// </summary>
        /// <param name="element">sysdef要素</param>
        /// <returns>true:処理成功 false:処理失敗</returns>
        protected virtual bool ParseSysdef(XmlElement element)
        {

            string productId = element.GetAttribute("productid");
            string sliderId = element.GetAttribute("sliderid");
            string modelKey = element.GetAttribute("modelkey");
            string modelName = element.GetAttribute("modelname");

            //属性値が1つでも空だったらエラー
            if (productId.Equals("") || sliderId.Equals("") || modelKey.Equals("") || modelName.Equals(""))
            {
                SetLastError((int)MetadataErrorManager.MetadataError.INVALID_ATTRIUBTE);
                return false;
            }

            // Both ids are read as hex and written as four upper-case hex digits each. For
            // example, productid "1A" and sliderid "3" give "001A0003". Values above 0xFFFF
            // produce more digits.
            int productId1 = util.Int32ParseHex(productId);
            int sliderId1 = util.Int32ParseHex(sliderId);
            string key = productId1.ToString("X4") + sliderId1.ToString("X4");

            // The util error is checked once, after both parses, so a key built from a failed
            // parse is dropped here rather than used.
            if (util.LastError != 0)
            {
                lastError = util.LastError;
                return false;
            }

            // The sysdef element itself goes to the base parser only if the model name was added.
            // modelkey is required above but is not used afterwards.
            bool result = ((GridAxisPidToModelViewLogicImpl)synthesisObject).AddSeriesNameTable(key, modelName);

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

            // int.Parse throws on a non-numeric value instead of setting lastError.
            int cmdSwapValue = int.Parse(value);

            ((GridAxisPidToModelViewLogicImpl)synthesisObject).AddSwapCmdKeyTable(cmdSwapValue, CommandKey);
            return true;
        }
        #endregion

        #region エラー処理

        /// <summary>
        /// Same code composition as the other parsers, using the source constant for this logic.
        /// </summary>
        private int GetLastError(int errorCode)
        {
            return errorCode +
                (int)LocalErrorManager.Source.GRID_AXIS_PID_TO_MODEL_VIEW_LOGIC +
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
