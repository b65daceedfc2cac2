/*
 * Builds a FloatingWindowFunctionImpl from an XML element and registers it as a document function
 * under its keyname. SetDocument must be called before Parse, because Parse reads the document for
 * the client window manager and registers the function there. After the base parse of the children
 * succeeds, the function's CheckSetLogic decides the final result.
 */
using System;
using System.Xml;
using System.Windows.Forms;
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>自身のフォームが表示していないフォームパーサー</summary>
    public class FloatingWindowFunctionParserImpl : Parser2Impl, IDocumentSetter
    {
        // 変数宣言
        protected IDocument doc;

        /// <summary>コンストラクタ</summary>
        public FloatingWindowFunctionParserImpl() { }

        #region IDocumentSetter メンバ

        /// <summary>IDocument のギャランティ</summary>
        public void SetDocument(IDocument doc)
        {
            this.doc = doc;
            // Copies the document's root path for use by the base parser.
            xmlRootPath = doc.XmlRootPath;
        }

        #endregion

        #region IParse メンバ

        /// <summary>パース</summary>
        /// <param name="element">値を取り出すための要素</param>
        public override bool Parse(XmlElement element)
        {
            lastError = 0;
            // Keyname の読み込み
            string keyName = element.GetAttribute("keyname");
            // A missing or blank keyname fails with 290: 0x18000000 + 0x1700000 + 0x122 =
            // 0x19700122.
            if (keyName.Equals(""))
            {
                SetLastError(290);
                return false;
            }

            object o = doc.GetProperty("ClientWindowManager");
            // The document must already hold a ClientWindowManager2 under ClientWindowManager. A
            // null value or any other type gives the same 290 code as a missing keyname.
            if (!(o is ClientWindowManager2))
            {
                SetLastError(290);
                return false;
            }

            // オブジェクト生成
            synthesisObject = new FloatingWindowFunctionImpl(doc, (ClientWindowManager2)o);

            // ゼネラルマネージャに登録
            bool flag = doc.AddFunction(keyName, (IFunction)synthesisObject);
            // Registration happens before the children are parsed. A function whose child parse or
            // check later fails is therefore already registered.
            if (flag == false) { lastError = doc.LastError; return flag; }

            util = new ParserUtil(doc);

            // element（親）を引数に インターフェイス経由でクラスに子供の処理はさせる
            flag = base.Parse(element);

            // CheckSetLogic runs only when the child parse succeeded; a failed child parse
            // is reported as failure.
            if (flag == true)
            {
                flag = ((IAddLogic)synthesisObject).CheckSetLogic();
                if (flag == false)
                {
                    // The error is read back from the function, whose codes fall in its own
                    // 0x16F0000 range.
                    lastError = ((IFunction)synthesisObject).LastError;
                }
            }

            return flag;
        }

        /// <summary>パースしたオブジェクトの受け渡し</summary>
        public override object GetParseSynsesisObject()
        {
            return synthesisObject;
        }

        #endregion

        private int GetLastError(int errorCode)
        {
            return errorCode + 0x18000000 + 0x1700000;
        }

        private void SetLastError(int errorCode)
        {
            this.lastError = GetLastError(errorCode);
        }
    }
}
