/*
 * Parses a file logic element into an Mx2bFileLogicImpl built on the document and leaves the rest
 * of the element to the base parse. SetDocument must run first: it stores the document and copies
 * its XML root path to xmlRootPath. Parse then passes that document to the logic and to the
 * ParserUtil. Unlike the Mx2a parser, it requires no attribute of its own.
 */
using System.Xml;
using System.Xml.XPath;
using MEXE02CommonLib;

namespace VT1Lib
{
    public class DocMx2bFileLogicParserImpl
        : Mx2FileLogicParserImpl, IDocumentSetter
    {
        /// <summary>
        /// ドキュメントオブジェクト
        /// </summary>
        protected IDocument doc;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DocMx2bFileLogicParserImpl()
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
            lastError = 0;
            // The logic is stored in the base's mx2FileLgc before base.Parse so the base fills
            // this logic, and lastError is cleared just before that.
            mx2FileLgc = new Mx2bFileLogicImpl(doc);
            util = new ParserUtil(doc);

            return base.Parse(element);
        }

        private int GetLastError(int errorCode)
        {
            return errorCode + (int)StructUnit.Unit.VT1LIB
                + (int)StructUnit.Class.DOC_DOLOGIC_SAVELOG_PAR;
        }

        private void SetLastError(int errorCode)
        {
            this.lastError = GetLastError(errorCode);
        }
    }
}
