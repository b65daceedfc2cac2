/*
 * Builds a OneTimeWriteCommandFunctionImpl from an XML element. Parse creates the function,
 * registers it in the document under the keyname attribute, lets the base parser handle the
 * element, and then requires the function's CheckSetLogic to pass. SetDocument must be called
 * first, because Parse reads the stored document.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// ワンタイム書き込みコマンドクラスパーサ
    /// </summary>
    public class OneTimeWriteCommandFunctionParserImpl : Parser2Impl, IDocumentSetter
    {
        /// <summary>
        /// ドキュメント
        /// </summary>
        protected IDocument doc;

        /// <summary>
        /// OneTimeWriteCommandFunctionParserImpl クラスのコンストラクタ
        /// </summary>
        public OneTimeWriteCommandFunctionParserImpl()
        {
        }

        /// <summary>
        /// Document set Method
        /// </summary>
        /// <param name="doc">doc</param>
        public void SetDocument(IDocument doc)
        {
            this.doc = doc;
            // The document's XML root path is copied into the inherited xmlRootPath field.
            xmlRootPath = doc.XmlRootPath;
        }

        /// <summary>
        /// パース関数(主にノードの種類を判別して適宜対応したメソッドを実行)
        /// </summary>
        /// <param name="element">要素ノード(タグ)</param>
        /// <returns>処理結果</returns>
        public override bool Parse(XmlElement element)
        {
            lastError = 0;
            String name = element.GetAttribute("keyname");
            if (name.Equals(""))
            {
                // A missing or empty keyname fails with 290, stored as 0x1A7E0000 + 0x122 =
                // 0x1A7E0122. This parser's prefix is 0x27E, while the function class uses 0x27F.
                SetLastError(290);
                return (false);
            }
            synthesisObject = new OneTimeWriteCommandFunctionImpl(doc);
            // Registration happens before the base parse. If the document refuses the function,
            // the document's own LastError, read through ILastError, becomes this parser's error.
            bool rtnFlg = doc.AddFunction(name, (IFunction)synthesisObject);
            if (!rtnFlg)
            {
                lastError = ((ILastError)doc).LastError;
                return (false);
            }
            // util is rebuilt for this document on each Parse call, before base.Parse runs.
            util = new ParserUtil(doc);
            rtnFlg = base.Parse(element);
            if (rtnFlg)
            {
                // The completeness check runs only if the base parse succeeded. If it fails, the
                // function's error is copied, such as 0x1A7F0320 for a missing required logic.
                rtnFlg = ((IAddLogic)synthesisObject).CheckSetLogic();
                if (!rtnFlg)
                {
                    lastError = ((ILastError)synthesisObject).LastError;
                }
            }
            return (rtnFlg);
        }

        /// <summary>
        /// 構文解析オブジェクトの取得。
        /// generatorクラスで定義したメソッドと同様のことを行う。
        /// </summary>

        /// <returns>解析の結果オブジェクト</returns>
        public override object GetParseSynsesisObject()
        {
            return this.synthesisObject;
        }

        /// <summary>
        /// エラーコード取得
        /// </summary>
        /// <param name="errorCode">error code</param>
        /// <returns>outputError</returns>
        int GetLastError(int errorCode)
        {
            int outputError = errorCode;
            outputError += (0x18 << 24) + (0x27E << 16);
            return (outputError);
        }

        /// <summary>
        /// エラーコードのセット
        /// </summary>
        /// <param name="errorCode">error code</param>
        void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
