/*
 * Builds a CmdWriteFunctionWithAnimationImpl from a configuration element whose dataman attribute
 * names the data manager. SetDocument must be called first, because Parse passes the stored
 * document to both the new function object and its ParserUtil. After the base parser has processed
 * the element, the object's CheckSetLogic confirms that its logic objects were registered. Any
 * failure is reported through lastError.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// アニメーション付の書き込み処理情報の設定情報を解析するクラスです。
    /// </summary>
    public class CmdWriteFunctionWithAnimationParserImpl : Parser2Impl, IDocumentSetter
    {
        protected IDocument doc;

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CmdWriteFunctionWithAnimationParserImpl()
        {
        }
        #endregion

        #region IDocumentSetter メンバ
        /// <summary>
        /// ドキュメントを登録します。
        /// </summary>
        /// <param name="doc">ドキュメントエンティティ</param>
        public void SetDocument(IDocument doc)
        {
            // Also copies the document's XML root path into the base parser's xmlRootPath.
            this.doc = doc;
            this.xmlRootPath = doc.XmlRootPath;
        }
        #endregion

        #region Parse メソッド
        /// <summary>
        /// 設定情報を解析します。
        /// </summary>
        /// <param name="element">解析対象エレメント</param>
        /// <returns>解析に成功したらTrueを返します。</returns>
        public override bool Parse(XmlElement element)
        {
            string dataMan = element.GetAttribute("dataman");
            if (dataMan.Equals(""))
            {
                this.SetLastError(290);
                return false;
            }
            // Reset only once dataman is known to be present, so a missing attribute keeps its 290
            // code.
            this.lastError = 0;
            this.synthesisObject = new CmdWriteFunctionWithAnimationImpl(this.doc, dataMan);
            this.util = new ParserUtil(this.doc);
            bool sts = base.Parse(element);
            if (sts == true)
            {
                // Runs only after a successful base parse. On failure the code comes from the
                // function object, for example its 836 code when no animation logic was added.
                sts = ((IAddLogic)synthesisObject).CheckSetLogic();
                if (sts == false)
                {
                    this.lastError = ((ILastError)(IFunction)synthesisObject).LastError;
                }
            }
            return sts;
        }
        #endregion

        #region GetParseSynsesisObject メソッド
        /// <summary>
        /// 設定したObjectを返します。
        /// </summary>
        /// <returns>成功した場合はシンセシスオブジェクト 失敗した場合は NULL</returns>
        public override object GetParseSynsesisObject()
        {
            return this.synthesisObject;
        }
        #endregion

        #region エラー処理
        /// <summary>
        /// エラーコードに、自クラスのID情報を付加したエラーコードを算出します。
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        /// <returns>自クラスのID情報を付加したエラーコード</returns>
        private int GetLastError(int errorCode)
        {
            // Example: 805 << 16 is 0x03250000, so code 290 becomes 0x1B250122.
            return errorCode + 0x18000000 + (805 << 16);
        }
        /// <summary>
        /// エラーを設定します。
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        private void SetLastError(int errorCode)
        {
            this.lastError = this.GetLastError(errorCode);
        }
        #endregion
    }
}
