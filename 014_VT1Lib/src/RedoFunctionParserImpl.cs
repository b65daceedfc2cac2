/*
 * Parses a redo function definition. It creates a RedoFunctionImpl for the document, registers it
 * under the element's keyname, and then hands the element to base.Parse. SetDocument has to be
 * called before Parse, since Parse uses the document both for the function and for the parser
 * utility.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// リドゥ機能パーサー実装クラスです。
    /// </summary>
    public class RedoFunctionParserImpl : ParserImpl, IDocumentSetter
    {
        /// <summary>
        /// ドキュメントオブジェクトです。
        /// </summary>
        protected IDocument doc;

        /// <summary>
        /// リドゥ機能実装クラスです。
        /// </summary>
        protected RedoFunctionImpl redoFunc;

        /// <summary>
        /// 各種コンストラクタです。
        /// </summary>
        public RedoFunctionParserImpl() : base()
        {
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
        /// <param name="element">起動関数のドキュメントエレメントです。</param>
        /// <returns>処理が成功したらtrueを、失敗したらfalseを返します。</returns>
        public override bool Parse(XmlElement element)
        {
            lastError = 0;
            string  keyname = element.GetAttribute("keyname");
            if (keyname.Equals(""))
            {
                SetLastError(290);
                return false;
            }
            // Creating the function reads the DataManager from the document, so that property must
            // exist before this element is parsed.
            this.redoFunc = new RedoFunctionImpl(doc);

            // The function is registered before base.Parse runs, so it stays in the document
            // whatever base.Parse returns. A refused registration copies the document's error
            // code.
            if (! doc.AddFunction(keyname, redoFunc))
            {
                this.lastError = ((ILastError)doc).LastError;
                return false;
            }
            util = new ParserUtil(doc);

            return base.Parse(element);
        }

        /// <summary>
        /// 引数で指定されたエラー番号をエラーテーブルで定義された10進数のエラー検出値に変換します。
        /// </summary>
        /// <param name="errorCode">エラー番号です。</param>
        /// <returns>10進数のエラー検出値です。</returns>
        private int GetLastError(int errorCode)
        {
            // For example, 290 becomes 290 + 402653184 + 7274496 = 409927970.
            return errorCode + 402653184 + 7274496;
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
