/*
 * Shared parser for upload function elements. The constructor maps the rangeinfo and range child
 * elements to handlers. Derived parsers create the function in synthesisObject and create util
 * before the generic parse dispatches to these handlers. Each range element adds an edit-man entry
 * to the function under its no attribute, and SetDocument supplies the document and its XML root
 * path before any parsing.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// UploadFunctionImpl Parser基底クラス
    /// </summary>
    public abstract class UploadFunctionBaseParserImpl : Parser2Impl, IDocumentSetter
    {
        #region フィールド

        // 親オブジェクト
        /// <summary>
        /// 親ドキュメントクラス
        /// </summary>
        protected IDocument doc;

        #endregion

        #region コンストラクタ

        /// <summary>
        /// UploadFunctionBaseParserImpl コンストラクタ
        /// </summary>
        public UploadFunctionBaseParserImpl()
        {
            // rangeinfo is only a container: its handler parses its children, and each range child
            // is handled by ParseRangeInfoParts.
            parseElementTable.Add("rangeinfo", new ParseElement(ParseRangeInfo));
            parseElementTable.Add("range", new ParseElement(ParseRangeInfoParts));
        }

        #endregion

        #region メソッド

        /// IDocumentSetterのメソッド
        /// <summary>
        /// 親ドキュメントセッタ
        /// </summary>
        /// <param name="doc"></param>
        public void SetDocument(IDocument doc)
        {
            this.doc = doc;

            // Config情報・ResourceTable情報・Help情報のUri を指定
            xmlRootPath = doc.XmlRootPath;   //XMLファイルからの取得パス
        }

        /// <summary>
        /// ParseRangeInfo
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        protected virtual bool ParseRangeInfo(XmlElement element)
        {
            // base.Parse calls the Parser2Impl version directly, not a derived override, so the
            // children are dispatched without the uploadfunc name check.
            if (!base.Parse(element))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// ParseRangeInfoParts
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        protected virtual bool ParseRangeInfoParts(XmlElement element)
        {
            //no
            string no = element.GetAttribute("no");
            // An empty or missing no attribute fails with this class's code 290, which maps to
            // 0x18B10122 and not to the value a derived parser stores for its own 290.
            if (no.Equals(""))
            {
                SetLastError(290);
                return false;
            }

            //editMans
            string[] key;
            // The editmans attribute is split into keys by util, and util's error is checked
            // rather than the returned array.
            key = util.MakeSeparatorArryAsString(element, "editmans");
            if (util.LastError != 0)
            {
                lastError = util.LastError;
                return false;
            }

            //エディットマンの登録
            if (!((DataCommunicationFunctionImpl)synthesisObject).AddEditManTable(no, key))
            {
                // synthesisObject must be a DataCommunicationFunctionImpl, and AddEditManTable's
                // error is passed on unchanged.
                lastError = ((DataCommunicationFunctionImpl)synthesisObject).LastError;
                return false;
            }

            return true;
        }


        #endregion

        #region その他

        /// <summary>
        /// GetLastError
        /// </summary>
        /// <param name="errorCode"></param>
        /// <returns></returns>
        private int GetLastError(int errorCode)
        {
            // Adds 0x18000000 + 0xB10000 = 0x18B10000. Because this method is private, the mapping
            // applies only to codes stored by this class's own handlers.
            return errorCode + 0x18000000 + 0xB10000;
        }

        /// <summary>
        /// SetLastError
        /// </summary>
        /// <param name="errorCode"></param>
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }

        #endregion
    }   // end of class
}   // end of namespace
