/*
 * Parses a GetIdDataWithGetCmd element into a new GetIdDataFunctionWithGetCmdData object.
 * SetDocument supplies the document and its root path, and Parse then builds the object and lets
 * the base parser fill it from the element. After that, Parse asks the object to check its own
 * settings, and GetParseSynsesisObject hands back the result.
 */
using System.Xml;
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// <GetIdDataWithGetCmd>タグ解析クラス
    /// </summary>
    public class GetIdDataFunctionWithGetCmdDataParserImpl : Parser2Impl, IDocumentSetter
    {
        /// <summary>
        /// Set by SetDocument. Parse passes it to ParserUtil, so SetDocument should be called
        /// before Parse.
        /// </summary>
        protected IDocument doc;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public GetIdDataFunctionWithGetCmdDataParserImpl()
        {
        }

        #region IDocumentSetter メンバ

        /// <summary>
        /// ドキュメントを設定する。
        /// </summary>
        /// <param name="doc">ドキュメント</param>
        public void SetDocument(IDocument doc)
        {
            this.doc = doc;
            xmlRootPath = doc.XmlRootPath;
        }

        #endregion

        #region 解析処理

        /// <summary>
        /// XmlElement要素を解析して、合成オブジェクトを作る
        /// </summary>
        /// <param name="element">解析するXmlElement要素</param>
        /// <returns>成功すれば true 失敗すれば false</returns>
        public override bool Parse(XmlElement element)
        {
            // Cleared on each call so that an error from an earlier parse is not reported again.
            lastError = 0;

            synthesisObject = new GetIdDataFunctionWithGetCmdData();

            util = new ParserUtil(doc);

            bool result = base.Parse(element);
            if (result == true)
            {
                // The check runs only after the base parse succeeded. If it fails, the object's
                // own error code becomes this parser's lastError.
                result = ((IFunction)synthesisObject).CheckSetLogic();
                if (result == false)
                {
                    lastError = ((IFunction)synthesisObject).LastError;
                }
            }

            return result;
        }

        /// <summary>
        /// 合成したオブジェクトを取得する
        /// </summary>
        /// <returns>合成したオブジェクト</returns>
        public override object GetParseSynsesisObject()
        {
            return synthesisObject;
        }

        #endregion

        #region エラー処理

        /// <summary>
        /// Builds a full error code by adding the local code to the constants for this source, the
        /// VT1 module and the error kind.
        /// </summary>
        private int GetLastError(int errorCode)
        {
            return errorCode +
                (int)LocalErrorManager.Source.GET_ID_DATA_WITH_CMD +
                (int)ModuleErrorManager.ModuleId.MODULE_ID_VT1 +
                (int)HulftErrorManager.Kind.ERROR;
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }

        #endregion
    }
}
