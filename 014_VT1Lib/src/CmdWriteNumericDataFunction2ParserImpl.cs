/*
 * Builds a CmdWriteNumericDataFunction2Impl from a configuration element whose dataman attribute
 * names the data manager. SetDocument must be called before Parse, since the stored document goes
 * into both the function object and the ParserUtil. The base parser then processes the element. A
 * successful parse is accepted only if the object's CheckSetLogic also passes; otherwise the
 * object's error code becomes this parser's lastError.
 */
using System;
using MEXE02CommonLib;
using System.Xml;

namespace VT1Lib
{
    /// <summary>
    /// 数値データを書き込む処理情報の設定情報を解析するクラスです。(オンライン時のみ動作可能)
    /// </summary>
    public class CmdWriteNumericDataFunction2ParserImpl : Parser2Impl, IDocumentSetter
    {
        protected IDocument doc;

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CmdWriteNumericDataFunction2ParserImpl()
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
            this.doc = doc;
            // Also copies the document's XML root path into xmlRootPath.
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
            string dataManName = element.GetAttribute("dataman");
            if (dataManName.Equals(""))
            {
                this.SetLastError(290);
                return false;
            }
            // Reset after the attribute check, so a missing dataman keeps its 290 code.
            this.lastError = 0;
            this.synthesisObject = new CmdWriteNumericDataFunction2Impl(this.doc, dataManName);
            this.util = new ParserUtil(this.doc);
            // A failed base parse skips CheckSetLogic and returns false with the base's error.
            bool sts = base.Parse(element);
            if (sts == true)
            {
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
            // Example: 591 << 16 is 0x024F0000, so code 290 becomes 0x1A4F0122.
            return errorCode + 0x18000000 + (591 << 16);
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
