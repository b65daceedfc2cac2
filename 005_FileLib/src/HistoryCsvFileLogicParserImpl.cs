/*
 * Builds a HistoryCsvFileLogicImpl from an XML element and stores it in the document as a property
 * under the element's keyname. SetDocument must be called first, since Parse uses both the
 * document and the XML root directory. Once the logic is stored, the child elements are dispatched
 * by name to handlers that feed view manager names, filters, encoding codes and control names into
 * it. Data and resource children load further XML files relative to the root directory and parse
 * their root element with the same handlers. GetParseSynsesisObject returns the logic built by the
 * most recent Parse.
 */
using System;

using System.Xml;
using MEXE02CommonLib;

namespace FileLib
{
    /// <summary>
    /// 履歴ファイルCSVファイルロジックパーサのデフォルト実装
    /// </summary>
    public class HistoryCsvFileLogicParserImpl : ParserImpl, IDocumentSetter
    {

        /// <summary>ドキュメントインタフェース</summary>
        protected IDocument doc = null;
        /// <summary>履歴ファイル履歴用CSVファイルロジック</summary>
        protected HistoryCsvFileLogicImpl csvFileLgc = null;

        #region <<<<<<<<<<< コンストラクタ >>>>>>>>>>>
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public HistoryCsvFileLogicParserImpl()
        {
            // Handler keys are child element names; data and resource both open external files,
            // but only data checks the loaded file's root element name.
            parseElementTable.Add("data", new ParseElement(ParseData));
            parseElementTable.Add("viewman", new ParseElement(ParseViewMan));
            parseElementTable.Add("resource", new ParseElement(ParseResource));
            parseElementTable.Add("extdef", new ParseElement(ParseExtDef));
            parseElementTable.Add("encodedef", new ParseElement(ParseEncodeDef));
            parseElementTable.Add("controlname", new ParseElement(ParseControlName));
        }
        #endregion

        #region <<<<<<<<<<< 実装メソッド >>>>>>>>>>>
        /// <summary>
        /// ドキュメントのセッタ
        /// </summary>
        /// <param name="doc">ドキュメントインタフェース</param>
        public virtual void SetDocument(IDocument doc)
        {
            this.doc = doc;
            // ParseData and ParseResource put this directory in front of their file attributes, so
            // it must be set before Parse.
            this.xmlRootPath = doc.XmlRootPath;
        }
        #endregion


        #region <<<<<<<<<<< IParser実装メソッド >>>>>>>>>>>
        /// <summary>
        /// 解析処理を行う。
        /// </summary>
        /// <param name="element">解析するコンポーネント要素</param>
        /// <returns>解析成功の場合true、失敗の場合false</returns>
        public override bool Parse(XmlElement element)
        {
            // Cleared first, so a parse that succeeds does not report an error code left over from
            // an earlier call.
            lastError = 0;

            string name = element.GetAttribute("keyname");
            if (name.Equals(""))
            {
                SetLastError((int)CommonLibErrorCode.XML_INVALID_ATTR_VALUE);
                return false;
            }

            // A new logic object is made on each Parse; all handlers write into this field, so it
            // is created before base.Parse runs.
            csvFileLgc = new HistoryCsvFileLogicImpl(doc);

            // Stored as a document property rather than added as a function; on failure the
            // document's own error code is read through ILastError.
            bool ret = doc.SetProperty(name, csvFileLgc);
            if (!ret)
            {
                lastError = ((ILastError)doc).LastError;
                return ret;
            }

            util = new ParserUtil(doc);

            ret = base.Parse(element);

            return ret;

        }

        /// <summary>
        /// 解析に使用した操作対象のオブジェクトを返す
        /// </summary>
        /// <returns>解析対象のオブジェクト</returns>
        public override Object GetParseSynsesisObject()
        {
            // Returns the logic from the most recent Parse that got past the keyname check, or
            // null before any has.
            return csvFileLgc;
        }
        #endregion


        #region <<<<<<<<<<< 内部用メソッド >>>>>>>>>>>
        /// <summary>
        /// DATA要素の解析処理を行う。
        /// </summary>
        /// <param name="element">解析対象XML要素</param>
        /// <returns>解析成功の場合true、失敗の場合false</returns>
        protected virtual bool ParseData(XmlElement element)
        {
            // Example: xmlRootPath "conf" and file="hist.xml" give "conf\\hist.xml". The loaded
            // root must be filelogicdata, and its children then go through the same handler table.
            string fileName = xmlRootPath + "\\" + element.GetAttribute("file");

            XmlDocument xmlDoc = new XmlDocument();
            try
            {
                xmlDoc.Load(fileName);
            }
            catch
            {
                SetLastError((int)CommonLibErrorCode.XML_LOAD_ERROR);
                return false;
            }

            if (xmlDoc.DocumentElement.Name != "filelogicdata")
            {
                SetLastError((int)CommonLibErrorCode.XML_WRONG_COMP_TYPE);
                return false;
            }

            return base.Parse(xmlDoc.DocumentElement);

        }

        /// <summary>
        /// VIEWMAN要素の解析処理を行う。
        /// </summary>
        /// <param name="element">解析対象XML要素</param>
        /// <returns>解析成功の場合true、失敗の場合false</returns>
        protected virtual bool ParseViewMan(XmlElement element)
        {
            string key = element.GetAttribute("name");
            if (key.Equals(""))
            {
                SetLastError((int)CommonLibErrorCode.XML_INVALID_ATTR_VALUE);
                return false;
            }

            // If the logic refuses the name, its own error code is copied into lastError and the
            // false result is passed up.
            bool ret = csvFileLgc.AddViewManName(key);
            if (!ret)
            {
                lastError = ((ILastError)csvFileLgc).LastError;
            }

            return ret;
        }

        /// <summary>
        /// RESOURCE要素の解析処理を行う。
        /// </summary>
        /// <param name="element">解析対象XML要素</param>
        /// <returns>解析成功の場合true、失敗の場合false</returns>
        protected virtual bool ParseResource(XmlElement element)
        {
            string fileName = xmlRootPath + "\\" + element.GetAttribute("file");

            XmlDocument xmlDoc = new XmlDocument();
            try
            {
                xmlDoc.Load(fileName);
            }
            catch
            {
                SetLastError((int)CommonLibErrorCode.XML_LOAD_ERROR);
                return false;
            }

            // Any root element name is accepted here; the root's children are dispatched with the
            // same handlers as inline children.
            return base.Parse(xmlDoc.DocumentElement);
        }

        /// <summary>
        /// EXTDEF要素の解析処理を行う。
        /// </summary>
        /// <param name="element">解析対象XML要素</param>
        /// <returns>解析成功の場合true、失敗の場合false</returns>
        protected virtual bool ParseExtDef(XmlElement element)
        {
            string filter = element.GetAttribute("filter");
            if (filter.Equals(""))
            {
                SetLastError((int)CommonLibErrorCode.XML_INVALID_ATTR_VALUE);
                return false;
            }

            // Only an empty filter attribute can make this step fail; any non-empty value is
            // handed to the logic and counted as success.
            csvFileLgc.AddFilter(filter);

            return true;
        }

        /// <summary>
        /// ENCODEDEF要素の解析処理を行う。
        /// </summary>
        /// <param name="element">解析対象XML要素</param>
        /// <returns>解析成功の場合true、失敗の場合false</returns>
        protected virtual bool ParseEncodeDef(XmlElement element)
        {
            string code = element.GetAttribute("code");
            if (code.Equals(""))
            {
                SetLastError((int)CommonLibErrorCode.XML_INVALID_ATTR_VALUE);
                return false;
            }

            // Only an empty code fails here; this method does not check the value against known
            // encodings.
            csvFileLgc.AddEncodingCode(code);

            return true;
        }

        /// <summary>
        /// CONTROL_NAME要素の解析処理を行う。
        /// </summary>
        /// <param name="element">解析対象XML要素</param>
        /// <returns>解析成功の場合true、失敗の場合false</returns>
        protected virtual bool ParseControlName(XmlElement element)
        {
            // Each controlname element adds one entry, so the element order becomes the order of
            // lines in the saved file.
            string name = element.GetAttribute("name");
            if (name.Equals(""))
            {
                SetLastError((int)CommonLibErrorCode.XML_INVALID_ATTR_VALUE);
                return false;
            }

            // AddControlName accepts every name, duplicates included, so in practice this step
            // fails only on the empty attribute above.
            bool ret = csvFileLgc.AddControlName(name);
            if (!ret)
            {
                lastError = csvFileLgc.LastError;
            }

            return ret;
        }
        #endregion


        #region <<<<<<<<<<< メンバ変数・メソッド >>>>>>>>>>>
        private int GetLastError(int errorCode)
        {
            // Same packing as the other classes, with HST_CSV_FLG_PARSER as the component part.
            return errorCode + ((int)MEXE02Product.PRODUCT_FILELIB << 20) + ((int)H2012Filelib02ComponentCode.HST_CSV_FLG_PARSER << 12);
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
        #endregion
    }
}
