/*
 * Builds a file-save function from an XML component element and fills it from that element's
 * children. SetDocument must run first, because Parse hands the document to a new
 * FileSaveFunctionImpl, registers it with IDocument.AddFunction under the keyname attribute, and
 * only then lets the base parser walk the children. Each child is routed by element name to one of
 * the handlers registered in the constructor, which pass dialog titles, filter index names and
 * loaded logics on to the function. A resource child pulls a separate XML file into the same
 * dispatch, so its children are handled like inline ones.
 */
using System;

using System.Xml;
using MEXE02CommonLib;

namespace FileLib
{
    /// <summary>
    /// ファイル保存機能パーサのデフォルト実装
    /// </summary>
    public class FileSaveFunctionParserImpl : ParserImpl, IDocumentSetter
    {

        /// <summary>ドキュメントインタフェース</summary>
        protected IDocument doc = null;
        /// <summary>ファイル保存機能</summary>
        protected FileSaveFunctionImpl fileSaveFunc = null;

        #region <<<<<<<<<<< コンストラクタ >>>>>>>>>>>
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public FileSaveFunctionParserImpl()
        {
            // Keys are the child element names that the base ParserImpl dispatch looks up; each
            // delegate receives the matching child element and returns whether it was handled.
            parseElementTable.Add("resource", new ParseElement(ParseResource));
            parseElementTable.Add("loadlogic", new ParseElement(ParseLoadLogic));
            parseElementTable.Add("dialogtitle", new ParseElement(ParseDialogTitle));
            parseElementTable.Add("filterindex", new ParseElement(ParseFilterIndex));
        }
        #endregion


        #region <<<<<<<<<<< 実装メソッド >>>>>>>>>>>
        /// <summary>
        /// ドキュメントのセッタ
        /// </summary>
        /// <param name="doc">ドキュメントインタフェース</param>
        public void SetDocument(IDocument doc)
        {
            this.doc = doc;
            // xmlRootPath is the directory that ParseResource puts in front of a resource file
            // name, so it must be set before Parse runs.
            this.xmlRootPath = doc.XmlRootPath;
        }
        #endregion


        #region <<<<<<<<<<< IParser実装メソッド >>>>>>>>>>>
        /// <summary>
        /// 解析処理
        /// </summary>
        /// <param name="element">解析するコンポーネント要素</param>
        /// <returns>解析成功の場合true、失敗の場合false</returns>
        public override bool Parse(XmlElement element)
        {
            if (element.Name != "filesavefunc")
            {
                SetLastError((int)CommonLibErrorCode.XML_WRONG_COMP_TYPE);
                return false;
            }

            string key = element.GetAttribute("keyname");
            if (key.Equals(""))
            {
                SetLastError((int)CommonLibErrorCode.XML_INVALID_ATTR_VALUE);
                return false;
            }

            // A fresh function object is built on each Parse call; every handler below writes into
            // this field, so it has to exist before base.Parse dispatches anything.
            fileSaveFunc = new FileSaveFunctionImpl(doc);

            // Registration happens before the children are read, so a failing child element leaves
            // the function already added under this key.
            bool ret = doc.AddFunction(key, fileSaveFunc);

            if (!ret)
            {
                SetLastError((int)CommonLibErrorCode.PF_SET_PROPERTIES_FAIL);
                return ret;
            }

            // ParseLoadLogic relies on util, so it is created here, before the children are
            // dispatched.
            util = new ParserUtil(doc);

            ret = base.Parse(element);

            return ret;
        }
        #endregion


        #region <<<<<<<<<<< 内部用メソッド >>>>>>>>>>>
        /// <summary>
        /// LOAD_LOGIC要素の解析処理を行う。
        /// </summary>
        /// <param name="element">解析対象XML要素</param>
        /// <returns>解析成功の場合true、失敗の場合false</returns>
        protected virtual bool ParseLoadLogic(XmlElement element)
        {
            string key = element.GetAttribute("keyname");
            if (key.Equals(""))
            {
                SetLastError((int)CommonLibErrorCode.XML_INVALID_ATTR_VALUE);
                return false;
            }

            // ParserUtil builds the logic object from this element; a null result means loading
            // failed, and util's own error code is passed up as it stands rather than being packed
            // again.
            object o = util.LoadLogic(element);
            if (o == null)
            {
                lastError = util.LastError;
                return false;
            }

            if (!fileSaveFunc.AddLogic(key, o))
            {
                lastError = fileSaveFunc.LastError;
                return false;
            }

            return true;
        }

        /// <summary>
        /// RESOURCE要素の解析処理を行う。
        /// </summary>
        /// <param name="element">解析対象XML要素</param>
        /// <returns>解析成功の場合true、失敗の場合false</returns>
        protected virtual bool ParseResource(XmlElement element)
        {
            // Example: xmlRootPath "conf" and file="save_res.xml" give "conf\\save_res.xml"; a
            // missing or malformed file is caught and reported as XML_LOAD_ERROR.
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

            if (xmlDoc.DocumentElement.Name != "filesavefunctionres")
            {
                SetLastError((int)CommonLibErrorCode.XML_WRONG_COMP_TYPE);
                return false;
            }

            // The resource root is parsed with this same handler table, so a resource file can
            // carry loadlogic, dialogtitle, filterindex or further resource elements.
            return base.Parse(xmlDoc.DocumentElement);
        }

        /// <summary>
        /// DIALOG_TITLE要素の解析処理を行う。
        /// </summary>
        /// <param name="element">解析対象XML要素</param>
        /// <returns>解析成功の場合true、失敗の場合false</returns>
        protected virtual bool ParseDialogTitle(XmlElement element)
        {
            string title = element.GetAttribute("text");

            if (title.Equals(""))
            {
                SetLastError((int)CommonLibErrorCode.XML_INVALID_ATTR_VALUE);
                return false;
            }

            // An empty text attribute never reaches the function; if the function refuses the
            // title, its own error code is kept instead of a local one.
            bool ret = fileSaveFunc.SetDialogTitle(title);
            if(!ret)
            {
                lastError = fileSaveFunc.LastError;
                return false;
            }
                
            return ret;
        }

        /// <summary>
        /// FILTER_INDEX要素の解析処理を行う。
        /// </summary>
        /// <param name="element">解析対象XML要素</param>
        /// <returns>解析成功の場合true、失敗の場合false</returns>
        protected virtual bool ParseFilterIndex(XmlElement element)
        {
            string index = element.GetAttribute("indexname");

            if (index.Equals(""))
            {
                SetLastError((int)CommonLibErrorCode.XML_INVALID_ATTR_VALUE);
                return false;
            }

            bool ret = fileSaveFunc.SetFilterIndex(index);
            if (!ret)
            {
                lastError = fileSaveFunc.LastError;
                return false;
            }

            return ret;
        }
        #endregion


        #region <<<<<<<<<<< メンバ変数・メソッド >>>>>>>>>>>
        /// <summary>
        /// Packs a local code into one int: the code itself, plus the product id shifted left 20
        /// bits, plus the component type shifted left 12 bits; a local code below 4096 stays clear
        /// of the component part.
        /// </summary>
        private int GetLastError(int errorCode)
        {
            return errorCode + ((int)MEXE02Product.PRODUCT_FILELIB << 20) + ((int)COMPONENT_TYPE.FUNCTION << 12);
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
        #endregion
    }
}
