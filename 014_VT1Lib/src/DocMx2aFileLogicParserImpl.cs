/*
 * Parses a file logic element into an Mx2aFileLogicImpl built on the document. SetDocument must
 * run first, because Parse passes doc to both the logic and the ParserUtil, and the base parser
 * uses the copied xmlRootPath. Parse requires a keyname attribute, places the new logic in the
 * base's mx2FileLgc, and leaves the rest of the element to the base parse.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace VT1Lib
{
    public class DocMx2aFileLogicParserImpl : Mx2FileLogicParserImpl, IDocumentSetter
    {

        /// <summary>
        /// ドキュメントオブジェクト
        /// </summary>
        protected IDocument doc;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DocMx2aFileLogicParserImpl()
            : base()
        {
        }

        /// <summary>
        /// ドキュメントのセット
        /// </summary>
        /// <param name="doc">ドキュメント</param>
        public void SetDocument(IDocument doc)
        {
            this.doc = doc;
            xmlRootPath = doc.XmlRootPath;
        }

        /// <summary>
        /// XML要素の解析処理
        /// </summary>
        /// <param name="element">解析対象となるXML要素</param>
        /// <returns>解析成功でtrue</returns>
        public override bool Parse(XmlElement element)
        {
            //必須属性が取得できていない場合、エラー
            if (element.GetAttribute(VT1Lib.Xml.keyname).Equals(""))
            {
                SetLastError((int)ErrorCode.NOT_SET_ESSENTIAL_XMLINFORMATION);
                return false;
            }

            lastError = 0;
            // The logic is set before base.Parse so the base parses into this logic type.
            mx2FileLgc = new Mx2aFileLogicImpl(doc);
            util = new ParserUtil(doc);

            return base.Parse(element);
        }

        private int GetLastError(int errorCode)
        {
            return errorCode + (int)StructUnit.Unit.VT1LIB
                + (int)StructUnit.Class.DOC_DOLOGIC_MX2ALOGFILE_PAR;
        }

        private void SetLastError(int errorCode)
        {
            this.lastError = GetLastError(errorCode);
        }
    }
}
