/*
 * Parses a vdataman element into an ExCmdViewDataManagerV2 that wraps a command data manager taken
 * from the document, and stores it in the document under keyname. A modedata element registers a
 * mode and parses a separate XML file through the same base parser; a modedef element switches the
 * current mode. SetDocument must run before Parse, because every lookup and the file root path
 * come from the document.
 */
using System;
using System.Xml;
using MEXE02CommonLib;
using VTCommonLib;

namespace VT1Lib
{
    /// <summary>
    /// ラダーモニタラインの変数モニタ能力を拡張したコマンド発行処理用スクリーンデーターマネージャ(Ver2)
    /// </summary>
    public class ExVariableMonitorViewDataManagerV2ParserImpl : MonitorTestViewDataManagerBaseParserImpl, IDocumentSetter
    {
        // ドキュメントインスタンス参照
        protected IDocument doc;
        
        // コンストラクタ
        public ExVariableMonitorViewDataManagerV2ParserImpl() {
            // モードデータ要素の解析
            parseElementTable.Add("modedata", new ParseElement(ParseModeData));
            // These handlers join the ones inherited from the base parser, which base.Parse uses
            // for dispatch.
            parseElementTable.Add("modedef", new ParseElement(ParseModedef));
        }

        //--- Interface: IDocumentSetter ---
        public void SetDocument(IDocument doc) {
            this.doc = doc;
            this.xmlRootPath = doc.XmlRootPath;
        }

        /// <summary>
        /// モードスイッチ対応のスクリーンデータ及びスイッチライン情報の解析
        /// </summary>
        public override bool Parse(XmlElement element) {
            lastError = 0;
            // Only a root named vdataman is accepted; anything else fails with ERROR_LV_1.
            if (element.Name != "vdataman") {
                SetLastError(ErrorLevel.ERROR_LV_1);
                return false;
            }
            //ラダー練習名参照キーオブジェクト登録
            string synthesisObjectKey = element.GetAttribute("keyname");
            //参照属性取得
            string dataman = element.GetAttribute("dataman");
            if (synthesisObjectKey.Equals("") || dataman.Equals("")) {
                SetLastError(ErrorLevel.ERROR_LV_16);
                return false;
            }

            // モードスイッチ対応のスクリーンデータ及びスイッチライン情報の解析
            this.dataMan = (CmdDataManagerImpl)doc.GetProperty(dataman);
            this.vdataMan = new ExCmdViewDataManagerV2(dataMan);
            // If the document refuses the key, its own LastError is passed on and the element's
            // contents are not parsed.
            bool ret = doc.SetProperty(synthesisObjectKey, vdataMan);
            if (!ret) {
                lastError = ((ILastError)doc).LastError;
                return ret;
            }
            this.util = new VT1ParserUtil(doc);
            ret = base.Parse(element);
            return ret;
        }

        /// <summary>
        /// モードデータ要素ハンドラ
        /// </summary>
        protected virtual bool ParseModeData(XmlElement element) {
            // The mode is registered before its file is loaded, so it stays registered even if
            // loading or parsing then fails.
            int mode = util.GetAttrAsInt(element, "mode");
            if (util.LastError != (int)MEXE02ErrorCode.Success) {
                lastError = util.LastError;
                return false;
            }
            ((ExCmdViewDataManagerV2)vdataMan).AddMode(mode);
            // The file path is the document's root folder joined to the file attribute with a
            // backslash.
            string fullpath = xmlRootPath + "\\" + element.GetAttribute("file");

            // モードデータXML解析
            XmlDocument p = new XmlDocument();
            try {
                p.Load(fullpath);
            }
            catch {
                SetLastError(ErrorLevel.ERROR_LV_15);
                return false;
            }

            // Takes the document's root element; a root other than "data" fails the
            // "data" check.
            XmlElement xmlElement = p.DocumentElement;
            if (xmlElement.LocalName != "data") {
                SetLastError(ErrorLevel.ERROR_LV_1);
                return false;
            }
            return base.Parse(xmlElement);
        }

        /// <summary>
        /// モードデータ切り替え要素ハンドラ
        /// </summary>
        protected virtual bool ParseModedef(XmlElement element) {
            string value = element.GetAttribute("mode");
            if (value.Equals("")) {
                SetLastError(ErrorLevel.ERROR_LV_16);
                return false;
            }
            try {
                // A value Convert.ToInt32 cannot read throws and is reported as 864. A mode
                // rejected by ChangeMode passes the view data manager's LastError on.
                int changeMode = Convert.ToInt32(value);
                bool ret = ((ExCmdViewDataManagerV2)vdataMan).ChangeMode(changeMode);
                if (!ret) {
                    lastError = vdataMan.LastError;
                }
                return ret;
            }
            catch {
                SetLastError(864);
                return false;
            }
        }

        /// <summary>
        /// e.g. 864 (0x360) becomes 0x18000000 + 0x2D50000 + 0x360 = 0x1AD50360.
        /// </summary>
        private int GetLastError(int errorCode) {
            int level = 0x18000000;
            int constWord = 0x2D50000;

            return (errorCode + level + constWord);
        }

        private void SetLastError(int errorCode) {
            lastError = GetLastError(errorCode);
        }
    }
}
