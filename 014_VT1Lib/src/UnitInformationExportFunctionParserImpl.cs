/*
 * Parses one XML element into a unit-information export function and registers that function with
 * the document under the element's keyname. SetDocument must be called first, because Parse builds
 * the function with the stored document and registers it there. After registration, base.Parse
 * handles the element's content. CheckSetLogic on the new function then decides the final result.
 */
using System;
using MEXE02CommonLib;
using System.Xml;

namespace VT1Lib
{
    /// <summary>
    /// 単位情報エクスポート機能パーサ・クラス
    /// </summary>
    public class UnitInformationExportFunctionParserImpl : Parser2Impl, IDocumentSetter 
    {
        /// <summary>
        /// ドキュメント・インスタンス
        /// </summary>
        protected IDocument doc = null;

        #region Public メソッド

        /// <summary>
        /// ドキュメントの設定を行います。
        /// </summary>
        /// <param name="doc">ドキュメント・インスタンス</param>
        public void SetDocument(IDocument doc)
        {
            // Kept for Parse, which passes it to the new function, registers the function in it
            // and builds the ParserUtil from it.
            this.doc = doc;
            xmlRootPath = doc.XmlRootPath;
        }

        /// <summary>
        /// XML要素を解析し、物理パラメータを機能クラスに登録を行います。
        /// </summary>
        /// <param name="element">XML要素</param>
        /// <returns>true：成功　　false：失敗</returns>
        public override bool Parse(XmlElement element)
        {
            // Cleared so that a successful parse reports 0 rather than a code left over from an
            // earlier call.
            lastError = 0;
            // キーネーム取得
            string keyName = element.GetAttribute("keyname");
            string dataMan = element.GetAttribute("dataman");
            // GetAttribute returns an empty string for a missing attribute, so an absent keyname
            // or dataman and an empty one are both rejected with code 290.
            if (keyName.Equals("") || dataMan.Equals(""))
            {
                SetLastError(290);	// ERR_XML_ELEMENT_NOT_SPECIFIED
                return false;
            }
            else
            {
                synthesisObject = new UnitInformationExportFunctionImpl(doc, dataMan);
                // If the document refuses the function, the document's own LastError becomes this
                // parser's error and no child content is read.
                bool result = doc.AddFunction(keyName, (IFunction)synthesisObject);
                if (result == false)
                {
                        lastError = ((ILastError)doc).LastError;
                        return false;
                }
                util = new ParserUtil(doc);
            }
            // Child content is parsed only after registration. The logic check runs only if that
            // parse succeeds, so a child failure keeps the base class's result and error.
            bool parseResult = base.Parse(element);
            if (parseResult == true)
            {
                parseResult = ((IAddLogic)synthesisObject).CheckSetLogic();
                if (parseResult == false)
                {
                    lastError = ((IFunction)synthesisObject).LastError;
                }
            }
            return parseResult;
        }

        /// <summary>
        /// 解析結果のオブジェクトを取得します。
        /// </summary>
        /// <returns>解析結果のオブジェクト</returns>
        public override object GetParseSynsesisObject()
        {
            return synthesisObject;
        }

        #endregion Public メソッド
        #region Private メソッド

        private int GetLastError(int errorCode)
        {
            // Shifts the local code by two fixed constants. For example, 290 becomes 290 +
            // 402653184 + 45809664 = 448463138.
            return (errorCode + 402653184 + 45809664);
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }

        #endregion Private メソッド
    }
}
