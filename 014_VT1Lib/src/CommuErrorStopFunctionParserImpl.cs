/*
 * Parses the XML element that configures a CommuErrorStopFunctionImpl. Parse reads the data
 * manager named by the dataman attribute from the document and creates the function object. It
 * then runs the base parse and asks the function whether its required logics are set.
 * GetParseSynsesisObject returns the created object, and SetDocument must be called before Parse.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace VT1Lib
{
    public class CommuErrorStopFunctionParserImpl : Parser2Impl, IDocumentSetter
    {
        #region メンバ変数
        /// <summary>
        /// ドキュメント
        /// </summary>
        protected IDocument doc = null;
        #endregion メンバ変数

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CommuErrorStopFunctionParserImpl()
        {
        }
        #endregion コンストラクタ
       
        #region IDocumentSetter メンバ
        /// <summary>
        /// IDocumentSetter.SetDocument()
        /// </summary>
        /// <inheritdoc cref="MEXE02CommonLib.IDocumentSetter.SetDocument">
        /// <version>1.2.0</version>
        /// <date>2006.05.30</date>
        /// <version>1.2.1</version>
        /// <date>2006.06.08</date>
        /// </inheritdoc>
        public void SetDocument(IDocument doc)
        {
            this.doc = doc;
            this.xmlRootPath = doc.XmlRootPath;
        }
        #endregion IDocumentSetter メンバ

        #region Parserメソッド
        /// <summary>
        /// IParser.Parse()
        /// </summary>
        /// <inheritdoc cref="MEXE02CommonLib.IParser.Parse">
        /// <version>1.2.0</version>
        /// <date>2006.05.30</date>
        /// <version>1.2.1</version>
        /// <date>2006.06.08</date>
        /// </inheritdoc>
        public override bool Parse(XmlElement element)
        {
            this.lastError = 0;
            string attr = element.GetAttribute("dataman");
            // GetAttribute returns an empty string when the attribute is absent, so a missing and
            // an empty attribute both fail with error 290.
            if(attr.Equals(""))
            {
                //必要な属性がありません
                this.SetLastError(290);
                return false;
            }
            // The named property must be a BasicDataManager, or the cast throws.
            BasicDataManager dataMan = (BasicDataManager)this.doc.GetProperty(attr);
            base.synthesisObject = new CommuErrorStopFunctionImpl(dataMan);
            this.util = new ParserUtil(doc);

            bool ret = base.Parse(element);
            if(ret)
            {
                // The check runs only after a successful base parse. A missing logic makes Parse
                // fail, with the function's own error code copied into lastError.
                ret = ((IFunction)synthesisObject).CheckSetLogic();
                if(!ret)
                {
                    this.lastError = ((IFunction)synthesisObject).LastError;
                }
            }
            return ret;
        }

        /// <summary>
        /// 処理用オブジェクトの取得
        /// </summary>
        public override object GetParseSynsesisObject()
        {
            // Returns null until Parse has created the function.
            return base.synthesisObject;
        }
        #endregion Parserメソッド

        #region メソッド
        /// <summary>
        /// LastErrorの取得
        /// </summary>
        /// <param name="errorCode">エラー番号</param>
        private int GetLastError(int errorCode)
        {
            // Adds two fixed offsets, e.g. 290 becomes 290 + 402653184 + 1900544 = 404554018.
            return errorCode + 402653184 + 1900544;
        }

        /// <summary>
        /// LastError をセットする　
        /// </summary>
        /// <param name="errorCode">LastError</param>
        private void SetLastError(int errorCode)
        {
            this.lastError = GetLastError(errorCode);
        }
        #endregion
    }
}
