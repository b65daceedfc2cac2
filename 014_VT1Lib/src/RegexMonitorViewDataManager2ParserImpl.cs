/*
 * Parses a vdataman definition into a view data manager that has modes. Parse wraps the command
 * data manager named by the dataman attribute in an ExCmdViewDataManager2ForIPartsView2, registers
 * it under keyname, and then parses the children. Loaded logic objects are registered on that
 * manager according to the interfaces they implement. modelogic and modedata each add a mode and
 * parse an external file, and modedef switches the active mode. SetDocument must be called before
 * Parse.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// ビューデータマネージャー2で使用する正規表現パーサーの実装クラスです。
    /// </summary>
    public class RegexMonitorViewDataManager2ParserImpl : RegexMonitorViewDataManagerBaseParserImpl, IDocumentSetter 
    {
        /// <summary>
        /// ドキュメントオブジェクトです。
        /// </summary>
        protected IDocument doc;

        /// <summary>
        /// 各コンストラクタです。
        /// </summary>
        public RegexMonitorViewDataManager2ParserImpl() : base()
        {
            // These three handlers cover mode registration and switching. Loading logic goes
            // through the overridden ParseLoadLogic.
            parseElementTable.Add("modelogic", new ParseElement(ParseModeLogic));
            parseElementTable.Add("modedata", new ParseElement(ParseModeData));
            parseElementTable.Add("modedef", new ParseElement(ParseModedef));
        }

        /// <summary>
        /// ドキュメントオブジェクトをセットします。
        /// </summary>
        /// <param name="doc">ドキュメントオブジェクトです。</param>
        public void SetDocument(IDocument doc)
        {
            this.doc = doc;
            this.xmlRootPath = doc.XmlRootPath;
        }

        /// <summary>
        /// パース処理を実行します。
        /// </summary>
        /// <param name="element">創生オブジェクトドキュメントエレメントです。</param>
        /// <returns>処理が成功したらtrueを、失敗したらfalseを返します。</returns>
        public override bool Parse(XmlElement element)
        {
            lastError = 0;
            // The root must be named vdataman, or code 289 is set; keyname and dataman must both
            // be set, or code 290 is set.
            if (element.Name != "vdataman")
            {
                SetLastError(289);
                return false;
            }
            string   keyName = element.GetAttribute("keyname");
            string   cmddataman = element.GetAttribute("dataman");
            if (keyName.Equals("") || cmddataman.Equals(""))
            {
                SetLastError(290);
                return false;
            }

            // The dataman attribute names a document property that must already hold a
            // CmdDataManagerImpl. Any other type makes the cast throw, and this step is not inside
            // a try block.
            dataMan = (CmdDataManagerImpl)doc.GetProperty(cmddataman);
            vdataMan = new ExCmdViewDataManager2ForIPartsView2(dataMan);         
            // The new manager is registered before the children are parsed. If the document
            // refuses it, the document's error code is copied and nothing else is parsed.
            bool  bRet = doc.SetProperty(keyName, vdataMan);
            if (! bRet)
            {
                this.lastError = ((ILastError)doc).LastError;
                return bRet;
            }
            util = new VT1ParserRegexUtil(doc);

            bRet = base.Parse(element);

            return bRet;
        }

        /// <summary>
        /// ロジック型派生クラスのload要素のパース処理を実行します。
        /// </summary>
        /// <param name="element">ノードオブジェクトです。</param>
        /// <returns>処理が成功したらtrueを、失敗したらfalseを返します。</returns>
        protected override  bool    ParseLoadLogic(XmlElement element)
        {
            string   logicname = element.GetAttribute("keyname");
            if (logicname.Equals(""))
            {
                SetLastError(290);
                return false;
            }
            // The utility loads the logic object described by the element. A null result means it
            // failed, and the utility's error code is used.
            object   o = util.LoadLogic(element);
            if (o == null)
            {
                this.lastError = util.LastError;
                return false;
            }

            bool   bRet = true;
            // The interface checks are independent, so an object implementing several of them is
            // registered once for each, all under the same logicname.
            if (o is IUpdateLogic)
            {
                bRet = vdataMan.AddUpdateLogic(logicname, (IUpdateLogic)o);
                if (! bRet)
                {
                    this.lastError = vdataMan.LastError;
                    return false;
                }
            }
            if (o is IInitializeLogic)
            {
                bRet = vdataMan.AddInitializeLogic(logicname, (IInitializeLogic)o);
                if (! bRet)
                {
                    this.lastError = vdataMan.LastError;
                    return false;
                }
            }
            // A refused update-resource registration sets lastError, and false is then returned
            // through bRet.
            if (o is IUpdateResourceLogic)
            {
                bRet = ((ExCmdViewDataManager2)vdataMan).AddUpdateResourceLogic(logicname, (IUpdateResourceLogic)o);
                if (! bRet)
                {
                    this.lastError = vdataMan.LastError;
                }
            }

            return bRet;
        }

        /// <summary>
        /// モードロジック登録をパースします。
        /// </summary>
        /// <param name="element">ノードオブジェクトです。</param>
        /// <returns>処理が成功したらtrueを、失敗したらfalseを返します。</returns>
        protected virtual   bool    ParseModeLogic(XmlElement element)
        {
            // mode is read as an integer through the utility, and a failure is detected through
            // the utility's LastError.
            int  mode = util.GetAttrAsInt(element, "mode");
            if (util.LastError != 0)
            {
                this.lastError = util.LastError;
                return false;
            }
            ((ExCmdViewDataManager2)vdataMan).AddMode(mode);

            // The mode is added before the file is loaded, so it remains added even when loading
            // fails. The file's root is passed to base.Parse without its name being checked.
            string   path = xmlRootPath + "\\" + element.GetAttribute("file");
            XmlDocument xmldoc = new XmlDocument();
            try
            {
                xmldoc.Load(path);
            }
            catch
            {
                SetLastError(288);
                return false;
            }

            XmlElement   root = xmldoc.DocumentElement;
            return base.Parse(root);
        }

        /// <summary>
        /// モードデータ生成をパースします。
        /// </summary>
        /// <param name="element">ノードオブジェクトです。</param>
        /// <returns>処理が成功したらtrueを、失敗したらfalseを返します。</returns>
        protected virtual   bool    ParseModeData(XmlElement element)
        {
            int  mode = util.GetAttrAsInt(element, "mode");
            if (util.LastError != 0)
            {
                this.lastError = util.LastError;
                return false;
            }
            ((ExCmdViewDataManager2)vdataMan).AddMode(mode);

            string   path = xmlRootPath + "\\" + element.GetAttribute("file");
            XmlDocument xmldoc = new XmlDocument();
            try
            {
                xmldoc.Load(path);
            }
            catch
            {
                SetLastError(288);
                return false;
            }

            XmlElement   root = xmldoc.DocumentElement;
            // Unlike ParseModeLogic, a mode data file must have a root named data, otherwise code
            // 289 is set. The check uses the local name, so a namespace prefix is accepted.
            if (root.LocalName != "data")
            {
                SetLastError(289);
                return false;
            }

            return base.Parse(root);
        }

        /// <summary>
        /// モード切り替えをパースします。
        /// </summary>
        /// <param name="element">ノードオブジェクトです。</param>
        /// <returns>処理が成功したらtrueを、失敗したらfalseを返します。</returns>
        protected virtual   bool    ParseModedef(XmlElement element)
        {
            // The mode attribute is converted here rather than through util, so a value that is
            // not a number gives 864 instead of the utility's error.
            string  modeStr = element.GetAttribute("mode");
            if (modeStr.Equals(""))
            {
                SetLastError(290);
                return false;
            }

            try
            {
                // Convert.ToInt32 throws on text such as "abc", which is reported as 864. An
                // exception thrown from ChangeMode is caught the same way.
                int  mode = Convert.ToInt32(modeStr);
                bool  bRet = ((ExCmdViewDataManager2)vdataMan).ChangeMode(mode);
                if (! bRet)
                {
                    this.lastError = vdataMan.LastError;
                }
                return bRet;
            }
            catch
            {
                SetLastError(864);
                return false;
            }
        }

        /// <summary>
        /// 引数で指定されたエラー番号をエラーテーブルで定義された10進数のエラー検出値に変換します。
        /// </summary>
        /// <param name="errorCode">エラー番号です。</param>
        /// <returns>10進数のエラー検出値です。</returns>
        private int GetLastError(int errorCode)
        {
            // For example, 864 becomes 864 + 402653184 + 22806528 = 425460576.
            return errorCode + 402653184 + 22806528;
        }

        /// <summary>
        /// 引数で指定されたエラー番号をエラーテーブルで定義された10進数のエラー検出値に変換して格納します。
        /// </summary>
        /// <param name="errorCode">エラー番号です。</param>
        private void SetLastError(int errorCode)
        {
            this.lastError = GetLastError(errorCode);
        }
    }
}
