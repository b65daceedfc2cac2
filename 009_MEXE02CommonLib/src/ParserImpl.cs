/*
 * Base for data-file parsers. Parse walks the direct children of an element, first offering each
 * node to ParserUtil, and sends the nodes ParserUtil ignores to a handler looked up by node name
 * in parseElementTable, which derived constructors extend. The include handler loads another file
 * relative to XmlRootPath and passes its root to ParserUtil with the assembly and class named on
 * that root. Errors reach lastError either copied from ParserUtil or raised here with this class's
 * offset.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Xml;

namespace MEXE02CommonLib
{
    /// <summary>
    /// データファイル解析実装クラス
    /// </summary>
    public abstract class ParserImpl : IParser, ILastError
    {
        #region フィールド

        /// <summary>
        /// 解析要素別解析メソッド格納テーブル
        /// </summary>
        protected Hashtable parseElementTable = new Hashtable();

        /// <summary>
        /// ParserUtil
        /// </summary>
        protected ParserUtil util = null;

        /// <summary>
        /// 最終解析エラー
        /// </summary>
        protected int lastError = 0;

        /// <summary>
        /// XML データルート
        /// </summary>
        protected string xmlRootPath = null;
        #endregion

        #region メソッド

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ParserImpl()
        {
            // This runs in the base constructor, before any derived constructor adds its own
            // names.
            parseElementTable.Add("include", new ParseElement(this.ParseInclude));
        }
        #endregion

        #region Pareserインターフェース実装

        /// <summary>
        /// 解析処理
        /// </summary>
        /// <param name="element">XMLの解析対象要素</param>
        /// <returns>成功 true／失敗 false</returns>
        public virtual bool Parse(XmlElement element)
        {
            for (XmlNode chiledNode = element.FirstChild; chiledNode != null; chiledNode = chiledNode.NextSibling)
            {
                // util is used without a null check, so it must be assigned before Parse runs.
                // Error stops at the first failing child and copies util's number. Ignore hands
                // the node to this table, and any other result moves on to the next sibling.
                ParserUtil.ParseResult result = util.ProcessElement(chiledNode);
                if (result == ParserUtil.ParseResult.Error)
                {
                    this.lastError = util.LastError;
                    return false;
                }
                else if (result == ParserUtil.ParseResult.Ignore)
                {
                    String elementName = chiledNode.Name;

                    // Hashtable returns null for an unregistered name, so an ignored node with no
                    // handler is skipped silently. A handler that returns false has already set
                    // lastError, and later siblings are not visited.
                    ParseElement methodElement = (ParseElement)parseElementTable[elementName];
                    if (methodElement != null)
                    {
                        if (!methodElement((XmlElement)chiledNode))
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// 解析結果格納オブジェクトを返します。
        /// </summary>
        /// <returns>解析結果格納オブジェクト</returns>
        public virtual object GetParseSynsesisObject()
        {
            return null;
        }

        #endregion

        #region ILastError実装

        /// <summary>
        /// 最新解析エラー番号プロパティ
        /// </summary>
        public int LastError
        {
            get { return lastError; }
        }
        #endregion

        #region xmlRootプロパティ
        /// <summary>
        /// XMLルートプロパティ
        /// </summary>
        public string XmlRootPath
        {
            get
            {
                return this.xmlRootPath;
            }
            set
            {
                this.xmlRootPath = value;
            }
        }
        #endregion

        #region 解析実装処理

        /// <summary>
        /// include要素解析
        /// </summary>
        protected virtual bool ParseInclude(XmlElement element)
        {
            // A null xmlRootPath concatenates as an empty string. XmlResolver is null so external
            // entities in the included file are not fetched. A load failure of any kind gives 288
            // + 2883584 = 2883872.
            String path = this.xmlRootPath + "\\" + element.GetAttribute("file");
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            try
            {
                xmlDoc.Load(path);
            }
            catch (Exception)
            {
                SetLastError(288);
                return false;
            }
            XmlElement includeElement = (XmlElement)xmlDoc.DocumentElement;

            // Missing assembly or class attributes arrive as empty strings, and ParserUtil decides
            // what they mean. Its LastError is copied when it reports failure.
            String assemblyName = includeElement.GetAttribute("assembly");
            String className = includeElement.GetAttribute("class");

            // 取り込み設定ファイルを解析
            bool result = util.ProcessChiledElement(includeElement, assemblyName, className);
            if (!result)
            {
                this.lastError = util.LastError;
            }
            return result;
        }

        #endregion

        #region エラー処理共通

        private int GetLastError(int errorCode)
        {
            return (errorCode + 2883584);
        }
        private void SetLastError(int errorCode)
        {
            this.lastError = GetLastError(errorCode);
        }

        #endregion

        #endregion
    }
}
