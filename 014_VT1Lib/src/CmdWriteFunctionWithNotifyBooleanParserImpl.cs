/*
 * Builds a CmdWriteFunctionWithNotifyBooleanImpl from a configuration element that carries a
 * dataman attribute and one notify child. The constructor registers ParseNotify in
 * parseElementTable under "notify". ParseNotify passes the child's name and notice values to the
 * function object, so that object must already exist when the child is handled. Parse then checks,
 * in order, the base parse, the object's logic registration and its parameters, and stops at the
 * first failure. SetDocument must run before Parse because the stored document is passed to the
 * new objects.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// 部品通知付きの書き込み処理情報の設定情報を解析するクラスです。
    /// </summary>
    public class CmdWriteFunctionWithNotifyBooleanParserImpl : Parser2Impl, IDocumentSetter
    {
        protected IDocument doc;

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CmdWriteFunctionWithNotifyBooleanParserImpl()
        {
            // Registered under the key "notify", so the base table maps that element name to
            // ParseNotify.
            parseElementTable.Add("notify", new ParseElement(this.ParseNotify));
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
            // Also copies the document's XML root path into the base parser's xmlRootPath.
            this.xmlRootPath = doc.XmlRootPath;
        }
        #endregion

        #region Parse メソッド
        /// <summary>
        /// 設定情報を解析します。
        /// </summary>
        /// <param name="element">解析対象エレメント</param>
        /// <returns>解析に成功したらTrue</returns>
        public override bool Parse(XmlElement element)
        {
            string dataMan = element.GetAttribute("dataman");
            if (dataMan.Equals(""))
            {
                this.SetLastError(290);
                return false;
            }
            // Reset only once dataman is present, so the 290 code above survives the early return.
            this.lastError = 0;
            // Created before base.Parse so that ParseNotify can cast synthesisObject when a notify
            // element is handled.
            this.synthesisObject = new CmdWriteFunctionWithNotifyBooleanImpl(this.doc, dataMan);
            this.util = new ParserUtil(this.doc);
            // A failed CheckSetLogic fails the parse with that object's NoLogic error.
            if (base.Parse(element) == true)
            {
                if (((IAddLogic)synthesisObject).CheckSetLogic() == false)
                {
                    this.lastError = ((ILastError)(IFunction)synthesisObject).LastError;
                    return false;
                }
            }
            else
            {
                return false;
            }
            // This runs only when base.Parse and CheckSetLogic succeeded.
            bool sts = ((CmdWriteFunctionWithNotifyBooleanImpl)this.synthesisObject).CheckSetParameter();
            // Fails when no notify element supplied both the name and the notice value.
            if (sts == false)
            {
                this.lastError = ((ILastError)this.synthesisObject).LastError;
            }
            return sts;
        }
        /// <summary>
        /// 部品IDを追加登録します。
        /// </summary>
        /// <param name="element">解析対象エレメント</param>
        /// <returns>成功すればTrueを返します。</returns>
        protected virtual bool ParseNotify(XmlElement element)
        {
            string name = element.GetAttribute("name");
            bool notice;
            // bool.TryParse accepts only "true" or "false", ignoring case and surrounding
            // whitespace. A missing or other notice value therefore fails with 290, as an empty
            // name does.
            if (bool.TryParse(element.GetAttribute("notice"), out notice) == false || name.Equals(""))
            {
                this.SetLastError(290);
                return false;
            }
            // Both calls run before either result is checked. A second notify element makes both
            // return false, which gives 865.
            bool sts1 = ((CmdWriteFunctionWithNotifyBooleanImpl)this.synthesisObject).AddControlName(name);
            bool sts2 = ((CmdWriteFunctionWithNotifyBooleanImpl)this.synthesisObject).AddNotice(notice);
            if (sts1 == false || sts2 == false)
            {
                this.SetLastError(865);
                return false;
            }
            return true;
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
            // Example: 828 << 16 is 0x033C0000, so code 865 becomes 0x1B3C0361.
            return errorCode + 0x18000000 + (828 << 16);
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
