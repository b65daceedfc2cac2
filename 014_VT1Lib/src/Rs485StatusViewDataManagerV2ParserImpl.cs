/*
 * Parses the configuration for an Rs485 status view. It creates a Rs485ViewDatamangerV2Impl over
 * the command data manager named in the element, registers it in the document under a key, and
 * then lets the base parser handle the element names registered in the constructor. The handlers
 * share the dataMan and vdataMan fields that Parse sets, so Parse must run before any of them. ALM
 * table elements load a separate XML file, the PID elements attach update logic to the view
 * manager, and sysdef elements map a product and slider ID pair to a model key and a model name.
 */
using System;
using MEXE02CommonLib;
using System.Xml;
using System.IO;

namespace VT1Lib
{
    /// <summary>
    /// Rs485ステータスビューデータマネージャのパーサクラス　
    /// </summary>
    public class Rs485StatusViewDataManagerV2ParserImpl : IoMonitorTestViewDataManagerBaseParserImpl, IDocumentSetter
    {
        /// <summary>
        /// ドキュメント
        /// </summary>
        protected IDocument doc;
        /// <summary>
        /// デフォルトコンストラクタ
        /// </summary>
        public Rs485StatusViewDataManagerV2ParserImpl()
        {
            // Maps element names to handler methods; each handler returns false after setting
            // lastError when its attributes are invalid.
            parseElementTable.Add("almtbl", new ParseElement(ParseAlmTbl));
            parseElementTable.Add("pidtomodel", new ParseElement(ParsePidtoModel));
            parseElementTable.Add("pidtoalarm", new ParseElement(ParsePidtoAlarm));
            parseElementTable.Add("sysdef", new ParseElement(ParseSysdef));
        }
        /// <summary>
        /// ドキュメント定義をセットする
        /// </summary>
        /// <param name="doc">ドキュメント</param>
        public void SetDocument(IDocument doc)
        {
            this.doc = doc;
            xmlRootPath = doc.XmlRootPath;
        }
        /// <summary>
        /// 解析処理
        /// </summary>
        /// <param name="element">解析エレメント</param>
        /// <returns>true:成功 false:失敗</returns>
        public override bool Parse(XmlElement element)
        {
            lastError = 0;
            
            // キー名の取得
            string keyName = element.GetAttribute("keyname");
            string dataMangerName = element.GetAttribute("dataman");
            // Both keyname and dataman are required, and a missing one fails with local code 290
            // before anything is created.
            if (keyName.Equals("") || dataMangerName.Equals(""))
            {
                SetLastError(290);
                return false;
            }
            // This is a direct cast, so a registered object of another type throws
            // InvalidCastException instead of producing null.
            dataMan = (CmdDataManagerImpl)doc.GetProperty(dataMangerName);
            vdataMan = new Rs485ViewDatamangerV2Impl(dataMan);

            // 設定ファイルの記載非記載に関わらずビューデータマネージャは、オブジェクト生成してdocumentに登録しておく
            bool flag = doc.SetProperty(keyName, vdataMan);

            // When registration fails, the error is read from the document itself and base.Parse
            // is skipped.
            if (!flag)
            {
                lastError = ((ILastError)doc).LastError;
                return flag;
            }
            // VT1ParserUtil is created before base.Parse because ParseAlmTbl and ParseSysdef call
            // util while the element is handled.
            util = new VT1ParserUtil(doc);
            flag = base.Parse(element);
            return flag;
        }

        /// <summary>
        /// ALMテーブルファイルを解析する処理
        /// </summary>
        /// <param name="element">ALMテーブルファイル指定要素</param>
        /// <returns>OK:true NG:false</returns>
        protected virtual bool ParseAlmTbl(XmlElement element)
        {
            string partPath = element.GetAttribute("file");
            // The file path is relative to the document's XML root and is joined with a backslash.
            string path = xmlRootPath + "\\" + partPath;
            // A missing ALM table file is not an error: the element is skipped and true is
            // returned.
            if (!File.Exists(path))
            {
                return true;
            }

            // This local doc shadows the doc field for the rest of the method.
            XmlDocument doc = new XmlDocument();
            // With no resolver, Load does not fetch external DTDs or entities referenced by the
            // file.
            doc.XmlResolver = null;
            try
            {
                doc.Load(path);
            }
            catch
            {
                // Any load or XML syntax failure is reported as local code 288.
                SetLastError(288);
                return false;
            }
            XmlElement e2 = doc.DocumentElement;
            string assemblyName = e2.GetAttribute("assembly");
            string className = e2.GetAttribute("class");

            // The loaded file's root element names the assembly and class that util uses to
            // process its child elements; on failure, util's error is copied.
            bool flag = util.ProcessChiledElement(e2, assemblyName, className);
            if (!flag)
                lastError = util.LastError;
            return flag;
        }

        /// <summary>
        /// PIDテーブルとモデルを紐付けする処理
        /// </summary>
        /// <param name="element">要素情報</param>
        /// <returns>OK:true NG:false</returns>
        protected virtual bool ParsePidtoModel(XmlElement element)
        {
            try
            {
                PidtoModelViewLogicImpl logic = null;

                // 掛け声キー名の取得
                string keyName = element.GetAttribute("keyname");

                string cmdKeyName = element.GetAttribute("commandky");

                if (keyName.Equals("") || cmdKeyName.Equals(""))
                {
                    SetLastError(290);
                    return false;
                }

                // The logic receives both managers set up in Parse and is stored in the view
                // manager under keyname.
                logic = new PidtoModelViewLogicImpl(cmdKeyName, dataMan, vdataMan);
                vdataMan.AddUpdateLogic(keyName, logic);
                return true;
            }
            catch
            {
                // Any exception thrown while building or registering the logic becomes local code
                // 864.
                SetLastError(864);
                return false;
            }
        }

        /// <summary>
        /// PIDをALMEキーに紐付けする処理
        /// </summary>
        /// <param name="element">要素情報</param>
        /// <returns>OK:true NG:false</returns>
        protected virtual bool ParsePidtoAlarm(XmlElement element)
        {
            try
            {
                PidtoAlarmViewLogicImpl logic = null;

                // 掛け声キー名の取得
                string keyName = element.GetAttribute("keyname");

                // コマンドキー名の取得
                string cmdKeyName = element.GetAttribute("commandky");

                // ALM対象PID
                string pidCode = element.GetAttribute("pidcode");

                // pidcode is required in addition to the two key names, and any empty one fails
                // with 290.
                if (keyName.Equals("") || cmdKeyName.Equals("") || pidCode.Equals(""))
                {
                    SetLastError(290);
                    return false;
                }

                logic = new PidtoAlarmViewLogicImpl(cmdKeyName, doc, dataMan, vdataMan);
                // PidCode is assigned after the logic is added, so it lands on the same object
                // that the view manager now holds.
                vdataMan.AddUpdateLogic(keyName, logic);

                // 登録用PIDを設定する
                logic.PidCode = pidCode;
                return true;
            }
            catch
            {
                SetLastError(864);
                return false;
            }
        }

        /// <summary>
        /// 軸のイメージキー名を定義する処理
        /// </summary>
        /// <param name="element">要素情報</param>
        /// <returns>OK:true NG:false</returns>
        protected virtual bool ParseSysdef(XmlElement element)
        {
            // 設備ID
            string epid = element.GetAttribute("productid");
            string sid = element.GetAttribute("sliderid");
            // 画像イメージのキー名
            string modelkey = element.GetAttribute("modelkey");
            string modelname = element.GetAttribute("modelname");

            // All four attributes are required; a missing one fails with local code 289, not 290.
            if (epid.Equals("") || sid.Equals("") || modelkey.Equals("") || modelname.Equals(""))
            {
                SetLastError(289);
                return false;
            }

            // IDの数値変換
            int epidint = util.Int32ParseHex(epid);
            // Both IDs are parsed as hex. The next line joins them as four-digit uppercase hex:
            // productid "12" and sliderid "3" give "00120003", which is the same text
            // GetIdtoModelKey produces for 0x00120003. Lookups therefore line up only while each
            // ID fits in four hex digits.
            int sintegr = util.Int32ParseHex(sid);

            // 16進数フォーマットのID
            string regId = epidint.ToString("X4") + sintegr.ToString("X4");

            // This check comes after the key is built, so a parse error from either ID stops here
            // before anything is registered.
            if (util.LastError != 0)
            {
                lastError = util.LastError;
                return false;
            }

            // The element is passed on to base.Parse only after the ID pair is registered; an ID
            // pair that is already registered fails in AddTableResource.
            bool flag = ((Rs485ViewDatamangerV2Impl)vdataMan).AddTableResource(regId, modelkey, modelname);
            if (flag)
                flag = base.Parse(element);
            return flag;
        }

        /// <summary>
        /// 最終エラーを取得する
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        /// <returns>最終エラー</returns>
        private int GetLastError(int errorCode)
        {
            // Adds two fixed offsets to the local code: 290 becomes 290 + 402653184 + 50135040 =
            // 452788514.
            return errorCode + 402653184 + 50135040;
        }

        /// <summary>
        /// 最終エラーを設定する
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
