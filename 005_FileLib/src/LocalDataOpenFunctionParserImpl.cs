/*
 * Builds a LocalDataOpenFunctionImpl from an XML element, registers it with the document as a
 * function under the keyname attribute, and fills it from the element's children. SetDocument must
 * be called first, since Parse uses the document and the XML root directory. Child elements are
 * dispatched by name to handlers that load file logics, set the dialog title and name the default
 * filter; a resource child loads a further XML file whose root is parsed with the same handlers.
 * After every child succeeds, the function's CheckSetLogic must also pass, so a definition that
 * loads no file logic is rejected.
 */
using System;

using System.Xml;
using MEXE02CommonLib;

namespace FileLib
{
    /// <summary>
    /// ローカルデータ開く機能パーサのデフォルト実装
    /// </summary>
    public class LocalDataOpenFunctionParserImpl : ParserImpl, IDocumentSetter
    {

        /// <summary>ドキュメントインタフェース</summary>
        protected IDocument doc = null;
        /// <summary>ローカルデータ開く機能</summary>
        protected LocalDataOpenFunctionImpl fileOpenFunc = null;

        #region <<<<<<<<<<< コンストラクタ >>>>>>>>>>>
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public LocalDataOpenFunctionParserImpl()
        {
            // Keys are child element names; the same four handlers serve inline children and the
            // children of a resource file.
            parseElementTable.Add("resource", new ParseElement(ParseResource));
            parseElementTable.Add("loadlogic", new ParseElement(ParseLoadLogic));
            parseElementTable.Add("dialogtitle", new ParseElement(ParseDialogTitle));
            parseElementTable.Add("filterindex", new ParseElement(ParseFilterIndex));
        }
        #endregion


        #region <<<<<<<<<<< 実装メソッド >>>>>>>>>>>
        /// <summary>
        /// 解析に使用した操作対象のオブジェクトを返す
        /// </summary>
        /// <returns>解析対象のオブジェクト</returns>
        public override Object GetParseSynsesisObject()
        {
            // Returns the function from the most recent Parse that got past the keyname check, or
            // null before any has.
            return fileOpenFunc;
        }

        /// <summary>
        /// セッタ
        /// </summary>
        /// <param name="doc">ドキュメント</param>
        public void SetDocument(IDocument doc)
        {
            this.doc = doc;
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
            string key = element.GetAttribute("keyname");
            if (key.Equals(""))
            {
                SetLastError((int)CommonLibErrorCode.XML_INVALID_ATTR_VALUE);
                return false;
            }
            // A new function object is made on each Parse; every handler writes into this field,
            // so it is created before the children are dispatched.
            fileOpenFunc = new LocalDataOpenFunctionImpl(doc);

            // Registration comes before the children are read; a refusal is reported as
            // PF_SET_PROPERTIES_FAIL, not as the document's own code.
            bool ret = doc.AddFunction(key, fileOpenFunc);

            if (!ret)
            {
                SetLastError((int)CommonLibErrorCode.PF_SET_PROPERTIES_FAIL);
                return ret;
            }

            // ParseLoadLogic uses util, so it must exist before base.Parse dispatches the
            // children.
            util = new ParserUtil(doc);

            ret = base.Parse(element);

            // The logic check runs only after every child has been handled, because logics may
            // also arrive through resource files.
            if (ret)
            {
                ret = fileOpenFunc.CheckSetLogic();

                if (!ret)
                {
                    lastError = fileOpenFunc.LastError;
                }
            }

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

            // ParserUtil builds the logic object from this element; on failure its error code is
            // passed up as it stands.
            object o = util.LoadLogic(element);
            if (o == null)
            {
                lastError = util.LastError;
                return false;
            }

            // Fails on a key already used by another file logic of this function; objects that are
            // not IFileLogic are accepted but not kept.
            if (!fileOpenFunc.AddLogic(key, o))
            {
                lastError = fileOpenFunc.LastError;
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
            // Example: xmlRootPath "conf" and file="open_res.xml" give "conf\\open_res.xml"; the
            // loaded root must be fileopenfunctionres.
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

            if (xmlDoc.DocumentElement.Name != "fileopenfunctionres")
            {
                SetLastError((int)CommonLibErrorCode.XML_WRONG_COMP_TYPE);
                return false;
            }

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
            // title, its own error code is kept.
            bool ret = fileOpenFunc.SetDialogTitle(title);
            if (!ret)
            {
                lastError = fileOpenFunc.LastError;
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

            // The name is stored without checking that a logic with that key exists; an unknown
            // name leaves the first filter selected when the dialog opens.
            bool ret = fileOpenFunc.SetFilterIndex(index);
            if (!ret)
            {
                lastError = fileOpenFunc.LastError;
                return false;
            }

            return ret;
        }
        #endregion


        #region <<<<<<<<<<< メンバ変数・メソッド >>>>>>>>>>>
        private int GetLastError(int errorCode)
        {
            // Same packing as the function class, with LOD_FUN_PARSER_IMPL as the component part.
            return errorCode + ((int)MEXE02Product.PRODUCT_FILELIB << 20) + ((int)H2012Filelib02ComponentCode.LOD_FUN_PARSER_IMPL << 12);
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
        #endregion
    }
}
